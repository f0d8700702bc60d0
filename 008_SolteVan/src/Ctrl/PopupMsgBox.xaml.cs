/*
 * Code-behind for a small text tip. MessageText is a dependency property, so the XAML markup and
 * callers can bind or set it. Its default value is null.
 */
using System.Windows;
using System.Windows.Controls;

namespace SolteVan.Ctrl
{
    /// <summary>
    /// 指针上方的时间提示框
    /// </summary>
    public partial class PopupMsgBox : UserControl
    {
        public static readonly DependencyProperty MessageTextProperty =
            DependencyProperty.Register("MessageText", typeof(string), typeof(PopupMsgBox), new PropertyMetadata(null));

        public PopupMsgBox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 提示文字
        /// </summary>
        public string MessageText
        {
            get { return (string)GetValue(MessageTextProperty); }
            set { SetValue(MessageTextProperty, value); }
        }
    }
}
