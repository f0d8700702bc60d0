/*
 * Board control for the event meter type, hidden from the designer toolbox, that loads its XAML
 * layout when built.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using FenroRen.Template.Model;

namespace ElvaDor.Board.Ctrls
{
    /// <summary>
    /// EventMeteBoard.xaml 的交互逻辑
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class EventMeteBoard : BaseBoardContent
    {
        public EventMeteBoard()
            : base()
        {
            this.InitializeComponent();
        }

        public override METETYPE MeteType
        {
            // Unlike the boards typed PICK, this override always reports METETYPE.EVENT.
            get { return METETYPE.EVENT; }
        }

        /// <summary>
        /// CONTROL NAME
        /// </summary>
        public override string CtrlName
        {
            get { return "事件量"; }
        }
    }
}
