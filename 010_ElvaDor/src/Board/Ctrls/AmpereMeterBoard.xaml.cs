/*
 * Code-behind for a XAML-defined board control, hidden from the designer toolbox, that overrides
 * two base properties to report a fixed meter type and a fixed Chinese display name.
 */
namespace ElvaDor.Board.Ctrls
{
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using FenroRen.Template.Model;

    /// <summary>
    /// AmpereMeterBoard.xaml 的交互逻辑
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class AmpereMeterBoard
    {
        public AmpereMeterBoard()
        {
            // Loads the layout declared in the matching XAML file.
            this.InitializeComponent();
        }

        /// <summary>
        /// Returns the same constant for every instance, regardless of state.
        /// </summary>
        public override METETYPE MeteType
        {
            get
            {
                return METETYPE.PICK;
            }
        }

        public override string CtrlName
        {
            get
            {
                return "电流表";
            }
        }
    }
}
