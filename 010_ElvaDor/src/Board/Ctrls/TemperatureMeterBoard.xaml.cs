/*
 * Temperature board control whose constructor loads the XAML layout and whose two read-only
 * overrides give the PICK meter type and a constant name.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using FenroRen.Template.Model;

namespace ElvaDor.Board.Ctrls
{
    /// <summary>
    /// TemperatureMeterBoard.xaml 的交互逻辑
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class TemperatureMeterBoard : BaseBoardContent
    {
        /// <summary>
        /// The base constructor runs first and InitializeComponent second, so base setup comes
        /// before the layout loads.
        /// </summary>
        public TemperatureMeterBoard()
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
            get { return "温度计"; }
        }
    }
}
