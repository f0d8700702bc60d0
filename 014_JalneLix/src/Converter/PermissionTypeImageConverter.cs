/*
 * A binding converter that turns an ObjPermission into an icon. It compares Permission.type with
 * the EnumDef.PermissionType values Platform, Module, Menu and Button, and falls back to an Other
 * image. Values that are not ObjPermission give null.
 */
using System;
using System.Windows.Data;
using JalneLix.Model;
using IsFitDomain.Const;
using System.Windows.Media.Imaging;

namespace JalneLix.Converter
{
	public class PermissionTypeImageConverter : System.Windows.Data.IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			ObjPermission op = value as ObjPermission;
			if (op != null) {
				if (op.Permission.type == (int)EnumDef.PermissionType.Platform) {
					// Each branch builds a new BitmapImage from a relative path. The path is
					// marked RelativeOrAbsolute so that the Uri constructor accepts it.
					BitmapImage img = new BitmapImage(new Uri("../../Images/platform.png", UriKind.RelativeOrAbsolute));
					return img;
				} else if (op.Permission.type == (int)EnumDef.PermissionType.Module) {
					BitmapImage img = new BitmapImage(new Uri("../../Images/module.png", UriKind.RelativeOrAbsolute));
					return img;
				} else if (op.Permission.type == (int)EnumDef.PermissionType.Menu) {
					BitmapImage img = new BitmapImage(new Uri("../../Images/menu.png", UriKind.RelativeOrAbsolute));
					return img;
				} else if (op.Permission.type == (int)EnumDef.PermissionType.Button) {
					BitmapImage img = new BitmapImage(new Uri("../../Images/button.png", UriKind.RelativeOrAbsolute));
					return img;
				} else {
					// Any type code not listed above, including unknown numbers, gets the Other
					// icon.
					BitmapImage img = new BitmapImage(new Uri("../../Images/Other.png", UriKind.RelativeOrAbsolute));
					return img;
				}
			}
			return null;
		}

		/// <summary>
		/// ConvertBack returns null, so this converter only works one way.
		/// </summary>
		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			return null;
		}
	}
}
