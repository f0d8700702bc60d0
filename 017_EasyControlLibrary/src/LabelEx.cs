/*
 * A Label with a bindable IsSelect flag that switches its background between two fixed opaque
 * brushes; WeekGridEx uses it as a toggleable cell.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace EasyControlLibrary
{
    public class LabelEx : Label
    {
        #region DependencyProperty

        public static readonly DependencyProperty IsSelectProperty = DependencyProperty.Register("IsSelect",
             typeof(bool), typeof(LabelEx), new PropertyMetadata(false, OnSelectProperty));

        public bool IsSelect
        {
            get { return (bool)GetValue(IsSelectProperty); }
            set { SetValue(IsSelectProperty, value); }
        }

        #endregion DependencyProperty

        public LabelEx()
        {
            // Sets the unselected brush up front, because the change callback does not run for the
            // default false value.
            Background = new SolidColorBrush(Color.FromArgb(255, 93, 100, 109));
        }

        /// <summary>
        /// Runs only when IsSelect actually changes. It assigns a fresh local Background, which
        /// overrides any value coming from a style.
        /// </summary>
        private static void OnSelectProperty(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            Control c = obj as Control;
            if (c != null)
            {
                bool val = (bool)e.NewValue;
                if (val)
                {
                    c.Background = new SolidColorBrush(Color.FromArgb(255, 58, 170, 36));
                }
                else
                {
                    c.Background = new SolidColorBrush(Color.FromArgb(255, 93, 100, 109));
                }
            }
        }
    }
}
