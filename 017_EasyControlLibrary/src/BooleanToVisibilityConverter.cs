/*
 * Converts a bool binding value to a Visibility: true gives Visible and false gives Hidden, so a
 * hidden element still keeps its layout space. Converting back throws.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace EasyControlLibrary
{
    public class BooleanToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The unboxing cast throws on null or on any value that is not a bool.
            if ((bool)value)
            {
                return Visibility.Visible;
            }
            else
            {
                return Visibility.Hidden;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
