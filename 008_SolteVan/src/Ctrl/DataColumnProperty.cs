/*
 * Declares an attached bool IsFixed, registered with DataGridTextColumn as owner, that defaults to
 * false and can be set on a column.
 */
using System.Windows;
using System.Windows.Controls;

namespace SolteVan.Ctrl
{
    public class DataColumnProperty
    {
        public static readonly DependencyProperty IsFixedProperty = DependencyProperty.RegisterAttached("IsFixed", typeof(bool), typeof(DataGridTextColumn), new PropertyMetadata(new PropertyChangedCallback(OnIsFixedProperty)));
        /// <summary>
        /// Static Get/Set accessors are the pattern XAML uses to read and write the attached
        /// property.
        /// </summary>
        public static bool GetIsFixed(DependencyObject dobj)
        {
            return (bool)dobj.GetValue(IsFixedProperty);
        }
        public static void SetIsFixed(DependencyObject dobj, bool value)
        {
            dobj.SetValue(IsFixedProperty, value);
        }
        private static void OnIsFixedProperty(DependencyObject dObj, DependencyPropertyChangedEventArgs e)
        {

        }
    }
}
