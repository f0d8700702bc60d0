/*
 * Describes one device found by a network search. It builds on the gateway info, so it carries the
 * connection fields, and adds list-view state: IsSelected, IsAdded and IsAddedDescr raise
 * PropertyChanged when set, while the identity and description properties do not. GateWayExUUID is
 * a separate plain record used to look up an already added device by IP, with exist and objId
 * carrying the result.
 */
using System.ComponentModel;

namespace PelreTor.Model.JsObjEx
{
    /// <summary>
    /// 搜索到的网络视频设备（ONVIF 或私有协议搜索的应答）
    /// </summary>
    public class OnvifEncoder : JsGatewayInfoEx, INotifyPropertyChanged
    {
        private bool isSelected;
        private bool isAdded;
        private string isAddedDescr = string.Empty;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 设备标识，即 uuid
        /// </summary>
        public string UUID
        {
            // Wraps the uuid member inherited from the base types, so UUID and uuid read and write
            // the same value.
            get { return uuid; }
            set { uuid = value; }
        }

        /// <summary>
        /// 列表序号
        /// </summary>
        public int seq { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// 设备类型（作为新设备的模板 Id）
        /// </summary>
        public string StrType { get; set; }

        public string Hardware { get; set; }

        /// <summary>
        /// 应答中的范围列表（空格分隔）
        /// </summary>
        public string OnvfiScopes { get; set; }

        public bool IsSelected
        {
            get { return isSelected; }
            set { isSelected = value; OnPropertyChanged("IsSelected"); }
        }

        /// <summary>
        /// 是否已添加为设备
        /// </summary>
        public bool IsAdded
        {
            get { return isAdded; }
            set { isAdded = value; OnPropertyChanged("IsAdded"); }
        }

        public string IsAddedDescr
        {
            get { return isAddedDescr; }
            set { isAddedDescr = value; OnPropertyChanged("IsAddedDescr"); }
        }

        /// <summary>
        /// Checked for null first, so setting the flags before a list binds to the object just
        /// stores them.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    /// <summary>
    /// 按 IP 查找已添加设备的条件与结果（exist 为 1 表示已添加，objId 为其设备 Id）
    /// </summary>
    public class GateWayExUUID
    {
        public int objId { get; set; }

        public string uuid { get; set; }

        public int exist { get; set; }

        public string ip { get; set; }

        public string name { get; set; }
    }
}
