/*
 * A cell control that exposes two dependency properties, LeftValue and RightValue, which its
 * markup or a host binding can set and read.
 */
using System.Windows;
using System.Windows.Controls;

namespace PelvaTro.Ctrl
{
    /// <summary>
    /// SplitCellTemplate.xaml 的交互逻辑
    /// </summary>
    public partial class SplitCellTemplate : UserControl
    {
        /// <summary>
        /// Typed as object so values of any type can be bound. The default is an empty string, so
        /// an unset side reads as "" rather than null.
        /// </summary>
        public static readonly DependencyProperty LeftValueProperty =
            DependencyProperty.Register("LeftValue", typeof(object), typeof(SplitCellTemplate), new PropertyMetadata(""));
        public static readonly DependencyProperty RightValueProperty =
            DependencyProperty.Register("RightValue", typeof(object), typeof(SplitCellTemplate), new PropertyMetadata(""));

        /// <summary>
        /// The XAML binding engine reads and writes the dependency property directly, not through
        /// this wrapper, so logic added here would be skipped for bound values.
        /// </summary>
        public object LeftValue
        {
            get { return GetValue(LeftValueProperty); }
            set { SetValue(LeftValueProperty, value); }
        }
        public object RightValue
        {
            get { return GetValue(RightValueProperty); }
            set { SetValue(RightValueProperty, value); }
        }
        public SplitCellTemplate()
        {
            InitializeComponent();
        }
    }
}
