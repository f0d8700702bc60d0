/*
 * Picks a bitmap for a VideoStorageRelationModel in a WPF binding. A stream item gets one picture
 * and a video item another. Everything else, including null or another type, gets a third.
 */
using System;
using System.Windows.Data;
using PelreTor.Model;
using System.Windows.Media.Imaging;
using System.Windows;

namespace PelreTor.Converter
{
    public class ChannelConfigImgConverter:IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var vmodel = value as VideoStorageRelationModel;
            if (vmodel != null)
            {
                // IsVideoStream is checked first, so a model with both flags set gets the stream
                // image.
                if (vmodel.IsVideoStream)
                {
                    return new BitmapImage(new Uri("../images/configration_setting.png", UriKind.RelativeOrAbsolute));
                }
                else if (vmodel.IsVideo)
                {
                    return new BitmapImage(new Uri("../images/image-video.png", UriKind.RelativeOrAbsolute)); 
                }
            }
            return new BitmapImage(new Uri("../images/mtype.png", UriKind.RelativeOrAbsolute));
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Conversion is one-way, so this returns null.
            return null;
        }
    }
}
