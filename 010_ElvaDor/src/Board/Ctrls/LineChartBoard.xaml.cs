/*
 * Shows a time-series chart board for pick-type metes. Each data context change starts playing the
 * chart for MeteInstance's model, or stops playback when there is no instance.
 */
using SolteVan.Ctrl;
using FenroRen.Template.Model;

namespace ElvaDor.Board.Ctrls
{
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class LineChartBoard : BaseBoardContent
    {
        public LineChartBoard()
        {
            this.InitializeComponent();

            this.DataContextChanged += new System.Windows.DependencyPropertyChangedEventHandler(LineChartBoard_DataContextChanged);
        }

        public override FenroRen.Template.Model.METETYPE MeteType
        {
            get { return FenroRen.Template.Model.METETYPE.PICK; }
        }

        public override string CtrlName
        {
            get
            {
                return "时序图";
            }
        }

        private void LineChartBoard_DataContextChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            if (this.MeteInstance != null)
            {
                chartCtrl.PlayVideoChart(MeteInstance.Model);
            }
            else
            {
                chartCtrl.StopPlay();
            }

            // The single style is applied after every data context change, whether playback
            // started or stopped.
            chartCtrl.SetSingleStyle();
        }
    }
}
