/*
 * Percentage board control that builds its layout from XAML and gives fixed type and name values
 * through overrides of its base class.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using FenroRen.Template.Model;

namespace ElvaDor.Board.Ctrls
{
    /// <summary>
    /// PercentBoard.xaml 的交互逻辑
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class PercentBoard : BaseBoardContent
    {
        public PercentBoard()
            : base()
        {
            this.InitializeComponent();
        }

        public override METETYPE MeteType
        {
            get { return METETYPE.PICK; }
        }

        /// <summary>
        /// CONTROL NAME
        /// </summary>
        public override string CtrlName
        {
            // Constant literal, so the name does not change with culture or control state.
            get { return "百分比"; }
        }
    }
}
