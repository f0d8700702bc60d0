/*
 * Maps a bound ALARM_FILTER_CONDITION to a WPF Visibility: only AREA gives Visible, and every
 * other value gives Collapsed; ConvertBack returns null.
 */
namespace LanmeRix.ValueConverter
{
    using System;
    using System.Windows.Data;
    using System.Windows;
    using FenroRen.Alarm.JsObj;

    public class AreaEnableConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The type test guards the cast below, so a null or unrelated value falls through to
            // Collapsed instead of throwing.
            if (value is ALARM_FILTER_CONDITION)
            {
                ALARM_FILTER_CONDITION filter = (ALARM_FILTER_CONDITION)value;
                if (filter == ALARM_FILTER_CONDITION.AREA)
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

        #endregion
    }
}
