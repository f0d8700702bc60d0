/*
 * Wraps one monitored object for editing in a property grid, exposing its id, name, template,
 * business id, manufacturer and parent, plus batch-creation settings. Some properties read and
 * write the wrapped ObjMonitored directly. BusinessId, ParentId and TemplateId instead keep a
 * local copy, which is filled from the object on first read while it is empty. Setting
 * ObjMonitored raises change notifications so bound fields refresh, and Clone builds a new option
 * around a clone of the wrapped object.
 */
using System;
using FenroRen.ObjM.Model;
using PelreTor.Ctrl;
using GARNOVIA.Common;
using System.ComponentModel;

namespace PelreTor.Model
{
    /// <summary>
    /// 模板选项
    /// </summary>
    public class TemplateOption : CanNotifyPropertyChanged, ICloneable
    {
        #region 重载
        //这里重写TOString方法，是因为PropertyGrid需要简略显示Care属性的值
        public override string ToString()
        {
            return "基础配置";
        }
        #endregion

        #region 基础数据
        private ObjMonitored objMonitored;
        public ObjMonitored ObjMonitored
        {
            get
            {
                return objMonitored;
            }
            set
            {
                // Assigning the same instance does nothing and fires no notifications; a new
                // instance refreshes the name and signals ObjMonitored, Template and ClassName.
                if (objMonitored != value)
                {
                    objMonitored = value;
                    // Writes the model's own name back through MonitoredName, whose setter raises
                    // the Name notification; a null object yields an empty name.
                    MonitoredName = objMonitored == null ? "" : objMonitored.Name;
                    Notify("ObjMonitored");
                    Notify("Template");
                    Notify("ClassName");
                }
            }
        }

        private string businessId = string.Empty;
        /// <summary>
        /// 行业id，如国标ID编号
        /// </summary>
        [DisplayName("行业ID")]
        [Description("设备对应的行业ID,如国标id")]
        [Category("基础配置")]
        public string BusinessId
        {
            get
            {
                // While the local value is empty it is copied from the wrapped object, so once it
                // is non-empty, later changes on the object are not picked up here.
                if (string.IsNullOrEmpty(businessId) && ObjMonitored != null)
                {
                    businessId = ObjMonitored.BusinessId;
                }
                return businessId;
            }
            set
            {
                businessId = value;
                // Writes both the local copy and the wrapped object, so an object must already be
                // assigned.
                objMonitored.BusinessId = value;
                Notify("BusinessId");
            }
        }

        private string channelNumber;
        /// <summary>
        /// 通道数
        /// </summary>
        [DisplayName("通道数")]
        [Description("设备的连接通道,若创建NVR设备,则会创建对应数量的通道,请谨慎填写")]
        [Category("基础配置")]
        public string ChannelNumber
        {
            get
            {
                return channelNumber;
            }
            set
            {
                channelNumber = value;
                Notify("ChannelNumber");
            }
        }

        private string templateId = string.Empty;
        /// <summary>
        /// 模板名称
        /// </summary>
        [DisplayName("(类型)模板")]
        [Description("选择被监控对象(类型)模板,必选")]
        [Category("(类型)模板信息")]
        public string TemplateId
        {
            get
            {
                // An empty local id falls back to the wrapped object's template id, so the object
                // and its template must be set before the first read.
                if (string.IsNullOrEmpty(templateId))
                {
                    templateId = ObjMonitored.Template.Id;
                }
                return templateId;
            }
            set
            {
                // Null assignments are ignored, keeping the previous id and raising no
                // notification.
                if (value != null)
                {
                    templateId = value;
                    Notify("TemplateId");
                }
            }

        }

        /// <summary>
        /// 对象Id
        /// </summary>
        [DisplayName("Id")]
        [Description("被监控对象在系统中的Id,系统自动生成")]
        [Category("对象属性")]
        public string Id
        {
            get
            {
                return ObjMonitored.Id;
            }

        }

        /// <summary>
        /// 对象名称
        /// </summary>
        [DisplayName("名称")]
        [Description("被监控对象在系统中的名称，必填")]
        [Category("对象属性")]
        public string MonitoredName
        {
            get
            {
                return objMonitored.Name;
            }
            set
            {
                // The name is written only when an object is wrapped, but the Name notification is
                // raised either way.
                if (objMonitored != null)
                {
                    objMonitored.Name = value;
                }
                Notify("Name");
            }
        }

        private string parentId = string.Empty;
        /// <summary>
        ///父节点
        /// </summary>
        [DisplayName("父节点")]
        [Browsable(false)]
        [Description("被监控对象在显示视图中父节点的名称")]
        [Category("视图属性")]
        public string ParentId
        {
            get
            {
                if (string.IsNullOrEmpty(parentId) && ObjMonitored != null)
                {
                    parentId = ObjMonitored.ParentId;
                }
                return parentId;
            }
            set
            {
                // Only the local copy changes; the wrapped object's ParentId is left as it was.
                parentId = value;
                Notify("ParentId");
            }
        }

        /// <summary>
        /// 设备厂商
        /// </summary>
        [DisplayName("设备厂商")]
        [Category("基础配置")]
        [Description("设备厂商编号")]
        public string ManufacturerId
        {
            get
            {
                // Reads and writes pass straight through to the wrapped object, with no local
                // copy.
                return ObjMonitored.ManuFacturerId;
            }
            set
            {
                ObjMonitored.ManuFacturerId = value;
                Notify("ManufacturerId");
            }

        }

        #endregion 基础数据

        /// <summary>
        /// Kept as a string with a default of "0"; nothing here parses it as a number.
        /// </summary>
        private string _channelNumber_NVR = "0";
        [DisplayName("通道数")]
        [Description("设备的连接通道,若创建NVR设备,则会创建对应数量的通道,请谨慎填写")]
        [Category("基础配置")]
        public string ChannelNumber_NVR
        {
            get
            {
                return _channelNumber_NVR;
            }
            set
            {
                _channelNumber_NVR = value;
                Notify("ChannelNumber_NVR");
            }
        }

        /// <summary>
        /// Used as an on/off flag; the default of 0 means batch creation is off.
        /// </summary>
        private int _isBatchCreateDev = 0;
        /// <summary>
        /// 是否批量创建设备
        /// </summary>
        [Category("基础配置")]
        [Description("可以批量创建设备，若勾选则打开批量创建功能")]
        [DisplayName("批量创建设备")]
        public int isBatchCreateDev
        {
            get { return _isBatchCreateDev; }
            set { _isBatchCreateDev = value; Notify("isBatchCreateDev"); }
        }

        /// <summary>
        /// Number of devices to create in a batch, 1 by default.
        /// </summary>
        private int _batCreateDevNum = 1;
        /// <summary>
        /// 批量创建设备数量
        /// </summary>
        [DisplayName("批量创建设备数")]
        [Category("基础配置")]
        [Description("填入整数，用于创建相应数量的设备")]
        public int batCreateDevNum
        {
            get { return _batCreateDevNum; }
            set { _batCreateDevNum = value; Notify("batCreateDevNum"); }
        }

        #region ICloneable 成员

        /// <summary>
        /// Only the listed properties are copied; ChannelNumber and ChannelNumber_NVR start at
        /// their defaults in the copy.
        /// </summary>
        public object Clone()
        {
            // The wrapped object comes from its own Clone rather than being shared, and assigning
            // it runs the ObjMonitored setter's notifications on the new option.
            return new TemplateOption()
            {
                MonitoredName = this.MonitoredName,
                ObjMonitored = this.ObjMonitored.Clone(),
                ParentId = this.ParentId,
                TemplateId = this.TemplateId,
                BusinessId = this.BusinessId,
                ManufacturerId = this.ManufacturerId,
                isBatchCreateDev = this.isBatchCreateDev,         //批量创建设备属性赋值
                batCreateDevNum = this.batCreateDevNum
            };
        }

        #endregion ICloneable 成员
    }
}
