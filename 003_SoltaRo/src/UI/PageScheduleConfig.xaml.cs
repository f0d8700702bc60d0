/*
 * Schedule page. Each of its three checked handlers passes a single brush to mySch.SetScheduleAll:
 * yellow, green, or a partly transparent light blue-grey.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using SolteVan.Ctrl;

namespace SoltaRo.UI
{
	[System.ComponentModel.DesignTimeVisible(false)]
	public partial class PageScheduleConfig : Page
	{
		public PageScheduleConfig()
		{
			InitializeComponent();
		}

		private void SetClear_Checked(object sender, System.Windows.RoutedEventArgs e)
		{
			mySch.SetScheduleAll(Brushes.Yellow);
		}

		private void SetAll_Checked(object sender, System.Windows.RoutedEventArgs e)
		{
			mySch.SetScheduleAll(Brushes.Green);
		}

		private void SetAllClear_Checked(object sender, System.Windows.RoutedEventArgs e)
		{
			// An alpha of 100 out of 255 makes this brush translucent, unlike the two opaque named
			// brushes.
			mySch.SetScheduleAll(new SolidColorBrush(Color.FromArgb(100, 214, 219, 233)));
		}
	}
}
