/*
 * Chooses Visible when the bound value's text parses to an integer above zero, and Collapsed for
 * null, zero or a negative count.
 */
using System;
using System.Windows.Data;
using System.Windows;

namespace SolteVan.Converter
{
    public class AlarmVisibleConverter : IValueConverter
    {
        /// <summary>
        /// 转换方法
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null)
            {
                // The value is parsed from its string form, so a boxed int or a numeric string
                // both work: "3" gives Visible, "0" gives Collapsed.
                int alarmCount = int.Parse(value.ToString());
                if (alarmCount > 0)
                {
                    return Visibility.Visible;
                }
            }
            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
