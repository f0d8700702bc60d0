/*
 * Code-behind for a WPF window that only loads its XAML content and is hidden from design-time
 * toolboxes.
 */
using System.ComponentModel;
using System.Windows;
using TelsaFen.Common;
using FenroRen.Alarm.VM;
using FenroRen.Alarm.Manager;


namespace LanmeRix.Windows
{
    /// <summary>
    /// SetAlarmViewWindow.xaml 的交互逻辑
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class SetAlarmViewWindow : Window
    {
        public SetAlarmViewWindow()
        {
            InitializeComponent();
        }
    }
}
