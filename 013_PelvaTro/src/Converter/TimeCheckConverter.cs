/*
 * Formats a bound DateTime as yyyy-MM-dd HH:mm:ss text for display, and returns an empty string
 * for null or for any date in year 2000 or earlier.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace PelvaTro.Converter
{
    public class TimeCheckConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string result = "";
            if (value != null)
            {
                DateTime date = (DateTime)value;
                // A default DateTime has year 1, so it fails this test and an unset time shows
                // blank.
                if (date.Year > 2000)
                {
                    result = date.ToString("yyyy-MM-dd HH:mm:ss");
                }
            }
            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
