/*
 * Binding converter that ignores its input and returns Visibility.Collapsed for every value, so
 * any element bound through it stays hidden and takes no layout space. ConvertBack returns null.
 */
using FenroRen.ObjM.VM;
using System;
using System.Windows;
using System.Windows.Data;

namespace PelvaTro.Converter
{
    /// <summary>
    /// 设备重启操作按钮可见性
    /// </summary>
    public class RebootMenuVisibleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
