/*
 * Turns an alarm level into a localized tooltip text by testing which digit the value's string
 * form contains.
 */
using TelsaFen.Common;
using System;
using System.Linq;
using System.Text;
using System.Windows.Data;

namespace LanmeRix.Converter
{
    /// <summary>
    /// 告警等级转换器
    /// </summary>
    public class AlarmLevelTipConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The value must be non-null. The checks test for the digits 1 to 4 in that order
            // using Contains, not equality, so the first match wins: "12" and "21" both give the
            // primary text, and "34" gives the third-level text. A value containing none of these
            // digits, such as "5" or "0", gives LNG_Unknown.
            string para = value.ToString();
            string strAlarmInfo = "";
            if (para.Contains("1"))
            {
                strAlarmInfo = IsFitLanguageService.GetString("LNG_PrimaryAlarm");
            }
            else if (para.Contains("2"))
            {
                strAlarmInfo = IsFitLanguageService.GetString("LNG_SecondLevelAlarm");
            }
            else if (para.Contains("3"))
            {
                strAlarmInfo = IsFitLanguageService.GetString("LNG_ThreeLevelAlarm");
            }
            else if (para.Contains("4"))
            {
                strAlarmInfo = IsFitLanguageService.GetString("LNG_FourLevelAlarm");
            }
            else
            {
                strAlarmInfo = IsFitLanguageService.GetString("LNG_Unknown");
            }
            return strAlarmInfo;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
