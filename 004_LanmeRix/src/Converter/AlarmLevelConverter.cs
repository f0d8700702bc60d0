/*
 * Three converters turn an alarm level into display output: a localized level name, a brush colour
 * and an image path. The name and colour converters compare value.ToString() against "1" to "4",
 * so a boxed int 2 and the string "2" give the same result. AlarmLevelConverter instead unboxes
 * the value as int and also knows level 5. Levels outside each converter's known set fall back to
 * a default text, brush or image. ConvertBack returns null in all three.
 */
using LanmeRix.ObjM.VM;
using FenroRen.ObjM.Model;
using TelsaFen.Common;
using System;
using System.Text;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;


namespace LanmeRix.Converter
{
    /// <summary>
    /// 告警名称转换器
    /// </summary>
    public class AlarmLevelNameConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return AlarmLevelText(value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
        private string AlarmLevelText(object value)
        {
            // The value must be non-null, since ToString is called on it directly. No trimming is
            // done, so " 1" matches no case.
            var strValue = value.ToString();
            // The fallback text is fetched first and kept for any level the switch does not
            // overwrite, for example 0 or "5".
            var strAlarmLevel = IsFitLanguageService.GetString("LNG_OtherAlarms");
            switch (strValue)
            {
                case "1":
                    {
                        strAlarmLevel = IsFitLanguageService.GetString("LNG_PrimaryAlarm");
                        break;
                    }
                case "2":
                    {
                        strAlarmLevel = IsFitLanguageService.GetString("LNG_SecondLevelAlarm");
                        break;
                    }
                case "3":
                    {
                        strAlarmLevel = IsFitLanguageService.GetString("LNG_ThreeLevelAlarm");
                        break;
                    }
                case "4":
                    {
                        strAlarmLevel = IsFitLanguageService.GetString("LNG_FourLevelAlarm");
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
            return strAlarmLevel;
        }
    }

    /// <summary>
    /// 告警颜色转换器
    /// </summary>
    public class AlarmLevelColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return AlarmLevelColor(value);
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
        private SolidColorBrush AlarmLevelColor(object value)
        {
            // As with the name converter, the match is on the exact string form, so int 3 and "3"
            // both give yellow.
            var strValue = value.ToString();
            // Levels 1 to 4 map to red, orange, yellow and blue; anything else, including 5, gets
            // sky blue.
            switch (strValue)
            {
                case "1":
                    // A new brush is created on every call, so each bound element gets its own
                    // instance.
                    return new SolidColorBrush(Colors.Red);
                case "2":
                    return new SolidColorBrush(Colors.Orange);
                case "3":
                    return new SolidColorBrush(Colors.Yellow);
                case "4":
                    return new SolidColorBrush(Colors.Blue);
                default:
                    return new SolidColorBrush(Colors.SkyBlue);
            }

        }
    }

    /// <summary>
    /// 告警等级转换器
    /// </summary>
    public class AlarmLevelConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string strUri;
            // The value must be a boxed int. A string "1", a boxed long or null throws on this
            // cast rather than reaching the default.
            switch ((int)value)
            {
                case 1:
                    {
                        strUri = "/SolteVan;component/Imgs/alarm-red.png";
                        break;
                    }
                case 2:
                    {
                        strUri = "/SolteVan;component/Imgs/alarm-orange.png";
                        break;
                    }
                case 3:
                    {
                        strUri = "/SolteVan;component/Imgs/alarm-yellow.png";
                        break;
                    }
                case 4:
                    {
                        strUri = "/SolteVan;component/Imgs/alarm-blue.png";
                        break;
                    }
                case 5:
                    {
                        // Level 5 has an image here but no name or colour of its own in the two
                        // converters above.
                        strUri = "/SolteVan;component/Imgs/alarm-green.png";
                        break;
                    }
                default:
                    {
                        // Any other integer, for example 0 or 6, gets this image.
                        strUri = "/SolteVan;component/Imgs/alarm_06.png";
                        break;
                    }
            }
            // The result is a resource path string in the SolteVan assembly, not an image object.
            return strUri;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
