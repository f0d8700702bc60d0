/*
 * Code-behind for a popup message box that exposes one bindable string, MessageText, stored in a
 * WPF dependency property so that bindings, styles and XAML can set it.
 */
using System.Windows;
using System.Windows.Controls;

namespace SolteVan.Ctrl
{
    /// <summary>
    /// PopupDownMsgBox.xaml 的交互逻辑
    /// </summary>
    public partial class PopupDownMsgBox
    {
        public PopupDownMsgBox()
        {
            InitializeComponent();
        }

        public string MessageText
        {
            get
            {
                return (string)GetValue(MessageTextProperty);
            }
            set
            {
                SetValue(MessageTextProperty, value);
            }
        }

        /// <summary>
        /// Registered with the default "00:00:05", which MessageText returns until a value is set
        /// or bound.
        /// </summary>
        public static readonly DependencyProperty MessageTextProperty =
            DependencyProperty.Register("MessageText", typeof(string), typeof(PopupDownMsgBox), new
                                                                                                     PropertyMetadata
                                                                                                     ("00:00:05"));
    }
}
