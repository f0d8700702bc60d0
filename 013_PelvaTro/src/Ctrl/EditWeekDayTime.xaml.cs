/*
 * A user control whose constructor loads its XAML layout, and whose weekGrid property hands the
 * weekGrid1 grid defined there to callers.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;
using System.Windows.Automation;

namespace PelvaTro.Ctrl
{
    /// <summary>
    /// EditWeekDayTime.xaml 的交互逻辑
    /// </summary>
    public partial class EditWeekDayTime : UserControl
    {
        public EditWeekDayTime()
        {
            InitializeComponent();
        }
        public Grid weekGrid
        {
            get { return weekGrid1; }
        }
    }
}
