/*
 * Negates a bound bool for display, so true gives false and false gives true; ConvertBack returns
 * null.
 */
namespace LanmeRix.ValueConverter
{
    using System;
    using System.Windows.Data;

    public class NameEnableConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is bool)
            {
                if ((bool)value)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            // A null or non-bool value reaches here and yields true, the same result as a false
            // input.
            return true;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }

        #endregion
    }
}
