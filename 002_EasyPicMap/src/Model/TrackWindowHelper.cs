/*
 * Builds the map control for a track window. Among the filtered images it picks the earliest by
 * SortTime whose device is one of the filtered devices, and opens the map holding that device. If
 * no image matches, the control is left without a chosen map.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using EasyPicMap.UI;
using FenroRen.ObjM.VM;

namespace EasyPicMap.Model
{
    /// <summary>
    /// 轨迹窗口的视图模型：显示第一张（按 SortTime）所选设备的图片所在的地图
    /// </summary>
    public class TrackWindowHelper
    {
        public TrackWindowHelper(ObservableCollection<ObjMonitoredVM> FilterListDevice, List<FaceImageFileInfo> FilterListImage)
        {
            this.AIMapFaceCtrl = new AIMapFace();
            FaceImageFileInfo first = FilterListImage.OrderBy(item => item.SortTime).FirstOrDefault(item => FilterListDevice.Any(device => device.Id == item.ObjVm.Id));
            if (first != null)
            {
                this.AIMapFaceCtrl.ShowDeviceMap(first.ObjVm.Id);
            }
        }

        /// <summary>
        /// 画轨迹的地图
        /// </summary>
        public AIMapFace AIMapFaceCtrl { get; private set; }
    }
}
