/*
 * Maps a multi-binding pair of online state and monitored object to a number: 1 for areas or
 * online objects, 0.4 otherwise, and 0.8 only when values itself is null.
 */
using System;
using System.Windows;
using System.Windows.Data;
using FenroRen.ObjM.JsObj;
using FenroRen.ObjM.Model;

namespace PelreTor.Converter
{
    public class DeviceOnlineStateConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values == null) return 0.8;
            // Both bindings must have resolved. A null or unset value in either slot, or a count
            // other than two, falls through to 0.4.
            if (values.Length == 2 && values[0] != null && values[1] != null
                && values[0] != DependencyProperty.UnsetValue && values[1] != DependencyProperty.UnsetValue)
            {
                var online = (OBJSTATE)values[0];
                var monitored = (ObjMonitored)values[1];

                if (monitored != null)
                {
                    // An area yields 1 whatever its online state, so an offline area still gets 1.
                    if (monitored.Template.IsArea)
                    {
                        return 1;
                    }
                    else
                        if (!monitored.Template.IsArea && online == OBJSTATE.ONLINE)
                        {
                            return 1;
                        }

                    return 0.4;
                }
            }
            return 0.4;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
