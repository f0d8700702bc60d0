/*
 * Converts a bound MeteVM into a bool for a binding. It returns true only for a Status-type mete
 * whose Model.Id is not "0" and whose Value contains "BEGIN" or "1". Null, any other type and
 * every other case give false.
 */
using FenroRen.ObjM.VM;
using System;
using System.Linq;
using System.Windows.Data;

namespace PelvaTro.Converter
{
    /// <summary>
    /// 告警模块启动状态
    /// </summary>
    public class AlarmOperaterEnableConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            MeteVM mete = value as MeteVM;

            if (mete != null && mete.Model.MeteTemplate.MeteType == FenroRen.Template.Model.METETYPE.Status)
            {
                if (mete.Model.Id == "0")//火灾值为0时说明是配置，不启动。
                    return false;
                // This is a substring match, so any value that contains the character 1, such as
                // "10", also counts as started.
                if (mete.Model.Value.Contains("BEGIN") || mete.Model.Value.Contains("1"))
                {
                    return true;
                }
                else
                {
                    return false;
                }

            }
            return false;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
