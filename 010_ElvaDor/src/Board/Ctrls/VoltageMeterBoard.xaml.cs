/*
 * Voltage board control that loads its XAML layout once when constructed and returns fixed meter
 * type and name values.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using FenroRen.Template.Model;

namespace ElvaDor.Board.Ctrls
{
    /// <summary>
    /// VoltageMeterBoard.xaml 的交互逻辑
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class VoltageMeterBoard : BaseBoardContent
    {
        public VoltageMeterBoard()
            : base()
        {
            this.InitializeComponent();
        }

        public override METETYPE MeteType
        {
            // Read-only override with no setter, so every instance reports METETYPE.PICK.
            get { return METETYPE.PICK; }
        }

        /// <summary>
        /// CONTROL NAME
        /// </summary>
        public override string CtrlName
        {
            get { return "电压表"; }
        }
    }
}
