/*
 * Wraps one monitored object (a device, station or region node) for the client UI, exposing its
 * metes and child objects as view-model collections. The constructor builds the mete and child
 * collections once. The lookup, set-value, video-channel, alarm and tree-search methods all read
 * those collections or the underlying model. Refresh and scanning are handed to the shared
 * ObjCfgManager, and alarms are filtered from the shared AlarmManager lists by region or device
 * id. Whenever AlarmInfo changes meaningfully, property-change notification fires and then every
 * registered IDeviceLinkage is checked against this object.
 */
using GARNOVIA.Common;
using FenroRen.ExtendBusinessInterface;
using FenroRen.ObjM.JsObj;
using FenroRen.ObjM.Manager;
using FenroRen.ObjM.Model;
using FenroRen.Template.Model;
using TelsaFen.Common;
using System;
using System.Collections.Generic;
using System.Linq;



namespace FenroRen.ObjM.VM
{
    public class ObjMonitoredVM : VMObjBase<ObjMonitored>, IHasIdName
    {
        public ObjBusinessExtInterface ExtBusinessInterface { get; set; }
        /// <summary>
        /// Camera relations consulted by GetVideoChannel when this object has no stream mete of its
        /// own; the first entry is the default when no name matches, so list order matters.
        /// </summary>
        public List<JsVideoRelation> VideoRelations { get; set; }


        #region 构造

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="obj"></param>
        public ObjMonitoredVM(ObjMonitored obj)
            : base(obj)
        {
            // The mete view must be built before the back-reference loop below, and before
            // LogicMeteView, FindMete and IsAlarm are used, since all of them read MetesView.
            this.MetesView = new CollectionVMBase<VMObjBase<MeteInstance>>();
            this.MetesView.InitByType<MeteVM>(obj.Metes);
            // Each mete view gets a back-reference to this object; the cast assumes InitByType
            // created MeteVM instances, otherwise the assignment would hit a null reference.
            foreach (var mete in this.MetesView)
            {
                (mete as MeteVM).ObjVM = this;
            }
            // Children are wrapped once from the model's child list here; later changes to
            // obj.Children are not picked up unless the Children property is reassigned.
            this.Children = new CollectionVMBase<ObjMonitoredVM>(obj.Children);
            // Starts empty so GetVideoChannel can read Count without a null check; relations are
            // filled in from outside.
            this.VideoRelations = new List<JsVideoRelation>();
        }

        public ControlView GetControlView()
        {
            // The control view is looked up in a shared store keyed by this view-model instance,
            // so the same instance must be passed as was used when the control was registered.
            return GUI.CTRL.ControlStorage.GetControl(this);
        }

        /// <summary>
        /// logic metes
        /// </summary>
        private CollectionVMBase<VMObjBase<MeteInstance>> _LogincView;
        /// <summary>
        /// For smart-device templates this merges the device's own metes with those of its direct
        /// children, so logic lookups can reach child metes; for any other template it is simply
        /// MetesView.
        /// </summary>
        public CollectionVMBase<VMObjBase<MeteInstance>> LogicMeteView
        {
            get
            {
                if (this.Model.Template.Type == TEMPLATETYPE.SMART_DEV)
                {
                    // The merged view is built on first access and cached, so children or child
                    // metes added afterwards will not appear in it.
                    if (this._LogincView != null)
                        return this._LogincView;

                    this._LogincView = new CollectionVMBase<VMObjBase<MeteInstance>>(new List<MeteInstance>());
                    //增加本设备的智能测点
                    this._LogincView.AddRange(this.MetesView);

                    //增加子设备的智能测点
                    foreach (ObjMonitoredVM child in this.Children)
                    {
                        // Only one level of children is merged; a grandchild's metes are not
                        // included.
                        this._LogincView.AddRange(child.MetesView);
                    }

                    return this._LogincView;
                }
                else
                    return this.MetesView;
            }
        }
		
		public override string ToString()
        {
            // The localized format receives name, id and parent name in that order, with the
            // literal text null standing in when there is no parent.
            if (this.Model.Parent == null)
                return string.Format(IsFitLanguageService.GetString("LNG_CustomKey60"),
                    Model.Name,
                    this.Model.Id,
                    "null");
            else
                return string.Format(IsFitLanguageService.GetString("LNG_CustomKey60"),
                    Model.Name,
                    this.Model.Id,
                    this.Model.Parent.Name);
        }

        #endregion

        #region 检测数据

        /// <summary>
        /// 测点集合
        /// </summary>
        private CollectionVMBase<VMObjBase<MeteInstance>> _MetesView;
        /// <summary>
        /// 测点集合
        /// </summary>
        public CollectionVMBase<VMObjBase<MeteInstance>> MetesView
        {
            get { return _MetesView; }
            set { _MetesView = value; }
        }



        /// <summary>
        /// 视频设备
        /// 
        /// </summary>
        public bool HasStreamMete
        {
            get
            {
                // Any missing link in the model, template or catalog chain means the object is not
                // treated as having video.
                if (this.Model != null && this.Model.Template != null && this.Model.Template.Catalog != null)
                {
                    // The catalog list comes from the client property store, with a pipe-separated
                    // default used when the property is not set.
                    string catalog = ICSharpCode.Core.PropertyService.Get<string>("LocalClient_DevHasVideo", "CAMERA|IPC|DOMECAMERA|CHANNEL");
                    // This is a substring test on the whole list string, so a catalog such as IPC
                    // matches, and so would any catalog that is a fragment of an entry.
                    if (catalog.Contains(this.Model.Template.Catalog))
                    {
                        return true;
                    }
                }
                return false;
            }
        }


        public ONALARM_DELEGATE AlarmDelegate { get; set; }
          
        /// <summary>
        /// 第一个视频
        /// </summary>
        public GARNOVIA.Common.VMObjBase<MeteInstance> FirstStreamMete
        {
            get
            {
                // Only this object's own metes are searched, unlike FindStreamMetes, which also
                // covers child metes of smart devices.
                return MetesView
                    .Where(cc => cc.Model.MeteTemplate.TransType == TRANSTYPE.STREAM)
                    .FirstOrDefault();
            }
        }

        /// <summary>
        /// 设置值
        /// </summary>
        /// <param name="meteId"></param>
        /// <param name="value"></param>
        public void SetValue(string meteId, object value)
        {
            var mete = this.FindMete(meteId);
            if (mete != null)
            {
                // When the mete template has a unit, the value is stored as text with the unit
                // appended; for example, value 25 and unit V give the string 25V.
                if (!string.IsNullOrEmpty(mete.Model.MeteTemplate.Unit))
                {
                    mete.TrySetPropertyByName("Value", value + mete.Model.MeteTemplate.Unit);
                }
                else
                {
                    mete.TrySetPropertyByName("Value", value);
                }

                // The refresh time is stamped with local time after every successful set, whether
                // or not the value changed; an unknown meteId changes nothing.
                mete.TrySetPropertyByName("RefreshTime", DateTime.Now);
            }
        }
        /// <summary>
        /// 设置值
        /// </summary>
        /// <param name="meteId"></param>
        /// <param name="value"></param>
        public void SetReportTime(string meteId, object value)
        {
            var mete = this.FindMete(meteId);
            if (mete != null)
            {
                // The property name is lower-case reportTime, unlike the capitalized Value and
                // RefreshTime used by SetValue.
                mete.TrySetPropertyByName("reportTime", value);
            }
        }

        /// <summary>
        /// 刷新单个测点
        /// </summary>
        /// <param name="mete"></param>
        public int RefreshMete(VMObjBase<MeteInstance> mete)
        {
            int result = 0;
            // The status code comes entirely from ObjCfgManager.Refresh through its out parameter
            // and is returned unchanged.
            FenroRen.ObjM.Manager.ObjCfgManager.Instance.Refresh(mete, out result);
            return result;
        }

        /// <summary>
        /// 刷新单个测点
        /// </summary>
        /// <param name="mete"></param>
        public int RefreshMete(string meteId)
        {
            var mete = this.FindMete(meteId);
            // -1 signals that the mete id is not among this object's own metes; it is returned
            // before any refresh is attempted.
            if (mete == null)
                return -1;

            return this.RefreshMete(mete);
        }

        /// <summary>
        /// 设置值
        /// </summary>
        /// <param name="meteId"></param>
        /// <param name="value"></param>
        public void SetValueByAliasName(string meteAliasName, object value)
        {
            // Matches on the template alias rather than the instance id; unlike SetValue, no unit
            // is appended and RefreshTime is not stamped.
            var mete = this.MetesView
                .Where(cc => cc.Model.MeteTemplate.AliasId == meteAliasName)
                .FirstOrDefault();

            if (mete != null)
            {
                mete.TrySetPropertyByName("Value", value);
            }
        }

        /// <summary>
        /// 查找测点
        /// </summary>
        /// <param name="meteId"></param>
        /// <returns></returns>
        public VMObjBase<MeteInstance> FindMete(string meteId)
        {
            return this.MetesView
                .Where(cc => cc.Model.Id == meteId)
                .FirstOrDefault();
        }

        /// <summary>
        /// 查找测点
        /// </summary>
        /// <param name="meteName"></param>
        /// <returns></returns>
        public VMObjBase<MeteInstance> FindMeteByName(string meteName)
        {
            // Name comparison is exact and case-sensitive, and a mete with a null name would throw
            // here.
            return this.MetesView
                .FirstOrDefault(item => item.Model.Name.Equals(meteName));
        }

        /// <summary>
        /// 查找逻辑测点,库无此数据
        /// </summary>
        /// <param name="meteId"></param>
        /// <returns></returns>
        public VMObjBase<MeteInstance> FindLogicMete(string meteId)
        {
            // Goes through LogicMeteView, so for a smart device a child's mete id is found as
            // well; for other templates this behaves like FindMete.
            return this.LogicMeteView
                .Where(cc => cc.Model.Id == meteId)
                .FirstOrDefault();
        }

        /// <summary>
        /// 查找现场测点
        /// </summary>
        /// <param name="aliasId"></param>
        /// <returns></returns>
        public VMObjBase<MeteInstance> FindMeteByAliasId(string aliasId)
        {
            return this.MetesView
                .Where(cc => cc.Model.MeteTemplate.AliasId == aliasId)
                .FirstOrDefault();
        }

        /// <summary>
        /// 查找所有视频测点
        /// </summary>
        /// <returns></returns>
        public List<VMObjBase<MeteInstance>> FindStreamMetes()
        {
            // Returns a new list on each call, covering child metes for smart devices; it is empty
            // when there are no stream metes.
            return this.LogicMeteView
                .Where(mete => mete.Model.MeteTemplate.TransType == TRANSTYPE.STREAM)
                .ToList();
        }

        /// <summary>
        /// 查找现场逻辑測點
        /// </summary>
        /// <param name="aliasId"></param>
        /// <returns></returns>
        public VMObjBase<MeteInstance> FindLogicMeteByAliasId(string aliasId)
        {
            return this.LogicMeteView
                .Where(cc => cc.Model.MeteTemplate.AliasId == aliasId)
                .FirstOrDefault();
        }

        #endregion

        /// <summary>
        /// 增加告警数量
        /// </summary>
        /// <param name="offset"></param>
        public void AddAlarmCount(int offset)
        {
            // Offset may be negative to decrease the count; nothing clamps the result, so it can
            // go below zero.
            this.Model.AlarmCount += offset;

            // The new total is logged before listeners are notified.
            LogHelper.Info(this, this.Model.AlarmCount.ToString());

            this.Notify("AlarmCount");
        }

        private bool _IsAlarm;
        /// <summary>
        /// 是否告警
        /// </summary>
        public bool IsAlarm
        {
            get
            {
                // The result is recomputed on every read by scanning the current metes; _IsAlarm
                // only records the last answer and is not read back here.
                foreach (var item in this.MetesView)
                {
                    if (item.Model.AlarmInfo != null)
                    {
                        if (item.Model.Value.Equals("END"))
                        {
                            if (item.Model.AlarmInfo.State.currentState.Equals("closed"))
                            {
                                // An "END" mete whose alarm is "closed" is skipped and the scan
                                // goes on to the remaining metes.
                                continue;
                            }
                        }
                        else if (item.Model.AlarmInfo != null)
                        {
                            // Only a mete whose value is BEGIN and whose alarm state is anything
                            // other than closed makes the object count as alarming; END metes
                            // never do, whatever their state.
                            if (item.Model.Value.Equals("BEGIN"))
                            {
                                if (!item.Model.AlarmInfo.State.currentState.Equals("closed"))
                                {
                                    _IsAlarm = true;
                                    return true;
                                }
                            }
                        }
                    }
                }
                _IsAlarm = false;
                return false;
            }
        }


        private CollectionVMBase<ObjMonitoredVM> _Children;
        /// <summary>
        /// 站端设备的下一级列表
        /// </summary>
        public CollectionVMBase<ObjMonitoredVM> Children
        {
            get { return _Children; }
            set
            {
                _Children = value;
            }
        }

        #region 刷新子设备

        /// <summary>
        /// 刷新子设备
        /// </summary>
        public void BeginRefresh(int timespan, bool isScanChildren)
        {
            // Scanning is owned by ObjCfgManager; timespan is passed through as the scan interval,
            // and isScanChildren lets the manager include child objects. Pair with EndRefresh.
            FenroRen.ObjM.Manager.ObjCfgManager.Instance.BeginScan(this, timespan, isScanChildren);
        }

        /// <summary>
        /// 停止扫描
        /// </summary>
        public void EndRefresh()
        {
            // Stops the scan registered for this same instance by BeginRefresh.
            FenroRen.ObjM.Manager.ObjCfgManager.Instance.StopScan(this);
        }

        #endregion
        #region 取数据通道

        /// <summary>
        /// 获取单个逻辑测点实时数据的通道，可获取站端设备下面子设备的逻辑测点
        /// </summary>
        /// <param name="meteId"></param>
        /// <returns></returns>
        public DataChannel GetLogicDataChannel(string meteId)
        {
            // The channel is created for this object and a mete id; per the summary, the id may
            // belong to a child's logic mete.
            return DataChannel.CreateChannel(this, meteId);
        }


        /// <summary>
        /// 获取视频通道
        /// </summary>
        /// <returns></returns>
        private VideoChannel GetVideoChannelByRelation(JsVideoRelation relation)
        {
            // The camera is resolved by id through the manager, and the channel is then taken from
            // that camera's own GetVideoChannel using the relation's mete id. A camera not known
            // to the manager yields null.
            ObjMonitoredVM camera = ObjCfgManager.Instance.FindWorthObj(relation.cameraId);
            if (camera != null)
            {
                return camera.GetVideoChannel(relation.videoMeteId.ToString());
            }

            return null;
        }

        /// <summary>
        /// 获取视频通道
        /// </summary>
        /// <returns></returns>
        public VideoChannel GetVideoChannel(string meteId, string viewName = null)
        {
            VMObjBase<MeteInstance> mvm = null;

            // Both -1 and an empty or null id mean pick a default stream for this object.
            if (meteId == "-1" || string.IsNullOrEmpty(meteId))
            {
                mvm = this.FirstStreamMete;
                if (mvm == null)
                {
                    // With no stream mete of its own, the object falls back to a related camera;
                    // with no relations either, mvm stays null and the method returns null below.
                    if (this.VideoRelations.Count >= 1)
                    {
                        var tmpVR = VideoRelations[0];
                        if (viewName != null)
                        {
                            //按名称获取相机
                            //查找不到名称匹配的情况下，按VideoRelations第一个相机的
                            foreach (var vr in VideoRelations)
                            {
                                // The loop does not stop at the first match, so if several
                                // relations share viewName, the last one wins; with no match the
                                // first relation is kept.
                                if (vr.name == viewName)
                                {
                                    tmpVR = vr;
                                }
                            }
                        }

                        // The camera is moved to the relation's preset before the channel is
                        // obtained.
                        Extend.OnvifCameraCtrl.GotoLogicPreset(tmpVR);

                        return GetVideoChannelByRelation(tmpVR);
                    }
                }
            }
            else
            {
                mvm = this.MetesView.Where(cc => cc.Model.Id == meteId).FirstOrDefault();
            }

            if (mvm == null)
            {
                return null;
            }

            // A stream mete is played directly; any other mete must be mapped to a camera relation
            // first.
            if (mvm.Model.MeteTemplate.TransType == TRANSTYPE.STREAM)
            {
                return VideoChannel.CreateVideoChannel(mvm, VideoChannel.PLAY_TYPE.VIDEO);
            }
            else
            {
                JsVideoRelation relation =null; 
                // The controller both moves the camera and reports which relation applies; if it
                // reports none, no channel is returned.
                Extend.OnvifCameraCtrl.GotoLogicPrest(mvm, out relation);
                if (relation != null)
                {
                    return GetVideoChannelByRelation(relation);
                }
                else
                {
                    return null;
                }
            }
        }

        public string GetStreetName()
        {
            // Config entries are matched to metes by id, and the first non-empty value whose mete
            // carries the street label is returned; empty text means none was found.
            foreach (var mete in this.Model.CfgMetes)
            {
                MeteInstance mi = this.Model.Metes.Find(item => item.Id == mete.meteId);
                if (mi != null)
                {
                    if (mi.Name.Equals("街道"))
                    {
                        if (!string.IsNullOrEmpty(mete.value))
                        {
                            return mete.value;
                        }
                    }
                }
            }
            return string.Empty;
        }
        public string GetCfgMeteValue(string meteId)
        {
            // The first config entry with this mete id wins; its value is returned as stored,
            // which may itself be null, and a missing entry gives empty text.
            MeteValue mv = this.Model.CfgMetes.FirstOrDefault(item => item.meteId == meteId);
            if (mv != null)
            {
                return mv.value;
            }
            return string.Empty;
        }
        public System.Windows.Point GetGISPosition()
        {
            // Defaults to (0, 0); a coordinate stays 0 when its label is absent or its text does
            // not parse.
            System.Windows.Point p = new System.Windows.Point();
            foreach (var mete in this.Model.CfgMetes)
            {
                MeteInstance mi = this.Model.Metes.Find(item => item.Id == mete.meteId);
                if (mi != null)
                {
                    double t = 0;
                    // X takes the longitude label and Y the latitude label. A later matching entry
                    // overwrites an earlier one, and parsing uses the current culture's number
                    // format.
                    if (mi.Name.Equals("经度"))
                    {
                        if (!string.IsNullOrEmpty(mete.value))
                        {
                            if (double.TryParse(mete.value, out t))
                            {
                                p.X = t;
                            }
                        }
                    }
                    else if (mi.Name.Equals("纬度"))
                    {
                        if (!string.IsNullOrEmpty(mete.value))
                        {
                            if (double.TryParse(mete.value, out t))
                            {
                                p.Y = t;
                            }
                        }
                    }
                }
            }
            return p;
        }
        #endregion
        #region 告警相关

        /// <summary>
        /// 当前设备下所有告警
        /// </summary>
        public List<Alarm.VM.AlarmVM> GetAllAlarms()
        {
            // Each call takes a snapshot copy of the manager's alarm list, then narrows it to this
            // object.
            var lstAllAlarms = FenroRen.Alarm.Manager.AlarmManager.Instance.AlarmView.ToList();

            return this.GetObjAlarms(lstAllAlarms);
        }

        /// <summary>
        /// 当前设备下所有未处理告警
        /// </summary>
        public List<Alarm.VM.AlarmVM> GetAllUnconfirmedAlarms()
        {
            var lstAllAlarms = FenroRen.Alarm.Manager.AlarmManager.Instance.AlarmWaitingConfirming.ToList();

            return this.GetObjAlarms(lstAllAlarms);
        }

        /// <summary>
        /// 当前设备下所有已处理告警
        /// </summary>
        public List<Alarm.VM.AlarmVM> GetAllConfirmedAlarms()
        {
            var lstAllAlarms = FenroRen.Alarm.Manager.AlarmManager.Instance.AlarmConfirmed.ToList();

            return this.GetObjAlarms(lstAllAlarms);
        }

        /// <summary>
        /// Branches are tested from the widest level to the narrowest, and the first one the
        /// template satisfies decides the filter. A country sees every alarm, a province matches
        /// provinceId, and so on down to station; any other object is matched as a device by
        /// DeviceId.
        /// </summary>
        private List<Alarm.VM.AlarmVM> GetObjAlarms(List<Alarm.VM.AlarmVM> lstAllAlarms)
        {
            var result = new List<Alarm.VM.AlarmVM>();

            // Convert.ToInt32 turns a null Id into 0 and throws FormatException for a non-numeric
            // Id, so alarm filtering needs numeric object ids.
            int objId = Convert.ToInt32(this.Id);

            if (Template.Extend.ObjTemplateEx.IsCountry(this.Model.Template))
            {
                // The snapshot list itself is returned, not a filtered copy.
                result = lstAllAlarms;
            }
            else if (Template.Extend.ObjTemplateEx.IsProvince(this.Model.Template))
            {
                result = lstAllAlarms.Where(item => item.Model.provinceId == objId).ToList();
            }
            else if (Template.Extend.ObjTemplateEx.IsCity(this.Model.Template))
            {
                result = lstAllAlarms.Where(item => item.Model.cityId == objId).ToList();
            }
            else if (Template.Extend.ObjTemplateEx.IsDistrict(this.Model.Template))
            {
                result = lstAllAlarms.Where(item => item.Model.districtId == objId).ToList();
            }
            else if (Template.Extend.ObjTemplateEx.IsStation(this.Model.Template))
            {
                result = lstAllAlarms.Where(item => item.Model.stationId == objId).ToList();
            }
            else
            {
                // Device alarms carry the id as text, so the parsed number is turned back into a
                // string; for example, Id 0042 becomes 42 and would not match a DeviceId stored as
                // 0042.
                result = lstAllAlarms.Where(item => item.Model.DeviceId == objId.ToString()).ToList();
            }

            return result;
        }
        #endregion
        #region 关系树相关

        /// <summary>
        /// Returns, depth-first, children whose catalog contains the given text, each parent listed
        /// before its descendants; isDescendant false limits the search to direct children.
        /// </summary>
        public List<ObjMonitoredVM> GetChildrenByCatalog(string catalog, bool isDescendant)
        {
            //查找包含catalog的设备
            List<ObjMonitoredVM> lstObjVM = new List<ObjMonitoredVM>();

            Action<IList<ObjMonitoredVM>> findChildren = null;
            //通过t和parent判断子节点是对应件/四级部件
            findChildren = (objVMs) =>
            {
                if (objVMs != null && objVMs.Count > 0)
                {
                    foreach (ObjMonitoredVM ovm in objVMs)
                    {
                        try
                        {
                            // Nodes without a template or catalog are skipped as matches, but
                            // their children are still searched.
                            if (ovm.Model.Template != null && ovm.Model.Template.Catalog != null)
                            {
                                if (ovm.Model.Template.Catalog.Contains(catalog))
                                {
                                    lstObjVM.Add(ovm);
                                }
                            }

                            if (isDescendant && ovm.Children.Count > 0)
                            {
                                findChildren(ovm.Children);
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failure on one node is logged and the loop moves on to its
                            // siblings, so the result may be partial without the caller being
                            // told.
                            LogHelper.Exception(ex);
                        }
                    }
                }
            };


            try
            {
                findChildren(this.Children);
            }
            catch (Exception ex)
            {
                LogHelper.Exception(ex);
            }


            return lstObjVM;
        }

        /// <summary>
        /// Same depth-first walk as GetChildrenByCatalog, but driven by a predicate over the
        /// template and with no exception handling, so a throwing predicate or a null Children
        /// aborts the whole call.
        /// </summary>
        public List<ObjMonitoredVM> GetChildrens(Func<ObjTemplate, bool> func, bool isDescendant = true)
        {
            //查找符合条件的设备
            List<ObjMonitoredVM> lstObjVM = new List<ObjMonitoredVM>();

            Action<IList<ObjMonitoredVM>> findChildren = null;
            //通过t和parent判断子节点是对应件/四级部件
            findChildren = (objVMs) =>
            {
                if (objVMs != null && objVMs.Count > 0)
                {
                    foreach (ObjMonitoredVM ovm in objVMs)
                    {
                        // The predicate receives the template as stored, which may be null, so it
                        // must handle that itself.
                        if (func(ovm.Model.Template))
                        {
                            lstObjVM.Add(ovm);
                        }

                        if (isDescendant && ovm.Children.Count > 0)
                        {
                            findChildren(ovm.Children);
                        }
                    }
                }
            };

            findChildren(this.Children);

            return lstObjVM;
        }

        /// <summary>
        /// 递归查找最近的父节点
        /// </summary>
        /// <param name="catalog"></param>
        /// <returns></returns>
        public ObjMonitoredVM GetParentByCatalog(string catalog)
        {
            //查找符合条件的设备
            Func<ObjMonitored, ObjMonitoredVM> findParent = null;
            //通过t和parent判断子节点是对应件/四级部件
            findParent = (obj) =>
            {
                // The walk starts from this object's parent, never from the object itself, and
                // ends with null at the root.
                if (obj != null)
                {
                    //如果有种类
                    if (obj.Template.Catalog.Contains(catalog))
                    {
                        // The nearest matching ancestor ends the search even if the manager
                        // returns null for its id; higher ancestors are not tried.
                        return ObjCfgManager.Instance.FindWorthObj(obj.Id);
                    }
                    else
                    {
                        var result = findParent(obj.Parent);
                        if (result != null)
                        {
                            return result;
                        }
                    }
                }
                return null;
            };

            return findParent(this.Model.Parent);
        }

        #endregion

        #region IDataModel 成员

        /// <summary>
        /// Always reports success without saving anything.
        /// </summary>
        public override bool Save()
        {
            return true;
        }

        #endregion

        #region IHasIdName 成员

        public string Id
        {
            get
            {
                return this.Model.Id;
            }
            set
            {
                // Listeners are notified only when the id actually changes.
                if (value != this.Model.Id)
                {
                    this.Model.Id = value;
                    this.Notify("Id");
                }
            }
        }

        public string Name
        {
            get
            {
                return this.Model.Name;
            }
            set
            {
                // Listeners are notified only when the name actually changes.
                if (value != this.Model.Name)
                {
                    this.Model.Name = value;
                    this.Notify("Name");
                }
            }
        }

        #endregion

        /// <summary>
        /// Signature for alarm callbacks carrying the object, the mete and the raw alarm;
        /// AlarmDelegate holds one of these.
        /// </summary>
        public delegate void ONALARM_DELEGATE(ObjMonitoredVM obj, MeteVM mete, Alarm.JsObj.JsAlarm alarm);



        private Alarm.VM.AlarmVM _Alarm;
        public Alarm.VM.AlarmVM AlarmInfo
        {
            get { return _Alarm; }
            set
            {
                // Comparison is by reference first, so setting the same instance again does
                // nothing.
                if (_Alarm != value)
                {
                    if (_Alarm != null && _Alarm.Model != null && _Alarm.Model.State != null && _Alarm.Model.State.currentState != null
                        && value != null && value.Model != null && value.Model.State != null && value.Model.State.currentState != null)
                    {
                        var v1 = _Alarm.Model;
                        var v2 = value.Model;
                        // A new instance describing the same alarm (same serial number and state)
                        // replaces the stored one silently. For example, serial 7 open followed by
                        // serial 7 open raises nothing, while serial 7 open followed by serial 7
                        // closed notifies and runs linkages.
                        if (v1.SerialNo == v2.SerialNo && v1.State.currentState.Equals(v2.State.currentState))
                        {
                            _Alarm = value;
                            return;
                        }
                    }

                    // Notify is raised after the field is assigned, so a handler that reads
                    // AlarmInfo synchronously sees the new alarm.
                    _Alarm = value;
                    this.Notify("AlarmInfo");
                    // Linkages run only after the notification, so they observe the new alarm.
                    this.RunLinkage();
                }

            }
        }

        /// <summary>
        /// Created lazily by AddLinkage; the list instance doubles as the lock for every read and
        /// change.
        /// </summary>
        private List<IDeviceLinkage> Linkages
        {
            get;
            set;
        }

        public void RunLinkage()
        {
            if (this.Linkages == null)
                return;

            // Check is called while the lock is held and the list is being enumerated, so a
            // linkage must not add or remove linkages on this object from inside Check.
            lock (this.Linkages)
            {
                if (this.Linkages != null && this.Linkages.Count > 0)
                {
                    foreach (var item in this.Linkages)
                    {
                        item.Check(this);
                    }
                }
            }
        }

        public void AddLinkage(IDeviceLinkage linkage)
        {
            if (this.Linkages == null)
            {
                // Double-checked creation under a lock on this object ensures concurrent first
                // calls share one list.
                lock (this)
                {
                    if (this.Linkages == null)
                    {
                        this.Linkages = new List<IDeviceLinkage>();
                    }
                }
            }

            lock (this.Linkages)
            {
                this.Linkages.Add(linkage);
            }
        }

        public void RemoveLinkage(IDeviceLinkage linkage)
        {
            if (this.Linkages == null)
                return;

            lock (this.Linkages)
            {
                // Removing a linkage that was never added has no effect; only the first of any
                // duplicate entries is removed.
                this.Linkages.Remove(linkage);
            }
        }

        public void ClearLinkage()
        {
            if (this.Linkages == null)
                return;

            lock (this.Linkages)
            {
                this.Linkages.Clear();
            }
        }
    }
}

/// <summary>
/// Contract for device linkage rules; Check receives the device each time its AlarmInfo changes in
/// a way that raises notification.
/// </summary>
public interface IDeviceLinkage
{
    /// <summary>
    /// 判断是否符合联动条件
    /// </summary>
    /// <param name="devVM"></param>
    void Check(FenroRen.ObjM.VM.ObjMonitoredVM devVM);
}
