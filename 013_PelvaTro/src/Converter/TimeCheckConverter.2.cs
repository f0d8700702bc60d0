/*
 * Formats a bound DateTime as "yyyy-MM-dd HH:mm:ss" for display. It returns an empty string for
 * null and for any year of 2000 or earlier, which also hides DateTime.MinValue.
 */
using System;
using System.Windows.Data;
using System.Globalization;

namespace PelvaTro.Converter
{
    /// <summary>
    /// 设备检查时间
    /// </summary>
    public class TimeCheckConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string returnStr = "";
            if (value != null)
            {
                // This is an unboxing cast, so a non-null value that is not a DateTime throws
                // InvalidCastException.
                DateTime dt = (DateTime)value;
                // The test is strictly greater, so a date inside 2000 itself, such as 2000-06-01,
                // also gives an empty string.
                if (dt.Year > 2000)
                {
                    returnStr = dt.ToString("yyyy-MM-dd HH:mm:ss");
                }
            }
            return returnStr;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
