/*
 * Maps a TEMPLATETYPE value to its Chinese display label for one-way bindings. ConvertBack returns
 * null, so no value is written back.
 */
using FenroRen.Template.Model;
using System;
using System.Windows;
using System.Windows.Data;
using System.Globalization;

namespace PelvaTro.Converter
{
    public class TypeNameConverter : IValueConverter
    {
        /// <summary>
        /// 根据模板类型获取文字说明
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Unboxing null to the enum throws NullReferenceException, so a null binding value
            // never reaches the default label below.
            TEMPLATETYPE type = (TEMPLATETYPE)value;
            string templateName = "";
            switch (type)
            {
                case TEMPLATETYPE.Area: templateName = "区域"; break;
                case TEMPLATETYPE.Gateway: templateName = "网关"; break;
                case TEMPLATETYPE.IO: templateName = "模块"; break;
                case TEMPLATETYPE.Organization: templateName = "机构"; break;
                case TEMPLATETYPE.Point: templateName = "传感器"; break;
                case TEMPLATETYPE.Server: templateName = "服务器"; break;
                case TEMPLATETYPE.SmartDevice: templateName = "智能设备"; break;
                // Any enum member not listed above, and any undefined numeric value cast to
                // TEMPLATETYPE, falls through to the unknown-type label.
                default: templateName = "未知类型"; break;
            }
            return templateName;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
