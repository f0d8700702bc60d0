/*
 * Binding options for a control tied to one measuring point of one monitored object. DevId and
 * MeteId are edited in the property grid and serialized. Obj and MeteFilter are excluded from XML
 * and live only in memory. Each bound setter raises DataChanged with its own property name.
 * FindObjMete resolves the object lazily from DevId and then looks MeteId up in it.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using FenroRen.ObjM.Manager;
using FenroRen.ObjM.Model;
using FenroRen.ObjM.VM;
using GARNOVIA.Common;
using IsFitDomain.Interface;

namespace ElvaDor.Ctrls
{
    /// <summary>
    /// 绑定到一个监控对象的一个测点的控件选项
    /// </summary>
    public class MeteBaseOpt : BindingOpt
    {
        private string _DevId;
        private string _MeteId;
        private ObjMonitoredVM _Obj;

        [Category("绑定")]
        [DisplayName("监控对象")]
        [Editor(typeof(ElvaDor.ObjMUI.DeviceCombobox), typeof(ElvaDor.ObjMUI.DeviceCombobox))]
        public string DevId
        {
            get { return _DevId; }
            set
            {
                // Obj is not reset here; FindObjMete resolves DevId only while Obj is null.
                _DevId = value;
                this.DataChanged("DevId");
            }
        }

        [Category("绑定")]
        [DisplayName("测点")]
        [Editor(typeof(ElvaDor.ObjMUI.CommonCombobox), typeof(ElvaDor.ObjMUI.CommonCombobox))]
        public string MeteId
        {
            get { return _MeteId; }
            set
            {
                _MeteId = value;
                this.DataChanged("MeteId");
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

        /// <summary>
        /// 测点下拉框中可选测点的条件；null 为全部
        /// </summary>
        [Browsable(false)]
        [XmlIgnore]
        public Func<VMObjBase<MeteInstance>, bool> MeteFilter { get; set; }

        /// <summary>
        /// 监控对象不可更改
        /// </summary>
        [Browsable(false)]
        public bool IsDisableObj { get; set; }

        /// <summary>
        /// 找到绑定的测点（先按 DevId 找到监控对象）；找不到返回 null
        /// </summary>
        public VMObjBase<MeteInstance> FindObjMete()
        {
            // The lookup runs only when no object is cached and DevId is non-empty. The result
            // goes through the Obj setter, so it also raises DataChanged("Obj").
            if (this.Obj == null && !string.IsNullOrEmpty(this.DevId))
            {
                this.Obj = ObjCfgManager.Instance.FindWorthObj(this.DevId);
            }
            // A missing object or an empty MeteId gives null; otherwise the object's FindMete
            // decides the result, including when the point is not found.
            if (this.Obj == null || string.IsNullOrEmpty(this.MeteId))
            {
                return null;
            }
            return this.Obj.FindMete(this.MeteId);
        }
    }
}
