/*
 * Map view model for the face map. Selecting an area loads that area's saved flat map, or a blank
 * one, and the canvas shows each placed device's name at its stored position. The track drawing
 * asks it where a device sits on the current map.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using EasyBusiness;
using FenroRen.Cache;

namespace EasyPicMap.UI
{
    /// <summary>
    /// 人脸地图的地图视图模型：选中区域显示它的设备平面图和图上的设备
    /// </summary>
    public class AIMapFaceVM : MapVM
    {
        /// <summary>
        /// 区域已保存的平面图，没有时为空白的新图
        /// </summary>
        public override void SelectedChange(DataTreeItem item)
        {
            if (item == null)
            {
                return;
            }
            this.SelectDataTreeItem = item;
            // A blank map is not registered in MapsManager until it is saved.
            this.m_ItemMap = MapsManager.Instance.SubItemMaps.Find(m => m.DataTreeItemID == item.Id) ?? new SubItemMap(item);
            this.LoadMap();
        }

        /// <summary>
        /// 图上的设备按保存的位置显示名称
        /// </summary>
        public override void LoadDeviceItems()
        {
            // Clears every child, including any track that AIMapFace has drawn.
            this.Canvas1.Children.Clear();
            SubItemMap map = this.m_ItemMap as SubItemMap;
            if (map == null)
            {
                return;
            }
            foreach (var location in map.ItemLocation)
            {
                TextBlock device = new TextBlock { Text = location.Key.Name };
                Canvas.SetLeft(device, location.Value.X);
                Canvas.SetTop(device, location.Value.Y);
                this.Canvas1.Children.Add(device);
            }
        }

        public override void SaveMap()
        {
            if (this.m_ItemMap != null)
            {
                this.m_ItemMap.SetMemento();
            }
        }

        /// <summary>
        /// 显示放着该设备的平面图
        /// </summary>
        public void ShowDeviceMap(string deviceId)
        {
            // The first saved flat map that lists the device wins; scene maps are not searched.
            SubItemMap map = MapsManager.Instance.SubItemMaps.Find(m => m.ItemLocation.Keys.Any(k => k.Id == deviceId));
            if (map != null)
            {
                this.SelectedChange(map.TreeItem);
            }
        }

        /// <summary>
        /// 设备在当前地图上的位置
        /// </summary>
        public bool FindDevicePoint(string deviceId, out Point point)
        {
            // point stays (0,0) whenever false is returned.
            point = new Point();
            SubItemMap map = this.m_ItemMap as SubItemMap;
            if (map == null)
            {
                return false;
            }
            // Keys are matched by Id, so a different DataTreeItem instance with the same Id still
            // finds the stored point.
            DataTreeItem device = map.ItemLocation.Keys.FirstOrDefault(k => k.Id == deviceId);
            if (device == null)
            {
                return false;
            }
            point = map.ItemLocation[device];
            return true;
        }
    }
}
