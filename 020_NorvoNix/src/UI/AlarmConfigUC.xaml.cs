/*
 * User control for alarm configuration, hidden from design-time toolboxes, whose constructor loads
 * its XAML and then calls Init.
 */
using System.Windows;
using System.Windows.Controls;
using SolteVan.Windows;
using TelsaFen.Common;
using GARNOVIA.Common;

namespace NorvoNix.UI
{
    /// <summary>
    /// AlarmConfigUC.xaml 的交互逻辑
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class AlarmConfigUC : UserControl
    {

        public AlarmConfigUC()
        {
            InitializeComponent();

            // Init runs after InitializeComponent, so the elements named in the XAML already
            // exist.
            this.Init();
        }

        private void Init()
        {

        }

        private void objTree_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            
        }
    }
}
