/*
 * A modal WPF dialog. Its function bar and OK/Cancel handlers close it by setting DialogResult to
 * true or false, which the caller of ShowDialog receives. A browse button opens a Windows Forms
 * file dialog limited to MP3 and WAV files. The chosen file name is written into the FilePath
 * object bound to that button, so the bound parameter item is updated in place.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DorreVo.jsObj;
using DorreVo.Model.ParamType;
using SolteVan.Ctrl;

namespace DorreVo.UI.UserCtrl
{
    /// <summary>
    /// ParamsEditCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class WParamsEditCtrl : IsFitWindow
    {
        public WParamsEditCtrl()
        {
            InitializeComponent();
            // F1 confirms and F2 cancels. Both do what OnOK and OnCancel do, so keyboard and
            // button paths give the same result.
            funcBar.F1_Action = () => { this.DialogResult = true; };
            funcBar.F2_Action = () => { this.DialogResult = false; };
        }



        private void Window_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
        }

        private void OnOK(object sender, RoutedEventArgs e)
        {
            
            DialogResult = true;
        }

        private void OnCancel(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void OnSelectFilePath(object sender, RoutedEventArgs e)
        {
            Button button = sender as Button;
            // The button's DataContext is the FilePath item its template was rendered for, so the
            // chosen path goes only to that parameter.
            FilePath filePath = button.DataContext as FilePath;

            System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog();
            // The text before the bar is what the dialog shows. The semicolon-separated patterns
            // after it list each extension in both lower and upper case.
            openFileDialog.Filter = "(*.mp3, *.MP3, *.wav, *.WAV) | *.mp3; *.MP3; *.wav; *.WAV";
            System.Windows.Forms.DialogResult result = openFileDialog.ShowDialog();
            // This assigns the path only when the dialog result is OK, so Cancel keeps the
            // existing path.
            if (result == System.Windows.Forms.DialogResult.OK)
                filePath.value = openFileDialog.FileName;
        }

        private void ParamsGrid_PreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {

        }
    }
}
