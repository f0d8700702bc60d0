/*
 * WPF converter that gives true when the bound value has non-empty text. It gives false for null,
 * DependencyProperty.UnsetValue or an empty string, and ConvertBack returns null.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace DorreVo.Model
{
    /// <summary>
    /// 规则ID ==> 是否可用
    /// </summary>
    public class LinkageStateEnable : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value == null || value == DependencyProperty.UnsetValue)
            {
                return false;
            }
            var TextValue = value.ToString();
            // Whitespace counts as text, so " " gives true.
            if (string.IsNullOrEmpty(TextValue)) return false;
            return true;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
