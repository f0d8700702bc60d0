/*
 * Three WPF converters drive the alarm tree. AlarmRootConverter picks the root collection from
 * DataSourceCache according to the tree mode. AlarmNodeConverter hides nodes according to that
 * mode and the node's template type. AlarmDeviceConverter picks which name a node shows. Both of
 * the first two read the same TREETYPE value, so switching it between Station and Device changes
 * the roots and the node visibility together.
 */
using LanmeRix.ObjM.JsObj;
using GARNOVIA.Common;
using FenroRen.Cache;
using FenroRen.ObjM.Model;
using FenroRen.ObjM.VM;
using FenroRen.Template.JsObj;
using FenroRen.Template.Model;
using TelsaFen.Common;
using System;
using System.Windows;
using System.Windows.Data;


namespace LanmeRix.Converter
{
    /// <summary>
    /// 告警树根节点
    /// </summary>
    public class AlarmRootConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The bound value must be a boxed TREETYPE; null or any other type throws on this
            // unboxing cast.
            var treeType = (TREETYPE)value;
            // Only Station selects the station list; every other TREETYPE value, Device included,
            // falls through to the device list.
            if (treeType == TREETYPE.Station)
            {
                return DataSourceCache.Stations;
            }
            else
            {
                return DataSourceCache.Devices;
            }
        }
        /// <summary>
        /// 过滤设备节点
        /// </summary>
        /// <param name="roots"></param>
        private void FilterDeviceRoot(CollectionVMBase<ObjMonitoredVM> roots)
        {
            //设备节点排除为前置机的节点
            if (roots.Count > 0)
            {
                for (int i = roots.Count - 1; i >= 0; i--)
                {
                    if (roots[i].Children.Count > 0)
                    {
                        FilterDeviceRoot(roots[i].Children);
                    }
                    if (roots[i].Model.Template.Type != TEMPLATETYPE.SMART_DEV)
                    {
                        roots.RemoveAt(i);
                    }
                }
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }

    /// <summary>
    /// 告警树结点
    /// </summary>
    public class AlarmNodeConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            //按设备显示时，站点节点及父节点不显示设备本身
            var alarmType = (TREETYPE)values[0];

            // values[1] is the node's item. Anything that is not an ObjMonitoredVM becomes null
            // here and leaves the node visible.
            var item = values[1] as ObjMonitoredVM;
            // A node is checked only in Device mode: one whose template type is not SMART_DEV is
            // collapsed. In Station mode every node stays visible.
            if (alarmType == TREETYPE.Device && item != null)
            {
                if (item.Model.Template.Type != TEMPLATETYPE.SMART_DEV)
                {
                    return Visibility.Collapsed;
                }
            }

            return Visibility.Visible;
        }

        /// <summary>
        /// Splits the incoming string on single spaces, giving one element per binding source; the
        /// value must be a string.
        /// </summary>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            return ((string)value).Split(' ');
        }

    }

    /// <summary>
    /// 告警设备节点转换器
    /// </summary>
    public class AlarmDeviceConverter : IValueConverter
    {
        /// <summary>
        /// 在设备树中将设备直接上挂在前置机节点上
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is ObjMonitoredVM)
            {
                var item = value as ObjMonitoredVM;
                var model = item.Model;

                // The checks run top to bottom. A node flagged IsGateWay or IsServer, a node
                // without a parent, and a node whose parent is flagged IsGateWay or IsServer all
                // show their own name.
                if (model.Template.IsGateWay || model.Template.IsServer)
                {
                    return model.Name;
                }
                else if (model.Parent == null)
                {
                    return model.Name;
                }
                else if (model.Parent.Template.IsGateWay || model.Parent.Template.IsServer)
                {
                    return model.Name;
                }
                else if (model.Parent != null)
                {
                    // Every other node shows its parent's name. For example, a node whose parent
                    // has neither flag shows that parent's name instead of its own.
                    return model.Parent.Name;
                }
                else
                {
                    return model.Name;
                }
            }
            else
            {
                // Items that are not ObjMonitoredVM yield null.
                return null;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
