/*
 * Models one monitored object in the device tree: it holds identity, template, parent and child
 * links and measurement lists, and raises PropertyChanged for the fields a UI binds to. Several
 * getters read shared state in ObjCfgManager.Instance instead of their own fields. DevHandle goes
 * through the id map. channel and mapSDK_channel look in JsRouterCache under a lock and call
 * GetAllRouters when the Id is missing. Template must be set before DevHandle, ObjState, channel
 * or mapSDK_channel is read, because each of these dereferences it. Setting DevHandle also
 * rewrites ObjState, so a handle change triggers an online or offline notification.
 */
using FenroRen.ObjM.JsObj;
using FenroRen.ObjM.Manager;
using FenroRen.Template.Model;
using TelsaFen.Common;
using System;
using System.ComponentModel;
using System.Linq;
using System.Collections.Generic;

namespace FenroRen.ObjM.Model {
    /// <summary>
    /// Change notification goes through OnPropertyChanged below. Only properties whose setters call
    /// it notify listeners; auto-properties such as Id, Metes or Children do not.
    /// </summary>
    public class ObjMonitored : IHasIdName, INotifyPropertyChanged {


        /// <summary>
        /// Written by the DevHandle setter, but the getter never reads it; the value it returns
        /// comes from the ObjCfgManager id map.
        /// </summary>
        private int _devhandle;

        /// <summary>
        /// 设备句柄，室内唯一
        /// </summary>
        public int DevHandle {
            get {
                // Channel-catalog objects report their parent's handle when a parent exists.
                // Catalog is upper-cased first, so "channel" and "Channel" also match. Without a
                // parent, the lookup falls through to the object's own Id.
                if (this.Template.Catalog.ToUpper() == "CHANNEL")
                {
                    if (Parent != null)
                        return ObjCfgManager.Instance.GetIdMapId(Parent.Id);
                }
                return ObjCfgManager.Instance.GetIdMapId(this.Id);
            }
            set {
                _devhandle = value;
                // Stores the handle in the shared id map keyed by Id, so the getter reads back
                // what was written here.
                ObjCfgManager.Instance.SetorUpdateIdMapId(this.Id,_devhandle);
                //在线刷新状态
                if (_devhandle > 0) {
                    this.ObjState = OBJSTATE.ONLINE;
                } else {
                    this.ObjState = OBJSTATE.OFFLINE;
                }
                OnPropertyChanged("DevHandle");
            }
        }

        private OBJSTATE objState;//OBJSTATE
        private bool valueExceptionAlarm;//数值异常

        /// <summary>
        /// 是否有视频播放
        /// </summary>
        public bool HasVideoPlay { get; set; }

        /// <summary>
        /// 设备数据底库Id，22位
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 业务Id
        /// </summary>
        public string BusinessId { get; set; }

        /// <summary>
        /// 在线/离线状态，强制修改
        /// </summary>
        public OBJSTATE ObjState {
            get {
                //区域获取在线
                if (this.Template.Catalog.ToUpper() == "AREA") {
                    return OBJSTATE.ONLINE;
                } else
                    return objState;
            }

            set {
                objState = value;
                OnPropertyChanged("ObjState");
            }
        }

        /// <summary>
        /// 数值异常，强制修改
        /// </summary>
        public bool ValueExceptionAlarm {
            get {
                return valueExceptionAlarm;
            }

            set {
                valueExceptionAlarm = value;
                OnPropertyChanged("ValueExceptionAlarm");
            }
        }

        private int alarmCount = 0;
        public int AlarmCount {
            get {
                return alarmCount;
            }

            set {
                alarmCount = value;
                OnPropertyChanged("AlarmCount");
            }
        }

        /// <summary>
        /// 设备类型，与模板id一一对应
        /// </summary>
        public string obj_type { get; set; }

        /// <summary>
        /// Zero means "not set": the channel getter falls back to the router cache only while this
        /// is 0.
        /// </summary>
        private int _channel = 0;//通道号
        /// <summary>
        /// 通道号
        /// </summary>
        public int channel {
            get {
                //优先读取子模块通道号，没有读取父设备通道号
                if (_channel == 0) {
                    // Only templates with IsChannel set consult the router cache. For all other
                    // templates a zero _channel is returned as 0.
                    if (this.Template.IsChannel) {
                        // The cache object itself serves as the lock, so channel and
                        // mapSDK_channel readers serialize on it, including the GetAllRouters
                        // call.
                        lock (ObjCfgManager.Instance.JsRouterCache) {
                            //优先读取子模块
                            if (ObjCfgManager.Instance.JsRouterCache.ContainsKey(this.Id)) {
                                var param=ObjCfgManager.Instance.JsRouterCache.Where(i => i.Key == Id).FirstOrDefault().Value.param;
                                // A null or empty param becomes 0; otherwise it must parse as an
                                // integer. For example, "3" yields channel 3, while non-numeric
                                // text makes int.Parse throw.
                                return int.Parse(string.IsNullOrEmpty(param) ? "0" : param);
                            } else {
                                // On a cache miss, GetAllRouters is called and the lookup is
                                // repeated. If the Id is still absent, jsRouter is null, param
                                // stays empty and the result is 0.
                                ObjCfgManager.Instance.GetAllRouters();
                                JsRouter jsRouter = ObjCfgManager.Instance.JsRouterCache.Where(i => i.Key == Id).FirstOrDefault().Value;
                                string param = string.Empty;
                                if (jsRouter != null) {
                                    param = jsRouter.param;
                                }
                                return int.Parse(string.IsNullOrEmpty(param) ? "0" : param);
                            }
                        }
                    } else
                        return _channel;
                } else {
                    return _channel;
                }
            }
            set {
                _channel = value;
            }
        }

        /// <summary>
        /// Returned for non-channel templates, and for channel objects that still have no router
        /// entry after GetAllRouters.
        /// </summary>
        private string _mapSDK_channel = "-110";
        /// <summary>
        /// SDK通道号
        /// </summary>
        public string mapSDK_channel {
            get {
                if (this.Template.IsChannel) {
                    string result = _mapSDK_channel;
                    lock (ObjCfgManager.Instance.JsRouterCache) {
                        //优先读取子模块
                        if (ObjCfgManager.Instance.JsRouterCache.ContainsKey(this.Id)) {
                            // On a direct hit the router's mapSDK_channel is returned unchanged,
                            // even when empty. The retry path below maps an empty value to "0"
                            // instead.
                            result = ObjCfgManager.Instance.JsRouterCache.Where(i => i.Key == Id).FirstOrDefault().Value.mapSDK_channel;
                            return result;
                        } else {
                            ObjCfgManager.Instance.GetAllRouters();
                            JsRouter jsRouter = ObjCfgManager.Instance.JsRouterCache.Where(i => i.Key == Id).FirstOrDefault().Value;
                            if (jsRouter!=null) {
                                result = jsRouter.mapSDK_channel;
                                return string.IsNullOrEmpty(result) ? "0" : result;
                            }
                        }
                    }
                } 
                // Reached for non-channel templates, or when no router was found after the retry.
                return _mapSDK_channel;
            }
            set {
                _mapSDK_channel = value;
            }
        }

        public int status { get; set; }//设备状态
        
        /// <summary>
        /// New objects start out shown in the tree; the JsObjInfo constructor overwrites this with
        /// objInfo.showTree.
        /// </summary>
        private int showTree = (int)OBJSHOWTREE.SHOW;
        public int ShowTree {
            get {
                return this.showTree;
            }
            set {
                this.showTree = value;
                OnPropertyChanged("ShowTree");
            }
        }

        private string _name;
        /// <summary>
        /// 设备名称，不可唯一
        /// </summary>
        public string Name {
            get {
                return _name;
            }
            set {
                _name = value;
                OnPropertyChanged("Name");
            }
        }

        /// <summary>
        /// 模块配置量（状态，参数设置量），会从使用的值中选择配置量，通常用作界面展示或监控操作
        /// </summary>
        public List<MeteValue> CfgMetes { get; set; }

        private bool ischeck = false;
        /// <summary>
        /// 功能权限编辑模式
        /// </summary>
        public bool IsChecked {
            get {
                return this.ischeck;
            }
            set {
                this.ischeck = value;
                OnPropertyChanged("IsChecked");
            }
        }

        private ObjMonitored _Parent;//父对象

        public ObjMonitored Parent {
            get {
                return this._Parent;
            }
            set {
                this._Parent = value;
                // Keeps ParentId in step with Parent: a null parent gives "1", otherwise the
                // parent's Id is used.
                this._ParentId = value == null ? "1" : value.Id;
            }
        }

        /// <summary>
        /// 内部模板对象，可以查询模板对象属性
        /// </summary>
        public ObjTemplate Template { get; set; }


        

        private string _ParentId;//父对象ID

        public string ParentId {
            get {
                return this._ParentId;
            }
            // Protected, so outside this class and its subclasses ParentId changes only through
            // the Parent setter.
            protected set {
                this._ParentId = value;
            }
        }

        private bool isSelected = false;
        /// <summary>
        /// 指示是否选中
        /// </summary>
        public bool IsSelected {
            get {
                return this.isSelected;
            }
            set {
                this.isSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }

        private bool isExpanded = false;
        /// <summary>
        /// 指示是否展开
        /// </summary>
        public bool IsExpanded {
            get {
                return this.isExpanded;
            }
            set {
                this.isExpanded = value;
                OnPropertyChanged("IsExpanded");
            }
        }

        /// <summary>
        /// 子对象
        /// </summary>
        public List<ObjMonitored> Children { get; set; }

        /// <summary>
        /// 配置量（状态，参数设置量）
        /// </summary>
        public List<MeteInstance> Metes { get; set; }

        /// <summary>
        /// 模块所有使用的量
        /// </summary>
        public List<int> MeteNotUsed { get; set; }

        /// <summary>
        /// 语音关键字
        /// </summary>
        public string SpeechWord { get; set; }

        public string Version { get; set; }

        public string ManuFacturerId { get; set; }

        public string Model { get; set; }

        public string ChannelNumber { get; set; }

        public int CommunicationType { get; set; }

        /// <summary>
        /// Builds the shared MeteRef instances once per process, taking their names from
        /// IsFitLanguageService. When IsChinese is false, the offline and data-overrun refs are
        /// rebuilt with fixed English names but keep the same ids, types and levels.
        /// </summary>
        static ObjMonitored() {
            LastErr = new MeteRef("LastError", "99");
            OfflineAlarm = new MeteRef(IsFitLanguageService.GetString("LNG_DisconnectionAlarm"), "0", METETYPE.ALARM, (int)ALARMLV.NORMAL, "offline");
            SenserReportAlarm = new MeteRef(IsFitLanguageService.GetString("LNG_DataOverrunAlarm"), "999999991", METETYPE.ALARM, (int)ALARMLV.NORMAL, "value exception");
            PEFSUOfflineAlarm = new MeteRef(IsFitLanguageService.GetString("LNG_CustomKey42"), "076010", METETYPE.ALARM, (int)ALARMLV.SERIOUS, "offline");
            if (!IsFitLanguageService.IsChinese) {
                OfflineAlarm = new MeteRef("OffLineAlarm", "0", METETYPE.ALARM, (int)ALARMLV.NORMAL, "offline");
                SenserReportAlarm = new MeteRef("DataOverrunAlarm", "999999991", METETYPE.ALARM, (int)ALARMLV.NORMAL, "value exception");
            }
        }


        public ObjMonitored() { }
        /// <summary>
        /// 用于构造通用监控监控对象
        /// </summary>
        /// <param name="objInfo"></param>
        /// <param name="template"></param>
        public ObjMonitored(JsObjInfo objInfo, ObjTemplate template) {
            // Copies identity and display fields from objInfo. Parent stays null here; only
            // ParentId is set, directly through its protected setter.
            HasVideoPlay = false;
            this.ShowTree = objInfo.showTree ;
            BusinessId = objInfo.businessId;
            Children = new List<ObjMonitored>();
            this.Template = template;
            this.Id = objInfo.objId;
            this.Name = objInfo.name;
            this.Version = objInfo.version;
            this.ManuFacturerId = objInfo.manufacturerId;
            this.ParentId = objInfo.parentId.ToString();
            
            // An empty obj_type falls back to the template's Type name. For example, a GATEWAY
            // template gives "GATEWAY".
            obj_type = string.IsNullOrEmpty(objInfo.obj_type) ? template.Type.ToString() : objInfo.obj_type;
        }



        /// <summary>
        /// 用于复制
        /// </summary>
        /// <returns></returns>
        public ObjMonitored Clone() {
            // Shallow copy: the clone shares the same Children, Metes and MeteNotUsed lists.
            // ParentId is assigned after Parent, so the clone keeps this ParentId even when
            // Parent is not set.
            return new ObjMonitored {
                Children = this.Children,
                Metes = this.Metes,
                Template = this.Template,
                Id = this.Id,
                Name = this.Name,
                Parent = this.Parent,
                ParentId = this.ParentId,
                ShowTree = this.ShowTree,
                MeteNotUsed=this.MeteNotUsed,
                obj_type=this.obj_type
            };
        }

        /// <summary>
        /// Counts the other metes that share the target's TransType and have a numeric Id no
        /// greater than the target's. The result is the target's zero-based position within that
        /// transfer mode. For example, a target with Id 12 among same-type metes 5, 12 and 20 gives
        /// offset 1. Every Id must parse as an integer.
        /// </summary>
        public int GetMeteNoByTransMode(MeteInstance meteTarget) {
            int meteTargetId = int.Parse(meteTarget.Id);
            int offset = 0;
            foreach (var item in Metes) {
                // Compares string Ids so the target itself is not counted; any other entry with
                // the same Id string is skipped as well.
                if (item.Id == meteTarget.Id) continue;

                if(item.MeteTemplate.TransType == meteTarget.MeteTemplate.TransType)
                {
                    int id = int.Parse(item.Id);
                    if (meteTargetId >= id) {
                        offset++;
                    }
                }
            }
            

            return offset;
        }

        /// <summary>
        /// Adds a MeteInstance for mete unless its numeric Id appears in meteNotUsed; when that
        /// list is null, every mete is added. Metes must already exist, since neither constructor
        /// creates it.
        /// </summary>
        protected void AddMete(MeteRef mete, List<int> meteNotUsed, ObjProperty item) {
            bool used = false;

            if (meteNotUsed != null) {
                if (meteNotUsed.IndexOf(int.Parse(mete.Id)) != -1) {
                    used = true;
                }
            }
            if (!used) {
                Metes.Add(new MeteInstance(mete, item, this));
            }
        }
        /// <summary>
        /// Shared by all instances and assigned only in the static constructor.
        /// </summary>
        private static MeteRef LastErr;
        private static MeteRef OfflineAlarm;
        private static MeteRef SenserReportAlarm;
        private static MeteRef PEFSUOfflineAlarm;



        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged with the given name when any handler is attached; it is virtual,
        /// so subclasses can add their own behaviour.
        /// </summary>
        public virtual void OnPropertyChanged(string propName) {
            if (this.PropertyChanged != null) {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
        }
    }
}
