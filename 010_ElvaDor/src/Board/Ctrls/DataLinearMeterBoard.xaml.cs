/*
 * Board control that loads its XAML layout on construction and reports a fixed meter type and
 * display name through base-class overrides.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using FenroRen.Template.Model;
using SolteVan.Ctrl;

namespace ElvaDor.Board.Ctrls
{
    /// <summary>
    /// DataLinearMeterBoard.xaml 的交互逻辑
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class DataLinearMeterBoard : BaseBoardContent
    {
        public DataLinearMeterBoard()
            : base()
        {
            // Loads the paired XAML; named layout elements exist only after this call returns.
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
            get { return "线性仪表"; }
        }
    }
}
