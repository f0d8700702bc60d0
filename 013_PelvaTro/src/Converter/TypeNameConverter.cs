/*
 * Turns a TEMPLATETYPE enum value into its Chinese display name for binding, for example GATEWAY
 * becomes 网关, and any member without a case becomes 未知类型. ConvertBack yields null, so the mapping
 * only works one way.
 */
using FenroRen.ObjM.Model;
using FenroRen.ObjM.VM;
using FenroRen.Template.Model;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace PelvaTro.Converter
{
    public class TypeNameConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // This unboxing cast needs a boxed TEMPLATETYPE; null or a value of another type
            // throws here instead of reaching the default branch.
            TEMPLATETYPE type = (TEMPLATETYPE)value;
            string result = "";
            switch (type)
            {
                case TEMPLATETYPE.AREA:
                    result = "区域";
                    break;
                case TEMPLATETYPE.GATEWAY:
                    result = "网关";
                    break;
                case TEMPLATETYPE.MODULE:
                    result = "模块";
                    break;
                case TEMPLATETYPE.ORGANIZATION:
                    result = "机构";
                    break;
                case TEMPLATETYPE.SERSOR:
                    result = "传感器";
                    break;
                case TEMPLATETYPE.SERVER:
                    result = "服务器";
                    break;
                case TEMPLATETYPE.SMART_DEV:
                    result = "智能设备";
                    break;
                // Enum members with no case above, and numeric values cast to the enum outside its
                // defined members, end up here.
                default:
                    result = "未知类型";
                    break;
            }
            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
