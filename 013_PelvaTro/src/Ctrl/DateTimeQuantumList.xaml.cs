/*
 * A user control that passes its button's click on to subscribers through a public event, so the
 * hosting code decides what the click does.
 */
using System.Windows;
using System.Windows.Controls;

namespace PelvaTro.Ctrl
{
    /// <summary>
    /// DateTimeQuantumList.xaml 的交互逻辑
    /// </summary>
    public partial class DateTimeQuantumList : UserControl
    {
        public event RoutedEventHandler Button_ClickEvent;

        public DateTimeQuantumList()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 点击按钮，触发Button_ClickEvent事件
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // Checks for subscribers first, because raising an event that has none attached would
            // throw a NullReferenceException.
            if (this.Button_ClickEvent != null)
            {
                this.Button_ClickEvent(sender, e);
            }
        }
    }
}
