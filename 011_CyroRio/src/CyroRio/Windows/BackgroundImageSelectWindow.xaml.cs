/*
 * Dialog for choosing a background image; a button click keeps the clicked item in BkImage and
 * closes with a true result.
 */
using DynamicDraw.ComponentsInterface;
using SolteVan.Ctrl;
using System.Windows;
using System.Windows.Controls;

namespace CyroRio.Windows
{
    /// <summary>
    /// BackgroundImageSelectWindow.xaml 的交互逻辑
    /// </summary>
    public partial class BackgroundImageSelectWindow : IsFitWindow
    {
        public BackgroundImage BkImage;
        public BackgroundImageSelectWindow()
        {
            this.InitializeComponent();
        }
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            // The choice is the button's data context; if that is not a BackgroundImage, BkImage
            // becomes null.
            BackgroundImage bk = btn.DataContext as BackgroundImage;
            this.BkImage = bk;
            this.DialogResult = true;
        }
    }
}
