/*
 * Describes device templates. An ObjTemplate carries a type, a catalog and a set of ObjProperty
 * entries, each holding the MeteRef list for one property value. FindProperty picks a property by
 * Id. The Is* flags classify the template by Type, except IsChannel, which checks Catalog. Members
 * marked JsonIgnore are skipped by Newtonsoft.Json, so Id, Md5, Properties, ChidrenId and the Is*
 * flags are neither written to nor read from JSON.
 */
using FenroRen.ObjM.Model;
using GARNOVIA.Common;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;

namespace FenroRen.Template.Model
{
    /// <summary>
    /// Only Name raises a change notification, through Notify from CanNotifyPropertyChanged; Id and
    /// Metes do not.
    /// </summary>
    public class ObjProperty : CanNotifyPropertyChanged, IHasIdName
    {
        private string name;

		/// <summary>
		/// 设备属性
		/// </summary>
        public string Name
        {
            get { return name; }
            set
            {
                name = value;
                this.Notify("Name");
            }
        }

		/// <summary>
		/// 属性值，对应实例值，对应设备类型或业务
		/// </summary>
        public string Id { get; set; }
		
		/// <summary>
		/// 量
		/// </summary>
        public ObservableCollection<MeteRef> Metes { get; set; }

        public ObjProperty()
        {
            // Metes starts empty, so callers can add to it without a null check.
            this.Metes = new ObservableCollection<MeteRef>();
        }
    }

    

    public class ObjTemplate: IHasIdName
    {
        /// <summary>
        /// 设备类型，与属性id对应
        /// </summary>
		[Newtonsoft.Json.JsonIgnore()]
		public virtual string Id { get; set; }
		
		/// <summary>
		/// 设备名称
		/// </summary>
        public virtual string Name { get; set; }

        /// <summary>
        /// 业务标签,用于多种业务 如 消防（FIRE）
        /// </summary>
        public virtual string Catalog { get; set; }

        public StreamType StreamString { get; set; }

        /// <summary>
        /// Defaults to "0" until set; the property is a plain wrapper around this field.
        /// </summary>
        private string _SdkConnectType = "0";
        public string SdkConnectType {
            get {
                return _SdkConnectType;
            }
            set {
                _SdkConnectType = value;
            } 
        }

        public override string ToString()
        {
            // Prefixes Name with the localized LNG_NameNM text; a null Name yields just the
            // prefix.
            return TelsaFen.Common.IsFitLanguageService.GetString("LNG_NameNM") + Name;
        }

        /// <summary>
        /// 设备类型，gateway、remotor、module、channel
        /// </summary>
        public virtual TEMPLATETYPE Type { get; set; }
        
        /// <summary>
        /// 模板md5
        /// </summary>
		[Newtonsoft.Json.JsonIgnore()]
		public string Md5 { get; set; }

        public ObjProperty FindProperty(string Id)
        {
            // Returns the first property whose Id matches exactly, or null when none does.
            return this.Properties.Where(cc => cc.Id == Id).FirstOrDefault();
        }

        /// <summary>
        /// 属性集
        /// </summary>
		[Newtonsoft.Json.JsonIgnore()]
		public ObservableCollection<ObjProperty> Properties { get; set; }

        /// <summary>
        /// 判断是否是网关
        /// </summary>
		[Newtonsoft.Json.JsonIgnore()]
		public bool IsGateWay {
            get {
                return Type == TEMPLATETYPE.GATEWAY;
            }
        }

        /// <summary>
        /// 判断是否是服务
        /// </summary>
		[Newtonsoft.Json.JsonIgnore()]
		public bool IsServer {
            get {
                return Type == TEMPLATETYPE.SERVER;
            }
        }

        /// <summary>
        /// 判断是否是区域
        /// </summary>
		[Newtonsoft.Json.JsonIgnore()]
		public bool IsArea
        {
            get
            {
                return Type == TEMPLATETYPE.AREA;
            }
        }
        /// <summary>
        /// 判断是否是模块
        /// </summary>
		[Newtonsoft.Json.JsonIgnore()]
		public bool IsModule
        {
            get
            {
                return Type == TEMPLATETYPE.MODULE;
            }
        }
        /// <summary>
        /// 判断是否是通道
        /// </summary>
		[Newtonsoft.Json.JsonIgnore()]
		public bool IsChannel
        {
            get
            {
                // Unlike the other Is* flags this checks Catalog rather than Type, and the
                // comparison with the CHANNEL name is case-sensitive. ObjMonitored.DevHandle makes
                // its own case-insensitive check.
                return Catalog == m_devType.CHANNEL.ToString();
            }
        }
        public ObjTemplate()
        {
            // Both collections start empty, and because they are JsonIgnore, a template built by
            // Newtonsoft.Json keeps them empty until other code fills them.
            this.Properties = new ObservableCollection<ObjProperty>();
            this.ChidrenId = new List<string>();
        }

        [Newtonsoft.Json.JsonIgnore()]
        public List<string> ChidrenId { get; set; }
    }

}
