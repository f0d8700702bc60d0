/*
 * Binds a control option to one monitored object. DevId is the editable, serialized key, chosen in
 * a DeviceCombobox editor. Obj is the resolved object; it is hidden from the property grid and
 * excluded from XML serialization. FindObj resolves DevId through ObjCfgManager and stores the
 * result in Obj.
 */
using System.ComponentModel;
using System.Xml.Serialization;
using FenroRen.ObjM.Manager;
using FenroRen.ObjM.VM;
using IsFitDomain.Interface;

namespace ElvaDor.Ctrls
{
    /// <summary>
    /// 绑定到一个监控对象（设备）的控件选项
    /// </summary>
    public class DeviceBaseOpt : BindingOpt
    {
        private string _DevId;
        private ObjMonitoredVM _Obj;

        [Category("绑定")]
        [DisplayName("监控对象")]
        [Editor(typeof(ElvaDor.ObjMUI.DeviceCombobox), typeof(ElvaDor.ObjMUI.DeviceCombobox))]
        public string DevId
        {
            get { return _DevId; }
            set
            {
                _DevId = value;
                // Only raises DataChanged and does not refresh Obj, so FindObj must be called
                // again after DevId changes.
                this.DataChanged("DevId");
            }
        }

        /// <summary>
        /// DevId 对应的监控对象
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        public ObjMonitoredVM Obj
        {
            get { return _Obj; }
            set
            {
                _Obj = value;
                this.DataChanged("Obj");
            }
        }

        [Category("绑定")]
        [DisplayName("提示")]
        public string ToolTip { get; set; }

        [Category("绑定")]
        [DisplayName("静态文字")]
        public string StaticText { get; set; }

        /// <summary>
        /// 按 DevId 找到监控对象
        /// </summary>
        public ObjMonitoredVM FindObj()
        {
            this.Obj = ObjCfgManager.Instance.FindWorthObj(this.DevId);
            return this.Obj;
        }
    }
}
