/*
 * Binding converter returning false for null and true for any other value.
 */
using System;
using System.Windows.Data;

namespace TelsaFen.Common
{
    /// <summary>
    /// 对象值是否为Null到bool的转换器，主要用于界面控件IsEnable属性绑定转换
    /// </summary>
    public class NullToFalseConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return value == null ? false : true;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Converting back always throws, so bindings using this converter must be one-way.
            throw new Exception("The method or operation is not implemented.");
        }
    }
}
