/*
 * Keeps the client-side registry of monitored objects and device logins. GetWorthObjs reads the
 * current user's objects through a named SQL template and builds them into ObjWorthCache,
 * ObjWorthViews and the ObjTreeItems tree. LoadAllIdMapId queues one thread-pool login per gateway
 * row. A successful login records the device handle in IdMapCache and SdkIdMapIdCache and marks
 * the object and its descendants online. For NVR catalogs it also matches child channels to the
 * device's channel list through the router caches, then writes the routers back to the database. A
 * timer started by BeginScan drives Tick, which refreshes scanned objects at their own intervals
 * and periodically reloads the summary; value reads go to the server through the base class
 * protocol helpers, while deletes and edits run named SQL templates with quotes doubled by
 * EscapeSql.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Runtime;
using System.Runtime.InteropServices;
using System.Threading;
using System.Linq;
using System.Text;
using System.Timers;
using System.Windows;
using System.Xml.Linq;
using GARNOVIA.Common;
using TELSAFEN;
using TELSAFEN.JSONCLIENT;
using TELSAFEN.JSONRPC;
using FenroRen.Alarm.JsObj;
using FenroRen.Alarm.Manager;
using FenroRen.Cache;
using FenroRen.CFG;
using FenroRen.GUI.Manager;
using FenroRen.ManagerBase;
using FenroRen.ObjM.Extend;
using FenroRen.ObjM.JsObj;
using FenroRen.ObjM.Model;
using FenroRen.ObjM.VM;
using FenroRen.Template.Manager;
using FenroRen.Template.Model;
using FenroRen.User.jsObj;
using FenroRen.User.Mananger;
using FenroRen.User.Mananager;
using TelsaFen.Common;


namespace FenroRen.ObjM.Manager
{
    /// <summary>
    /// Singleton reached through Instance. Its dictionaries are public and are touched from
    /// thread-pool login workers, timer callbacks and the UI dispatcher. Writers lock on the
    /// dictionary object itself, so any new code that changes these caches should take the same
    /// lock.
    /// </summary>
    public class ObjCfgManager : ManagerRemote
    {
        #region 【登陆信息缓存、设备登陆句柄、监控点登陆句柄】

        /// <summary>
        /// Retry timer created by devLoginRetry and torn down by StopdevLoginRetry. It is null
        /// until devLoginRetry has run, so StopdevLoginRetry must not be called before it.
        /// </summary>
        System.Timers.Timer devloginTimer;

        /// <summary>
        /// 本地网关信息缓存
        /// </summary>
        public Dictionary<string, JsGatewayInfoForDevlogin> GatewayInfoCache = new Dictionary<string, JsGatewayInfoForDevlogin>();
        
        /// <summary>
        /// NVR通道关系
        /// </summary>
        public Dictionary<string, JsRouter> JsRouterCache = new Dictionary<string, JsRouter>();

        /// <summary>
        /// Holds the same JsRouter instances as JsRouterCache but keyed by gatewayId + "-" + param;
        /// for example gateway "12" with param "3" gives key "12-3". The lookup methods below fill
        /// it lazily through GetAllRouters whenever it is empty.
        /// </summary>
        public Dictionary<string, JsRouter> JsRouterCacheByNvrChannel = new Dictionary<string, JsRouter>();

        /// <summary>
        /// 本地objid_handle缓存
        /// </summary>
        public Dictionary<string, ObjInfoEx> IdMapCache
        {
            get;
            set;
        }

        /// <summary>
        /// Reverse of IdMapCache, mapping a login handle back to the gateway id. ReplaceSdkIdMapId
        /// writes it after a successful login, and GetSdkIdMapId reads it, answering "-1" when
        /// nothing is found.
        /// </summary>
        public Dictionary<int, string> SdkIdMapIdCache
        {
            get;
            set;
        }

        /// <summary>
        /// Maps an object id to an alarm handle. GetIdMapAlarmHandleID reports a missing entry and
        /// a stored zero alike as 0.
        /// </summary>
        public Dictionary<string, int> IdMapAlarmHandleID
        {
            get;
            set;
        }
        #endregion

        #region 【监控点通道关系】

        /// <summary>
        /// 根据设备ID和通道号获取【监控点】
        /// </summary>
        /// <param name="NvrIdChannelId">[GatewayId-Chanindex]</param>
        /// <returns>RouterVM</returns>
        public ObjMonitoredVM GetRouterByNvrIdChannelId(string NvrIdChannelId)
        {
            // Resolves "gatewayId-channel" to the router and then to the router's own object view
            // model. It returns null when no router matches or when the router's objId is not
            // loaded in ObjWorthCache.
            JsRouter router = null; ObjMonitoredVM mObjmonitored = null;

            // The Count test is a load-on-demand check. If the router table yields no rows,
            // GetAllRouters runs again on every call.
            if (JsRouterCacheByNvrChannel.Count <= 0)
            {
                GetAllRouters();
            }

            lock (JsRouterCacheByNvrChannel)
            {
                JsRouterCacheByNvrChannel.TryGetValue(NvrIdChannelId, out router);
            }

            string mRouterId = string.Empty;
            if (router != null)
            {
                mRouterId = router.objId;
                mObjmonitored = this.FindWorthObj(mRouterId);
            }
            
            return mObjmonitored;
        }

        /// <summary>
        /// 根据[设备ID-通道号]获取Router,临时方案,利用gatewayId和param配合使用
        /// </summary>
        /// <param name="NvrIdChannelId"></param>
        /// <returns></returns>
        public JsRouter GetRouter(string NvrIdChannelId)
        {
            // Same lookup as GetRouterByNvrIdChannelId but returns the JsRouter itself.
            // GetDeviceSubDeviceState builds its key as vm.Id + "-" + child channel, which must
            // line up with the gatewayId + "-" + param key used when the cache is filled.
            JsRouter router = null;

            if (JsRouterCacheByNvrChannel.Count <= 0)
            {
                GetAllRouters();
            }

            lock (JsRouterCacheByNvrChannel)
            {
                JsRouterCacheByNvrChannel.TryGetValue(NvrIdChannelId, out router);
            }
            

            return router;
        }

        /// <summary>
        /// 更新指定的Router
        /// </summary>
        /// <param name="Router"></param>
        public void ReplaceRouterCache(JsRouter Router)
        {
            // Replaces a router only where its key already exists in each cache; a router whose
            // key is absent is not added to either. The key is rebuilt from gatewayId and param,
            // so changing those fields on the object before calling moves the lookup to a
            // different entry.
            if (Router != null)
            {
                if (JsRouterCacheByNvrChannel.Count <= 0)
                {
                    GetAllRouters();
                }

                string mKey = Router.gatewayId + "-" + Router.param;

                lock (JsRouterCacheByNvrChannel)
                {
                    if (JsRouterCacheByNvrChannel.ContainsKey(mKey))
                    {
                        JsRouterCacheByNvrChannel.Remove(mKey);
                        JsRouterCacheByNvrChannel.Add(mKey, Router);
                    }
                }

                lock (JsRouterCache)
                {
                    if (JsRouterCache.ContainsKey(Router.objId))
                    {
                        // Monitor locks are re-entrant on the same thread, so this inner lock on
                        // the already-held JsRouterCache is acquired at once and adds no extra
                        // wait.
                        lock (JsRouterCache)
                        {
                            JsRouterCache.Remove(Router.objId);
                        }
                        JsRouterCache.Add(Router.objId, Router);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the stored device handle, or 0 when the cache is null, the id is unknown, or a
        /// failed login stored 0. OutPut and GetDeviceSubDeviceState both treat 0 as "not logged
        /// in".
        /// </summary>
        public int GetIdMapId(string id)
        {
            if (IdMapCache == null)
            {
                return 0;
            }

            ObjInfoEx info = null;
            lock (IdMapCache)
            {
                IdMapCache.TryGetValue(id, out info);
            }
            
            if (info != null)
            {
                return info.DevHandle;
            }
            return 0;
        }

        /// <summary>
        /// Updates only an existing entry and returns false otherwise, so it cannot register a new
        /// id. Removing and re-adding re-inserts the same ObjInfoEx instance with its DevHandle
        /// changed.
        /// </summary>
        public bool SetorUpdateIdMapId(string id, int DevHandle)
        {
            bool result = false;
            if (IdMapCache == null)
            {
                return result;
            }

            ObjInfoEx info = null;
            lock (IdMapCache)
            {
                IdMapCache.TryGetValue(id, out info);
                if (info != null)
                {
                    info.DevHandle = DevHandle;
                    IdMapCache.Remove(id);
                    IdMapCache.Add(id, info);
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// 修改本地缓存的id-handleid表
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public bool AddOrUpdateIdMapId(ObjInfoEx info)
        {
            // Upserts the whole ObjInfoEx under its objid, discarding any previous instance. A
            // null info, null objid or null cache throws inside the try; the exception is logged
            // and false is returned.
            bool mResult = false;
            try
            {
                lock(IdMapCache)
                {
                    if (!IdMapCache.ContainsKey(info.objid))
                    {
                        IdMapCache.Add(info.objid, info);
                    }
                    else
                    {
                        IdMapCache.Remove(info.objid);
                        IdMapCache.Add(info.objid, info);
                    }
                }               
                mResult = true;
            }
            catch (Exception ex)
            {
                mResult = false;
                LogHelper.Exception(this, ex);
            }

            return mResult;
        }

        public bool ReplaceSdkIdMapId(int SdkId, string Id)
        {
            // Upserts the handle-to-id mapping. If a later login returns a handle number that is
            // already present, the newer id overwrites the older one.
            bool mResult = false;
           
            try
            {
                lock (SdkIdMapIdCache)
                {
                    if (!SdkIdMapIdCache.ContainsKey(SdkId))
                    {
                        SdkIdMapIdCache.Add(SdkId, Id);
                    }
                    else
                    {
                        SdkIdMapIdCache.Remove(SdkId);
                        SdkIdMapIdCache.Add(SdkId, Id);
                    }
                }
                mResult = true;
            }
            catch (Exception ex)
            {
                mResult = false;
                LogHelper.Exception(this, ex);
            }

            return mResult;
        }

        public bool ReplaceIdMapAlarmHandleID(string Id, int AlarmHandleID)
        {
            // Upserts the alarm handle for an id, replacing any previous value. Exceptions are
            // logged and reported as false.
            bool mResult = false;

            try
            {
                lock (IdMapAlarmHandleID)
                {
                    if (!IdMapAlarmHandleID.ContainsKey(Id))
                    {
                        IdMapAlarmHandleID.Add(Id, AlarmHandleID);
                    }
                    else
                    {
                        IdMapAlarmHandleID.Remove(Id);
                        IdMapAlarmHandleID.Add(Id, AlarmHandleID);
                    }
                }
                mResult = true;
            }
            catch (Exception ex)
            {
                mResult = false;
                LogHelper.Exception(this, ex);
            }

            return mResult;
        }

        /// <summary>
        /// Returns 0 when the dictionary is null or the id is missing. TryGetValue leaves handle at
        /// 0 on a miss, so a stored 0 and a missing key cannot be told apart.
        /// </summary>
        public int GetIdMapAlarmHandleID(string id)
        {
            if (IdMapAlarmHandleID == null)
            {
                return 0;
            }
            int handle = 0;
            IdMapAlarmHandleID.TryGetValue(id, out handle);
            if (handle != 0)
            {
                return handle;
            }

            return 0;
        }

        /// <summary>
        /// Removes the entry if present; the return value is 1 whether or not anything was removed.
        /// </summary>
        public int RemoveIdMapAlarmHandleID(string id)
        {
            lock (IdMapAlarmHandleID)
            {
                if(IdMapAlarmHandleID.ContainsKey(id))
                {
                    IdMapAlarmHandleID.Remove(id);
                }
            }

            return 1;
        }

        /// <summary>
        /// Drops the id's handle entry. The next GetIdMapId call then returns 0, so the next login
        /// pass will try this device again.
        /// </summary>
        public void RemoveIdMapCache(string id)
        {
            lock (IdMapCache)
            {
                if (IdMapCache.ContainsKey(id))
                {
                    IdMapCache.Remove(id);
                }
            }
        }

        /// <summary>
        /// SDKid取监控点Objid
        /// </summary>
        /// <param name="DevHandle"></param>
        /// <returns></returns>
        public string GetSdkIdMapId(int DevHandle)
        {
            // Maps a handle back to its gateway id. It returns "-1" when the cache is null, the
            // handle is unknown, or the stored id is empty.
            if (SdkIdMapIdCache == null)
            {
                return "-1";
            }
            string Id = string.Empty;
            SdkIdMapIdCache.TryGetValue(DevHandle, out Id);
            if (!string.IsNullOrEmpty(Id))
            {
                return Id;
            }

            return "-1";
        }

        /// <summary>
        /// 设备登陆
        /// </summary>
        public void LoadAllIdMapId()
        {

            // The row source is the "getUserCamera" template. TryGetValue sets mSql to null when
            // the key is missing, so the initial text is not kept as a fallback.
            string mSql = "select 1 ret";
            SqlManager.Instance.SQLdefineCache.TryGetValue("getUserCamera", out mSql);

            if (!String.IsNullOrEmpty(mSql))
            {
                // Only templates containing SELECT (compared upper-cased) are formatted. The
                // escaped user id fills the template's {0} placeholder.
                if (mSql.ToUpper().Contains("SELECT"))
                {
                    mSql = string.Format(mSql, EscapeSql(UserManager.Instance.UserId));
                }
            }

            List<JsGatewayInfoForDevlogin> datas = SqliteOper.Instance.GetLstFromDB<JsGatewayInfoForDevlogin>(mSql);
            if (datas.Count > 0)
            {
                // Cleared before any work item runs. Each worker re-adds its own row, so the cache
                // fills gradually as the queued logins execute.
                GatewayInfoCache.Clear();

                int minWorkerThread = 25;
                // Raises the pool's minimum to 25 worker and 10 I/O threads. This lets up to 25
                // blocking device logins start at once instead of waiting for the pool's gradual
                // thread injection.
                System.Threading.ThreadPool.SetMinThreads(minWorkerThread, 10);

                //使用线程池批处理对象
                foreach (JsGatewayInfoForDevlogin data in datas)
                {
                    //把任务插入线程池 
                    LogHelper.Info(this, "开始执行登录:" + data.gatewayId);

                    // Each gateway row becomes a separate work item. The method returns before any
                    // login finishes, and the order in which logins complete is not fixed.
                    System.Threading.ThreadPool.QueueUserWorkItem(OutPut, data);
                }
            }
        }

        private void OutPut(object obj)
        {
            // Runs on a pool thread with one gateway row. The first row seen for a gatewayId is
            // the one cached; rows with an empty templateid are cached but not logged in.
            JsGatewayInfoForDevlogin data = obj as JsGatewayInfoForDevlogin;

            lock (GatewayInfoCache)
            {
                if (!string.IsNullOrEmpty(data.gatewayId) && !GatewayInfoCache.ContainsKey(data.gatewayId))
                {
                    GatewayInfoCache.Add(data.gatewayId, data);
                }
            }

            if (!string.IsNullOrEmpty(data.templateid))
            {
                //登陆NVR设备
                ObjTemplate template = TemplatesManager.Instance.FindById(data.templateid);
                string mType = template.SdkConnectType;

                // The template's SdkConnectType string is parsed as the numeric device type passed
                // to DeviceLogin. int.Parse throws FormatException for non-numeric text.
                int DevType = int.Parse(mType);      //Template.SdkConnectType
                string ipaddr = data.ip;
                int iport = data.port;
                string userName = data.userName;
                string pswd = data.pswd;
                int uType = 0;
                string DeviceId = data.gatewayId;
                string serialNumber = "";
                // A non-zero handle means this gateway is already logged in. Repeated passes, such
                // as those from the 30-second retry timer, therefore attempt only devices with no
                // entry or a stored 0.
                int iHandle = GetIdMapId(DeviceId);
                if(iHandle == 0)
                {
                    int hanle = LocalPlayManager.Instance.DeviceLogin(DevType, ipaddr, iport, userName, pswd, uType, DeviceId, serialNumber);
                    // Called even when the handle is 0. Storing 0 keeps the device eligible for
                    // the next login pass and skips the online marking inside DevLoginUpdateCache.
                    DevLoginUpdateCache(data.gatewayId, hanle);
                    
                    if (hanle != 0)
                    {
                        LogHelper.Info(this,"Login ok,devtype:"+DevType.ToString()+ ",DeviceId:" + DeviceId + ",ipaddr:" + ipaddr + ", devHandle:" + hanle + ", chnnum:" + data.Channelcnt);

                        #region 缓存登陆信息：sdkid--objid
                            // Records the reverse mapping so code that receives only the handle
                            // can find the gateway id through GetSdkIdMapId.
                            ReplaceSdkIdMapId(hanle, DeviceId);
                        #endregion
                        #region LT NVR处理代码暂移至此处

                        // Alarm channel setup needs the gateway's view model. If objects have not
                        // been loaded into ObjWorthCache yet, this step is skipped for this login.
                        ObjMonitoredVM mObjW = this.FindWorthObj(data.gatewayId);
                        if (mObjW != null)
                        {
                            AlarmManager.Instance.SetupAlarmChanToDevice(mObjW);
                        }
                        #endregion
                    }
                    else
                    {
                        LogHelper.Info(this,"Login failed");
                    }
                }
                else
                {
                    LogHelper.Info(this, "已登录  DeviceLogin:devtype:" + DevType.ToString() + ",DeviceId:" + DeviceId + ",ipaddr:" + ipaddr);
                }
                
            }
        }

        /// <summary>
        /// Depth-first walk that sets the state on every descendant but not on obj itself; the
        /// caller sets obj's own state.
        /// </summary>
        private void SetChildrenState(ObjMonitoredVM obj, OBJSTATE IsOnline)
        {
            if (obj != null)
            {
                if (obj.Children != null && obj.Children.Count > 0)
                {
                    foreach (ObjMonitoredVM item in obj.Children)
                    {
                        item.Model.ObjState = IsOnline;
                        SetChildrenState(item, IsOnline);
                    }
                }
            }
        }

        /// <summary>
        /// 设备登陆,本地缓存登陆信息
        /// </summary>
        /// <param name="DeviceId"></param>
        /// <param name="devHandle"></param>
        /// <returns></returns>
        public bool DevLoginUpdateCache(string DeviceId, int devHandle)
        {
            // Stores the handle, including 0, then reports true unless something throws; the
            // result of AddOrUpdateIdMapId is not checked. With a non-zero handle the gateway and
            // all its descendants go ONLINE, and NVR gateways get their channels matched through
            // GetDeviceSubDeviceState.
            bool mResult = false;

            try
            {
                ObjInfoEx info = new ObjInfoEx();

                info.objid = DeviceId;
                info.DevHandle = devHandle;
                AddOrUpdateIdMapId(info);
                mResult = true;

                if (devHandle != 0)
                {
                    ObjMonitoredVM obj = ObjCfgManager.Instance.FindWorthObj(DeviceId);
                    if (obj != null)
                    {
                        obj.Model.ObjState = OBJSTATE.ONLINE;
                        SetChildrenState(obj, OBJSTATE.ONLINE);

                        // Catalog is upper-cased before comparing, so "nvr" and "NVR" both match.
                        // A null Catalog throws, which the catch logs before returning false.
                        if(obj.Model.Template.Catalog.ToUpper() == "NVR")   GetDeviceSubDeviceState(obj);
                    }
                }
                
            }
            catch (Exception ex)
            {
                LogHelper.Exception(this, ex);
                mResult = false;
            }

            return mResult;
        }

        /// <summary>
        /// Wraps LoadAllIdMapId so a failing query or queueing step is logged instead of escaping
        /// to the timer. Exceptions inside the queued login items run on other threads and are not
        /// caught here.
        /// </summary>
        public void devLogin()
        {
            try
            {
                ObjCfgManager.Instance.LoadAllIdMapId();
            }
            catch (Exception ex)
            {
                LogHelper.Error(this, "exception:ObjCfgManager.Instance.LoadAllIdMapId();//设备登陆" + ex);
            }
        }

        /// <summary>
        /// 设备登陆失败,开启登陆计时器,30s一次
        /// </summary>
        public void devLoginRetry()
        {
            //开启登陆计时器
            devloginTimer = new System.Timers.Timer(30000);   //登陆计时器
            // The 30000 ms interval with AutoReset true makes theout fire repeatedly, every 30
            // seconds. Because logged-in devices are skipped, each firing retries only devices
            // that still have no usable handle.
            devloginTimer.Elapsed += new System.Timers.ElapsedEventHandler(theout);     //委托
            devloginTimer.AutoReset = true;
            devloginTimer.Enabled = true;

        }

        /// <summary>
        /// Elapsed handler for the retry timer; it runs a full login pass through devLogin.
        /// </summary>
        public void theout(object sender, ElapsedEventArgs e)
        {
            devLogin();

        }

        /// <summary>
        /// 停止计时器重试
        /// </summary>
        public void StopdevLoginRetry()
        {
            // Unsubscribing with a new delegate instance works because delegates compare equal
            // when they share the same target and method. Dispose releases the timer, so
            // devLoginRetry must be called again to resume retries.
            devloginTimer.Enabled = false;
            devloginTimer.Stop();
            devloginTimer.Elapsed -= new System.Timers.ElapsedEventHandler(theout);     //委托
            devloginTimer.AutoReset = false;
            devloginTimer.Dispose();
        }

        #endregion

        /// <summary>
        /// Scan timer, created lazily by BeginTimer with an interval of _SearchPriod seconds and
        /// handler Tick. A null value means scanning is stopped.
        /// </summary>
        private SingleThrdTimer dTimer = null;

        /// <summary>
        /// Backing list handed to ObjWorthViews in the constructor.
        /// </summary>
        private List<ObjMonitored> objList = new List<ObjMonitored>();

        /// <summary>
        /// Created eagerly when the class is first used. The constructor is private, so this is the
        /// way to obtain the manager.
        /// </summary>
        public static ObjCfgManager Instance = new ObjCfgManager();

        private ObjCfgManager()
        {
            // Every cache is non-null after construction. The null checks elsewhere matter only if
            // a public setter later assigns null.
            ObjWorthCache = new Dictionary<string, ObjMonitoredVM>();

            ObjWorthViews = new CollectionVMBase<ObjMonitoredVM>(objList);

            ObjTreeItems = new ObservableCollection<ObjMonitoredTree>();

            IdMapCache = new Dictionary<string, ObjInfoEx>();

            SdkIdMapIdCache = new Dictionary<int, string>();

            IdMapAlarmHandleID = new Dictionary<string, int>();
        }

        /// <summary>
        /// Replaces the tree collection wholesale rather than clearing it, so bindings learn about
        /// it through the Notify at the end. Roots come first, followed by objects whose parent is
        /// not loaded.
        /// </summary>
        private void BuildWorthTreeData()
        {
            ObjTreeItems = new ObservableCollection<ObjMonitoredTree>();
            List<ObjMonitoredVM> items = GetWorthRootObj();

            // Appending orphans keeps an object whose ParentId refers to an unloaded parent
            // visible at top level instead of losing it from the tree.
            items.AddRange(GetWorthParentNoExsitObj());

            foreach (ObjMonitoredVM item in items)
            {
                ObjTreeItems.Add(new ObjMonitoredTree(null, item, false));
            }

            Notify("ObjTreeItems");
        }
        /// <summary>
        /// Id-to-view-model index. ObjWorthViews holds the same instances in list order, and
        /// AddWorthObj, SetObj and DelObj update both together.
        /// </summary>
        private Dictionary<string, ObjMonitoredVM> objWorthCache;

        public Dictionary<string, ObjMonitoredVM> ObjWorthCache
        {
            get { return objWorthCache; }
            set { objWorthCache = value; }
        }

        private CollectionVMBase<ObjMonitoredVM> objWorthViews;

        public CollectionVMBase<ObjMonitoredVM> ObjWorthViews
        {
            get { return objWorthViews; }
            set { objWorthViews = value; }
        }

        private ObservableCollection<ObjMonitoredTree> objTreeItems;

        public ObservableCollection<ObjMonitoredTree> ObjTreeItems
        {
            get { return objTreeItems; }
            set { objTreeItems = value; }
        }

        /// <summary>
        /// Tick length in seconds. Writing the field directly skips the timer restart that the
        /// SearchPriod setter performs.
        /// </summary>
        public int _SearchPriod = 1;

        public int SearchPriod
        {
            get
            {
                return _SearchPriod;
            }
            set
            {
                // When the value changes and the timer is running, the timer is rebuilt with the
                // new interval; for example, 2 gives 2000 ms. GetChannelValues subtracts this same
                // number from each LeftSeconds, so scan intervals stay in seconds.
                if (_SearchPriod != value)
                {
                    _SearchPriod = value;
                    if (dTimer != null)
                    {
                        dTimer.Stop();
                        dTimer = new SingleThrdTimer(_SearchPriod * 1000);
                        dTimer.Handler = Tick;
                        dTimer.Start();
                    }
                    Notify("SearchPriod");
                }
            }
        }

        /// <summary>
        /// Sends an edit to "autocfg/{objId}" with no body. Success is judged solely by NetErr
        /// being null after the call.
        /// </summary>
        public bool ForceGatewayAutoCfg(string objId)
        {
            EditProtocol<string, object>("autocfg/" + objId, null, null, null, null);
            if (NetErr != null)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Objects scheduled for periodic refresh. Access is guarded by locking the list itself.
        /// </summary>
        private List<ObjScanCfg> _ObjPriodScan = new List<ObjScanCfg>();

        public void BeginScan(ObjMonitoredVM obj, int timeSpan, bool bChildren)
        {
            // Registers or updates the object, then either starts the timer or, if it already
            // exists, calls its Callback.
            lock (_ObjPriodScan)
            {
                AddToScan(obj, timeSpan, bChildren);
            }
            BeginTimer();
        }

        private void AddToScan(ObjMonitoredVM obj, int timeSpan, bool bChildren)
        {
            // Caller holds the _ObjPriodScan lock. An entry is matched by Model.Id; a match has
            // only its TimeSpan changed, keeping its countdown and children flag. A new entry
            // starts with LeftSeconds 0, so the very next tick refreshes it.
            ObjScanCfg cfg = (from cc in _ObjPriodScan where cc.Obj.Model.Id == obj.Model.Id select cc).FirstOrDefault();
            if (cfg == null)
            {
                _ObjPriodScan.Add(new ObjScanCfg()
                {
                    Obj = obj,
                    TimeSpan = timeSpan,
                    LeftSeconds = 0,
                    IsScanChildren = bChildren,
                });
            }
            else
            {
                cfg.TimeSpan = timeSpan;
            }
        }

        public void StopScan(ObjMonitoredVM obj)
        {
            lock (_ObjPriodScan)
            {
                // Removes the object's scan entry. The timer keeps ticking even with an empty
                // list, because Tick also reads channels and the summary.
                ObjScanCfg cfg = (from cc in _ObjPriodScan where cc.Obj.Model.Id == obj.Model.Id select cc).FirstOrDefault();
                if (cfg != null)
                {
                    _ObjPriodScan.Remove(cfg);
                }
            }
        }

        private delegate void GetObjMeteValueDelegate(ObjMonitoredVM obj, bool bChildren, bool bAsync);

        /// <summary>
        /// Loads configuration metes first, then queries the server with meteId "0". The returned
        /// values are applied on the UI thread through BeginInvoke, so they land after this method
        /// has returned.
        /// </summary>
        private void GetObjMeteValue(ObjMonitoredVM obj, bool bChildren, bool bAsync)
        {
            CfgMete.GetCfgValue(obj);
            //获取普通测点的值
            JsDataQuery jsData = RefreshDataFromSvr(obj.Model.Id, "0", false);
            if (jsData != null)
            {
                // Without a running WPF Application the fetched values are dropped. Metes the
                // object cannot resolve are ignored, and ALARM-type metes are not overwritten.
                if (jsData.meteValues != null && Application.Current != null)
                {
                    Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        foreach (MeteValue item in jsData.meteValues)
                        {
                            VMObjBase<MeteInstance> mete = obj.FindLogicMete(item.meteId);
                            if (mete != null)
                            {
                                MeteInstance meteSrc = mete.Model;
                                if(meteSrc != null)
                                {
                                    if (meteSrc.MeteTemplate.MeteType != METETYPE.ALARM)
                                    {
                                        obj.SetValue(item.meteId, item.value);
                                        obj.SetReportTime(item.meteId, item.reportTime);
                                    }
                                }
                            }
                        }
                    }));
                }
            }
            
            // Children are refreshed synchronously, and bChildren is passed on, so the whole
            // subtree is walked. Each node makes its own server call.
            if (bChildren)  //refresh children
            {
                foreach (ObjMonitoredVM child in obj.Children)
                {
                    RefreshObj(child, bChildren, false);
                }
            }
        }

        /// <summary>
        /// A null obj is ignored. The async path uses delegate BeginInvoke with no callback and no
        /// EndInvoke, so the caller gets no result and sees no exception.
        /// </summary>
        public void RefreshObj(ObjMonitoredVM obj, bool bChildren, bool bAsync = false)
        {
            if (obj != null)
            {
                if (!bAsync)
                {
                    GetObjMeteValue(obj, bChildren, bAsync);
                }
                else
                {
                    GetObjMeteValueDelegate asyncCmdDelegate = new GetObjMeteValueDelegate(GetObjMeteValue);
                    asyncCmdDelegate.BeginInvoke(obj, bChildren, bAsync, null, null);
                }
            }
        }

        private void GetChannelValues()
        {
            // Snapshots the scan list under the lock so that slow network refreshes run without
            // holding it. The entries are references, so countdown changes made on the copy
            // persist. With TimeSpan 10 and a 1-second period, the first tick takes LeftSeconds
            // from 0 to -1, refreshes, and resets it to 10; the next refresh comes ten ticks
            // later.
            List<ObjScanCfg> cs = new List<ObjScanCfg>();

            if (_ObjPriodScan.Count > 0)
            {
                lock (_ObjPriodScan)
                {
                    foreach (var item in _ObjPriodScan)
                    {
                        ObjScanCfg cfg = item;
                        cs.Add(cfg);
                    }
                }
            }

            foreach (var item in cs)
            {
                ObjScanCfg cfg = item;
                cfg.LeftSeconds = cfg.LeftSeconds - _SearchPriod;
                if (cfg.LeftSeconds <= 0)
                {
                    cfg.LeftSeconds = cfg.TimeSpan;
                    RefreshObj(cfg.Obj, cfg.IsScanChildren, false);
                }
            }

            // These run on every tick, whether or not any object is being scanned.
            VideoChannel.GetVideoProperty();
            DataChannel.GetData();
        }
        /// <summary>
        /// Summary countdown shared through the static Tick. Starting at 0, the first tick goes
        /// below zero and loads the summary, then the reset to 20 means the next load comes 21
        /// ticks later, about 21 seconds at the default period.
        /// </summary>
        static int period = 20;
        static int leftSeconds = 0;

        /// <summary>
        /// Builds the summary for the object currently selected in TreeManager. A new SummaryVM is
        /// assigned each time, so the reference comparison in the setter raises a notification on
        /// every call.
        /// </summary>
        public void GetSummary()
        {
            ObjMonitoredVM obj = TreeManager.Instance.CurrentMonitoredVM;

            JsSummary jsSources = QuerySummary.QuerySummaryInfo(obj);

            summaryView = new SummaryVM(jsSources);
        }

        private SummaryVM _summaryView;

        public SummaryVM summaryView
        {
            get
            {
                return _summaryView;
            }
            set
            {
                if (value != _summaryView)
                {
                    _summaryView = value;
                    Notify("summaryView");
                }
            }
        }

        /// <summary>
        /// Static timer handler that reaches the singleton. It runs the scan step on every tick and
        /// the summary on its own countdown.
        /// </summary>
        static void Tick(object data, EventArgs args)
        {
            ObjCfgManager.Instance.GetChannelValues();
            leftSeconds--;
            if (leftSeconds < 0)
            {
                ObjCfgManager.Instance.GetSummary();
                leftSeconds = period;
            }
        }

        /// <summary>
        /// 停止计时器
        /// </summary>
        public void End()
        {
            // Stops and discards the timer. The scan list is kept, so a later BeginTimer resumes
            // the same schedule.
            if (dTimer != null)
            {
                dTimer.Stop();
                dTimer = null;
            }
        }

        /// <summary>
        /// Creates the timer on first use. Later calls invoke Callback on the existing timer
        /// instead of building another.
        /// </summary>
        public void BeginTimer()
        {
            if (dTimer == null)
            {
                dTimer = new SingleThrdTimer(_SearchPriod * 1000);
                dTimer.Handler = Tick;
                dTimer.Start();
            }
            else
            {
                dTimer.Callback();
            }
        }

        /// <summary>
        /// Cache of redirect information per objId and uri. An entry stays until
        /// ClearLocalReDicInfo removes it.
        /// </summary>
        private List<ObjReDict> objReDic = new List<ObjReDict>();

        public void ClearLocalReDicInfo(string objId, string meteId)
        {
            // Removes only the first entry whose objId matches; meteId and uri are not compared.
            // An object cached under several uris therefore needs one call per entry.
            lock (objReDic)
            {
                ObjReDict obj = (from cc in objReDic where cc.objId == objId select cc).FirstOrDefault();
                if (obj != null)
                {
                    objReDic.Remove(obj);
                }
            }
        }

        /// <summary>
        /// Returns the cached entry for the objId/uri pair when there is one. Otherwise it queries
        /// with no redirect info, which selects the short URI form in MakeUri. Only responses that
        /// carry reDicInfo are cached, so failures reach the server again on the next call.
        /// </summary>
        public void RefreshReDicInfo(string objId, string meteId, out ObjReDict dicInfo, bool bVideo, string uri = null)
        {
            dicInfo = null;
            
            ObjReDict obj = null;

            lock (objReDic)
            {
                obj = (from cc in objReDic where cc.objId == objId && cc.uri == uri select cc).FirstOrDefault();
            }

            if (obj != null)
            {
                dicInfo = obj;
                return;
            }

            JsDataQuery data = RefreshData<JsDataQuery>(objId, meteId, null, bVideo, null, uri);
            if (data == null)
            {
                dicInfo = null;
                return;
            }
            else if (data != null && data.reDicInfo == null)
            {
                dicInfo = null;
                return;
            }
            else if (data.reDicInfo != null)
            {
                ObjReDict newObj = new ObjReDict();
                newObj.objId = objId;
                newObj.Dict = data.reDicInfo;
                newObj.uri = uri;

                lock (objReDic)
                {
                    objReDic.Add(newObj);
                }

                dicInfo = newObj;

            }
            return;
        }

        /// <summary>
        /// 直接后台取值
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="objId"></param>
        /// <param name="meteId"></param>
        /// <returns></returns>
        protected T RefreshDataDirect<T>(string objId, string meteId, string optionName, string token)
        {
            // Builds "/metes/values/direct/{objId}/{meteId}" and appends the query parts as given;
            // objId "5", meteId "7", optionName "alarmmetecfg" and token "abc" give
            // "/metes/values/direct/5/7?optionName=alarmmetecfg&token=abc".
            string uri = "/metes/values/direct/" + objId + "/" + meteId;

            if (!string.IsNullOrEmpty(optionName))
            {
                uri = uri + "?optionName=" + optionName;
            }

            if (!string.IsNullOrEmpty(token))
            {
                if (uri.IndexOf("?") != -1)
                {
                    uri = uri + "&token=" + token;
                }
                else
                {
                    uri = uri + "?token=" + token;
                }
            }


            return GetProtocol<object, T>(uri, null, null, null, null);
        }

        protected T RefreshDataFromSvr<T>(string objId, string meteId, bool bVideo, string optionName, string token = null) where T : JsDataQuery
        {
            // An empty objId returns default(T), which is null for these reference types, without
            // any request being made.
            if (string.IsNullOrEmpty(objId))
            {
                return default(T);
            }

            return RefreshDataDirect<T>(objId, meteId, optionName, token);
        }

        public JsDataQuery RefreshDataFromSvr(string objId, string meteId, bool bVideo, string option = null, string token = null)
        {
            return RefreshDataFromSvr<JsDataQuery>(objId, meteId, bVideo, option, token);
        }

        /// <summary>
        /// 获取报警配置项
        /// </summary>
        /// <param name="objId"></param>
        /// <param name="meteId"></param>
        /// <param name="bVideo"></param>
        /// <returns></returns>
        public JsDataQueryEx RefreshAlarmOption(string objId, string meteId, bool bVideo)
        {
            // Same direct value query with optionName "alarmmetecfg", typed as JsDataQueryEx.
            return RefreshDataFromSvr<JsDataQueryEx>(objId, meteId, bVideo, "alarmmetecfg");
        }

        /// <summary>
        /// 获取其他测点信息
        /// </summary>
        /// <param name="objId"></param>
        /// <param name="meteId"></param>
        /// <param name="bVideo"></param>
        /// <returns></returns>
        public JsDataMeteCfgQueryEx RefreshMeteCfgOption(string objId, string meteId, bool bVideo)
        {
            // Same direct value query with optionName "datametecfg", typed as
            // JsDataMeteCfgQueryEx.
            return RefreshDataFromSvr<JsDataMeteCfgQueryEx>(objId, meteId, bVideo, "datametecfg");
        }


        /// <summary>
        /// Request parameters sent by the token branch of RefreshData in place of IsVideo.
        /// </summary>
        private class JsToken
        {
            public string token;
            public string optionName;
        }

        /// <summary>
        /// 根据tokeninfo返回url
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="objId"></param>
        /// <param name="meteId"></param>
        /// <param name="bVideo"></param>
        /// <param name="addr"></param>
        /// <param name="info"></param>
        /// <returns></returns>
        private T RefreshData<T>(string objId, string meteId, ObjReDict info, bool bVideo, string addr = null, string url = null, string optionName = null) where T : JsDataQuery
        {
            // With a redirect token, the request uses the gateway-qualified URI and a url-encoded
            // token. Without one, it uses the short URI and an IsVideo flag. Both branches stamp
            // RefreshTime on a non-null reply.
            string uri = null;
            if (info != null && info.Dict != null && !string.IsNullOrEmpty(info.Dict.token))
            {
                uri = MakeUri(info, objId, meteId, url, false);
                JsToken token = new JsToken();
                // HttpUtility.UrlEncode percent-encodes reserved characters and turns spaces into
                // '+'.
                token.token = System.Web.HttpUtility.UrlEncode(info.Dict.token);
                token.optionName = optionName;
                T jsData = GetProtocol<object, T>(uri, token, addr, null, null);
                if (jsData != null)
                {
                    jsData.RefreshTime = DateTime.Now;
                }

                return jsData;
            }
            else
            {
                uri = MakeUri(info, objId, meteId, url, true);
                IsVideo p = new IsVideo();
                p.isVideo = bVideo;
                p.optionName = optionName;
                T jsData = GetProtocol<IsVideo, T>(uri, p, addr, null, null);
                if (jsData != null)
                {
                    jsData.RefreshTime = DateTime.Now;
                }

                return jsData;
            }
        }

        private string MakeUri(ObjReDict info, string objId, string meteId, string url, bool getDicInfo)
        {
            string uri = "";
            // The gateway segment comes from the redirect info when present, otherwise from objId.
            // With url null, objId "5", meteId "7" and gateway 3, the short form is METE_RESOURCE
            // + "values/5/7" and the gateway form is METE_RESOURCE + "values/3/5/7"; a custom url
            // "x" gives "x/5/7".
            string gatewayId = info != null && info.Dict != null ? info.Dict.gatewayId.ToString() : objId.ToString();
            if (url == null)
            {
                uri = ParamManager.METE_RESOURCE + "values/";
            }
            else
            {
                uri = url + "/";
            }

            if (getDicInfo)
            {
                uri = uri + objId.ToString() + "/" + meteId;
            }
            else
            {
                uri = uri + gatewayId + "/" + objId + "/" + meteId;
            }

            return uri;
        }


        /// <summary>
        /// 获取视频token字符串
        /// </summary>
        /// <param name="objId"></param>
        /// <param name="aliasId"></param>
        /// <param name="meteNo"></param>
        /// <param name="meteId"></param>
        /// <returns></returns>
        private string GetVideoTokenFromServer(string objId, string aliasId, int meteNo, string meteId)
        {
            // Asks for the stream's token with isVideo set and the mete number and id attached. It
            // returns "" when the reply has no reDicInfo; the caller then inspects NetErr to tell
            // a network error from an empty answer.
            string uri = CFG.ParamManager.METE_RESOURCE + "/values/" + objId + "/" + aliasId;

            IsVideo isVideo = new IsVideo();
            isVideo.isVideo = true;
            isVideo.meteNo = meteNo;
            isVideo.meteId = meteId;

            JsDataQuery info = GetProtocol<IsVideo, JsDataQuery>(uri, isVideo, null, null, null);
            if (info != null && info.reDicInfo != null)
            {
                return info.reDicInfo.token;
            }

            return "";
        }

        private void RequestVideo(string token)
        {
        }

        #region 测点刷新

        /// <summary>
        /// Delegate shape used by AsyncRefresh to run Refresh off the caller's thread.
        /// </summary>
        private delegate JsDataQuery RefreshDelegate(VMObjBase<MeteInstance> mete, out int err);

        /// <summary>
        /// 异步刷新测点
        /// </summary>
        /// <param name="mete"></param>
        /// <returns></returns>
        public int AsyncRefresh(VMObjBase<MeteInstance> mete)
        {
            // Returns 0 immediately. The refresh result and its error code are discarded, so only
            // the side effects on the mete view model remain.
            int err = 0;
            RefreshDelegate asyncCmdDelegate = new RefreshDelegate(Refresh);
            asyncCmdDelegate.BeginInvoke(mete, out err, null, null);
            return 0;
        }

        /// <summary>
        /// Dispatches on mete kind in this order: no template returns null; CFG loads configuration
        /// on the owning object; STREAM fetches and stores a video token; ALARM returns null;
        /// anything else reads a value. errCode is 0 unless a network error is reported.
        /// </summary>
        public JsDataQuery Refresh(VMObjBase<MeteInstance> mete, out int errCode)
        {
            errCode = 0;

            //处理测点
            if (mete != null)
            {
                if (mete.Model.MeteTemplate == null)
                {
                    return null;
                }

                if (mete.Model.MeteTemplate.MeteType == METETYPE.CFG)       //cfg信息暂时后台处理,特殊处理
                {
                    CfgMete.GetCfgValue(mete.Model.Obj);
                    return null;
                }

                if (mete.Model.MeteTemplate.TransType == TRANSTYPE.STREAM)
                {
                    int iMeteNo = -1;

                    iMeteNo = mete.Model.Obj.GetMeteNoByTransMode(mete.Model);

                    string token = GetVideoTokenFromServer(mete.Model.Obj.Id, mete.Model.MeteTemplate.AliasId, iMeteNo, mete.Model.Id);

                    // An empty token with NetErr set becomes an error-carrying JsDataQuery. With
                    // no NetErr, null is returned and errCode stays 0.
                    if (string.IsNullOrEmpty(token))
                    {
                        if (NetErr != null)
                        {
                            errCode = NetErr.ErrCode;

                            JsDataQuery data = new JsDataQuery();
                            data.error = NetErr;
                            data.RefreshTime = DateTime.Now;
                            return data;
                        }
                        return null;
                    }

                    //设备是视频测点，则保存token
                    (mete as VMBase).TrySetPropertyByName("Value", token);
                    return null;
                }
                else
                {
                    if (mete.Model.MeteTemplate.MeteType == METETYPE.ALARM)
                    {
                        return null;
                    }
                    // In this branch TransType is not STREAM, so the bVideo argument passed here
                    // is false.
                    JsDataQuery jsData = RefreshDataFromSvr(mete.Model.Obj.Id, mete.Model.Id, mete.Model.MeteTemplate.TransType == TRANSTYPE.STREAM);

                    if (jsData != null)
                    {
                        errCode = 0;

                        //设备是普通测点,保存value
                        (mete as VMBase).TrySetPropertyByName("Value", jsData.value);
                        (mete as VMBase).TrySetPropertyByName("reportTime", jsData.reportTime);
                        (mete as VMBase).TrySetPropertyByName("Option", jsData.Option);
                        (mete as VMBase).TrySetPropertyByName("RefreshTime", DateTime.Now);

                        (mete as VMBase).Notify("ReportTime");
                        jsData.RefreshTime = DateTime.Now;

                        return jsData;
                    }
                    else
                    {
                        // When the request returned null without recording an error, an "unknown
                        // error" is placed in the shared NetErr, so callers still receive an error
                        // object and a code.
                        if (NetErr == null)
                        {
                            NetErr = new SendError(new Exception("unknown error"));
                        }

                        errCode = NetErr.ErrCode;

                        JsDataQuery data = new JsDataQuery();
                        data.error = NetErr;
                        data.RefreshTime = DateTime.Now;
                        return data;
                    }
                }
            }
            return null;
        }

        #endregion

        /// <summary>
        /// Returns null when the cache is null or the id is unknown. A null id makes TryGetValue
        /// throw ArgumentNullException.
        /// </summary>
        public ObjMonitoredVM FindWorthObj(string id)
        {
            if (ObjWorthCache == null)
            {
                return null;
            }
            ObjMonitoredVM item = null;
            ObjWorthCache.TryGetValue(id, out item);

            return item;
        }

        /// <summary>
        /// 获取根节点
        /// </summary>
        /// <returns></returns>
        public List<ObjMonitoredVM> GetWorthRootObj()
        {
            // Roots are objects whose ParentId is "0", empty or null, ordered by Id.
            if (ObjWorthViews == null)
            {
                return new List<ObjMonitoredVM>();
            }

            var lst = from item in ObjWorthViews
                      where (item.Model.ParentId == "0" || item.Model.ParentId == "" || string.IsNullOrEmpty((item.Model.ParentId)))
                      orderby item.Id
                      select item;

            return lst.ToList();
        }

        /// <summary>
        /// 同级的父不存在的对象
        /// </summary>
        /// <returns></returns>
        public List<ObjMonitoredVM> GetWorthParentNoExsitObj()
        {
            // Collects non-root objects whose parent id is not loaded. BuildWorthTreeData adds
            // these at top level alongside the roots.
            List<ObjMonitoredVM> result = new List<ObjMonitoredVM>();

            if (ObjWorthViews == null)
            {
                return result;
            }

            foreach (var item in ObjWorthViews)
            {
                if (item.Model.ParentId != "0" && item.Model.ParentId != "")
                {
                    if (FindWorthObj(item.Model.ParentId) == null)
                    {
                        result.Add(item);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// 根据父Obj Id获取孩子
        /// </summary>
        /// <param name="parentId"></param>
        /// <returns></returns>
        public List<ObjMonitoredVM> GetChildrenObj(string parentId)
        {
            // Returns a copy, so callers can iterate it while the live Children collection
            // changes.
            ObjMonitoredVM obj = FindWorthObj(parentId);

            if (obj != null && obj.Children != null)
            {
                return new List<ObjMonitoredVM>(obj.Children);
            }
            return new List<ObjMonitoredVM>();
        }

        /// <summary>
        /// Applies the same state to every node of the notified relation tree. Nodes without a
        /// loaded view model are skipped, but their children are still visited. The int state is
        /// cast to OBJSTATE without a range check.
        /// </summary>
        private void NotifyObjChanged(JsObjRelation jsRelation, int state)
        {
            ObjMonitoredVM vm = FindWorthObj(jsRelation.objId.ToString());
            if (vm != null)
            {
                LogHelper.WriteLog(this, "state changed id:" + jsRelation.objId.ToString() + " state:" + state.ToString());
                OBJSTATE eState = (OBJSTATE)state;

                (vm as VMBase).TrySetPropertyByName("ObjState", eState);
            }

            if (jsRelation.children == null)
                return;

            foreach (JsObjRelation jsChild in jsRelation.children)
            {
                NotifyObjChanged(jsChild, state);
            }
        }

        public void OnStateChanged(object sender, RequestArgs arg)
        {
            // Deserializes the notification parameters and pushes the state down the relation
            // tree.
            JsStateNotify notify = arg.@params.ToObject<JsStateNotify>();
            if (notify != null)
            {
                NotifyObjChanged(notify.obj, notify.state);
            }
        }

        /// <summary>
        /// Full reload. Templates are fetched first because AddWorthObj needs a template for each
        /// row. An empty result clears the views, cache and tree and returns before rebuilding. An
        /// exception is logged, and the rebuild continues with whatever rows were read.
        /// </summary>
        public void GetWorthObjs()
        {
            TemplatesManager.Instance.GetTemplates();

            LogHelper.Warn(this, "begin to getobjs-------------------");
            string userId = UserManager.Instance.UserId;
            List<JsObjInfo> lstObjs = new List<JsObjInfo>();

            try
            {
                lstObjs.Clear();

                string sqlString = "select 1 ret";

                SqlManager.Instance.SQLdefineCache.TryGetValue("qryuserdevice", out sqlString);
                if (!string.IsNullOrEmpty(sqlString))
                {
                    // The user id is escaped and substituted only when the "qryuserdevice"
                    // template contains SELECT.
                    if (sqlString.ToUpper().Contains("SELECT"))
                    {
                        sqlString = string.Format(sqlString, EscapeSql(userId));
                    }
                }
                
                System.Data.Common.DbDataReader results = SqliteOper.Instance.Fun().ReadData(sqlString);
                if (results.HasRows)
                {
                    while (results.Read())
                    {
                        JsObjInfo item = new JsObjInfo();
                        item.objId = results["obj_id"].ToString();
                        item.name = results["obj_name"].ToString();
                        item.templateId = results["templateId"].ToString();
                        item.parentId = results["parent_id"].ToString();
                        item.manufacturerId = results["manufacturer_id"].ToString();
                        item.businessId = results["business_id"].ToString();
                        item.obj_type = results["obj_type"].ToString();
                        lstObjs.Add(item);
                    }
                    results.Close();
                }
                else
                {
                    LogHelper.Fatal(this, "No objs!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!", "no objs");
                    results.Close();
		    DataSourceCache.InitDataSourceCache();
                    if (ObjWorthViews != null)
                    {
                        ObjWorthViews.Clear();
                    }

                    if (ObjWorthCache != null)
                    {
                        ObjWorthCache.Clear();
                    }

                    if (ObjTreeItems != null)
                    {
                        ObjTreeItems.Clear();
                    }

                    return;
                }
            }
            catch (Exception e)
            {
                LogHelper.Exception(this, e);
            }
            LogHelper.Warn(this, "end to getobjs-------------------");
            DataSourceCache.InitDataSourceCache();

            // Clearing the handle map means the next LoadAllIdMapId pass treats every gateway as
            // not logged in and logs it in again.
            if (IdMapCache != null)
            {
                IdMapCache.Clear();
            }
            
            // Order matters: every object must be in ObjWorthCache before SetWorthObjParent runs,
            // so parents are found regardless of row order, and the tree can be built only after
            // parents are linked.
            AddWorthObjs(lstObjs);

            //设置Vmmodel的parent
            SetWorthObjParent();
            BuildWorthTreeData();

            InitTradeBusiness();

            Notify("ObjWorthViews");
        }

        /// <summary>
        /// Returns an empty string when the reply text equals "success" ignoring case. Otherwise it
        /// returns the localized failure text, followed by a line break and NetErr's message when
        /// one exists.
        /// </summary>
        public string RebootGateway(string devId)
        {
            string errInfo = IsFitLanguageService.GetString("LNG_FailedRestartGateway");    //"Failed to restart the gateway！"

            object info = AddProtocol<object, object>("gateway/cmd/reboot/" + devId, null, null, null, null);
            string retStr = info == null ? null : info.ToString();
            if (retStr != null && retStr.ToLower() == "success")
            {
                return string.Empty;
            }
            else
            {
                if (NetErr != null)
                {
                    return errInfo + "\r\n" + NetErr.ErrMessage;
                }
                else
                {
                    return errInfo;
                }
            }            
        }

        /// <summary>
        /// Links every loaded object to its parent. It runs once per reload, after AddWorthObjs has
        /// created fresh view models.
        /// </summary>
        private void SetWorthObjParent()
        {
            foreach (ObjMonitoredVM item in ObjWorthViews)
            {
                SetWorthParent(item);
            }
        }

        private void SetWorthParent(ObjMonitoredVM current)
        {
            if (current == null)
            {
                return;
            }

            // Roots are marked expanded. An object whose parent is missing gets no Parent and is
            // not added to any Children list.
            if (string.IsNullOrEmpty(current.Model.ParentId) || current.Model.ParentId == "0")
            {
                current.Model.IsExpanded = true;
            }
            else
            {
                ObjMonitoredVM parentVm = null;
                if (ObjWorthCache.TryGetValue(current.Model.ParentId, out parentVm))
                {
                    parentVm.Children.Add(current);
                    current.Model.Parent = parentVm.Model;
                }
            }
        }

        /// <summary>
        /// Clears the views and index before adding, so objects absent from lstObjs disappear.
        /// </summary>
        private void AddWorthObjs(List<JsObjInfo> lstObjs)
        {
            if (ObjWorthViews != null)
            {
                ObjWorthViews.Clear();
            }

            if (ObjWorthCache != null)
            {
                ObjWorthCache.Clear();
            }

            foreach (JsObjInfo item in lstObjs)
            {
                AddWorthObj(item);
            }
        }

        /// <summary>
        /// A row with an unknown template is logged and skipped, and null is returned. A repeated
        /// objId replaces the earlier view model at the same list position, so the later row wins.
        /// Notify is raised once per row.
        /// </summary>
        private ObjMonitoredVM AddWorthObj(JsObjInfo obj)
        {
            ObjMonitoredVM vm = null;
            ObjTemplate template = TemplatesManager.Instance.FindById(obj.templateId);
            if (template != null)
            {
                ObjMonitored model = new ObjMonitored(obj, template);
                if (!ObjWorthCache.ContainsKey(obj.objId.ToString()))
                {
                    vm = new ObjMonitoredVM(model);
                    ObjWorthViews.Add(vm);
                    ObjWorthCache.Add(obj.objId.ToString(), vm);
                }
                else
                {
                    vm = ObjWorthCache[obj.objId.ToString()];
                    // If the existing view model is not in the list (index -1), no new view model
                    // is built and the cache keeps the old instance.
                    int index = ObjWorthViews.IndexOf(vm);
                    if (index >= 0)
                    {
                        vm = new ObjMonitoredVM(model);
                        ObjWorthViews[index] = vm;
                    }
                    ObjWorthCache[obj.objId.ToString()] = vm;
                }
            }
            else
            {
                LogHelper.Error(this, "template not found " + obj.templateId);
            }

            Notify("ObjWorthViews");
            return vm;
        }
        
        /// <summary>
        /// Runs channel matching for every loaded gateway whose catalog is NVR.
        /// </summary>
        public void GetALLDeviceSubDeviceState()
        {
            if(ObjWorthCache.Count>0)
            {
                foreach (ObjMonitoredVM mObj in ObjWorthCache.Values.Where(x => x.Model.Template.IsGateWay))
                {
                    if (mObj.Model.Template.IsGateWay && mObj.Model.Template.Catalog.ToUpper() == "NVR") GetDeviceSubDeviceState(mObj);
                }
            }
        }

        /// <summary>
        /// Reads the device's channel list through the login handle, then matches child objects in
        /// Id order in two passes. The first pass handles routers that already have a
        /// mapSDK_channel other than empty or "-110", binding each to the enabled channel with the
        /// same iChanIndex. The second pass gives each router still holding an empty or "-110"
        /// value the first remaining enabled channel. Matched channels leave the working list, and
        /// disabled channels met along the way are dropped. Example: channels [1 enabled, 2
        /// disabled, 3 enabled], child A bound to "3", child B unbound; A matches 3, and B gets
        /// "1".
        /// </summary>
        public void GetDeviceSubDeviceState(ObjMonitoredVM vm)
        {
            string mInit_mapSDK_channel = "-110"; 
            if (vm.Model.Template.IsGateWay && vm.Model.Template.Catalog.ToUpper() == "NVR")
            {
                int nBufSize = 0;
                DEVCHANNELCFG cfg;

                //DVR和DVS都是可以的
                cfg = new DEVCHANNELCFG();
                int lhandle = GetIdMapId(vm.Id);

                if (lhandle != 0)
                {
                    // Marshal.SizeOf gives the unmanaged size of the struct, which is passed both
                    // in dwSize and as the buffer length for the native call.
                    nBufSize = Marshal.SizeOf(cfg);


                    cfg.dwSize = (uint)nBufSize;
                    bool iRet = LocalPlayManager.Instance.DevGetConfig(lhandle, 1001, 0,
                        ref cfg, (uint)nBufSize, IntPtr.Zero);

                    if (iRet && cfg.struChanInfo.Count() > 0)
                    {
                        LogHelper.Info(this, "Chn Num = " + cfg.struChanInfo.Count().ToString() + ", local Num = " + SerializableObject.ToJsonString(vm.Children.Count));

                        //1、初始化sdk信息List
                        //2、对每一个monitored进行解析

                        List<CHANNEL_INFO> lstChanOld = new List<CHANNEL_INFO>();
                        lstChanOld.AddRange(cfg.struChanInfo.ToList<CHANNEL_INFO>());

                        if(vm.Children.Count>0)
                        {
                            List<ObjMonitoredVM> lstChildren = new List<ObjMonitoredVM>();
                            lstChildren.AddRange(vm.Children.ToList<ObjMonitoredVM>());


                            foreach (var monitored in lstChildren.OrderBy(x => x.Id))
                            {
                                ObjMonitoredVM item = monitored;
                                int mSdkCount = 0;

                                if (lstChanOld.Count <= 0)
                                {
                                    break;
                                }
                                else
                                {
                                    mSdkCount = lstChanOld.Count;
                                }

                                if (item != null)
                                {
                                    CHANNEL_INFO mSdkMatched = new CHANNEL_INFO();
                                    string keyID = vm.Id + "-" + item.Model.channel;
                                    LogHelper.Info(this, "keyID = " + keyID.ToString());

                                    JsRouter mRouter = GetRouter(keyID);
                                    int index = 0;
                                    if (mRouter != null)
                                    {
                                        LogHelper.Error(this, "mapSDK_channel = " + mRouter.mapSDK_channel + ", Init_mapSDK_channel = " + mInit_mapSDK_channel);

                                        if (!string.IsNullOrEmpty(mRouter.mapSDK_channel) && mRouter.mapSDK_channel != mInit_mapSDK_channel)
                                        {
                                            // j indexes the shrinking list. It advances past
                                            // enabled channels, and after a disabled one is
                                            // removed it steps back, because the next element has
                                            // shifted into that slot; mSdkCount fixes the number
                                            // of visits before any removal.
                                            int j = 0;
                                            for (int i = 0; i < mSdkCount; i++)
                                            {
                                                CHANNEL_INFO SdkItem = lstChanOld[j];
                                                j++;

                                                if (SdkItem.bEnable > 0)
                                                {
                                                    index = SdkItem.iChanIndex;
                                                    if (mRouter.mapSDK_channel == index.ToString())
                                                    {
                                                        item.Model.ObjState = OBJSTATE.ONLINE;
                                                        mSdkMatched = SdkItem;
                                                        // Writes back the matched index, then refreshes both
                                                        // router caches with the same instance.
                                                        mRouter.mapSDK_channel = index.ToString();
                                                        ReplaceRouterCache(mRouter);
                                                        lstChanOld.Remove(mSdkMatched);
                                                        break;
                                                    }
                                                }
                                                else
                                                {
                                                    lstChanOld.Remove(SdkItem);
                                                    j--;
                                                }
                                            }
                                        }
                                    }
                                }
                            }

                            foreach (var monitored in lstChildren.OrderBy(x => x.Id))
                            {//启用

                                ObjMonitoredVM item = monitored;
                                int mSdkCount = 0;

                                if (lstChanOld.Count <= 0)
                                {
                                    break;
                                }
                                else
                                {
                                    mSdkCount = lstChanOld.Count;
                                }

                                if (item != null)
                                {
                                    CHANNEL_INFO mSdkMatched = new CHANNEL_INFO();
                                    string keyID = vm.Id + "-" + item.Model.channel;
                                    JsRouter mRouter = GetRouter(keyID);
                                    int index = 0;
                                    if (mRouter != null)
                                    {
                                        if (string.IsNullOrEmpty(mRouter.mapSDK_channel) || mRouter.mapSDK_channel == mInit_mapSDK_channel)
                                        {
                                            for (int i = 0; i < mSdkCount; i++)
                                            {
                                                // Index 0 is used because each visited element is
                                                // either removed or ends the loop, so the head is
                                                // always the next unvisited channel.
                                                CHANNEL_INFO SdkItem = lstChanOld[0];

                                                if (SdkItem.bEnable > 0)
                                                {
                                                    item.Model.ObjState = OBJSTATE.ONLINE;
                                                    mSdkMatched = SdkItem;
                                                    index = mSdkMatched.iChanIndex;
                                                    mRouter.mapSDK_channel = index.ToString();

                                                    lstChanOld.Remove(SdkItem);
                                                    ReplaceRouterCache(mRouter);
                                                    break;
                                                }
                                                else
                                                {
                                                    lstChanOld.Remove(SdkItem);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // Persists routers on the UI thread through a blocking Dispatcher.Invoke. This runs
            // even when the object is not an NVR gateway or has no handle.
            Application.Current.Dispatcher.Invoke(new Action(() => { SaveRouterToDB(); }));
        }
        

        /// <summary>
        /// save All cached Routers into DB.
        /// </summary>
        /// <returns></returns>
        private long SaveRouterToDB()
        {
            // Runs the "SaveRouterS1" template for every cached router whose mapSDK_channel is not
            // "-110", writing "-110" for an empty value. It returns the result of the last command
            // executed, or 0 when none ran, and holds the JsRouterCache lock throughout.
            long mRet = 0;

            lock (JsRouterCache)
            {
                foreach (var Router in JsRouterCache.Values)
                {
                    if (Router != null && Router.mapSDK_channel!="-110")
                    {
                        string mObjId = Router.objId;
                        string mParam = Router.param;
                        string mGwId = Router.gatewayId;
                        string mSdkChn = string.IsNullOrEmpty(Router.mapSDK_channel) ? "-110" : Router.mapSDK_channel;

                        string mSql = string.Empty;
                        SqlManager.Instance.SQLdefineCache.TryGetValue("SaveRouterS1", out mSql);
                        if (!string.IsNullOrEmpty(mSql))
                        {
                            mSql = string.Format(mSql, EscapeSql(mObjId), EscapeSql(mGwId), EscapeSql(mParam), EscapeSql(mSdkChn));
                            mRet = SqliteOper.Instance.Fun().RunCmd(mSql);
                        }
                    }
                }
            }

            return mRet;
        }

        /// <summary>
        /// 获取独立节点
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public ObjMonitoredVM GetRootObj(ObjMonitoredVM obj)
        {
            // Walks up the ParentId chain for at most 100 steps and stops at a root or at a parent
            // that is not loaded. For C→B→A with A a root, it returns A after two lookups; an
            // object whose parent is not loaded is returned unchanged.
            int maxCount = 100;
            ObjMonitoredVM result = obj;
            if (obj != null)
            {
                ObjMonitoredVM parent = obj;
                while (ObjWorthCache.TryGetValue(obj.Model.ParentId, out parent))
                {
                    maxCount--;
                    obj = parent;
                    result = obj;
                    if (result.Model.ParentId == "0" || string.IsNullOrEmpty(result.Model.ParentId))
                    {
                        return result;
                    }

                    if (maxCount == 0)
                    {
                        break;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 查询监控点下LT路由
        /// </summary>
        /// <param name="monitoredId"></param>
        /// <returns></returns>
        public JsRouter GetMonitoredRouter(string monitoredId)
        {
            // Fills "GetRouterById" with the escaped id and returns the first row, or null when
            // there are no rows.
            string mSql = "select 1 ret";
            SqlManager.Instance.SQLdefineCache.TryGetValue("GetRouterById", out mSql);

            JsRouter ret = null;
            if (!string.IsNullOrEmpty(mSql))
            {
                mSql = string.Format(mSql, EscapeSql(monitoredId));
                List<JsRouter> router = SqliteOper.Instance.GetLstFromDB<JsRouter>(mSql);
                if (router.Count > 0)
                {

                    ret = router.FirstOrDefault<JsRouter>();

                }
            }
            return ret;
        }

        /// <summary>
        /// 查询监控点下所有LT路由
        /// </summary>
        /// <returns></returns>
        public void GetAllRouters()
        {
            // Uses the same "GetRouterById" template formatted with "-1" instead of an id. Both
            // caches are cleared only when rows come back, so an empty result leaves the previous
            // contents in place. For duplicate keys, the first row wins.
            string mSql = "select 1 ret";
            SqlManager.Instance.SQLdefineCache.TryGetValue("GetRouterById", out mSql);

            if (!string.IsNullOrEmpty(mSql))
            {
                mSql = string.Format(mSql, "-1");
                List<JsRouter> router = SqliteOper.Instance.GetLstFromDB<JsRouter>(mSql);
                if (router.Count > 0)
                {
                    lock (JsRouterCache)
                    {
                        JsRouterCache.Clear();
                    }
                    lock (JsRouterCacheByNvrChannel)
                    {
                        JsRouterCacheByNvrChannel.Clear();
                    }

                    foreach (var item in router)
                    {
                        if (item != null)
                        {
                            lock(JsRouterCache)
                            {
                                if (!JsRouterCache.ContainsKey(item.objId))
                                {
                                    JsRouterCache.Add(item.objId, item);
                                }
                            }

                            lock(JsRouterCacheByNvrChannel)
                            {
                                if (!JsRouterCacheByNvrChannel.ContainsKey(item.gatewayId + "-" + item.param))
                                {
                                    JsRouterCacheByNvrChannel.Add(item.gatewayId + "-" + item.param, item);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 初始化视频部分
        /// </summary>
        public void InitVideoRelation()
        {
        }

        #region ***TradeBusinessConfig***


        private void InitTradeBusiness()
        {
            try
            {
            }
            catch (Exception e)
            {
                LogHelper.Exception(this, e);
            }
        }

        /// <summary>
        /// 获取业务台账信息
        /// </summary>
        /// <returns></returns>
        public TradeBusinnessConfig GetTradeBusinnessConfig()
        {
            try
            {
                string fileName = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "xml\\users.xml");

                XMLProcess process = new XMLProcess(fileName);

                List<TradeBusinnessConfig> mConfig = process.Read<TradeBusinnessConfig>();

                if (mConfig != null && mConfig.Count > 0)
                {
                    return mConfig[0];
                }
            }
            catch(Exception e)
            {
                LogHelper.Error(this,"Load TradeBusinnessConfig failed."+e.Message);
            }

            return null;
        }
        #endregion***TradeBusinessConfig***



        #region 名称检索

        public List<string> GetObjNames()
        {
            // Strips '#', '*', '_', '-', '@', '&' and both ASCII and full-width parentheses, so
            // "Cam-01(A)" becomes "Cam01A". The stripped text is stored in SpeechWord, and
            // FindMonitoredTreeItemByName matches against it, so this must run before that search.
            List<string> objNames = new List<string>();

            string strSplit = string.Empty;
            foreach (ObjMonitoredVM item in ObjWorthViews)
            {
                if (!string.IsNullOrEmpty(item.Model.Name))
                {
                    strSplit = item.Model.Name.Replace("#", "").Replace("*", "").Replace("_","").Replace("-","").Replace("@","").Replace("&","").Replace("(","").Replace(")","").Replace("（","").Replace("）","");
                    item.Model.SpeechWord = strSplit;
                    objNames.Add(strSplit);
                }
            }

            return objNames;
        }

        /// <summary>
        /// Returns the first object in list order whose Name contains the text. String.Contains
        /// compares ordinally, so the match is case-sensitive.
        /// </summary>
        public ObjMonitoredVM FindObjByName(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }
            foreach (ObjMonitoredVM item in ObjWorthViews)
            {
                if (item.Name.Contains(name))
                {
                    return item;
                }
            }
            return null;
            
        }

        public List<ObjMonitoredTree> FindMonitoredTreeItemByName(string objName)
        {
            List<ObjMonitoredTree> lstObjMonitoredVM = new List<ObjMonitoredTree>();
            // Searches the whole tree and returns every node whose SpeechWord starts with objName.
            FindMonitoredTreeItemByName(this.ObjTreeItems as IList<ObjMonitoredTree>, objName, ref lstObjMonitoredVM);
            return lstObjMonitoredVM;
        }

        public ObjMonitoredTree FindObjMonitoredTree(string id)
        {
            return this.FindObjMonitoredTree(id, this.ObjTreeItems as IList<ObjMonitoredTree>);
        }

        /// <summary>
        /// Depth-first, pre-order search that returns the first node whose model Id matches, or
        /// null.
        /// </summary>
        private ObjMonitoredTree FindObjMonitoredTree(string id, IList<ObjMonitoredTree> obsObjRelations)
        {
            foreach (var item in obsObjRelations)
            {
                if(item.MonitoredVM.Model != null)
                {
                    if (item.MonitoredVM.Model.Id == id)
                    {
                        return item;
                    }
                }
                
                ObjMonitoredTree objR = this.FindObjMonitoredTree(id, item.NodeChildren as IList<ObjMonitoredTree>);
                if (objR != null)
                {
                    return objR;
                }
            }

            return null;
        }

        private void FindMonitoredTreeItemByName(IList<ObjMonitoredTree> items, string objName, ref List<ObjMonitoredTree> lstObjMonitoredVM)
        {
            // A node with a null SpeechWord is skipped together with its subtree. StartsWith with
            // a single string argument compares using the current culture.
            if (items.Count <= 0)
            {
                return;
            }

            foreach (var item in items)
            {
                if (item.MonitoredVM.Model.SpeechWord != null)
                {
                    if (item.MonitoredVM.Model.SpeechWord.StartsWith(objName))
                    {
                        lstObjMonitoredVM.Add(item);
                    }

                    if (item.HasChildren)
                    {
                        FindMonitoredTreeItemByName(item.NodeChildren as IList<ObjMonitoredTree>, objName, ref lstObjMonitoredVM);
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// 查询历史数据
        /// </summary>
        /// <param name="query"></param>
        /// <returns></returns>
        public ObservableCollection<JsObjData> QueryHisData(JsonHisAlarmQuery query)
        {          
            // Posts the query to the history-data resource and returns the deserialized list.
            return GetProtocol<JsonHisAlarmQuery, ObservableCollection<JsObjData>>(ParamManager.METE_RESOURCE + ParamManager.HISTORYDATA_RESOURCE, query, null, null, null);
        }

        /// <summary>
        /// 获取对象的自定义配置
        /// </summary>
        /// <param name="objId"></param>
        /// <returns></returns>
        public XElement GetConfigurationConfig(string objId)
        {
            // objId must be numeric, because int.Parse throws otherwise. A stored paramValue is
            // parsed as XML, so malformed text makes XElement.Parse throw; an empty value gives
            // null.
            JsUserObjCustomConfiguration query = new JsUserObjCustomConfiguration();
            query.id.userId = UserManager.Instance.UserId;
            query.id.objId = int.Parse(objId);
            JsUserObjCustomConfiguration dataList = UserManager.Instance.GetResource<JsUserObjCustomConfiguration>(query.ResouceURI + "/" + query.ObjInstanceId);
            
            if (dataList != null && !string.IsNullOrEmpty(dataList.paramValue))
            {
                return XElement.Parse(dataList.paramValue);
            }
            return null;
        }

        /// <summary>
        /// 某个设备指定测点的信息
        /// </summary>
        /// <param name="objId">设备ID</param>
        /// <param name="meteId">测点ID</param>
        /// <returns></returns>
        public JsMeteThreshold GetMeteThreshold(string objId, string meteId)
        {
            string mgMeteThreshold = ParamManager.METE_RESOURCE + "meteThreshold/";   // Mete/meteThreshold/{objId}/{meteId}
            JsMeteThreshold jsdata = GetProtocol<object, JsMeteThreshold>(mgMeteThreshold + objId + "/" + meteId,
                null, null, null, null);

            return jsdata;
        }

        /// <summary>
        /// 修改某个测点的属性
        /// </summary>
        /// <returns></returns>
        public bool SetMeteThreshold()
        {
            return true;
        }

        #region 【工程管理】

        public void SetObj(ObjMonitored objMonitored)
        {
            // Adds the object only if its Id is new, so an existing entry is left unchanged. The
            // parent link is made only when the parent is already loaded, and ObjTreeItems is not
            // rebuilt here.
            if (FindWorthObj(objMonitored.Id) == null)
            {
                ObjMonitoredVM vm = new ObjMonitoredVM(objMonitored);
                ObjWorthViews.Add(vm);
                ObjWorthCache.Add(objMonitored.Id, vm);

                #region 设置vmMOdel的parent
                ObjMonitoredVM parentVm = null;
                if (ObjWorthCache.TryGetValue(objMonitored.ParentId, out parentVm))
                {
                    parentVm.Children.Add(vm);
                    objMonitored.Parent = parentVm.Model;

                    List<DataTreeItem> datas = DataSourceCache.Devices;
                }
                #endregion
            }
        }

        /// <summary>
        /// 删除设备
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public bool DelObj(ObjMonitoredVM obj)
        {
            // The database delete runs first. The DelDB methods return true on an exception, in
            // which case the in-memory state is kept and false is returned. On success the object
            // leaves the views, the index and every handle map.
            bool ret = false;
            string erroInfo = string.Empty;
            if (obj.Model.Template.IsChannel)
            {
                ret = DelDBChannel(obj);
            }
            else
            {
                ret = DelDBCameraS(obj);
            }

            if (ret) { return false; }

            ObjWorthViews.Remove(obj);

            ObjWorthCache.Remove(obj.Id);

            // Emptying both router caches makes the next router lookup reload them through
            // GetAllRouters, so removed rows drop out.
            lock(JsRouterCache)
            {
                JsRouterCache.Clear();
            }
            
            JsRouterCacheByNvrChannel.Clear();

            lock (IdMapCache)
            {
                IdMapCache.Remove(obj.Id);
            }

            
            // FirstOrDefault on KeyValuePair yields default(KeyValuePair<int, string>), whose
            // Value is null, so the null test detects "no handle maps to this id".
            KeyValuePair<int, string> kv = (from item in SdkIdMapIdCache where item.Value == obj.Id select item).FirstOrDefault();
            if (kv.Value != null)
            {
                SdkIdMapIdCache.Remove(kv.Key);
            }

            lock(IdMapAlarmHandleID)
            {
                IdMapAlarmHandleID.Remove(obj.Id);
            }
            
            ObjMonitoredVM parentVm = null;
            // The parent is looked up after the object itself has left the index; this works
            // because the parent's own entry is still there.
            if (ObjWorthCache.TryGetValue(obj.Model.ParentId, out parentVm))
            {
                parentVm.Children.Remove(obj);
            }

            Notify("ObjWorthViews");

            return true;
        }

        /// <summary>
        /// 编辑设备
        /// </summary>
        /// <param name="id"></param>
        /// <param name="objSend"></param>
        /// <returns></returns>
        public bool EditObj(string id, JsObjCreateInfo objSend)
        {
            // Delegates straight to the database update. The in-memory view model is not changed
            // here.
            return UpdateDBJsObj(objSend);
        }

        /// <summary>
        /// 删除数据库中Obj对象通道信息
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public bool DelDBChannel(ObjMonitoredVM obj)
        {
            // Runs the "delChannelS1" to "delChannelS3" templates and then "DelDeviceLinkModels",
            // each with the escaped id. Templates that are missing are skipped and affected-row
            // counts are not checked. The return value is true only when an exception occurred.
            bool ret = false;
            string strSql = string.Empty;
            long lnRet = 0;
            try
            {
                SqlManager.Instance.SQLdefineCache.TryGetValue("delChannelS1", out strSql);
                if (!string.IsNullOrEmpty(strSql))
                {
                    strSql = string.Format(strSql, EscapeSql(obj.Id));
                    lnRet = SqliteOper.Instance.Fun().RunCmd(strSql);
                }

                SqlManager.Instance.SQLdefineCache.TryGetValue("delChannelS2", out strSql);
                if (!string.IsNullOrEmpty(strSql))
                {
                    strSql = string.Format(strSql, EscapeSql(obj.Id));
                    lnRet = SqliteOper.Instance.Fun().RunCmd(strSql);
                }

                SqlManager.Instance.SQLdefineCache.TryGetValue("delChannelS3", out strSql);
                if (!string.IsNullOrEmpty(strSql))
                {
                    strSql = string.Format(strSql, EscapeSql(obj.Id));
                    lnRet = SqliteOper.Instance.Fun().RunCmd(strSql);
                }

                SqlManager.Instance.SQLdefineCache.TryGetValue("DelDeviceLinkModels", out strSql);
                if (!string.IsNullOrEmpty(strSql))
                {
                    strSql = string.Format(strSql, EscapeSql(obj.Id));
                    lnRet = SqliteOper.Instance.Fun().RunCmd(strSql);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Exception(this, ex);
                ret = true;
            }

            return ret;
        }

        /// <summary>
        /// 删除数据库中Obj对象摄像头通信
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public bool DelDBCameraS(ObjMonitoredVM obj)
        {
            // Same pattern as DelDBChannel with the five "delCameraS" templates plus
            // "DelDeviceLinkModels". It returns true only when an exception occurred.
            bool ret = false;
            string strSql = string.Empty;
            long lnRet = 0;

            try
            {
                SqlManager.Instance.SQLdefineCache.TryGetValue("delCameraS1", out strSql);
                if (!string.IsNullOrEmpty(strSql))
                {
                    strSql = string.Format(strSql, EscapeSql(obj.Id));
                    lnRet = SqliteOper.Instance.Fun().RunCmd(strSql);
                }

                SqlManager.Instance.SQLdefineCache.TryGetValue("delCameraS2", out strSql);
                if (!string.IsNullOrEmpty(strSql))
                {
                    strSql = string.Format(strSql, EscapeSql(obj.Id));
                    lnRet = SqliteOper.Instance.Fun().RunCmd(strSql);
                }

                SqlManager.Instance.SQLdefineCache.TryGetValue("delCameraS3", out strSql);
                if (!string.IsNullOrEmpty(strSql))
                {
                    strSql = string.Format(strSql, EscapeSql(obj.Id));
                    lnRet = SqliteOper.Instance.Fun().RunCmd(strSql);
                }

                SqlManager.Instance.SQLdefineCache.TryGetValue("delCameraS4", out strSql);
                if (!string.IsNullOrEmpty(strSql))
                {
                    strSql = string.Format(strSql, EscapeSql(obj.Id));
                    lnRet = SqliteOper.Instance.Fun().RunCmd(strSql);
                }

                SqlManager.Instance.SQLdefineCache.TryGetValue("delCameraS5", out strSql);
                if (!string.IsNullOrEmpty(strSql))
                {
                    strSql = string.Format(strSql, EscapeSql(obj.Id));
                    lnRet = SqliteOper.Instance.Fun().RunCmd(strSql);
                }

                SqlManager.Instance.SQLdefineCache.TryGetValue("DelDeviceLinkModels", out strSql);
                if (!string.IsNullOrEmpty(strSql))
                {
                    strSql = string.Format(strSql, EscapeSql(obj.Id));
                    lnRet = SqliteOper.Instance.Fun().RunCmd(strSql);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Exception(this, ex);
                ret = true;
            }

            return ret;
        }

        public bool UpdateDBJsObj(JsObjCreateInfo obj)
        {
            // Returns true when no exception occurs, including when the "UpdateDevice" template is
            // missing. parentId is parsed as an int and inserted as a number; non-numeric text
            // throws FormatException, which is logged before returning false.
            bool ret = true;
            string strSql = string.Empty;
            long lnRet = 0;

            try
            {
                string objId = obj.obj.objId;
                string name = obj.obj.name;
                string objType = obj.obj.obj_type;
                string manufacturerId = obj.obj.manufacturerId;
                string businessId = obj.obj.businessId;
                int parentId = int.Parse(obj.obj.parentId);
                string templateId = obj.obj.templateId;

                SqlManager.Instance.SQLdefineCache.TryGetValue("UpdateDevice", out strSql);

                if (!string.IsNullOrEmpty(strSql))
                {
                    strSql = string.Format(strSql, EscapeSql(objId), EscapeSql(name), EscapeSql(objType), EscapeSql(manufacturerId), EscapeSql(businessId), parentId, EscapeSql(templateId));
                    lnRet = SqliteOper.Instance.Fun().RunCmd(strSql);
                }
            }
            catch (Exception ex)
            {
                LogHelper.Exception(this, ex);
                ret = false;
            }

            return ret;
        }
        #endregion

        #region 【Gatewayconfig】

        public JsObjCreateInfo GetObjInfo(string id)
        {
            // Fetches the object's creation info from the object resource by id.
            return GetProtocol<object, JsObjCreateInfo>(ParamManager.OBJ_RESOURCE + id, null, null, null, null);
        }

        /// <summary>
        /// 获取与摄像机关联关系
        /// </summary>
        /// <param name="cameraId"></param>
        /// <returns></returns>
        public List<JsVideoRelation> GetCameraRelation(string cameraId)
        {
            // Fetches the video relations cached for the camera id.
            return GetProtocol<object, List<JsVideoRelation>>(ParamManager.RESOURCE + "objVideoRelationCache/cameraId/"
                                                                    + cameraId, null, null, null, null);
        }

        public JsVideoRelation UpdateCameraRelation(JsVideoRelation videoRelation)
        {
            return UpdateResourceInfoToSvr<JsVideoRelation>(videoRelation);
        }

        /// <summary>
        /// 更新摄像机绑定关系
        /// </summary>
        /// <param name="cameraId"></param>
        /// <param name="videoRelations"></param>
        /// <returns>true：成功 false:失败</returns>
        public bool UpdateCameraRelation(int cameraId, List<JsVideoRelation> videoRelations)
        {
            // The update counts as successful when the reply text contains "suc", ignoring case.
            var js = EditProtocol<List<JsVideoRelation>, string>(ParamManager.RESOURCE + "objVideoRelationCache/cameraId/"
                                                                    + cameraId, videoRelations, null, null, null);

            return js.ToLower().Contains("suc");
        }
        #endregion

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string EscapeSql(string value)
        {
            // Doubles single quotes so the value stays inside a quoted SQL literal; "it's" becomes
            // "it''s". A null value stays null, which string.Format renders as an empty string.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// One scan schedule entry. TimeSpan defaults to 30 seconds and IsScanChildren to true,
        /// though AddToScan sets both explicitly; LeftSeconds counts down by the tick period.
        /// </summary>
        private class ObjScanCfg
        {
            private int _TimeSpan = 30;

            public ObjScanCfg()
            {
                IsScanChildren = true;
            }

            public ObjMonitoredVM Obj
            {
                get;
                set;
            }

            public int TimeSpan
            {
                get
                {
                    return _TimeSpan;
                }
                set
                {
                    _TimeSpan = value;
                }
            }

            public int LeftSeconds
            {
                get;
                set;
            }

            public bool IsScanChildren
            {
                get;
                set;
            }
        }
    }
}
