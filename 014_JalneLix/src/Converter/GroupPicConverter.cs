/*
 * A WPF binding converter that picks an icon pack URI. A JsUserGroup value gets the user-group
 * image, and anything else, null included, gets the file-open image. Converting back throws
 * NotSupportedException.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace JalneLix.Converter
{
	public class GroupPicConverter : System.Windows.Data.IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			if (value != null && value is FenroRen.User.jsObj.JsUserGroup) {
				return "/SolteVan;component/Imgs/usergroup.png";
			} else {
				return "/SolteVan;component/Imgs/fileopen.png";
			}
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
