/*
 * Attaches a live strength meter to a PasswordBox. Setting the attached IsShowStrength to true
 * subscribes to PasswordChanged, and setting it to false unsubscribes. On each change, the handler
 * rates the password and writes a localized label into the named TextBlock. It also sizes the
 * named Border to a fraction of the box width. The five labels for strengths 0 to 4 are loaded
 * once in the static constructor.
 */
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using GARNOVIA.Common;
using TelsaFen.Common;

namespace SolteVan.Ctrl
{
    public class PasswordStrength
    {
        /// <summary>
        /// The property is registered with PasswordBox as owner. Its callback does the wiring, so
        /// only a change of value adds or removes the handler.
        /// </summary>
        public static readonly DependencyProperty IsShowStrengthProperty = DependencyProperty.RegisterAttached("IsShowStrength", typeof(bool), typeof(PasswordBox), new PropertyMetadata(new PropertyChangedCallback(OnIsShowStrengthProperty)));

        /// <summary>
        /// 强度提示语言
        /// </summary>
        private static Dictionary<int, string> dicStrengthText = new Dictionary<int, string>();

        public static bool GetIsShowStrength(DependencyObject dobj)
        {
            return (bool)dobj.GetValue(IsShowStrengthProperty);
        }
        public static void SetIsShowStrength(DependencyObject dobj, bool value)
        {
            dobj.SetValue(IsShowStrengthProperty, value);
        }
        /// <summary>
        /// Keys 0 to 4 are the strength values the handler accepts. The texts are read from the
        /// language service once, when the class is first used.
        /// </summary>
        static PasswordStrength()
        {
            dicStrengthText[0] = IsFitLanguageService.GetString("LNG_MediumWeak");
            dicStrengthText[1] = IsFitLanguageService.GetString("LNG_Weak");
            dicStrengthText[2] = IsFitLanguageService.GetString("LNG_General");
            dicStrengthText[3] = IsFitLanguageService.GetString("LNG_MediumStrong");
            dicStrengthText[4] = IsFitLanguageService.GetString("LNG_Strong");
        }
        private static void OnIsShowStrengthProperty(DependencyObject dObj, DependencyPropertyChangedEventArgs e)
        {
            PasswordBox passwordBox = dObj as PasswordBox;
            if (passwordBox != null)
            {
                // True adds the handler, and false or null removes it. Removing a handler that was
                // never added has no effect.
                if (e.NewValue != null && (bool)e.NewValue)   
                {
                    passwordBox.PasswordChanged += new RoutedEventHandler(PasswordBox_PasswordChanged);
                }
                else
                {
                    passwordBox.PasswordChanged -= PasswordBox_PasswordChanged;
                }
            }
        }

        private static void PasswordBox_PasswordChanged(object sender, RoutedEventArgs e)
        {
            PasswordBox pwdBoxSource = sender as PasswordBox;
            
            if (pwdBoxSource != null)
            {
                // Both parts of the meter are looked up by name starting from the password box.
                // Without a brdStrength element, nothing is updated.
                Border brdStrength = VisualDependency.FindControlByName<Border>(pwdBoxSource, "brdStrength");
                if (brdStrength != null)
                {
                    TextBlock tbkSrengthText = VisualDependency.FindControlByName<TextBlock>(pwdBoxSource, "tbkSrengthText");
                    // An empty password clears the label and collapses the bar to zero width
                    // before any rating is done.
                    if (string.IsNullOrEmpty(pwdBoxSource.Password))
                    {
                        tbkSrengthText.Text = string.Empty;
                        brdStrength.Width = 0;
                        return;
                    }
                    int iPassWordStrength = CommonFunction.GetPasswordStrength(pwdBoxSource.Password);
                    // A strength outside 0 to 4 leaves the label and bar as they were.
                    if (dicStrengthText.ContainsKey(iPassWordStrength))
                    {
                        tbkSrengthText.Text = dicStrengthText[iPassWordStrength];
                        // Width grows in fifths of the box width. A box 200 wide with strength 2
                        // gives 200 * 3 / 5 = 120, and strength 4 fills the whole 200.
                        brdStrength.Width = pwdBoxSource.ActualWidth * (iPassWordStrength + 1) / 5;
                    }
                }
            }
        }
    }
}
