/*
 * Multi-value converter in which Convert and ConvertBack both return null, whatever values are
 * passed in.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace SolteVan.Converter
{
    public class VirtualTreeExpandConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
