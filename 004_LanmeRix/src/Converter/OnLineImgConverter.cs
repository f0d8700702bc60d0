/*
 * Picks an online or offline device icon for an AlarmObjMonitoredVM based on its object state.
 */
using FenroRen.ObjM.JsObj;
using FenroRen.ObjM.Model;
using LanmeRix.ObjM.VM;
using GARNOVIA.Common;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;


namespace LanmeRix.Converter
{
    public class OnLineImgConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any other value type, or null, yields null, leaving the target without an image.
            var item = value as AlarmObjMonitoredVM;
            if (item != null)
            {
                // Only OBJSTATE.ONLINE shows the online icon; every other state shows the offline
                // one.
                if (item.ObjM.Model.ObjState == OBJSTATE.ONLINE)
                {
                    // Each call builds a new BitmapImage from an absolute pack URI, loading the
                    // icon from the SolteVan assembly's resources.
                    return new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/SolteVan;component/Imgs/device_online.png", UriKind.Absolute));
                }
                else
                {
                    return new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/SolteVan;component/Imgs/device_offline.png", UriKind.Absolute));
                }
            }

            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }
    }
}
