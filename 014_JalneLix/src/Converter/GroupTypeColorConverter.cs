/*
 * A binding converter that maps a value's string form to a text brush: "1" gives OrangeRed, "2"
 * gives Orange, and any other non-null value gives Black. A null value falls back to the app
 * skin's foreground brush.
 */
using System;
using System.Windows.Data;


namespace JalneLix.Converter
{
	public class GroupTypeColorConverter : System.Windows.Data.IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			if (value != null) {
				if (value.ToString() == "1") {
					return new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.OrangeRed);
				} else if (value.ToString() == "2") {
					return new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Orange);
				} else {
					return new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
				}
			} else {
				return SolteVan.Helper.GarnoViaAppSkin.ForegroundBrush;
			}
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			// ConvertBack returns null, so a two-way binding gets no value back.
			return null;
		}
	}
}
