/*
 * Defines a toggle-style user control whose on/off state and two captions are dependency
 * properties, so XAML can bind, style or animate them. The CLR properties only forward to GetValue
 * and SetValue. The defaults come from the registrations below.
 */
using System.Windows;
using System.Windows.Controls;
using TelsaFen.Common;

namespace SolteVan.Ctrl
{
    /// <summary>
    /// SwitchButton.xaml 的交互逻辑
    /// </summary>
    public partial class SwitchButton : UserControl
    {
        public bool BeChecked
        {
            get { return (bool)GetValue(BeCheckedProperty); }
            set { SetValue(BeCheckedProperty, value); }
        }

        public string OpenStr
        {
            get { return (string)GetValue(OpenStrProperty); }
            set { SetValue(OpenStrProperty, value); }
        }

        public string CloseStr
        {
            get { return (string)GetValue(CloseStrProperty); }
            set { SetValue(CloseStrProperty, value); }
        }

        public SwitchButton()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Defaults to true, so a switch placed without setting BeChecked starts in the checked
        /// state.
        /// </summary>
        public static readonly DependencyProperty BeCheckedProperty = DependencyProperty.Register(
               "BeChecked",
               typeof(bool),
               typeof(SwitchButton),
               new PropertyMetadata(true));

        /// <summary>
        /// The default caption is looked up through IsFitLanguageService only once, when the static
        /// fields initialize, so a later language change does not alter this default for any
        /// instance.
        /// </summary>
        public static readonly DependencyProperty OpenStrProperty = DependencyProperty.Register(
             "OpenStr",
             typeof(string),
             typeof(SwitchButton),
             new PropertyMetadata(IsFitLanguageService.GetString("LNG_Open")));

        /// <summary>
        /// Uses the same one-time lookup as OpenStr, with the LNG_Close key.
        /// </summary>
        public static readonly DependencyProperty CloseStrProperty = DependencyProperty.Register(
             "CloseStr",
             typeof(string),
             typeof(SwitchButton),
             new PropertyMetadata(IsFitLanguageService.GetString("LNG_Close")));
    }
}
