/*
 * Base class for one video stream bound to a mete, with playback, recording and file search left
 * to subclasses. All channels share a static dictionary keyed by an int handle, and most static
 * members lock on that dictionary. Screens attach through AddPlayer, which sets Begin to start
 * playing and sets the owning object's HasVideoPlay flag. RemovePlayer detaches a screen and calls
 * Stop(true) once none are left. Each call to GetVideoProperty checks every live stream for
 * stalls, stops channels that have no viewers, restarts stalled ones and pushes bit-rate figures
 * to the UI thread.
 */
using FenroRen.GUI.CTRL;
using FenroRen.ObjM.JsObj;
using FenroRen.ObjM.Manager;
using TelsaFen.Common;
using GARNOVIA.Common;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Threading;

namespace FenroRen.ObjM.Model
{
    public abstract class VideoChannel : CanNotifyPropertyChanged
    {
        /// <summary>
        /// Raised by GetVideoProperty on the UI dispatcher with bit rate, frame rate and loss rate.
        /// </summary>
        public VideoInfoNotifyDelegate VideoInfoNotify;
        public VideoErrorDelegate VideoErrorNotify;
        public VideoRetryDelegate RetryNotify;
        public delegate void VideoOnDataReadyDelegate(VideoChannel videoChannel);
        public VideoChannel.VideoOnDataReadyDelegate VideoOnDataReady;

        //新增接口用于获取视频属性
        protected VideoAdditionComeDelegate OnVideoAdditonInfoCome;

        public bool isRecordPlay = false;

        /// <summary>
        /// The values are powers of two, from 8 for quarter speed to 128 for 4x, and they only
        /// reach SetSpeedImpl while the channel is in FILE mode.
        /// </summary>
        public enum PLAY_SPEED
        {
            SPEED_1_4 = 1 << 3,
            SPEED_1_2 = 1 << 4,
            SPEED_1 = 1 << 5,
            SPEED_2 = 1 << 6,
            SPEED_4 = 1 << 7,
        }
        /// <summary>
        /// The mete's object Id and template Id, together with PlayType, are what lookups compare
        /// to find an existing channel.
        /// </summary>
        public VMObjBase<MeteInstance> Mete { get; protected set; }
        FenroRen.ObjM.VM.ObjMonitoredVM objvm = null;
        public FenroRen.ObjM.VM.ObjMonitoredVM ObjVM { get => objvm; set => objvm = value; }
        public abstract DateTime CurrentPlayTime { get; }
        /// <summary>
        /// The base version only binds the screen back to this channel; overrides run when a new
        /// screen is added.
        /// </summary>
        protected virtual void ShowVideo(IVideoScreen screen)
        {
            screen.VideoChannel = this;
        }

        /// <summary>
        /// A screen already in the bag is not added again, but the HasVideoPlay flag is still set
        /// whenever any screen is present. ObjVM is looked up lazily from the mete's object Id the
        /// first time it is needed.
        /// </summary>
        public void AddPlayer(IVideoScreen screen)
        {
            if(screen == null)
                return;
            if(!_Screens.Contains(screen))
            {
                 screen.currentPlayState = true;
                if(screen != null)
                {
                    _Screens.Add(screen);
                    ShowVideo(screen);
                    this.Begin = true;
                }


            }
            if(_Screens.Count > 0)
            {
                if(this.ObjVM == null)
                {
                    this.ObjVM = ObjCfgManager.Instance.FindWorthObj(this.Mete.Model.Obj.Id);
                }
                if(this.ObjVM != null)
                {
                    this.ObjVM.TrySetPropertyByName("HasVideoPlay", true);
                }
            }
        }

        /// <summary>
        /// ConcurrentBag has no removal, so items are taken out until the target turns up and the
        /// other taken items are put back. If the target is absent, the whole bag is drained and
        /// refilled.
        /// </summary>
        public void RemovePlayer(IVideoScreen screen)
        {
            if(screen == null)
                return;
            screen.currentPlayState = false;


            List<IVideoScreen> it = new List<IVideoScreen>();
            while(!this._Screens.IsEmpty)
            {
                IVideoScreen t;
                this._Screens.TryTake(out t);
                if(t == screen)
                {
                    break;
                }
                it.Add(t);
            }
            foreach(IVideoScreen t in it)
            {
                this._Screens.Add(t);
            }
            if(screen.GetImageForPlay() != null)
            {
                screen.GetImageForPlay().Source = null;
            }
            // With no viewers left, HasVideoPlay is cleared only when no other stream mete of the
            // same object still has a screen; the channel is then stopped and cleared either way.
            if(this._Screens.Count == 0)
            {
                if(ObjVM == null)
                {
                    ObjVM = ObjCfgManager.Instance.FindWorthObj(this.Mete.Model.Obj.Id);
                }
                if(ObjVM != null)
                {
                    var metes = ObjVM.FindStreamMetes();
                    bool hasVideo = false;
                    foreach(var item in metes)
                    {
                        VideoChannel vc = ObjVM.GetVideoChannel(item.Model.Id);
                        if(vc._Screens.Count > 0)
                        {
                            hasVideo = true;
                        }
                    }
                    if(!hasVideo)
                    {
                        ObjVM.TrySetPropertyByName("HasVideoPlay", false);
                    }
                }
                Stop(true);
            }
        }

        /// <summary>
        /// Same as AddPlayer, but ObjVM is resolved from the given objId, so Mete is not read here.
        /// </summary>
        public void AddPlayerNew(IVideoScreen screen,String objId)
        {
            if(screen == null)
                return;
            if(!_Screens.Contains(screen))
            {
                screen.currentPlayState = true;
                if(screen != null)
                {
                    _Screens.Add(screen);
                    ShowVideo(screen);
                    this.Begin = true;
                }


            }
            if(_Screens.Count > 0)
            {
                if(this.ObjVM == null)
                {
                    this.ObjVM = ObjCfgManager.Instance.FindWorthObj(objId);
                }
                if(this.ObjVM != null)
                {
                    this.ObjVM.TrySetPropertyByName("HasVideoPlay", true);
                }
            }
        }

        /// <summary>
        /// Same draining removal as RemovePlayer, but HasVideoPlay is cleared as soon as this
        /// channel has no screens, without checking sibling stream metes.
        /// </summary>
        public void RemovePlayerNew(IVideoScreen screen,String objId)
        {
            if(screen == null)
                return;
            screen.currentPlayState = false;


            List<IVideoScreen> it = new List<IVideoScreen>();
            while(!this._Screens.IsEmpty)
            {
                IVideoScreen t;
                this._Screens.TryTake(out t);
                if(t == screen)
                {
                    break;
                }
                it.Add(t);
            }
            foreach(IVideoScreen t in it)
            {
                this._Screens.Add(t);
            }
            if(screen.GetImageForPlay() != null)
            {
                screen.GetImageForPlay().Source = null;
            }
            if(this._Screens.Count == 0)
            {
                if(ObjVM == null)
                {
                    ObjVM = ObjCfgManager.Instance.FindWorthObj(objId);
                }
                if(ObjVM != null)
                {
                    ObjVM.TrySetPropertyByName("HasVideoPlay", false);
                }
                Stop(true);
            }
        }

        public abstract bool SetStartTime(DateTime dtTime);
        public abstract void CachPic(string path);
        public abstract void BeginSaveFile(string path);
        public abstract void Replay();
        public abstract void SetFileName(string fileName);
        public abstract void StopSaveFile();
        protected abstract void Stop(bool bClear);
        protected abstract VideoInfo GetVideoInfo();
        protected abstract void PauseImpl();
        protected abstract bool SetSpeedImpl(PLAY_SPEED speed);
        public abstract bool Begin { get; set; }
        public abstract JsFileQueryResult QueryFile(DateTime beginTime, DateTime endTime);
        public enum PLAY_TYPE
        {
            VIDEO = 0,
            FILE
        }
        /// <summary>
        /// VIDEO by default; SetSpeed and Pause only act when a subclass has switched this to FILE.
        /// </summary>
        protected PLAY_TYPE _TYPE = PLAY_TYPE.VIDEO;
        public PLAY_TYPE PlayType { get { return _TYPE; } }
        /// <summary>
        /// Incremented atomically on each CreateVideoChannel call.
        /// </summary>
        private static int currentHanlder = 0;
        /// <summary>
        /// Maps a native handle to its channel; ExInfoCallback and GetVideoProperty look channels
        /// up here.
        /// </summary>
        protected static Dictionary<int, VideoChannel> _DICVChannel = new Dictionary<int, VideoChannel>();
        protected int Width = 0;
        protected int Height = 0;
        /// <summary>
        /// The stall threshold in seconds. GetVideoProperty doubles _RequestTimeSpan on each stall
        /// it detects, so it goes 15, then 30, then 60.
        /// </summary>
        protected const int _DEFAULT_SPAN = 15;
        protected int _RequestTimeSpan = _DEFAULT_SPAN;
        /// <summary>
        /// Compared against the current time by GetVideoProperty to detect a stall; a default value
        /// is replaced by now on first sight.
        /// </summary>
        protected DateTime _LastTimeVideoCome = DateTime.Now;
        protected ConcurrentBag<IVideoScreen> _Screens = new ConcurrentBag<IVideoScreen>();
        protected VideoChannel()
        { }
        /// <summary>
        /// Copies the keys first so the loop does not enumerate the dictionary while channels are
        /// stopped, and rechecks each key before using it.
        /// </summary>
        public static void StopAllVideo()
        {
            List<int> keys = new List<int>();
            foreach (KeyValuePair<int, VideoChannel> n in _DICVChannel) keys.Add(n.Key);
            foreach (int i in keys)
            {
                if (VideoChannel._DICVChannel.ContainsKey(i))
                {
                    if (VideoChannel._DICVChannel[i] != null)
                    {
                        VideoChannel._DICVChannel[i].Stop(true);
                    }
                }
            }
        }

        

        /// <summary>
        /// Finds the channel under the lock and returns if the handle is unknown. It then copies
        /// nSize bytes from the unmanaged buffer into a managed array and runs the handler on the
        /// WPF UI thread, waiting for it through Dispatcher.Invoke when called from another thread.
        /// A size of zero or less, a missing handler or no running Application ends the call.
        /// </summary>
        protected static void ExInfoCallback(IntPtr pBuf, Int32 nSize, Int32 nType, int handle)
        {
            VideoChannel channel = null;
            lock (_DICVChannel)
            {
                _DICVChannel.TryGetValue(handle, out channel);
                if (channel == null) return;
            }
            if (nSize > 0)
            {
                byte[] bBuf = new byte[nSize];
                System.Runtime.InteropServices.Marshal.Copy(pBuf, bBuf, 0, nSize);
                if (channel.OnVideoAdditonInfoCome == null) return;
                if(Application.Current == null)
                    return;
                if (!System.Windows.Application.Current.Dispatcher.CheckAccess())
                    System.Windows.Application.Current.Dispatcher.Invoke(new Action(() => { channel.OnVideoAdditonInfoCome(bBuf, nType, nSize); }));
                else
                    channel.OnVideoAdditonInfoCome(bBuf, nType, nSize);
            }
        }

        public static void FreeResource()
        {


        }

        public void SetVideo() { _TYPE = PLAY_TYPE.VIDEO; }
        /// <summary>
        /// Returns false without calling the subclass while in VIDEO mode.
        /// </summary>
        public bool SetSpeed(PLAY_SPEED speed)
        {
            if (_TYPE == PLAY_TYPE.FILE)
            {
                return SetSpeedImpl(speed);
            }
            else
            {
                return false;
            }
        }
        public void Pause()
        {
            if (_TYPE == PLAY_TYPE.FILE)
                PauseImpl();
        }
        public ConcurrentBag<IVideoScreen> Screens { get { return _Screens; } }
        protected static void RemovePlayer(VideoChannel channel)
        {
        }
        /// <summary>
        /// Under the lock, each non-file channel is checked for a stall. For example, with a 15 s
        /// span and last data 20 s ago, the span becomes 30; a channel with no screens is then
        /// stopped and skipped, and any other is queued for restart. The next restart needs at
        /// least 30 s since the last data. Channel info is gathered inside the lock, but UI calls
        /// happen after it is released.
        /// </summary>
        public static void GetVideoProperty()
        {
            List<VideoInfo> infos = new List<VideoInfo>();
            List<VideoChannel> retryChannel = new List<VideoChannel>();
            int vtype = 0;
            lock (_DICVChannel)
            {
                List<int> keys = new List<int>();
                foreach (var item in _DICVChannel.Keys) keys.Add(item);

                foreach (int i in keys)
                {
                    if (!VideoChannel._DICVChannel.ContainsKey(i)) continue;
                    VideoChannel ch = VideoChannel._DICVChannel[i];
                    if (ch._TYPE != PLAY_TYPE.FILE)
                    {
                        DateTime lt = ch._LastTimeVideoCome;
                        if (lt != default(DateTime))
                        {
                            DateTime now = DateTime.Now;
                            TimeSpan ts = now - lt;
                            if (ts.TotalSeconds >= ch._RequestTimeSpan)
                            {
                                ch._RequestTimeSpan = ch._RequestTimeSpan * 2;
                                if (ch._Screens.Count == 0)
                                {
                                    retryChannel.Remove(ch);
                                    ch.Stop(true);
                                    continue;
                                }
                                else
                                {
                                    if (retryChannel.IndexOf(ch) == -1)
                                    {
                                        retryChannel.Add(ch);
                                    }
                                }
                            }
                        }
                        else
                        {
                            ch._LastTimeVideoCome = DateTime.Now;
                        }
                    }
                    else
                    {
                        vtype++;
                    }
                    VideoInfo vi = ch.GetVideoInfo();
                    if (vi != null)
                    {
                        infos.Add(vi);
                    }
                }
            }

            // Without a WPF application, neither notifications nor restarts happen in this call.
            if(Application.Current==null 
                || Application.Current.Dispatcher == null)
                return;
            
                if (infos.Count > 0)
                {
                    foreach (var item in infos)
                    {
                        Action dd = null;
                        if (item.channel == null) continue;
                        if (item.channel.VideoInfoNotify == null) continue;
                        // Raises the property change first, then waits on the UI thread while the
                        // handler receives the rates.
                        item.channel.Notify("CurrentPlayTime");
                        if(Application.Current == null)
                        {
                            return;
                        }
                        Application.Current.Dispatcher.Invoke(dd ?? (dd = () =>
                        {
                            item.channel.VideoInfoNotify(item.bitRate, item.frameRate, item.lostRate);
                        }));
                    }
                }

                // Screens may have been removed since the check, so channels without viewers are
                // stopped fully; the others are stopped without clearing and restarted by setting
                // Begin.
                foreach (var item in retryChannel)
                {
                    VideoChannel ch = item;
                    if (ch._Screens.Count == 0)
                    {
                        ch.Stop(true);
                        continue;
                    }
                    LogHelper.Warn("", "replay video for " + ch.Mete.Model.Obj.Name + " mete:" + ch.Mete.Model.MeteTemplate.AliasId);
                    ch.Stop(false);
                    ch.Begin = true;

                }


            
            
        }

        /// <summary>
        /// Returns an existing FILE channel for the same object and mete template. Otherwise it
        /// falls back to CreateVideoChannel with VIDEO, which returns an existing video channel or
        /// null.
        /// </summary>
        public static VideoChannel GetFilePlayer(VMObjBase<MeteInstance> mete)
        {
            lock (_DICVChannel)
            {
                foreach (VideoChannel ch in _DICVChannel.Values)
                {
                    if (ch.Mete != null && ch.Mete.Model.Obj.Id == mete.Model.Obj.Id &&
                        ch.Mete.Model.MeteTemplate.Id == mete.Model.MeteTemplate.Id && ch.PlayType == PLAY_TYPE.FILE)
                        return ch;
                }
            }
            return CreateVideoChannel(mete, PLAY_TYPE.VIDEO);
        }


        /// <summary>
        /// The mete is refreshed first. If its Value text contains "YSSDK", the search goes to a
        /// channel's QueryFile; otherwise a protocol request is sent to a path built from the
        /// object Id and mete alias. A default DateTime for either bound is sent as an empty
        /// string.
        /// </summary>
        public static JsFileQueryResult QueryVideoRecord(VMObjBase<MeteInstance> mete, DateTime beginTime, DateTime endTime)
        {
            int vid = 0;
            ObjCfgManager.Instance.Refresh(mete, out vid);

            object value = null;
            mete.TryGetPropertyByName("Value", out value);
            if (value != null && value.ToString().Contains("YSSDK"))
            {
                VideoChannel v = GetFilePlayer(mete);
                if (v == null)
                {
                    return null;
                }
                return v.QueryFile(beginTime, endTime);
            }

            if (mete == null)
            {
                return null;
            }
            string bTime = "";
            string eTime = "";
            if (beginTime != default(DateTime))
            {
                bTime = beginTime.ToString("yyyy-MM-dd HH:mm:ss");
            }
            if (endTime != default(DateTime))
            {
                eTime = endTime.ToString("yyyy-MM-dd HH:mm:ss");
            }

            var res = ObjCfgManager.Instance.GetProtocol<JsFileQueryCondition, JsFileQueryResult>("records/video/direct/"
                + mete.Model.Obj.Id + "/" + mete.Model.MeteTemplate.AliasId, new JsFileQueryCondition() { beginTime = bTime, endTime = eTime });

            return res;
        }
        /// <summary>
        /// Linear search under the lock on object Id, template Id and play type; returns null when
        /// nothing matches.
        /// </summary>
        public static VideoChannel GetVideoChannelByMete(VMObjBase<MeteInstance> mete, PLAY_TYPE type = PLAY_TYPE.VIDEO)
        {
            lock (_DICVChannel)
            {
                foreach (VideoChannel ch in _DICVChannel.Values)
                {
                    if (ch.Mete != null && ch.Mete.Model.Obj.Id == mete.Model.Obj.Id &&
                        ch.Mete.Model.MeteTemplate.Id == mete.Model.MeteTemplate.Id && ch.PlayType == type)
                        return ch;
                }
            }
            return null;
        }
        /// <summary>
        /// After counting and refreshing the mete, this only returns an existing VIDEO channel for
        /// the same object and template. It returns null for FILE or when there is no match,
        /// because no new channel is built here.
        /// </summary>
        public static VideoChannel CreateVideoChannel(VMObjBase<MeteInstance> mete, PLAY_TYPE type = PLAY_TYPE.VIDEO)
        {

            int vid = 0;
            Interlocked.Increment(ref currentHanlder);

            ObjCfgManager.Instance.Refresh(mete, out vid);

            object value = null;
            mete.TryGetPropertyByName("Value", out value);

            if (type == PLAY_TYPE.VIDEO)
            {
                lock (_DICVChannel)
                {
                    foreach (VideoChannel ch in _DICVChannel.Values)
                    {
                        if (ch.Mete != null && ch.Mete.Model.Obj.Id == mete.Model.Obj.Id
                            && ch.Mete.Model.MeteTemplate.Id == mete.Model.MeteTemplate.Id
                            && ch.PlayType == PLAY_TYPE.VIDEO)
                        {
                            return ch;
                        }
                    }
                }
            }

            return null;
        }
    }
}
