/*
 * Code-behind for the self-diagnosis panel; it only loads the content defined in its XAML.
 */
namespace SoltaRo.UI
{
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;

    [DesignTimeVisible(false)]
    public partial class PageSelfDiagnosis : UserControl
    {
        public PageSelfDiagnosis()
        {
            this.InitializeComponent();
        }
    }
}
