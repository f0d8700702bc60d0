/*
 * A binding converter that picks an icon for an ObjRelateMonitored entry from the template of its
 * monitored object. It uses a configurable string of catalogs that count as NVR devices. Values
 * that are not ObjRelateMonitored give null.
 */
using System;
using ICSharpCode.Core;
using JalneLix.Model;
using System.Windows.Data;
using System.Windows.Media.Imaging;

namespace JalneLix.Converter
{
	public class MonitoredImageConverter : System.Windows.Data.IValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			ObjRelateMonitored monitored = value as ObjRelateMonitored;
			// This is read on every conversion, and when the property is unset the default "NVR"
			// applies. The test below upper-cases both sides and checks whether this string
			// contains the catalog, so a catalog of "nvr" matches.
			string deviceWorthType = PropertyService.Get("WorthMactypeNVRPic", "NVR");
			if (monitored != null) {
				if (monitored.ObjMonitored == null) {
					//没有关联的监控区域
					BitmapImage img = new BitmapImage(new Uri("../../Images/range.png", UriKind.RelativeOrAbsolute));
					// This branch returns a BitmapImage, while the others return pack URI strings.
					return img;
				} else  {
					if(!string.IsNullOrEmpty(deviceWorthType)) 
                	{
						//NVR设备
                		if(deviceWorthType.ToUpper().Contains(monitored.ObjMonitored.Template.Catalog.ToUpper())) {
                			return "/SolteVan;component/Imgs/nvr_32.png";
                		} else if(monitored.ObjMonitored.Template.Catalog.ToUpper() == "CHANNEL") {
                			return "/SolteVan;component/Imgs/channel.png";
                		} else if(monitored.ObjMonitored.Template.IsArea) {
                			return "/SolteVan;component/Imgs/station_32.png";
                		}
						
                	}
					//普通摄像机、设备
					return "/SolteVan;component/Imgs/device.png";
				}
			}
			return null;
		}

		public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			return null;
		}
	}
}
