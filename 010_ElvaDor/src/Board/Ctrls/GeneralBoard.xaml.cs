/*
 * General board control that loads its XAML layout on construction and reports no specific meter
 * type.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using FenroRen.Template.Model;

namespace ElvaDor.Board.Ctrls
{
    /// <summary>
    /// GeneralBoard.xaml 的交互逻辑
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class GeneralBoard : BaseBoardContent
    {
        public GeneralBoard()
            : base()
        {
            this.InitializeComponent();
        }

        public override METETYPE MeteType
        {
            // Always returns METETYPE.UNKNOWN, the only board here typed neither PICK nor EVENT.
            get { return METETYPE.UNKNOWN; }
        }

        /// <summary>
        /// CONTROL NAME
        /// </summary>
        public override string CtrlName
        {
            get { return "通用面板"; }
        }
    }
}
