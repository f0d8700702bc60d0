/*
 * Code-behind for a player user control that only loads its XAML layout in the constructor and
 * holds no state or logic of its own.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Controls.Primitives;

namespace IsFitVideo.Ctrls
{
    /// <summary>
    /// PlayerControl.xaml 的交互逻辑
    /// </summary>
    public partial class PlayerControl : UserControl
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public PlayerControl()
        {
            InitializeComponent();
        }
    }
}
