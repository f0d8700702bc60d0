// Stand-in for the Xceed WPF Toolkit's MessageBox (a control library no registry serves):
// shows the text in the framework's own message box.
namespace Xceed.Wpf.Toolkit
{
    public static class MessageBox
    {
        public static System.Windows.MessageBoxResult Show(string messageText)
        {
            return System.Windows.MessageBox.Show(messageText);
        }
    }
}
