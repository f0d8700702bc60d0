/*
 * Keeps live data feeds for monitored devices in a static registry where CreateChannel holds one
 * channel per device id and storage id. A periodic call to GetData walks a snapshot of the
 * registry, counts each channel down, and fetches a reading through ObjCfgManager when the count
 * runs out. New readings go into an observable collection capped at MaxValueCount, added on the
 * WPF dispatcher unless the channel was marked as main-thread. Failures show up as
 * CurrentDataErrorMsg. Views register as players; the first player puts the channel in the
 * registry, and removing the last takes it out, which ends its polling.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using FenroRen.ObjM.Manager;
using System.Collections.ObjectModel;
using System.Windows;
using FenroRen.ObjM.VM;
using FenroRen.ObjM.JsObj;
using GARNOVIA.Common;
using TelsaFen.Common;

namespace FenroRen.ObjM.Model
{
    public class DataChannel : CanNotifyPropertyChanged
    {
        private string _CurrentDataErrorMsg;

        /// <summary>
        /// Gets or sets the current data error MSG.
        /// </summary>
        /// <value>
        /// The current data error MSG.
        /// </value>
        public string CurrentDataErrorMsg
        {
            get { return _CurrentDataErrorMsg; }
            // Notify is raised on every set with no comparison to the old value, and Refresh also
            // sets this property from background threads.
            set
            {
                _CurrentDataErrorMsg = value;
                Notify("CurrentDataErrorMsg");
            }
        }

        /// <summary>
        /// Countdown measured in GetData calls until the next refresh; at 0, the next GetData call
        /// refreshes at once.
        /// </summary>
        public int LeftSeconds { get; set; }
        /// <summary>
        /// 数据仓库
        /// </summary>
        public VMObjBase<MeteInstance> SourceMete { get; set; }
        /// <summary>
        /// 设备资源
        /// </summary>
        public ObjMonitoredVM ObjSource { get; set; }
        /// <summary>
        /// 刷新周期（秒）
        /// </summary>
        public int RefreshPriod { get; set; }

        /// <summary>
        /// The registry that GetData polls; every access in this class locks on the list itself.
        /// </summary>
        private static List<DataChannel> _Channels = new List<DataChannel>();

        /// <summary>
        /// 创建/查找数据通道
        /// </summary>
        /// <param name="obj">设备资源</param>
        /// <param name="meteId">仓库id</param>
        /// <returns></returns>
        public static DataChannel CreateChannel(ObjMonitoredVM obj, string meteId)
        {
            // A null device yields no channel, which also means entries added here always have the
            // ObjSource that RemoveChannel's Id lookup depends on.
            if (obj == null)
            {
                return null;
            }
            DataChannel result = null;
            lock (_Channels)
            {
                // Matching is by device Id and MeteId rather than by reference, so two views
                // asking for the same pair share one channel and its data.
                result = _Channels.Where(cc => cc.ObjSource != null && cc.ObjSource.Id == obj.Id && cc.MeteId == meteId).FirstOrDefault();
                if (result == null)
                {
                    result = new DataChannel(obj, meteId);
                    _Channels.Add(result);
                }
            }
            // A background fetch starts on every call, for new and reused channels alike, so the
            // caller gets the channel without waiting for the first reading.
            AsynRefresh(result);
            return result;
        }

        /// <summary>
        /// Created lazily by DataView or AddDataImp under lock(this), so both always see the same
        /// collection.
        /// </summary>
        private ObservableCollection<JsDataQuery> _Datas = null;
        private bool _Begin = false;

        /// <summary>
        /// 仓库ID
        /// </summary>
        private string _MeteId = null;
        /// <summary>
        /// Views using this channel; IndexOf and Contains keep each player counted once, and the
        /// last removal stops the channel.
        /// </summary>
        private List<Object> _Players = new List<object>();

        /// <summary>
        /// 在主线程中
        /// </summary>
        private bool _InMainThrd = false;

        /// <summary>
        /// Initializes a new instance of the <see cref="DataChannel"/> class.
        /// </summary>
        /// <param name="obj">设备资源</param>
        /// <param name="meteId">仓库id</param>
        protected DataChannel(ObjMonitoredVM obj, string meteId)
        {
            this.ObjSource = obj;
            this._MeteId = meteId;
            // SourceMete is looked up once here; if ObjSource or the found SourceMete is null,
            // GetData skips this channel on every pass.
            if (this.ObjSource != null)
            {
                this.SourceMete = ObjSource.FindMete(meteId);
            }
            // With LeftSeconds at 0, the first GetData pass refreshes at once and then every
            // RefreshPriod (10) passes; at most MaxValueCount (50) readings are kept.
            this.LeftSeconds = 0;
            this.RefreshPriod = 10;
            this.MaxValueCount = 50;
        }
        public int MaxValueCount { get; set; }
        /// <summary>
        /// Inits the specified object id.
        /// </summary>
        /// <param name="objId">The object id.</param>
        private void Init(string objId)
        {
            // Resets to defaults for a device found by id through ObjCfgManager; with SourceMete
            // null and MeteId "0", GetData skips the channel until a storage is set.
            this.LeftSeconds = 0;
            this._MeteId = "0";
            this.SourceMete = null;
            this.ObjSource = ObjCfgManager.Instance.FindWorthObj(objId);
            this.RefreshPriod = 10;
            this.MaxValueCount = 50;
        }

        /// <summary>
        /// Gets the meteId.
        /// </summary>
        /// <value>
        /// The meteId.
        /// </value>
        public string MeteId
        {
            get { return _MeteId; }
        }
        /// <summary>
        /// Gets the data view.
        /// </summary>
        /// <value>
        /// The data view.
        /// </value>
        public ObservableCollection<JsDataQuery> DataView
        {
            get
            {
                // Locking on the instance matches AddDataImp, ClearData and SetInMianThrd, so
                // creating and changing the collection cannot interleave.
                lock (this)
                {
                    if (_Datas == null)
                    {
                        _Datas = new ObservableCollection<JsDataQuery>();
                    }
                    return _Datas;
                }
            }
        }

        /// <summary>
        /// 设置为在主线程中
        /// </summary>
        public void SetInMianThrd()
        {
            lock (this)
            {
                _InMainThrd = true;
            }
        }
        /// <summary>
        /// Adds the data imp.
        /// </summary>
        /// <param name="jsData">The js data.</param>
        private void AddDataImp(JsDataQuery jsData)
        {
            lock (this)
            {
                if (_Datas == null)
                {
                    _Datas = new ObservableCollection<JsDataQuery>();
                }
                // A reading whose ReportTime equals one already held is dropped, so repeated polls
                // of an unchanged value add no duplicates.
                if (_Datas.Count == 0 || _Datas.ToList().Find(item => item.ReportTime == jsData.ReportTime) == null)
                {
                    _Datas.Add(jsData);
                    // The oldest readings sit at index 0 and are trimmed first; with MaxValueCount
                    // 50, adding a 51st reading removes the first and leaves 50. A lowered
                    // MaxValueCount takes effect on the next add.
                    while (_Datas.Count > MaxValueCount)
                    {
                        _Datas.RemoveAt(0);
                    }
                }
            }
        }

        /// <summary>
        /// Adds the data.
        /// </summary>
        /// <param name="jsData">The js data.</param>
        public void AddData(JsDataQuery jsData)
        {
            // Unless SetInMianThrd was called, the add runs synchronously on the application's WPF
            // dispatcher, because the ObservableCollection raises change events for bound views.
            // The calling thread waits until the add is done, and Application.Current must exist.
            if (!_InMainThrd)
            {
                Application.Current.Dispatcher.Invoke(new Action(delegate
                {
                    AddDataImp(jsData);
                }));
            }
            else
            {
                // On this direct path, any exception from AddDataImp is discarded and that reading
                // is lost.
                try
                {
                    AddDataImp(jsData);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Clears the data.
        /// </summary>
        public void ClearData()
        {
            lock (this)
            {
                if (_Datas != null)
                {
                    _Datas.Clear();
                }
            }
        }
        /// <summary>
        /// Adds the player.
        /// </summary>
        /// <param name="player">The player.</param>
        public void AddPlayer(Object player)
        {
            lock (_Players)
            {
                if (_Players.IndexOf(player) == -1)
                {
                    _Players.Add(player);
                }
            }
            // The first player starts the channel; Begin also re-adds it to the registry if it was
            // removed earlier.
            if (!_Begin)
            {
                Begin();
            }


        }


        /// <summary>
        /// Removes the player.
        /// </summary>
        /// <param name="player">The player.</param>
        public void RemovePlayer(Object player)
        {
            bool lastPlayerRemoved = false;
            // Locks are taken in the order _Players, then _Channels (inside RemoveChannel);
            // StopAll runs only after the _Players lock is released.
            if (_Players.Contains(player))
            {
                lock (_Players)
                {
                    _Players.Remove(player);
                    if (_Players.Count == 0)
                    {
                        lastPlayerRemoved = true;
                        // The channel leaves the registry and polling stops only once the last
                        // player is gone.
                        RemoveChannel();
                    }
                }
            }
            if (lastPlayerRemoved)
            {
                // StopAll clears _Begin and removes this exact instance, so a later AddPlayer
                // calls Begin and puts it back.
                StopAll();
            }
        }

        /// <summary>
        /// Removes the channel.
        /// </summary>
        private void RemoveChannel()
        {
            lock (_Channels)
            {
                // Removes the first registered channel with the same device Id and MeteId, which
                // may be a different instance than this one; every entry checked must have a
                // non-null ObjSource.
                var item = _Channels.Find(delegate(DataChannel cc) { return cc.ObjSource.Id == ObjSource.Id && cc.MeteId == MeteId; });
                if (item != null)
                {
                    _Channels.Remove(item);
                }
            }
        }

        /// <summary>
        /// 主定时
        /// </summary>
        public static void GetData()
        {
            List<DataChannel> channelList = null;
            lock (_Channels)
            {
                // Copying under the lock lets the loop run Refresh without holding _Channels, so
                // CreateChannel and player changes are not blocked meanwhile.
                channelList = new List<DataChannel>(_Channels);
            }
            // The time is taken once, so every channel in this pass measures reading age against
            // the same moment.
            var now = DateTime.Now;
            foreach (var item in channelList)
            {
                if (item.ObjSource == null)
                {
                    continue;
                }
                if (item.SourceMete == null)
                {
                    continue;
                }
                // The countdown counts GetData calls. After a reset to 10 it goes 9, 8 … 0, and
                // the call that finds 0 (0-1<0) refreshes, so a channel refreshes every tenth
                // call; a new channel's 0 becomes -1 and refreshes on the first call.
                item.LeftSeconds -= 1;
                if (item.LeftSeconds - 1 < 0)
                {
                    Refresh(item, now);
                    // RefreshPriod is read only at reset, so a changed period applies after the
                    // next refresh.
                    item.LeftSeconds = item.RefreshPriod;
                }
            }
        }

        /// <summary>
        /// 刷新
        /// </summary>
        /// <param name="dataChannel"></param>
        /// <param name="dtNow"></param>
        private static void Refresh(DataChannel dataChannel, DateTime dtNow)
        {
            int errCount;
            JsDataQuery item = ObjCfgManager.Instance.Refresh(dataChannel.SourceMete, out errCount);
            // A null reading, a reply with an error, and a reading older than two hours each set a
            // message and store nothing; only a good, recent reading clears the message and is
            // added.
            if (item == null)
            {
                dataChannel.CurrentDataErrorMsg = IsFitLanguageService.GetString("LNG_ProtocolReturnEmpty");
            }
            else if (item!=null && item.error!=null)
            {
                dataChannel.CurrentDataErrorMsg = item.errorInfo + "(" + item.errorCode + ")";
            }
            else
            {
                dataChannel.CurrentDataErrorMsg = "";
                // 2 * 3600 is two hours in seconds; a reading reported three hours ago (10800 s)
                // is rejected, while a ReportTime later than dtNow gives a negative span and is
                // accepted.
                if ((dtNow - item.ReportTime).TotalSeconds < 2 * 3600)
                {
                    dataChannel.AddData(item);
                }
                else
                {
                    dataChannel.CurrentDataErrorMsg = IsFitLanguageService.GetString("LNG_AbnormalReportingTime") +item.ReportTime.ToString("yyyMMddhhmmss") +")";
                }
            }
        }

        /// <summary>
        /// 异步刷新数据
        /// </summary>
        /// <param name="dataChannel"></param>
        private static void AsynRefresh(DataChannel dataChannel)
        {
            // Refresh runs through the delegate's BeginInvoke on a thread-pool thread, so the
            // caller returns at once; the resulting collection change is handed to the dispatcher
            // by AddData.
            Action action = new Action(delegate
            {
                Refresh(dataChannel, DateTime.Now);
            });
            action.BeginInvoke(null, null);
        }
        /// <summary>
        /// Refreshes the source mete of the object.
        /// </summary>
        private void RefreshData()
        {
            // Asks the device view model to refresh this channel's storage, and does nothing
            // unless both are set.
            if (this.SourceMete != null && this.ObjSource != null)
            {
                this.ObjSource.RefreshMete(this.SourceMete);
            }
        }
        /// <summary>
        /// Begins this instance.
        /// </summary>
        public void Begin()
        {
            // _Begin is set outside the lock; the Contains check keeps this instance from being
            // registered twice.
            _Begin = true;
            lock (_Channels)
            {
                if (!_Channels.Contains(this))
                {
                    _Channels.Add(this);
                }
            }
        }

        /// <summary>
        /// Stops all.
        /// </summary>
        public void StopAll()
        {
            // Stopping only removes this instance from polling; readings already in DataView stay
            // until ClearData is called.
            _Begin = false;
            lock (_Channels)
            {
                _Channels.Remove(this);
            }
        }
    }
}
