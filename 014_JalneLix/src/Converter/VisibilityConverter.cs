/*
 * A binding converter that shows an element only to administrators. It ignores the bound value and
 * returns Visible when the current user is an admin, and Collapsed otherwise.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace JalneLix.Converter
{
	public class VisibilityConverter: System.Windows.Data.IValueConverter
	{
		public VisibilityConverter()
		{
		}
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			if(!FenroRen.User.Mananger.UserInfoManager.Instance.IsAdmin) {
				return Visibility.Collapsed;
			}
			return Visibility.Visible;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			throw new NotSupportedException();
		}
	}
}
