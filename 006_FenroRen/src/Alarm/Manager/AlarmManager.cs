/*
 * Maintains the client-side set of live alarms. GetAlarms loads all alarms from the server in
 * pages. Pushed alarms reach OnAlarm, which accepts them in seq order and parks out-of-order ones
 * in a cache; RefeshCache drains that cache, a 10-second timer flushes it, or the server refills
 * the missing range. Each accepted alarm is checked against filters, resolved to a monitored
 * object and mete, and placed by AddAlarm into observable lists on the UI dispatcher, while level
 * counters follow AlarmView. OnAlarm and timer_Elapsed share OldAlarm, ValidSeq and the cache
 * under the instance lock. The class also confirms and closes alarms, edits alarm configuration,
 * handles device SDK messages and arms device alarm channels.
 */
using TELSAFEN.JSONCLIENT;
using GARNOVIA.Common;
using FenroRen.Alarm.JsObj;
using FenroRen.Alarm.VM;
using FenroRen.Cache;
using FenroRen.CFG;
using FenroRen.ManagerBase;
using FenroRen.ObjM.JsObj;
using FenroRen.ObjM.Manager;
using FenroRen.ObjM.Model;
using FenroRen.ObjM.VM;
using FenroRen.User.Mananager;
using FenroRen.Template.Extend;
using FenroRen.Template.Model;
using TelsaFen.Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Timers;
using System.Windows;
using ICSharpCode.Core;

///告警模块
namespace FenroRen.Alarm.Manager
{
    public class AlarmManager : ManagerRemote
    {
        /// <summary>
        /// Created eagerly when the type is first used. This also runs the private constructor, so
        /// the 10-minute check timer is already started before any caller reads Instance.
        /// </summary>
        private static AlarmManager _Instance = new AlarmManager();
        /// <summary>
        /// Minimum number of seconds between two accepted reports of the same object and alarm id
        /// in isAlarmCanReport. It is read once from the property service and is 3 when the key is
        /// absent.
        /// </summary>
        private static int LocalClient_AlarmTimeSpanFilter = ICSharpCode.Core.PropertyService.Get("LocalClient_AlarmTimeSpanFilter", 3);
     
        /// <summary>
        /// Registered linkage checks run by RunLinkage; every access locks on the list itself.
        /// </summary>
        private List<ILinkage> _Linkages = new List<ILinkage>();  
        /**
         * 全量告警列表
         */ 
        private List<JsAlarm> allAlarms = new List<JsAlarm>();


        //记录所有当前告警
        private Dictionary<int, JsAlarm> dictAllAlarms = new Dictionary<int, JsAlarm>();
        /// <summary>
        /// Created on first read of AlarmUnvisible. It holds alarms whose model has IsVisible false
        /// while their state is not closed.
        /// </summary>
        private ObservableCollection<AlarmVM> alarmUnvisible;

        /// <summary>
        /// Re-entrancy flag for GetAlarms. While a fetch loop is running, a second call returns
        /// allAlarms as it stands instead of starting another fetch.
        /// </summary>
        bool IsGetAlarmsing = false;

        /// <summary>
        /// Static, so the delegate handed to SetMessageCallBack stays referenced after
        /// SetAlarmCallBackToSDK returns. CancelSetAlarmCallBackToSDK clears it.
        /// </summary>
        private static LocalSdk.fMessageCallBackDEVHANDLE AlarmCallBackDEVHANDLE;

        /// <summary>
        /// Last accepted report time for each key made of object id and alarm Id, written only by
        /// isAlarmCanReport.
        /// </summary>
        private Dictionary<string, DateTime> LastAlarmTimeDic = new Dictionary<string, DateTime>();

        //私有构造函数
        private AlarmManager()
        {
            // The three lists must exist before the CollectionChanged subscription below and
            // before any alarm is routed by AddAlarm, which indexes them directly.
            AlarmView = new ObservableCollection<AlarmVM>();
            AlarmWaitingConfirming = new ObservableCollection<AlarmVM>();
            AlarmConfirmed = new ObservableCollection<AlarmVM>();
            timer.Elapsed += new ElapsedEventHandler(timer_Elapsed);
            timerCheckAlarm.Elapsed += new ElapsedEventHandler(timerCheckAlarm_Elapsed);
            // Only the check timer is started here. The 10-second seq-gap timer is started by
            // OnAlarm when it sees a gap.
            timerCheckAlarm.Start();
            AlarmView.CollectionChanged += AlarmView_CollectionChanged;
        }

        public static AlarmManager Instance
        {
            get
            {
                return _Instance;
            }
        }
        public ObservableCollection<AlarmVM> AlarmUnvisible
        {
            get
            {
                if (alarmUnvisible == null)
                {
                    alarmUnvisible = new ObservableCollection<AlarmVM>();
                }
                return alarmUnvisible;
            }
            set
            {
                alarmUnvisible = value;
            }
        }
        private List<JsAlarm> circleCacheAlarm = new List<JsAlarm>();
        /// <summary>
        /// Last pushed alarm that OnAlarm accepted or parked; its seq is the baseline for deciding
        /// whether the next push is consecutive. Null means the next push becomes a new baseline,
        /// which GetAlarms and timer_Elapsed force.
        /// </summary>
        private JsAlarm OldAlarm = null;
        /// <summary>
        /// True while OnAlarm is in gap mode and parks incoming alarms in dictCacheJsAlarms instead
        /// of inserting them directly.
        /// </summary>
        private bool IsStartCacheAlarm = false;
        /// <summary>
        /// Lower bound for pushed seq values. While out of order, OnAlarm drops any alarm whose seq
        /// is below it as already handled.
        /// </summary>
        private int ValidSeq = 0;
        //记录所有实时的告警数据map
        private Timer timer = new Timer(10*1000);
        /// <summary>
        /// Ten-minute timer started by the constructor. The 10-second timer declared above fires
        /// when a seq gap has stayed open that long; OnAlarm starts it, and RefeshCache restarts it
        /// whenever the gap shrinks.
        /// </summary>
        private Timer timerCheckAlarm = new Timer(10 * 60*1000);
        /// <summary>
        /// Alarms parked during gap mode, keyed by seq. minDictSeq is the highest seq already
        /// handled in order, and maxDictSeq is the highest seq seen. Both are 0 when no gap is
        /// open, which timer_Elapsed and GetFormServerAndInsert treat as nothing to do.
        /// </summary>
        private Dictionary<int, JsAlarm> dictCacheJsAlarms = new Dictionary<int,JsAlarm>();
        int minDictSeq = 0;
        int maxDictSeq = 0;
        //被过滤的告警列表
        private ObservableCollection<JsAlarm> alarmFiltered;

        public ObservableCollection<JsAlarm> AlarmFiltered
        {
            get
            {
                // Created on first read. RunCheckFilter adds to it, with at most one entry per
                // pair of Id and DeviceId.
                if (alarmFiltered == null)
                {
                    alarmFiltered = new ObservableCollection<JsAlarm>();
                }
                return alarmFiltered;
            }
            set
            {
                alarmFiltered = value;
            }
        }
        //未知告警列表
        private ObservableCollection<JsAlarm> alarmNoFoundDevice;

        public ObservableCollection<JsAlarm> AlarmNoFoundDevice
        {
            get
            {
                // Created on first read and filled only by AddToAlarmNoFoundDevice.
                if (alarmNoFoundDevice == null)
                {
                    alarmNoFoundDevice = new ObservableCollection<JsAlarm>();
                }
                return alarmNoFoundDevice;
            }
            set
            {
                alarmNoFoundDevice = value;
            }
        }
        //当前告警列表
        public ObservableCollection<AlarmVM> AlarmView {get;set;}
        //待确认告警列表
        public ObservableCollection<AlarmVM> AlarmWaitingConfirming { get; set; }
        //已确认告警列表
        public ObservableCollection<AlarmVM> AlarmConfirmed { get; set; }
        /// <summary>
        /// Raised by the five-argument AddAlarm when an alarm enters or changes in a list with
        /// events enabled, and with AlarmAction.Del when it leaves one.
        /// </summary>
        public event EventHandler<AlarmArg> AlarmEvent;
         //告警统计带推送的
        public event AlarmEventS AlarmChangedEvent;
        #region 告警统计信息
        private int _alarmOneLevelCount = 0;//一级告警数量
        private int _alarmTwoLevelCount = 0;//二级告警数量
        private int _alarmThreeLevelCount = 0;//三级告警数量
        private int _alarmFourLevelCount = 0;//四级告警数量
        /// <summary>
        /// 一级告警数量
        /// </summary>
        public int AlarmOneLevelCount
        {
            get
            {
                return _alarmOneLevelCount;
            }
            set
            {
                // Each setter raises Notify with its property name so bound views refresh. Outside
                // GetAlarms, CalcAlarmLevelCount and RefeshAlarmStatisticalNotify are the writers.
                _alarmOneLevelCount = value;
                Notify("AlarmOneLevelCount");
            }
        }
        /// <summary>
        /// 二级告警数量
        /// </summary>
        public int AlarmTwoLevelCount
        {
            get
            {
                return _alarmTwoLevelCount;
            }
            set
            {
                _alarmTwoLevelCount = value;
                Notify("AlarmTwoLevelCount");
            }
        }
        /// <summary>
        /// 三级告警数量
        /// </summary>
        public int AlarmThreeLevelCount
        {
            get
            {
                return _alarmThreeLevelCount;
            }
            set
            {
                _alarmThreeLevelCount = value;
                Notify("AlarmThreeLevelCount");
            }
        }
        /// <summary>
        /// 四级告警数量
        /// </summary>
        public int AlarmFourLevelCount
        {
            get
            {
                return _alarmFourLevelCount;
            }
            set
            {
                _alarmFourLevelCount = value;
                Notify("AlarmFourLevelCount");
            }
        }
        /// <summary>
        /// 总告警数量
        /// </summary>
        public int AlarmViewCount
        {
            get
            {
                // Computed from AlarmView, so it has no setter; AlarmView_CollectionChanged raises
                // its change notification.
                return AlarmView.Count;
            }
        }
        #endregion 告警统计信息
        #region 处理联动
        #region 联动检查
        public void AddLinkage(ILinkage linkage)
        {
            lock (_Linkages)
            {
                // A linkage already in the list is not added again, so registering it twice still
                // runs its Check once per mete change.
                if (_Linkages.IndexOf(linkage) == -1)
                {
                    _Linkages.Add(linkage);
                }
            }
        }

        public void RemoveLinkage(ILinkage linkage)
        {
            lock (_Linkages)
            {
                // Remove does nothing when the linkage is absent.
                _Linkages.Remove(linkage);
            }
        }


        /**
         * 执行联动 free模式下执行
         * */
        public void RunLinkage(MeteVM mete)
        {
            // InsertAlarm copies its bNotLinkaged argument into IsNotLinkage. Alarms replayed by
            // GetAlarms(true) therefore skip linkages, while pushed alarms run them.
            if (mete.IsNotLinkage)
            {
                return;
            }
            // The lock is held for every Check call. Check must not add or remove linkages on this
            // list, because changing the list inside the foreach throws InvalidOperationException.
            lock (_Linkages)
            {
                foreach (ILinkage link in _Linkages)
                {
                    ///mete的值的变化进行联动处理
                    link.Check(mete);
                }
            }
        }

        #endregion 联动检查
        #endregion 处理联动


        #region 告警确认 & 告警关闭

        /// <summary>
        /// 告警操作
        /// </summary>
        /// <param name="alarm"></param>
        /// <param name="userName"></param>
        /// <param name="currrentState"></param>
        /// <param name="reason"></param>
        /// <returns></returns>

        private bool AlarmHandler(AlarmVM alarm, string userName, string currrentState,   string reason)
        {
            // The request carries the alarm's SerialNo as seq, together with the acting user, the
            // target state and the reason.
            JsAlarmState state = new JsAlarmState();
            state.seq = alarm.Model.SerialNo;
            state.userName = userName;
            state.currentState = currrentState;
            state.reason = reason;
            // The state is set on a clone, so the AlarmVM's own model keeps its old state. The
            // lists change only when an alarm carrying the new state is later routed through
            // AddAlarm.
            JsAlarm jsAlarm = SerializableObject.Clone<JsAlarm>(alarm.Model);
            jsAlarm.State = state;


            string result = EditProtocol<JsAlarm, string>(ParamManager.ALARM_RESOURCE + ParamManager.ALARM_CONFIRM, jsAlarm);
            // Any non-null reply counts as success; its content is not inspected.
            if (result == null)
            {
                return false;
            }
            else
            {
                return true;
            }
 

        }
        /// <summary>
        /// 告警确认
        /// </summary>
        public bool ComfirAlarm(AlarmVM alarm, string resaon)
        {
            // Confirm and close differ only in the state string sent: confirmed here, closed in
            // CloseAlarm. Both use the logged-in user's name.
            return AlarmHandler(alarm, UserManager.Instance.UserName, "confirmed", resaon);
        }


        /// <summary>
        /// 告警关闭
        /// </summary>
        public bool CloseAlarm(AlarmVM alarm, string reason)
        {
            return AlarmHandler(alarm, UserManager.Instance.UserName, "closed",  reason);
        }
        #endregion 告警确认 & 关闭


        /// <summary>
        /// 获取告警列表
        /// </summary>
        /// <returns></returns>
        public List<JsAlarm> GetAlarms(bool IsInit = false)
        {
            // Returns the previously fetched list without a request when no WPF application is
            // running or another fetch is in progress.
            if ((Application.Current == null) || IsGetAlarmsing)
            {
                return allAlarms;
            }
            if (IsInit)
            {
                // A reload resets dictAllAlarms here, and resets every bound list and counter on
                // the UI thread through the dispatcher. Invoke waits for the clearing to finish,
                // so fetching only starts after it.
                dictAllAlarms.Clear();
                Application.Current.Dispatcher.Invoke(new Action(() =>
                {
                    AlarmOneLevelCount = 0;
                    AlarmTwoLevelCount = 0;
                    AlarmThreeLevelCount = 0;
                    AlarmFourLevelCount = 0;
                    AlarmView.Clear();
                    AlarmWaitingConfirming.Clear();
                    AlarmConfirmed.Clear();
                    AlarmUnvisible.Clear();
                    AlarmFiltered.Clear();
                    AlarmNoFoundDevice.Clear();
                }));
            }
            // Clearing OldAlarm makes OnAlarm take the next pushed alarm as a fresh seq baseline,
            // instead of comparing it with seq values from before the reload.
            OldAlarm = null;
            allAlarms.Clear();
            // Pages of 10000 alarms are requested from curSeq onward. Each server reply supplies
            // the curSeq for the next page.
            JsAlarmInquiryPar jsAlarmInquiryPar = new JsAlarmInquiryPar(UserManager.Instance.SessionId, 0, 10000);
            JsAlarmInfo jsAlarmInfo = null;
            List<JsAlarm> jsalaramlist = null;
            int count = 10000;

            int curSeq = 0;
            // The loop runs while the last page was full. Example: 25000 alarms give pages of
            // 10000, 10000 and 5000, and the loop stops after the third. Exactly 20000 need a
            // third request, which returns an empty or null list. A null reply ends the loop at
            // once.
            while (count == 10000)
            {
                IsGetAlarmsing = true;
                jsAlarmInquiryPar.curSeq = curSeq;
                jsAlarmInfo = GetProtocol<JsAlarmInquiryPar, JsAlarmInfo>(ParamManager.ALARM_RESOURCE, jsAlarmInquiryPar);
                if (jsAlarmInfo == null)
                {
                    break;
                }
                jsalaramlist = jsAlarmInfo.alarms;

                    count = jsalaramlist == null ? 0 : jsalaramlist.Count();
                    curSeq = jsAlarmInfo.curSeq;

                if (jsalaramlist != null)
                {
                    foreach (JsAlarm jsAlarm in jsalaramlist)
                    {
                        allAlarms.Add(jsAlarm);
                        // Only a reload re-inserts alarms. Each one is marked visible, counted
                        // into dictAllAlarms, and routed through InsertAlarm with linkages
                        // suppressed and bInit set, so AddAlarm appends it without searching the
                        // lists.
                        if (IsInit)
                        {
                            jsAlarm.IsVisible = true;
                            AddAlarmCount(jsAlarm);
                            if (!IsAlarmFilter(jsAlarm))
                            {
                                InsertAlarm(jsAlarm, true, IsInit);
                            }
                        }
                    }
                }
                else
                {
                    // A null alarm list on the first page during a reload clears the counters and
                    // the three main lists once more.
                    if(curSeq == 0)
                    {
                        if(IsInit)
                        {
                            Application.Current.Dispatcher.Invoke(new Action(() =>
                            {
                                AlarmOneLevelCount = 0;
                                AlarmTwoLevelCount = 0;
                                AlarmThreeLevelCount = 0;
                                AlarmFourLevelCount = 0;
                                AlarmView.Clear();
                                AlarmWaitingConfirming.Clear();
                                AlarmConfirmed.Clear();
                            }));
                        }
                    }
                }
            }
            // Subscribers get the AlarmView count with a null alarm, as after any bulk load.
            if (AlarmChangedEvent != null)
            {
                AlarmChangedEvent(this.AlarmView.Count, null);
            }
            IsGetAlarmsing = false;
            return allAlarms;
        }

        private void AddAlarmCount(JsAlarm item)
        {
            // dictAllAlarms holds the latest copy of each open alarm, keyed by SerialNo. A known
            // alarm is replaced, or removed when its state is closed; an unknown one is added
            // whatever its state. For a known SerialNo, item.State must be non-null, or reading
            // currentState throws.
            if (dictAllAlarms.ContainsKey(item.SerialNo))
            {
                JsAlarm jsAlarm1 = dictAllAlarms[item.SerialNo];
                if (item.State.currentState == "closed")
                {
                    dictAllAlarms.Remove(item.SerialNo);
                }
                else
                {
                    dictAllAlarms[item.SerialNo] = item;
                }
            }
            else
            {
                dictAllAlarms.Add(item.SerialNo, item);
            }
        }
        /// <summary>
        /// 查询历史告警
        /// </summary>
        public List<JsAlarm> QueryHisAlarm(JsonHisAlarmQuery query)
        {
            // Passes the query straight to the history endpoint; no local list is touched.
            return GetProtocol<JsonHisAlarmQuery, List<JsAlarm>>(ParamManager.ALARM_RESOURCE + ParamManager.HISALARM_RESOURCE, query);
        }
        private void RefeshCache(JsAlarm jsalarm)
        {
            // Acts only when the alarm has the next seq after minDictSeq; any other seq stays
            // parked until the gap before it closes or the timer fires. Restarting the timer gives
            // the remaining gap another full 10 seconds.
            if(jsalarm.seq == minDictSeq + 1)
            {
                timer.Stop();
                timer.Start();
                if(!IsAlarmFilter(jsalarm))
                {
                    InsertAlarm(jsalarm,false);
                }
                minDictSeq = jsalarm.seq;
                if (minDictSeq < maxDictSeq)
                {
                    // Drains parked alarms that now follow in order, removing each predecessor
                    // from the cache as it goes. Example: cache {5, 8}, min 5, max 8. Seq 6
                    // arrives and is inserted, min becomes 6, then 7 is missing, so ValidSeq
                    // becomes 7 and draining stops. When 7 arrives it is inserted, 8 is found, 7
                    // is removed, and min becomes 8.
                    for (int i = minDictSeq + 1; i <= maxDictSeq;i ++ )
                    {
                        if(dictCacheJsAlarms.ContainsKey(i))
                        {
                            dictCacheJsAlarms.Remove(i-1);
                            minDictSeq = i;
                            if(!IsAlarmFilter(dictCacheJsAlarms[i]))
                            {
                                InsertAlarm(dictCacheJsAlarms[i], false);
                            }
                        }
                        else
                        {
                            minDictSeq = i - 1;
                            ValidSeq = i;
                            break;
                        }
                    }
                    // Once min has reached max, or is one below it, gap mode ends: the timer stops
                    // and the cache and both bounds reset to 0. In the example above, min equals
                    // max at 8, so the cache is cleared. OldAlarm is cleared when max is still
                    // cached, so the next push sets a new baseline.
                    if (minDictSeq + 1 == maxDictSeq || minDictSeq == maxDictSeq)
                    {
                        timer.Stop();
                        IsStartCacheAlarm = false;
                        if(dictCacheJsAlarms.ContainsKey(maxDictSeq))
                        {
                            OldAlarm = null;
                        }
                        dictCacheJsAlarms.Clear();
                        minDictSeq = 0;
                        maxDictSeq = 0;
                    }
                }
            }
        }


        void GetFormServerAndInsert(int min, int max)
        {
            // Bounds of 0 and 0 mean no gap is open.
            if(min == 0 && max == 0)
            {
                return;
            }
                // Ranges wider than 50 are fetched in chunks of 50 seq values, then the remainder.
                // Example: 100 to 230 gives 100–149 and 150–199, then 200–230, which has a width
                // of 30 and is fetched in one request.
                if (max - min > 50)
                {
                    int count = (max - min) / 50;
                    for (int i = 0; i < count; i++)
                    {
                        GetFormServerAndInsert(min + 50 * i, min + 50 * (i + 1) - 1);
                    }
                    GetFormServerAndInsert(min + 50 * count, max);
                }
                else
                {
                    // tempMin and tempMax use 0 to mean not yet set, so a returned seq of 0 is
                    // never taken as a bound.
                    int tempMin = 0, tempMax = 0;
                    Dictionary<int, JsAlarm> tempDict = new Dictionary<int, JsAlarm>();
                    List<JsAlarm> jsalarmsFromServer = GetAlarmBySerialNo(min, max);
                    if (jsalarmsFromServer != null)
                    {
                        foreach (JsAlarm temp in jsalarmsFromServer)
                        {
                            if (tempMin == 0)
                            {
                                tempMin = temp.seq;
                            }
                            else
                            {
                                if (tempMin > temp.seq)
                                {
                                    tempMin = temp.seq;
                                }
                            }
                            if (tempMax == 0)
                            {
                                tempMax = temp.seq;
                            }
                            else
                            {
                                if (tempMax < temp.seq)
                                {
                                    tempMax = temp.seq;
                                }
                            }
                            // Add throws ArgumentException if the server returns the same seq
                            // twice in one chunk.
                            tempDict.Add(temp.seq, temp);
                        }
                        // Insertion follows ascending seq, not the order of the reply. Seq values
                        // missing between the bounds are skipped.
                        for (int i = tempMin; i <= tempMax; i++)
                        {
                            if (tempDict.ContainsKey(i))
                            {
                                if(!IsAlarmFilter(tempDict[i]))
                                {
                                    InsertAlarm(tempDict[i],false);
                                }
                            }
                        }
                    }
                }
        }

        private List<JsAlarm> GetAlarmBySerialNo(int from, int to)
        {
            InquiryAlarmPar par = new InquiryAlarmPar();
            // The bounds are swapped when reversed, so the request always has from not above to.
            if (from > to)
            {
                par.from = to;
                par.to = from;
            }
            else
            {
                par.from = from;
                par.to = to;
            }
            return GetProtocol<InquiryAlarmPar, List<JsAlarm>>(ParamManager.ALARM_RESOURCE + ParamManager.ALARM_SYNC, par);
        }


        /// <summary>
        /// 如果存在，返回true
        /// 不存在，返回false
        /// </summary>
        /// <param name="nNextSeq"></param>
        /// <returns></returns>
        private bool findCircleCacheAlarm(int nNextSeq)
        {
            // Linear search by seq over circleCacheAlarm; returns true on the first match.
            foreach (JsAlarm jsa in circleCacheAlarm)
            {
                if (jsa.seq == nNextSeq)
                {

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 比较当前告警数量和统计告警数量
        /// </summary>
        /// <param name="alarm"></param>
        /// <returns></returns>
        private bool CheckAlarmStatistics(JsAlarm alarm)
        {
            // Returns true only when the alarm carries statistics and all four server figures
            // match counts taken from dictAllAlarms: the total, the BEGIN flags, the alarm states
            // and the confirmed states. A null alarm or missing statistics gives false.
            if (alarm != null && alarm.statistics != null)
            {
                //未确认数量
                int notClearCount = 0;
                //已确认数量
                int confirCount = 0;
                //警告数量
                int warnCount = 0;
                //告警总数量
                int totalCount = 0;
                totalCount = dictAllAlarms.Count();
                foreach (KeyValuePair<int,JsAlarm> jsalarm in dictAllAlarms)
                {
                    if (jsalarm.Value.AlarmFlag == "BEGIN")
                    {
                        notClearCount++;
                    }
                    if (jsalarm.Value.State.currentState == "alarm")
                    {
                        warnCount++;
                    }
                    if (jsalarm.Value.State.currentState == "confirmed")
                    {
                        confirCount++;
                    }
                }

                AlarmStatistics s = alarm.statistics;
                if (s.alarmConfirmCount == confirCount
                    && s.alarmCount == warnCount
                    && s.alarmNotClearCount == notClearCount
                    && s.alarmTotal == totalCount)
                {
                    return true;
                }
            }
            return false;
        }

        private bool IsAlarmFilterCheck(JsAlarm alarm)
        {
            // Returns true only when the alarm maps to a known object and mete and a configured
            // filter matches. A serial number of 0, a missing DeviceId, or an unknown object or
            // mete gives false. IsAlarmFilter then reports such an alarm as unfiltered, and
            // InsertAlarm files it in AlarmNoFoundDevice.
            if (alarm != null)
            {
                //设备告警
                if (alarm.SerialNo == 0)
                {
                    return false;
                }
                // An AlarmId of 0 or empty is normalized to null on the alarm itself; InsertAlarm
                // repeats the same step.
                if (alarm.AlarmId == "0" || alarm.AlarmId == "")
                {
                    alarm.AlarmId = null;
                }
                String logicMeteAliasId = null;
                if (alarm.DeviceId != null)
                {
                    logicMeteAliasId = alarm.DeviceId.ToString();
                }
                else
                {
                    return false;
                }
                //搜索告警设备
                ObjMonitoredVM obj = ObjCfgManager.Instance.FindWorthObj(logicMeteAliasId);
                MeteVM mete = null;
                if (obj != null)
                {

                    // An Id of 0 is looked up by the mete alias offline; any other Id is looked up
                    // by its string form.
                    if (alarm.Id == 0)
                    {
                        mete = obj.FindLogicMeteByAliasId("offline") as MeteVM;
                    }
                    else
                    {
                        mete = obj.FindLogicMete(alarm.Id.ToString()) as MeteVM;
                    }
                    if (mete == null)
                    {
                        return false;
                    }
                    return RunCheckFilter(alarm);
                }
            }
            return false;
        }
        /// <summary>
        /// 是否属于过滤告警
        /// </summary>
        /// <param name="alarm"></param>
        /// <returns></returns>
        private bool IsAlarmFilter(JsAlarm alarm)
        {
            // Returns true when the alarm is filtered out. For any other alarm it also sets
            // IsVisible from the master-slave filter. Calling it again, as OnAlarm does before
            // raising AlarmChangedEvent, recomputes visibility.
            if (!IsAlarmFilterCheck(alarm))
            {
               // IsVisible绑定在list上，不能当前前端绑定，需要后台判断数据
                if (AlarmFilterManager.Instance.MasterSlaveFilter(alarm))
                {
                    alarm.IsVisible = false;
                }
                else
                {
                    alarm.IsVisible = true;
                }
                // An ending alarm, or a begun alarm already closed, no longer needs a master-slave
                // filter entry, so its entry is cleared.
                if (alarm.AlarmFlag == "END" || (alarm.AlarmFlag == "BEGIN" && alarm.State.currentState == "closed"))
                {
                    // 当告警过滤在弹出窗口多选发送后，被过滤的数据清除该过滤项
                    AlarmFilterManager.Instance.MasterSlaveAlarmClear(alarm);
                }
                return false;
            }
            return true;
        }

        private bool RunCheckFilter(JsAlarm alarm)
        {
            // Returns true whenever a filter matches. A still-open match is recorded once per pair
            // of Id and DeviceId in AlarmFiltered; an ended or closed match instead clears its
            // filter item.
            if (AlarmFilterManager.Instance.SearchFilter(alarm))
            {
                if (alarm.AlarmFlag == "END" || (alarm.AlarmFlag == "BEGIN" && alarm.State.currentState == "closed"))
                {
                    // 当告警过滤在弹出窗口多选发送后，被过滤的数据清除该过滤项
                    AlarmFilterManager.Instance.AlarmFilterClear(alarm);
                }
                else
                {
                    bool bFind = false;
                    //在alarmfilted队列里不能有重复的告警
                    foreach(JsAlarm jsa in AlarmFiltered)
                    {
                        if(jsa.Id == alarm.Id && jsa.DeviceId == alarm.DeviceId)
                        {
                            bFind = true;
                            break;
                        }
                    }
                    if(!bFind)
                    {
                        AlarmFiltered.Add(alarm);
                    }
                }
                return true;
            }

            return false;
        }

        public void DeleteAlarmByFilter()
        {
            // Walks each list backwards so that removing the current entry does not shift entries
            // still to be visited. Only removals from AlarmView lower the level counters.
            for (int i = AlarmView.Count - 1; i >= 0; i--)
            {
                AlarmVM a = AlarmView[i];
                if (AlarmFilterManager.Instance.SearchFilter(a.Model))
                {
                    CalcAlarmLevelCount(a, false);
                    AlarmView.Remove(a);
                    // Each removed alarm is marked END before AlarmChangedEvent is raised with the
                    // count of the list it left.
                    a.Model.AlarmFlag = "END";
                    AlarmChangedEvent(this.AlarmView.Count, a.Model);
                }
            }
            for (int i = AlarmWaitingConfirming.Count - 1; i >= 0; i--)
            {
                if (AlarmFilterManager.Instance.SearchFilter(AlarmWaitingConfirming[i].Model))
                {
                    AlarmVM a = AlarmWaitingConfirming[i];
                    AlarmWaitingConfirming.Remove(a);
                    a.Model.AlarmFlag = "END";
                    AlarmChangedEvent(this.AlarmWaitingConfirming.Count, a.Model);
                }
            }
            for (int i = AlarmConfirmed.Count - 1; i >= 0; i--)
            {
                if (AlarmFilterManager.Instance.SearchFilter(AlarmConfirmed[i].Model))
                {
                    AlarmVM a = AlarmConfirmed[i];
                    AlarmConfirmed.Remove(a);
                    a.Model.AlarmFlag = "END";
                    AlarmChangedEvent(this.AlarmConfirmed.Count, a.Model);
                }
            }
        }

        public void RefeshAlarmView(AlarmVM alarmInstance)
        {
            // Re-routes the alarm into the three main lists with bInit false. It then makes the
            // alarm's AlarmUnvisible membership match IsVisible, adding it only when absent and
            // removing it only when present.
            AddAlarm(alarmInstance, false);

            if (alarmInstance.Model.IsVisible)
            {
                if (AlarmUnvisible.Contains(alarmInstance))
                {
                    AlarmUnvisible.Remove(alarmInstance);
                }
            }
            else
            {
                if (!AlarmUnvisible.Contains(alarmInstance))
                {
                    AlarmUnvisible.Add(alarmInstance);
                }
            }
        }



        private void SetChildrenState(ObjMonitoredVM obj, OBJSTATE IsOnline)
        {
            // Depth-first, so every descendant gets the state, not only direct children.
            if (obj != null)
            {
                if (obj.Children != null)
                {
                    if (obj.Children.Count > 0)
                    {
                        foreach (ObjMonitoredVM child in obj.Children)
                        {
                            child.Model.ObjState = IsOnline;
                            SetChildrenState(child, IsOnline);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 插入告警 设备告警,采集项告警
        /// </summary>
        /// <param name="alarm"></param>
        /// <param name="bNotLinkaged">是否不检测联动</param>
        private void InsertAlarm(JsAlarm alarm, bool bNotLinkaged, bool bInit = false)
        {
            // Resolves the alarm to a monitored object and mete, updates object state for offline
            // and value-exception alarms, then hands the alarm to SaveToView. An alarm that cannot
            // be resolved, including one with serial number 0 or a missing DeviceId, goes to
            // AlarmNoFoundDevice instead.
            if (alarm != null)
            {
                //设备告警
                if (alarm.SerialNo == 0)
                {
                    AddToAlarmNoFoundDevice(alarm);

                    return;
                }
                if (alarm.AlarmId == "0" || alarm.AlarmId == "")
                {
                    alarm.AlarmId = null;
                }
                String logicMeteAliasId = null;
                if (alarm.DeviceId != null)
                {
                    logicMeteAliasId = alarm.DeviceId.ToString();
                }
                else
                {
                    AddToAlarmNoFoundDevice(alarm);
                    return;
                }
                //搜索告警设备
                ObjMonitoredVM obj = ObjCfgManager.Instance.FindWorthObj(logicMeteAliasId);

                MeteVM mete = null;
                AlarmVM alarmInstance = null;
                if (obj != null)
                {
                    // Id 0 marks an offline alarm on the object itself. BEGIN sets the object
                    // OFFLINE and, for gateway, module, sensor and smart-device templates, all its
                    // descendants. A gateway under a station also takes the station offline.
                    if (alarm.Id == 0)
                    {
                        mete = obj.FindLogicMeteByAliasId("offline") as MeteVM;
                        if (alarm.AlarmFlag == "BEGIN")
                        {
                            obj.Model.ObjState = OBJSTATE.OFFLINE;
                            if (obj.Model.Template.Type == TEMPLATETYPE.GATEWAY
                              || obj.Model.Template.Type == TEMPLATETYPE.MODULE
                                || obj.Model.Template.Type == TEMPLATETYPE.SERSOR
                                ||obj.Model.Template.Type == TEMPLATETYPE.SMART_DEV)
                            {
                                SetChildrenState(obj,OBJSTATE.OFFLINE);
                                if (obj.Model.Template.Type == TEMPLATETYPE.GATEWAY
                                    && obj.Model.Parent != null 
                                    && ObjTemplateEx.IsStation(obj.Model.Parent.Template))
                                {
                                    obj.Model.Parent.ObjState = OBJSTATE.OFFLINE;
                                    // For template PE_FSU in that case, the alarm's level is set
                                    // to SERIOUS and a fixed AlarmId is written into the alarm
                                    // before it is shown.
                                    if(obj.Model.Template.Id == "PE_FSU")
                                    {
                                        alarm.AlarmLevel = (int)ALARMLV.SERIOUS;
                                        alarm.AlarmId = "076010";
                                    }
                                }
                            }
                        }
                        else if (alarm.AlarmFlag == "END")
                        {
                            // END brings the object back ONLINE. Descendants are set ONLINE only
                            // for module, sensor and smart-device templates.
                            obj.Model.ObjState = OBJSTATE.ONLINE;
                            //基站上线较慢，不在此处同步
                            if (obj.Model.Template.Type == TEMPLATETYPE.MODULE
                                || obj.Model.Template.Type == TEMPLATETYPE.SERSOR
                                || obj.Model.Template.Type == TEMPLATETYPE.SMART_DEV)
                            {
                                SetChildrenState(obj, OBJSTATE.ONLINE);
                                if (obj.Model.Template.Type == TEMPLATETYPE.GATEWAY
                                    && obj.Model.Parent != null 
                                    && ObjTemplateEx.IsStation(obj.Model.Parent.Template))
                                {
                                    bool IsOnline=false;
                                    foreach(ObjMonitored temp in obj.Model.Parent.Children)
                                    {
                                        if(temp.ObjState == OBJSTATE.OFFLINE)
                                        {
                                            IsOnline=true;
                                            break;
                                        }
                                    }
                                    if(!IsOnline)
                                    {
                                        obj.Model.Parent.ObjState = OBJSTATE.ONLINE;
                                    }
                                }
                            }
                        }
                    }
                    else if (alarm.Id ==  999999991)
                    {
                        if (alarm.AlarmFlag == "BEGIN")
                        {
                            obj.Model.ValueExceptionAlarm = true;
                        }
                        else if (alarm.AlarmFlag == "END")
                        {
                            obj.Model.ValueExceptionAlarm = false;
                        }
                    }else
                    {
                        mete = obj.FindLogicMete(alarm.Id.ToString()) as MeteVM;
                    }
                    if (mete == null)
                    {
                        AddToAlarmNoFoundDevice(alarm);

                        return;
                    }
                    alarmInstance = new AlarmVM(alarm, obj, mete);
                }
                else
                {
                    AddToAlarmNoFoundDevice(alarm);
                    return;
                }
                // Without a running WPF application there is no dispatcher for the view lists, so
                // processing stops here, after the object state updates above.
                if (Application.Current == null)
                {
                    return;
                }
                // Records whether linkages should skip this mete; RunLinkage reads the flag.
                mete.IsNotLinkage = bNotLinkaged;
                SaveToView(mete, alarm, alarmInstance, bInit);
            }
        }

        private void AddToAlarmNoFoundDevice(JsAlarm alarm)
        {
            // The duplicate test uses only Id and DeviceId. A later END or closed version of a
            // listed alarm is therefore not added, and the first entry stays.
            bool bFound = false;
            //告警设备列表中重复的不能添加
            foreach (JsAlarm jsa in AlarmNoFoundDevice)
            {
                if (jsa.Id == alarm.Id && jsa.DeviceId == alarm.DeviceId)
                {
                    bFound = true;
                    break;
                }
            }
            if (!bFound)
            {
                AlarmNoFoundDevice.Add(alarm);
            }
        }

        /// <summary>
        /// 将告警保存到相应的视图
        /// </summary>
        /// <param name="mete"></param>
        /// <param name="alarm"></param>
        /// <param name="alarmInstance"></param>
        private void SaveToView(MeteVM mete, JsAlarm alarm, AlarmVM alarmInstance,bool bInit=false)
        {
            // The mete's Value becomes the alarm flag text, such as BEGIN or END. AlarmInfo points
            // at the new AlarmVM before the lists are updated.
            mete.TrySetPropertyByName("Value", alarm.AlarmFlag);
            mete.AlarmInfo = alarmInstance;
            AddAlarm(alarmInstance, bInit);
        }

        /// <summary>
        /// Applies one action to one list and must run on the UI thread; the two-argument AddAlarm
        /// calls it through Dispatcher.Invoke. bEvent decides whether per-object counts change and
        /// whether AlarmEvent and the object's AlarmDelegate are raised. Only calls for AlarmView
        /// and AlarmUnvisible pass true.
        /// </summary>
        private void AddAlarm(AlarmVM alarm, ObservableCollection<AlarmVM> view, ACTION action, bool bEvent, bool bInit = false)
        {
            switch (action)
            {
                case ACTION.REFRESH:

                    int index = -1;
                    // During a reload the lists were just cleared, so the IndexOf search is
                    // skipped and the alarm is appended.
                    if (!bInit)
                    {
                        index = view.IndexOf(alarm);
                    }
                    if (index == -1)
                    {
                        view.Add(alarm);

                        if (view == AlarmView)
                        {
                            CalcAlarmLevelCount(alarm, true);
                        }
                        if (bEvent)
                        {
                            alarm.ObjVM.AddAlarmCount(1);
                            if (AlarmEvent != null)
                            {
                                AlarmEvent(this, new AlarmArg(alarm));
                            }

                            if (alarm.ObjVM.AlarmDelegate != null)
                            {
                                alarm.ObjVM.AlarmDelegate(alarm.ObjVM, alarm.MeteVM as MeteVM, alarm.Model);
                            }

                        }

                    }
                    else
                    {
                        // An existing entry is replaced in place, keeping its position in the
                        // list; level counters are left as they are.
                        AlarmVM alarmOld = view[index];
                        view.RemoveAt(index);
                        view.Insert(index, alarm);
                        // isSameState is true when currentState is unchanged while AlarmFlag
                        // differs, and only then are events suppressed. Example: alarm/BEGIN
                        // replaced by alarm/END gives true and no event. Alarm/BEGIN replaced by
                        // confirmed/BEGIN gives false, and the events fire.
                        bool isSameState = alarmOld.State.Model.currentState.Equals(alarm.State.Model.currentState) && !alarmOld.Model.AlarmFlag.Equals(alarm.Model.AlarmFlag);
                        //告警确认和关闭时不需要推送
                        if (bEvent && !isSameState)
                        {
                            if (AlarmEvent != null)
                            {
                                AlarmEvent(this, new AlarmArg(alarm));
                            }

                            if (alarm.ObjVM.AlarmDelegate != null)
                            {
                                alarm.ObjVM.AlarmDelegate(alarm.ObjVM, alarm.MeteVM as MeteVM, alarm.Model);
                            }
                        }
                    }
                    break;
                case ACTION.DEL:
                    LogHelper.Info(this, "Will remove alarm:" + alarm.Model.MeteName + alarm.Model.SerialNo);
                    // Remove returns false when the alarm is not in the list; then no counter
                    // changes and no event is raised.
                    if (view.Remove(alarm))
                    {
                        if (view == AlarmView)
                        {
                            CalcAlarmLevelCount(alarm, false);
                        }
                        LogHelper.Info(this, "remove alarm success" + alarm.Model.MeteName + alarm.Model.SerialNo);
                        if (bEvent)
                        {
                            alarm.ObjVM.AddAlarmCount(-1);
                            if (AlarmEvent != null)
                            {
                               AlarmEvent(this,new AlarmArg(alarm,AlarmAction.Del));
                            }

                            if (alarm.ObjVM.AlarmDelegate != null)
                            {
                                alarm.ObjVM.AlarmDelegate(alarm.ObjVM, alarm.MeteVM as MeteVM, alarm.Model);
                            }
                        }
                    }                              
                    break;

            }
        }

        /// <summary>
        /// A static lock object, so level-counter updates are serialized across threads.
        /// </summary>
        private static object lockAlarmCount = new object();
        /// <summary>
        /// 告警等级数量统计
        /// </summary>
        /// <param name="alarm"></param>
        /// <param name="isIncrease">是否为增加数量</param>
        private void CalcAlarmLevelCount(AlarmVM alarm, bool isIncrease)
        {
            // Only levels 1 to 4 are counted; any other level leaves the counters unchanged. After
            // the change, every counter is clamped at 0. Example: removing a level-2 alarm while
            // AlarmTwoLevelCount is 0 gives -1, which is reset to 0.
            lock (lockAlarmCount)
            {
                switch (alarm.Model.AlarmLevel)
                {
                    case 1:
                        AlarmOneLevelCount = isIncrease ? AlarmOneLevelCount + 1 : AlarmOneLevelCount - 1;
                        break;
                    case 2:
                        AlarmTwoLevelCount = isIncrease ? AlarmTwoLevelCount + 1 : AlarmTwoLevelCount - 1;
                        break;
                    case 3:
                        AlarmThreeLevelCount = isIncrease ? AlarmThreeLevelCount + 1 : AlarmThreeLevelCount - 1;
                        break;
                    case 4:
                        AlarmFourLevelCount = isIncrease ? AlarmFourLevelCount + 1 : AlarmFourLevelCount - 1;
                        break;
                    default:
                        break;
                }
                if (AlarmOneLevelCount < 0)
                {
                    AlarmOneLevelCount = 0;
                }
                if (AlarmTwoLevelCount < 0)
                {
                    AlarmTwoLevelCount = 0;
                }
                if (AlarmThreeLevelCount < 0)
                {
                    AlarmThreeLevelCount = 0;
                }
                if (AlarmFourLevelCount < 0)
                {
                    AlarmFourLevelCount = 0;
                }
            }
        }



        /**
         * 增加或删除告警
         * */
        void AddAlarm(AlarmVM alarmInstance, bool bInit)
        {
            // An alarm without a state is treated as a fresh alarm in state alarm, attributed to
            // system, carrying its SerialNo and AlarmTime.
            if (alarmInstance.State == null || alarmInstance.State.Model == null)
            {
                JsAlarmState state = new JsAlarmState();
                state.seq = alarmInstance.Model.SerialNo;
                state.currentState = "alarm";
                state.handleTimeStr = alarmInstance.Model.AlarmTime;
                state.userName = "system";
                alarmInstance.State = new VMObjBase<JsAlarmState>(state);
            }
            // action holds one step each for AlarmView, AlarmWaitingConfirming and AlarmConfirmed,
            // in that order. Entries not set below keep default(ACTION), which is DEL because it
            // is the first enum member. An unrecognized state therefore removes the alarm from all
            // three lists.
            ACTION[] action = new ACTION[3];
            if(alarmInstance.Model.IsVisible)
            {
                // confirmed keeps the alarm current, drops it from waiting and adds it to
                // confirmed. closed removes it everywhere. alarm puts it in current and waiting
                // and drops it from confirmed.
                switch (alarmInstance.State.Model.currentState)
                {
                    case "confirmed":
                        action[0] = ACTION.REFRESH;
                        action[1] = ACTION.DEL;
                        action[2] = ACTION.REFRESH;
                        break;
                    case "closed":
                        action[0] = ACTION.DEL;
                        action[1] = ACTION.DEL;
                        action[2] = ACTION.DEL;
                        break;
                    case "alarm":
                        action[0] = ACTION.REFRESH;
                        action[1] = ACTION.REFRESH;
                        action[2] = ACTION.DEL;
                        break;
                }
            }else
            {
                // A hidden alarm leaves all three main lists. It is kept in AlarmUnvisible unless
                // its state is closed, in which case it is removed there too.
                action[0] = ACTION.DEL;
                action[1] = ACTION.DEL;
                action[2] = ACTION.DEL;
                ObservableCollection<AlarmVM>[] viewUnvisible = new ObservableCollection<AlarmVM>[1];
                ACTION[] actionUnvisible = new ACTION[1];
                viewUnvisible[0] = AlarmUnvisible;
                if (alarmInstance.State.Model.currentState == "alarm" || alarmInstance.State.Model.currentState == "confirmed")
                {
                    actionUnvisible[0] = ACTION.REFRESH;
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        AddAlarm(alarmInstance, viewUnvisible[0], actionUnvisible[0], true, bInit);
                    }));
                }
                else if (alarmInstance.State.Model.currentState == "closed")
                {
                    if (AlarmUnvisible.Contains(alarmInstance))
                    {
                        AlarmUnvisible.Remove(alarmInstance);
                    }
                    actionUnvisible[0] = ACTION.DEL;
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        AddAlarm(alarmInstance, viewUnvisible[0], actionUnvisible[0], true, bInit);
                    }));
                }
                else
                {
                    actionUnvisible[0] = ACTION.REFRESH;
                    Application.Current.Dispatcher.Invoke(new Action(() =>
                    {
                        AddAlarm(alarmInstance, viewUnvisible[0], actionUnvisible[0], true, bInit);
                    }));
                }
                
            }
            ObservableCollection<AlarmVM>[] view = new ObservableCollection<AlarmVM>[3];
            view[0] = AlarmView;
            view[1] = AlarmWaitingConfirming;
            view[2] = AlarmConfirmed;

            // All three list updates run in one synchronous dispatcher call. Only index 0,
            // AlarmView, passes bEvent true, so per-object alarm counts and AlarmEvent change once
            // per alarm, not once per list.
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {               
                for (int i = 0; i < view.Length; i++)
                {
                    LogHelper.Info(this, "View index:" + i + "--View count:" + view[i].Count + "--" + alarmInstance.Model.MeteName + alarmInstance.Model.SerialNo);
                    AddAlarm(alarmInstance, view[i], action[i], i == 0, bInit);
                    LogHelper.Info(this, "result num:" + view[i].Count);
                }
            }));
            // Raised after the lists are updated, so bindings on the object's IsAlarm re-read it.
            if (alarmInstance.ObjVM != null)
            {
                alarmInstance.ObjVM.Notify("IsAlarm");
            }
        }


        public delegate void AlarmEventCountCheck(int alarmFirst, int alarmSecond, int alarmThird, int alarmFour);
        /// <summary>
        /// Signature of AlarmChangedEvent: the size of a list, plus the alarm that changed it or
        /// null for bulk refreshes.
        /// </summary>
        public delegate void AlarmEventS(int alarmCount, JsAlarm alarm);

        /// <summary>
        /// DEL is the first member and therefore the default value, which the action arrays in
        /// AddAlarm rely on.
        /// </summary>
        public enum ACTION
        {
            DEL,
            REFRESH
        }

        #region 告警定义
        /// <summary>
        /// 获取告警定义配置
        /// </summary>
        /// <param name="jamcg"></param>
        /// <returns></returns>
        public JsAlarmMeteConfig GetMeteAlarmConfig(JsAlarmMeteConfigGet jamcg)
        {
            // A null request returns null without calling the server. Otherwise objId and meteId
            // are placed in the resource path.
            JsAlarmMeteConfig jamc = null;
            if (jamcg != null)
            {
                jamc = GetProtocol<object, JsAlarmMeteConfig>(ParamManager.ALARMCFG_RESOURCE + "mete/" + jamcg.objId + "/" + jamcg.meteId, null);
            }
            return jamc;
        }

        /// <summary>
        /// 设置告警定义
        /// </summary>
        /// <param name="meteconfig"></param>
        /// <returns></returns>
        public JsAlarmMeteConfig EditMeteAlarmConfig(JsAlarmMeteConfig meteconfig)
        {
            return UpdateResourceInfoToSvr<JsAlarmMeteConfig>(meteconfig, null);
        }


        /// <summary>
        /// 获取设备告警定义
        /// </summary>
        /// <param name="objid"></param>
        /// <returns></returns>
        public JsAlarmDeviceConfig GetDeiceAlarmConfig(JsObjId objid)
        {
            return GetProtocol<JsObjId, JsAlarmDeviceConfig>(ParamManager.ALARMCFG_DEVICE_RESOURCE, objid);
        }

        /// <summary>
        /// 设置设备定义
        /// </summary>
        /// <param name="deivceconfig"></param>
        /// <returns></returns>
        public string EditDeviceConfig(List<JsAlarmDeviceConfig> deivceconfig)
        {
            // The list is posted to the device alarm configuration cache resource, and the string
            // reply is returned unchanged.
            return AddProtocol<List<JsAlarmDeviceConfig>, string>(ParamManager.RESOURCE + ParamManager.DEVICEALARMCFGCACHE, deivceconfig);
        }


        /// <summary>
        /// 获取基站告警定义
        /// </summary>
        /// <param name="objid"></param>
        /// <returns></returns>
        public ConstSts GetStationAlarmConfig(JsObjId objid)
        {
            // The object id is appended to the path and no body is sent; objid must not be null.
            return GetProtocol<JsObjId, ConstSts>(ParamManager.ALARM_CONSTSTS + objid.objId.ToString(), null);
        }

        /// <summary>
        /// 设置基站定义
        /// </summary>
        /// <param name="stationconfig"></param>
        /// <returns></returns>
        public string EditStationConfig(ConstSetParam stationconfig)
        {
            return AddProtocol<ConstSetParam, string>(ParamManager.ALARM_CONSTSTS, stationconfig);
        }

        #endregion 告警定义

        private int GetAlarmCountFormSvr()
        {
            int count = 0;
            int maxNum = 10000;
            return count;
        }

        /// <summary>
        /// Subscribers are told first, with the current AlarmView count. The four level counters
        /// are then rebuilt from zero out of AlarmView, so they again match what the list holds.
        /// Levels outside 1 to 4 are not counted.
        /// </summary>
        public void RefeshAlarmStatisticalNotify()
        {
            if (AlarmChangedEvent != null)
            {
                AlarmChangedEvent(this.AlarmView.Count, null);

            }
            AlarmOneLevelCount = 0;
            AlarmTwoLevelCount = 0;
            AlarmThreeLevelCount = 0;
            AlarmFourLevelCount = 0;
            foreach (AlarmVM alarmVm in AlarmView)
            {

                switch (alarmVm.Model.AlarmLevel)
                {
                    case 1:
                        AlarmOneLevelCount = AlarmOneLevelCount + 1;
                        break;
                    case 2:
                        AlarmTwoLevelCount = AlarmTwoLevelCount + 1;
                        break;
                    case 3:
                        AlarmThreeLevelCount = AlarmThreeLevelCount + 1;
                        break;
                    case 4:
                        AlarmFourLevelCount = AlarmFourLevelCount + 1;
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// AlarmViewCount has no backing field, so each change to AlarmView raises its notification
        /// here.
        /// </summary>
        private void AlarmView_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            Notify("AlarmViewCount");
        }
        #region 告警推送

        /// <summary>
        /// 告警过滤器变化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="arg"></param>
        public void OnAlarmfilterNotify(object sender, RequestArgs arg)
        {
            // Only reloads the filter definitions; alarms already in the lists are re-checked by
            // DeleteAlarmByFilter, not here.
            AlarmFilterManager.Instance.Init();
        }

        /// <summary>
        /// 接受告警
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="arg"></param>
        public void OnAlarmNotify(object sender, RequestArgs arg)
        {
            // The pushed JSON is read as a JsAlarm carrying its own seq, which OnAlarm uses for
            // ordering.
            JsAlarm jsAlarm = arg.@params.ToObject<JsAlarm>();
            OnAlarm(jsAlarm);
        }
        public void OnAlarmNotifyV3(object sender, RequestArgs arg)
        {
            JToken jobject = arg.@params;
            JsAlarmToClient jsAlarmToClient = jobject.ToObject<JsAlarmToClient>();
            if (jsAlarmToClient == null)
            {
                return;
            }
            // The sequence number comes from the envelope and overwrites alarm.seq, since OnAlarm
            // orders by alarm.seq.
            jsAlarmToClient.alarm.seq = jsAlarmToClient.seq;
            this.OnAlarm(jsAlarmToClient.alarm);
        }

        /// <summary>
        /// Synchronized locks on this instance, so OnAlarm and timer_Elapsed never run at the same
        /// time and the cache fields they share stay consistent.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        private void OnAlarm(JsAlarm alarm)
        {
            if (alarm == null)
            {
                return;
            }
            
            // Every push starts visible; IsAlarmFilter may hide it again through the master-slave
            // filter.
            alarm.IsVisible = true;
            // 缓存机制
            if (OldAlarm == null)
            {
                // The first push after startup, a reload or a timer flush becomes the baseline and
                // is inserted at once.
                OldAlarm = alarm;
                ValidSeq = alarm.seq;
                if (!IsAlarmFilter(alarm))
                {
                    InsertAlarm(alarm, false);
                }
            }
            else
            {
                if (!this.IsStartCacheAlarm)
                {
                    // A consecutive seq is accepted directly. Example: with OldAlarm.seq 10, a
                    // push with seq 11 is inserted and becomes the new baseline.
                    if (OldAlarm.seq == (alarm.seq - 1))
                    {
                        OldAlarm = alarm;
                        ValidSeq = alarm.seq;
                        if (!IsAlarmFilter(alarm))
                        {
                            InsertAlarm(alarm, false);
                        }
                    }
                    else
                    {
                        if (alarm.seq < ValidSeq)
                        {
                            // abandon this message
                            return;
                        }
                        // Any other seq not below ValidSeq opens gap mode. The baseline and the
                        // new alarm are parked, the bounds are set to their seqs, and the
                        // 10-second timer starts; the new alarm is not inserted yet. Example:
                        // baseline 10 and a push of 13 give cache {10, 13}, min 10, max 13.
                        IsStartCacheAlarm = true;
                        dictCacheJsAlarms.Clear();
                        dictCacheJsAlarms[OldAlarm.seq] = OldAlarm;
                        minDictSeq = OldAlarm.seq;
                        dictCacheJsAlarms[alarm.seq] = alarm;
                        maxDictSeq = alarm.seq;
                        timer.Start();
                        OldAlarm = alarm;
                    }
                }
                else
                {
                    // In gap mode, stale alarms are dropped, new seqs are parked and the max bound
                    // is raised, and RefeshCache inserts anything that now follows in order. A
                    // duplicate seq is not parked again but is still passed to RefeshCache.
                    if (alarm.seq < ValidSeq)
                    {
                        // abandon this message
                        return;
                    }
                    OldAlarm = alarm;
                    if(!dictCacheJsAlarms.ContainsKey(alarm.seq))
                    {
                        dictCacheJsAlarms.Add(alarm.seq, alarm);
                        if(maxDictSeq < alarm.seq)
                        {
                            maxDictSeq = alarm.seq;
                        }
                    }
                    RefeshCache(alarm);
                    // With more than 200 parked alarms, the whole range is fetched from the server
                    // instead of waiting. ValidSeq then moves to max and gap mode ends.
                    if (this.dictCacheJsAlarms.Count > 200)
                    {
                        timer.Stop();
                        GetFormServerAndInsert(minDictSeq, maxDictSeq);
                        ValidSeq = maxDictSeq;
                        minDictSeq = 0;
                        maxDictSeq = 0;
                        dictCacheJsAlarms.Clear();
                        IsStartCacheAlarm = false;
                    }
                    else if((maxDictSeq - minDictSeq) > 1000)
                    {
                        ValidSeq = 0;
                        OldAlarm = null;
                        IsStartCacheAlarm = false;
                        dictCacheJsAlarms.Clear();
                        minDictSeq = 0;
                        maxDictSeq = 0;
                        this.GetAlarms(true);
                    }
                }          
            }
            // AlarmChangedEvent fires for every push that is not filtered, including pushes that
            // were only parked in the cache.
            if (AlarmChangedEvent != null)
            {
                if (!IsAlarmFilter(alarm))
                {
                    AlarmChangedEvent(this.AlarmView.Count, alarm);
                }
            }
        }

        /// <summary>
        /// 批量推送
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="arg"></param>
        public void OnAlarmsNotifyV3(object sender, RequestArgs arg)
        {
            JToken jobject = arg.@params;
            IEnumerable<JsAlarmToClient> jsAlarmToClients = jobject.ToObject<List<JsAlarmToClient>>();
            if (jsAlarmToClients == null)
            {
                return;
            }
            // Each alarm takes the envelope's seq and passes through OnAlarm in list order. The
            // instance lock is taken per alarm, so a timer flush can run between two of them.
            foreach (JsAlarmToClient jatc in jsAlarmToClients)
            {
                jatc.alarm.seq = jatc.seq;
                OnAlarm(jatc.alarm);
            }
        }

        /// <summary>
        /// Runs when a gap has stayed open for 10 seconds, under the same instance lock as OnAlarm.
        /// The timer is stopped first, so it fires once per gap.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        void timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            timer.Stop();
            if((minDictSeq == 0 && maxDictSeq == 0)||dictCacheJsAlarms.Count == 0)
            {
                return;
            }
            // When the cache holds every seq from min to max, the parked alarms are inserted in
            // order; otherwise the range is fetched from the server. Example: min 10, max 13 with
            // 4 parked alarms is contiguous; with only 3 parked alarms it is not.
            if((maxDictSeq - minDictSeq) == (dictCacheJsAlarms.Count -1))
            {
                for (int i = minDictSeq; i <= maxDictSeq; i++)
                {
                    if (dictCacheJsAlarms.ContainsKey(i))
                    {
                        if (!IsAlarmFilter(dictCacheJsAlarms[i]))
                        {
                            InsertAlarm(dictCacheJsAlarms[i], false);
                        }  
                    }
                }
            }else
            {
                GetFormServerAndInsert(minDictSeq, maxDictSeq);
            }
            // Afterwards, seq values below max count as handled, OldAlarm is cleared so the next
            // push becomes a new baseline, and gap mode ends. The cache dictionary is cleared by
            // OnAlarm when the next gap opens.
            ValidSeq = maxDictSeq;
            OldAlarm = null;
            minDictSeq = 0;
            maxDictSeq = 0;
            IsStartCacheAlarm = false;
        }

        void timerCheckAlarm_Elapsed(object sender, ElapsedEventArgs e)
        {
        }

        #endregion 客户端推送
        #region 告警数据合和sdk回调
        public void SetAlarmCallBackToSDK()
        {
            // += adds GetGenerateDeviceAlarm to the static delegate. Calling this twice without
            // cancelling leaves it in the invocation list twice, so each message is handled twice.
            // Channel 0 and a zero user pointer are passed.
            AlarmCallBackDEVHANDLE += new LocalSdk.fMessageCallBackDEVHANDLE(GetGenerateDeviceAlarm);
            bool bOcx = LocalPlayManager.Instance.SetMessageCallBack(0, AlarmCallBackDEVHANDLE, (IntPtr)0);
            TelsaFen.Common.LogHelper.Info(this, "SetAlarmToDevice1(),devSdkType:设置告警回调成功");
        }



        /// <summary>
        /// 人脸告警回调事件
        /// </summary>
        public event FaceAlarmEventCallBack DealFaceAlarmHKEvent;
        /// <summary>
        /// Receives the SDK's raw alarm pointer unchanged, with the message code as text.
        /// </summary>
        public delegate void FaceAlarmEventCallBack(int DEVHANDLE, IntPtr pAlarmInfo,string AlarmType);

        /// <summary>
        /// 非人脸告警回调
        /// </summary>
        public event AlarmEventCallBack DeviceAlarmEvent;
        /// <summary>
        /// Receives copies of the marshalled device and alarm structures rather than pointers.
        /// </summary>
        public delegate void AlarmEventCallBack(int DEVHANDLE, DEVICE_ALARMER_INFO palarmdevinfo, DEVICE_ALARM_COMM pAlarmInfo,string AlarmType);
        /// <summary>
        /// Entry point for SDK messages. Codes up to 0 are only logged. 0x2001 goes to
        /// DealFaceAlarmHKEvent, 45001 to 45003 build a local alarm, and 0x40001 and 0x40002 mark
        /// the device offline or online. Any other positive code is ignored.
        /// </summary>
        public void GetGenerateDeviceAlarm(int DEVHANDLE, int retMESSAGE, IntPtr pAlarmDeviceInfo, IntPtr pAlarmInfo, int dwBufLen, IntPtr pUser)
        {
            TelsaFen.Common.LogHelper.Info(this, "GetGenerateDeviceAlarm:"+retMESSAGE.ToString());
            if (retMESSAGE > 0)
            {
                switch (retMESSAGE)
                {
                    case 0:
                        break;
                    case 0x2001:
                        if(DealFaceAlarmHKEvent != null)
                        {
                            DealFaceAlarmHKEvent(DEVHANDLE, pAlarmInfo, retMESSAGE.ToString());
                        }
                        break;
                    case 45001:
                    case 45002:
                    case 45003:
                        {
                            // Without a device-info pointer, the handlers get a default
                            // DEVICE_ALARMER_INFO; with one, the marshalled struct is copied field
                            // by field.
                            DEVICE_ALARMER_INFO palarmdevinfo = new DEVICE_ALARMER_INFO();
                            if (pAlarmDeviceInfo != IntPtr.Zero)
                            {
                                DEVICE_ALARMER_INFO talarmdevinfo = new DEVICE_ALARMER_INFO();
                                talarmdevinfo = (DEVICE_ALARMER_INFO)Marshal.PtrToStructure(pAlarmDeviceInfo, typeof(DEVICE_ALARMER_INFO));

                                palarmdevinfo.dwSize = talarmdevinfo.dwSize;
                                palarmdevinfo.byVersionValid = talarmdevinfo.byVersionValid;
                                palarmdevinfo.bySerialValid = talarmdevinfo.bySerialValid;
                                palarmdevinfo.byDeviceNameValid = talarmdevinfo.byDeviceNameValid;
                                palarmdevinfo.byMacAddrValid = talarmdevinfo.byMacAddrValid;
                                palarmdevinfo.byDeviceIPValid = talarmdevinfo.byDeviceIPValid;
                                palarmdevinfo.bySocketIPValid = talarmdevinfo.bySocketIPValid;
                                palarmdevinfo.byLinkPortValid = talarmdevinfo.byLinkPortValid;
                                palarmdevinfo.byRes = talarmdevinfo.byRes;
                                palarmdevinfo.dwDeviceVersion = talarmdevinfo.dwDeviceVersion;
                                palarmdevinfo.chSerialNumber = talarmdevinfo.chSerialNumber;
                                palarmdevinfo.chDeviceName = talarmdevinfo.chDeviceName;
                                palarmdevinfo.chMacAddr = talarmdevinfo.chMacAddr;
                                palarmdevinfo.chDeviceIP = talarmdevinfo.chDeviceIP;
                                palarmdevinfo.chSocketIP = talarmdevinfo.chSocketIP;
                                palarmdevinfo.wLinkPort = talarmdevinfo.wLinkPort;
                                palarmdevinfo.byIpProtocol = talarmdevinfo.byIpProtocol;
                                palarmdevinfo.byRes2 = talarmdevinfo.byRes2;
                            }
                            // The alarm-info pointer is required; without it, the message is
                            // dropped after logging.
                            if (pAlarmInfo == IntPtr.Zero)
                            {
                                TelsaFen.Common.LogHelper.Error(this, "not find alarm info!!!");
                                return;
                            }
                            DEVICE_ALARM_COMM tempalarminfo = (DEVICE_ALARM_COMM)Marshal.PtrToStructure(pAlarmInfo, typeof(DEVICE_ALARM_COMM));
                            DEVICE_ALARM_COMM alarminfo = new DEVICE_ALARM_COMM();
                            alarminfo.dwSize = tempalarminfo.dwSize;
                            alarminfo.dwAlarmType = tempalarminfo.dwAlarmType;
                            alarminfo.dwChannelCount = tempalarminfo.dwChannelCount;
                            alarminfo.byChannel = tempalarminfo.byChannel;
                            //告警设备id
                            string deviceId = ObjCfgManager.Instance.GetSdkIdMapId(DEVHANDLE);
                            // The SDK handle is mapped back to a configured object id; an unknown
                            // handle or object ends processing.
                            if (string.IsNullOrEmpty(deviceId))
                            {
                                TelsaFen.Common.LogHelper.Error(this, "not find alarm id!!!");
                                return;
                            }
                            ObjMonitoredVM objvm = ObjCfgManager.Instance.FindWorthObj(deviceId);
                            if (objvm == null)
                            {
                                TelsaFen.Common.LogHelper.Error(this, "objvm null!!!");
                                return;
                            }
                            // The alarm is built only on the client. Its SerialNo, seq and AlarmId
                            // share one value, its level is 0, its flag BEGIN, and its state an
                            // empty JsAlarmState.
                            JsAlarm jsalarm = new JsAlarm();
                           
                            jsalarm.IsVisible = true;
                            // The serial number is a millisecond Unix timestamp cast to Int32 through
                            // long, so it wraps. Two alarms within the
                            // same millisecond get the same serial number.
                            TimeSpan sinceEpoch = (DateTime.Now.ToUniversalTime() - new DateTime(1970, 1, 1));
                            jsalarm.SerialNo = unchecked((Int32)(long)sinceEpoch.TotalMilliseconds);//自定义唯一序列号
                            jsalarm.nextSyncSeq = jsalarm.SerialNo + 1;
                            jsalarm.seq = jsalarm.SerialNo;
                            AlarmStatistics statistics = new AlarmStatistics();
                            jsalarm.statistics = statistics;
                            // int.Parse throws FormatException when the mapped device id is not
                            // numeric.
                            jsalarm.GatewayId = int.Parse(deviceId);//网关就是设备本身
                            jsalarm.AlarmId = jsalarm.SerialNo.ToString();
                            jsalarm.Id = retMESSAGE;
                            jsalarm.DeviceId = deviceId;
                            jsalarm.AlarmLevel = 0;
                            jsalarm.AlarmDesc = retMESSAGE.ToString();
                            jsalarm.AlarmFlag = "BEGIN";
                            jsalarm.AlarmTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                            JsAlarmState state = new JsAlarmState();
                            jsalarm.State = state;
                            jsalarm.TemplateId = objvm.Model.Template.Id;
                            jsalarm.DeviceName = objvm.Name;
                            // A missing ParentId falls back to area 1. int.Parse throws if the id
                            // is not numeric. A missing Parent or parent name gives "Root".
                            jsalarm.AreaId = int.Parse(string.IsNullOrEmpty(objvm.Model.ParentId) ? "1" : objvm.Model.ParentId);
                            jsalarm.AreaName = (objvm.Model.Parent == null || string.IsNullOrEmpty(objvm.Model.Parent.Name)) ? "Root" : objvm.Model.Parent.Name;

                            // isAlarmCanReport records the report time for this object and alarm
                            // Id when the interval has passed.
                            if (!isAlarmCanReport(objvm, jsalarm))
                            {
                                LogHelper.Info(this, "filter ...........!!!");
                            }
                            if (objvm != null)
                            {
                                //绑定客户端告警列表
                                if (objvm.Model.Template.Catalog.ToUpper() == "DOMECAMERA")
                                {
                                    if (DeviceAlarmEvent != null)
                                    {
                                        DeviceAlarmEvent(DEVHANDLE, palarmdevinfo, alarminfo, retMESSAGE.ToString());
                                    }
                                    AlarmVM alarmInstance = new AlarmVM(jsalarm, objvm);
                                    objvm.AlarmInfo = alarmInstance;
                                }
                                else
                                {
                                    if (DeviceAlarmEvent != null)
                                    {
                                        DeviceAlarmEvent(DEVHANDLE, palarmdevinfo, alarminfo, retMESSAGE.ToString());
                                    }
                                    AlarmVM alarmInstance = new AlarmVM(jsalarm, objvm);
                                    objvm.AlarmInfo = alarmInstance;
                                }
                            }
                            break;
                        }
                    case 0x40001: //设备断开
                        {
                           //报警设备
                            string deviceId = ObjCfgManager.Instance.GetSdkIdMapId(DEVHANDLE);
                            // On disconnect, the object goes OFFLINE, and for an NVR each direct
                            // child does too; deeper descendants are not changed.
                            TelsaFen.Common.LogHelper.Info(this, "Disconnect "+deviceId);
                            if (string.IsNullOrEmpty(deviceId))
                            {
                                return;
                            }
                            ObjMonitoredVM objvm = ObjCfgManager.Instance.FindWorthObj(deviceId);
                            if (objvm == null )
                            {
                                return;
                            }
                            objvm.Model.ObjState = OBJSTATE.OFFLINE;
                            //设置NVR下所有通道离线
                            if(objvm.Model.Template.Catalog.ToUpper()=="NVR")
                            {
                               foreach(var c in  objvm.Children)
                               {
                                   c.Model.ObjState = OBJSTATE.OFFLINE;
                               }
                            }
                         
                            // Contains on the literal tests whether SdkConnectType occurs inside
                            // that text, as 4097 or 4099 do. For other types, the handle mappings
                            // are dropped, after an explicit logout when the type is 4098, so
                            // later lookups see no handle for this object.
                            if (!"4097|4099".Contains(objvm.Model.Template.SdkConnectType))
                            {
                                if ("4098".Contains(objvm.Model.Template.SdkConnectType))
                                {
                                    int id = ObjCfgManager.Instance.GetIdMapId(objvm.Id);
                                    LocalPlayManager.Instance.DeviceLogout(id);
                                }
                                lock (ObjCfgManager.Instance.IdMapCache)
                                {
                                    ObjCfgManager.Instance.IdMapCache.Remove(objvm.Id);
                                }
                                ObjCfgManager.Instance.IdMapAlarmHandleID.Remove(objvm.Id);
                            }
                            break;
                        }
                    case 0x40002: //设备恢复
                        {
                            string deviceId = ObjCfgManager.Instance.GetSdkIdMapId(DEVHANDLE);
                            if (string.IsNullOrEmpty(deviceId))
                            {
                                return;
                            }
                            ObjMonitoredVM objvm = ObjCfgManager.Instance.FindWorthObj(deviceId);
                            if (objvm == null )
                            {
                                return;
                            }
                            // Recovery sets only the object itself ONLINE. The if covers just the
                            // next call, which fetches child states for an NVR.
                            objvm.Model.ObjState = OBJSTATE.ONLINE;
                            if (objvm.Model.Template.Catalog.ToUpper()=="NVR")
                            ObjCfgManager.Instance.GetDeviceSubDeviceState(objvm);
                            break;
                        }

                }


            }
            else
            {
                // Non-positive codes carry no message; only the handle is logged.
                TelsaFen.Common.LogHelper.Info(this, "DEVHANDLE:" + DEVHANDLE.ToString() + "NodataRes;");
            }

        }
        /// <summary>
        /// 取消告警回调
        /// </summary>
        public void CancelSetAlarmCallBackToSDK()
        {
            // The handler is removed, the static field cleared, and null is passed to
            // SetMessageCallBack for channel 0.
            AlarmCallBackDEVHANDLE -= new LocalSdk.fMessageCallBackDEVHANDLE(GetGenerateDeviceAlarm);
            AlarmCallBackDEVHANDLE = null;
            bool bOcx = LocalPlayManager.Instance.SetMessageCallBack(0, AlarmCallBackDEVHANDLE, (IntPtr)0);
            TelsaFen.Common.LogHelper.Info(this, "CancelSetAlarmToDevice(),devSdkType:取消告警回调成功");
        }


        /// <summary>
        /// 是否满足上报时间间隔
        /// </summary>
        /// <param name="objVm"></param>
        /// <param name="alarmInfo"></param>
        /// <returns></returns>
        private bool isAlarmCanReport(ObjMonitoredVM objVm, JsAlarm alarmInfo)
        {
            // Returns true when at least LocalClient_AlarmTimeSpanFilter seconds have passed since
            // the last accepted report for the same object id and alarm Id, and then records the
            // new time. A null object, alarm or AlarmTime gives false.
            bool result = false;
            if (objVm == null)
            {
                return result;
            }
            if (alarmInfo == null)
            {
                return result;
            }
            if (alarmInfo.AlarmTime == null)
            {
                return result;
            }
            string key = objVm.Id+"_"+alarmInfo.Id;
            DateTime lastAlarmTime = new DateTime();
            // AlarmTime is parsed with Convert.ToDateTime under the current culture;
            // GetGenerateDeviceAlarm writes it as year-month-day hour:minute:second.
            DateTime curAlarmTime = Convert.ToDateTime(alarmInfo.AlarmTime);
            if (LastAlarmTimeDic != null)
            {
                #region 锁
                lock (LastAlarmTimeDic)
                {
                    // A key not yet seen leaves lastAlarmTime at DateTime's default of year 1, so
                    // the first report for a key always passes.
                    LastAlarmTimeDic.TryGetValue(key, out lastAlarmTime);
                    bool isSend = false;
                    TimeSpan d3 = curAlarmTime - lastAlarmTime;
                    // Example with the default of 3: after a report at 10:00:00, one at 10:00:02
                    // is 2 seconds later and is rejected without updating the stored time. One at
                    // 10:00:03 passes and becomes the stored time.
                    if (d3.TotalSeconds >= LocalClient_AlarmTimeSpanFilter)
                    {
                        LastAlarmTimeDic.Remove(key);
                        LastAlarmTimeDic.Add(key, curAlarmTime);
                        result = true;
                        return result;                  
                    }
                }
                #endregion
            }
            else
            {
                LastAlarmTimeDic = new Dictionary<string, DateTime>();
            }
            return result; 
        }
        #endregion 告警数据合和sdk回调


         /// <summary>
        /// 获取告警类型树
        /// </summary>
        /// <returns></returns>
        public List<DataTreeItem> GetAlarmTypes()
        {
            // Builds one root item with id -1, labelled with the All text. Its children are the
            // non-null alarm types from DataSourceCache, and the returned list always holds that
            // single root.
            List<DataTreeItem> list = new List<DataTreeItem>();

            DataItem di = new DataItem("-1", IsFitLanguageService.GetString("LNG_All"));
            DataTreeItem dataItem = new DataTreeItem(null, di.Id, di.Name, di, DataTreeType.Self);
            dataItem.Children.Clear();
            foreach (DataItem di1 in DataSourceCache.AlarmTypes)
            {
                if (di1 != null)
                {
                    DataTreeItem level = new DataTreeItem(null, di1.Id, di1.Name, di1, DataTreeType.Custom);
                    if (level != null)
                    {
                        dataItem.Children.Add(level);
                    }
                }
            }
            list.Add(dataItem);

            return list;
        }

        /// <summary>
        /// Objects whose alarm channel was requested, keyed by the object id used for arming. The
        /// dictionary is shared across instances and guarded by locking it.
        /// </summary>
        public static Dictionary<string, ObjMonitoredVM> CurObjs = new Dictionary<string, ObjMonitoredVM>();


        #region 告警布放与取消布放 
        /// <summary>
        /// 告警布放
        /// </summary>
        /// <param name="mp"></param>
        public void SetupAlarmChanToDevice(ObjMonitoredVM mp)
        {
            // A channel object is armed through its parent: the parent's id and object are used
            // for the SDK handle and for CurObjs.
            if(mp == null)
            {
                return;
            }
            string objId = mp.Model.Id;
            ObjMonitoredVM obj = mp;
            ObjMonitoredVM obj1 = mp;
            if(obj.Model.Template.IsChannel)
            {
                objId = obj.Model.ParentId;
                obj1 = ObjCfgManager.Instance.FindWorthObj(objId);
            }
            int handle = ObjCfgManager.Instance.GetIdMapId(objId);
         
            #region 告警布放
            SETUPALARM_PARAM param = new SETUPALARM_PARAM();
            param.byLevel = 0;
            param.byFaceAlarmDetection = 0;
            param.byRes1 = "0";
            // dwSize is set from Marshal.SizeOf, so the parameter carries the size of its own
            // marshalled structure.
            param.dwSize = Marshal.SizeOf(param);
            lock (CurObjs)
            {
                if (!CurObjs.ContainsKey(objId))
                {
                    CurObjs.Add(objId, obj1);
                }
            }
            lock (CurObjs)
            {
                // Arming happens only when no alarm handle is recorded for the id (0 or less), and
                // a returned handle of 0 is not stored. Holding the CurObjs lock keeps two callers
                // from arming the same id at once.
                int SdkIdMapAlarmHandleID = ObjCfgManager.Instance.GetIdMapAlarmHandleID(objId);
                if (SdkIdMapAlarmHandleID <= 0)
                {
                    int AlarmHandleID = LocalPlayManager.Instance.SetupAlarmChan(handle, param);

                    LogHelper.Debug(this, "设置告警布放:" + objId + "_" + SdkIdMapAlarmHandleID + "_" + AlarmHandleID);
                    if (AlarmHandleID != 0)
                    {
                        ObjCfgManager.Instance.ReplaceIdMapAlarmHandleID(objId, AlarmHandleID);
                    }
                }
            }
            #endregion
        }

        /// <summary>
        /// 取消告警布放
        /// </summary>
        public void CancelSetupAlarmChanToDevice(ObjMonitoredVM objvm)
        {
            // Disarming is skipped when no alarm handle is recorded. Otherwise the channel is
            // closed, the handle mapping removed, and the object taken out of CurObjs, keyed by
            // objvm.Id.
            int alarmHandle = ObjCfgManager.Instance.GetIdMapAlarmHandleID(objvm.Model.Id);
            if (alarmHandle != 0)
            {
                LocalPlayManager.Instance.CloseAlarmChan(alarmHandle);

                ObjCfgManager.Instance.RemoveIdMapAlarmHandleID(objvm.Model.Id);
                lock (CurObjs)
                {
                    if (CurObjs.ContainsKey(objvm.Id))
                    {
                        CurObjs.Remove(objvm.Id);
                    }
                }
            }
        }
        #endregion 告警布放与取消布放

    }
}
