/*
 * Dialog that closes with a true result only when the JsVideoRoundTour in its DataContext reports
 * no error; otherwise it shows the error and stays open, and Cancel closes it with false.
 */
using GARNOVIA.Common;
using IsFitVideo.ObjM.JsObj;
using SolteVan.Ctrl;
using SolteVan.Windows;
using Newtonsoft.Json;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace IsFitVideo.Windows
{
    /// <summary>
    /// VideoRoundTourNameWindow.xaml 的交互逻辑
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class VideoRoundTourNameWindow :IsFitWindow
    {
        public VideoRoundTourNameWindow()
        {
            InitializeComponent();
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            string error = "";
            JsVideoRoundTour model = this.DataContext as JsVideoRoundTour;
            // Acceptance depends only on the model's Error text: null, empty or whitespace-only
            // text counts as valid.
            error = model.Error;
            if (!string.IsNullOrWhiteSpace(error))
            {
                MsgBox.Error(error);
                return;
            }
            this.DialogResult = true;
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }
    }
}
