/*
 * Code-behind for a WPF PageFunction that returns a string result; it only loads its XAML-defined
 * content.
 */
namespace SoltaRo.UI
{
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Navigation;

    [DesignTimeVisible(false)]
    public partial class PageBatchConfig : PageFunction<string>
    {
        public PageBatchConfig()
        {
            this.InitializeComponent();
        }
    }
}
