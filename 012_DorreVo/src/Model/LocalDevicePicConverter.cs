/*
 * WPF converter that picks an image resource path for a monitored object from its template
 * catalog, compared upper-cased so case does not matter. NVR, DECODER, CHANNEL and AREA each have
 * their own image. Other objects with a stream mete get the device image. Everything else,
 * including null or non-ObjMonitoredVM values, falls back to the station image.
 */
using FenroRen.ObjM.VM;
using System;
using System.Windows.Data;

namespace DorreVo.Model
{
    public class LocalDevicePicConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value != null)
            {
                var obj = value as ObjMonitoredVM;
                if (obj != null)
                {
                    // Checks run in this order, so a catalog match wins over HasStreamMete. For
                    // example, a "channel" object with streams shows channel.png.
                    if (obj.Model != null && obj.Model.Template.Catalog.ToUpper() == "NVR")
                    {
                        return "/SolteVan;component/Imgs/nvr_32.png";
                    }
                    else if (obj.Model != null && obj.Model.Template.Catalog.ToUpper() == "DECODER")
                    {
                        return "/SolteVan;component/Imgs/decoder.png";
                    }
                    else if (obj.Model != null && obj.Model.Template.Catalog.ToUpper() == "CHANNEL")
                    {
                        return "/SolteVan;component/Imgs/channel.png";
                    }
                    else if (obj.Model != null && obj.Model.Template.Catalog.ToUpper() == "AREA")
                    {
                        return "/SolteVan;component/Imgs/station_32.png";
                    }
                    else if (obj.HasStreamMete)
                    {
                        return "/SolteVan;component/Imgs/device.png";
                    }
                }
            }
            return "/SolteVan;component/Imgs/station_32.png";
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
