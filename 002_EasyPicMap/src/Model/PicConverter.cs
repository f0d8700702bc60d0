/*
 * Converts a bound image path for WPF display. A non-empty string passes through unchanged. A null
 * or empty value becomes UnknowPic.png in the images folder under the application startup path.
 * ConvertBack always returns null.
 */
using System;
using System.Windows.Data;

namespace EasyPicMap.Model
{
    public class PicConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string strRet = string.Empty;
            if (value != null)
            {
                // The cast throws InvalidCastException when the value is not a string.
                strRet = (string)value;
                // For example, a startup path of C:\App gives C:\App\images\UnknowPic.png.
                strRet = System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath + "\\images\\", "UnknowPic.png");
                if (!string.IsNullOrEmpty((string)value))
                {
                    strRet = (string)value;
                    return strRet;
                }
                else
                {
                    return strRet;
                }
            }
            else
            {
                strRet = System.IO.Path.Combine(System.Windows.Forms.Application.StartupPath + "\\images\\", "UnknowPic.png");
            }

            return  strRet;
        }


        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
