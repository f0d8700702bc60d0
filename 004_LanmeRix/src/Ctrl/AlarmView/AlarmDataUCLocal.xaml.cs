/*
 * WPF user control whose code-behind builds its XAML-defined layout when constructed;
 * double-clicking the alarm grid runs a handler with no statements.
 */
namespace LanmeRix.Ctrl.AlarmView
{
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using System.Windows.Markup;
    using SolteVan.Ctrl;

    /// <summary>
    /// AlarmDataUCLocal.xaml 的交互逻辑
    /// </summary>
    public partial class AlarmDataUCLocal : UserControl
    {
        public AlarmDataUCLocal()
        {
            // Loads the XAML markup and creates its named elements, so any code that uses those
            // elements must run after this call.
            this.InitializeComponent();
        }

        private void alarmDataGrid1_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
        }
    }
}
