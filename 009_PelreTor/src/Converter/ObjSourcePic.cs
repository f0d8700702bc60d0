/*
 * Chooses a pack URI for an ObjRelation by the kind of its monitored template: gateway, module,
 * area or anything else. For a gateway, a catalog-name setting read from PropertyService,
 * defaulting to "NVR", decides between the NVR and generic device pictures. Modules split into
 * channel and non-channel pictures. Non-ObjRelation values and null templates fall back to the NVR
 * picture.
 */
using System;
using System.Linq;
using System.Windows.Data;
using PelreTor.Model;
using ICSharpCode.Core;

namespace PelreTor.Converter
{
    public class ObjSourcePic:IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            ObjRelation vm = value as ObjRelation;
            if (vm != null)
            {
                if (vm.Monitored.Template != null && vm.Monitored.Template.IsGateWay)
                {
                    string configmac = PropertyService.Get<string>("WorthMactypeNVRPic", "NVR");
                    if (!string.IsNullOrEmpty(configmac))
                    {
                        // Matching is a case-insensitive substring test of the catalog within the
                        // setting. For example, setting "NVR,DVR" with catalog "dvr" matches.
                        if (configmac.ToUpper().Contains(vm.Monitored.Template.Catalog.ToUpper()))
                        {
                            return "/SolteVan;component/Imgs/nvr_32.png";
                        }
                    }
                    
                    // Gateways whose catalog is not in the setting, or whose setting is empty, get
                    // the generic device picture.
                    return "/SolteVan;component/Imgs/device.png";
                }
                else if (vm.Monitored.Template != null && vm.Monitored.Template.IsModule)
                {
                    if (vm.Monitored.Template.IsChannel)
                    {
                        return "/SolteVan;component/Imgs/channel.png";
                    }
                    else
                    {
                        return "/SolteVan;component/Imgs/nvr_32.png";
                    }
                }
                else if (vm.Monitored.Template != null && vm.Monitored.Template.IsArea)
                {
                    return "/SolteVan;component/Imgs/station_32.png";
                }
                else
                { 
                    return "/SolteVan;component/Imgs/nvr_32.png";
                }
            }
            return "/SolteVan;component/Imgs/nvr_32.png";
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }

}
