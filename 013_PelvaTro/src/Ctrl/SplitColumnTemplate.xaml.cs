/*
 * A column-header control that carries three string dependency properties, TopText, LeftBottomText
 * and RightBottomText, for its markup and hosts to bind. Each one defaults to an empty string.
 */
using System.Windows;
using System.Windows.Controls;

namespace PelvaTro.Ctrl
{
    /// <summary>
    /// SplitColumnTemplate.xaml 的交互逻辑
    /// </summary>
    public partial class SplitColumnTemplate : UserControl
    {

        /// <summary>
        /// XAML finds a dependency property by naming convention: it needs the field name with the
        /// Property suffix and a registered name that matches the wrapper property. Renaming either
        /// one breaks bindings to TopText.
        /// </summary>
        public static DependencyProperty TopTextProperty =
            DependencyProperty.Register("TopText", typeof(string), typeof(SplitColumnTemplate), new PropertyMetadata(""));
        public static DependencyProperty LeftBottomTextProperty =
            DependencyProperty.Register("LeftBottomText", typeof(string), typeof(SplitColumnTemplate), new PropertyMetadata(""));
        public static DependencyProperty RightBottomTextProperty =
            DependencyProperty.Register("RightBottomText", typeof(string), typeof(SplitColumnTemplate), new PropertyMetadata(""));

        /// <summary>
        /// The cast cannot fail, because the property is registered with typeof(string). A stored
        /// value is therefore always a string or null.
        /// </summary>
        public string TopText
        {
            get { return (string)GetValue(TopTextProperty); }
            set { SetValue(TopTextProperty, value); }
        }
        public string LeftBottomText
        {
            get { return (string)GetValue(LeftBottomTextProperty); }
            set { SetValue(LeftBottomTextProperty, value); }
        }
        public string RightBottomText
        {
            get { return (string)GetValue(RightBottomTextProperty); }
            set { SetValue(RightBottomTextProperty, value); }
        }
        public SplitColumnTemplate()
        {
            InitializeComponent();
        }
    }
}
