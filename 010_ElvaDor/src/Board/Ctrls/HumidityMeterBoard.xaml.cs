/*
 * Humidity board control whose constructor loads its XAML layout and whose overrides report the
 * PICK meter type and a constant display name.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using FenroRen.Template.Model;

namespace ElvaDor.Board.Ctrls
{
    /// <summary>
    /// HumidityMeterBoard.xaml 的交互逻辑
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class HumidityMeterBoard : BaseBoardContent
    {
        public HumidityMeterBoard()
            : base()
        {
            this.InitializeComponent();
        }

        public override METETYPE MeteType
        {
            // Same PICK value as the temperature, voltage, percent and linear boards.
            get { return METETYPE.PICK; }
        }

        /// <summary>
        /// CONTROL NAME
        /// </summary>
        public override string CtrlName
        {
            get { return "湿度计"; }
        }
    }
}
