/*
 * WPF converter that maps a LinkageState of 0, null or unset to "N" and any other int to "Y";
 * ConvertBack returns null.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace DorreVo.Model
{
    /// <summary>
    /// LinkageState ==> 图片显示名称
    /// </summary>
    public class LinkageStateShowImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null || value == DependencyProperty.UnsetValue)
            {
                return "N";
            }
            // The cast expects a boxed int; a long or string value throws InvalidCastException.
            var LinkageState = (int)value;
            if (LinkageState == 0)
            {
                return "N";
            }
            return "Y";
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
