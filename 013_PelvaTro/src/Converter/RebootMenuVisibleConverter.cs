/*
 * Converts any bound value, including null, to Visibility.Collapsed, so an element bound through
 * it stays hidden whatever the data holds; converting back yields null.
 */
using FenroRen.ObjM;
using FenroRen.ObjM.Model;
using FenroRen.ObjM.VM;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace PelvaTro.Converter
{
    public class RebootMenuVisibleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
