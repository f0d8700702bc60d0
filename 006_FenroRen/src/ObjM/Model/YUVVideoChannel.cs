/*
 * Plays a stream-type meter's live or recorded video through one shared decoder object and draws
 * the decoded frames into a Direct3D-backed image source. The static constructor creates and
 * initializes that decoder once for the process. Frames arrive on the static YUVCallBack, which
 * finds the channel by handle in the shared _DICVChannel dictionary, raises VideoOnDataReady once,
 * and then either hands the planes to RawRender or copies the buffer and renders it on a pool
 * thread through PlayOnScreen, which frees the copy. For recordings, SetStartTime or SetFileName
 * chooses the source and PlayFileImpl builds the playback URL with the start time. The static
 * _MemCount counts outstanding frame copies across all channels, and no more than 65 are kept at
 * once.
 */
using FenroRen.ObjM.JsObj;
using FenroRen.GUI.CTRL;
using TelsaFen.Common;
using GARNOVIA.Common;
using NetMediaDecodeLib;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Renderer.Core;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Web;
using System.Windows;
using System.Threading;
using FenroRen.ObjM.Manager;
using FenroRen.ObjM.Model;
using FenroRen.ObjM.Extend;
using System.Diagnostics.CodeAnalysis;
using FenroRen.Template.Model;
using FenroRen.Mag;
using System.Windows.Threading;
using System.Runtime.ExceptionServices;
using TelsaFen;

namespace FenroRen.ObjM.Model
{
    public class YUVVideoChannel : VideoChannel
    {
        #region Inner classes
        /// <summary>
        /// Argument that GetUrl passes to ObjCfgManager.EditProtocol. uri holds the recording URL
        /// without a time, and starttime and endtime hold the compact timestamps built in
        /// PlayFileImpl; every call in this class passes endtime as null.
        /// </summary>
        public class RTSPURL
        {
            /*
              *  uri, starttime选填, endtime: 选填 
              */
            public string uri { get; set; }
            public string endtime { get; set; }
            public string starttime { get; set; }
        }

        /// <summary>
        /// Only YUVCallBac and ExInfoCallbackFun are stdcall, because the decoder calls them as
        /// native function pointers; the other delegate types stay inside managed code.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate void ExInfoCallbackFun(IntPtr pBuf, int nSize, int nType, int handle);
        /// <summary>
        /// Used with BeginInvoke so that PlayOnScreen runs on a thread-pool thread and the decoder
        /// callback does not wait for rendering.
        /// </summary>
        private delegate void PlayOnScreenFun(IntPtr memory, YUVVideoChannel channel, int width, int height);
        private delegate void SetupSurfaceDelegate(int nWidth, int nHeight, VideoChannel channel);
        private delegate void StopHandler(NetMediaDecode palyer, IRenderSource d3dSource, bool isClear, PLAY_TYPE type);
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        private delegate void YUVCallBac(int nPort, IntPtr pBuf, int nSize, int nWidth, int nHeight, long nStamp, int nType, int handle);
        #endregion

        #region Member variables
        /// <summary>
        /// One decoder shared by every channel; the static constructor creates it before any
        /// instance exists.
        /// </summary>
        protected static NetMediaDecodeLib.NetMediaDecode decoder = null;
        private bool isNeedTranslate = false;
        private static int _g_handle = 1;
        private bool _IsYUVCome = false;
        /// <summary>
        /// Each read returns a new value, because the getter increments on every access; the first
        /// read gives 2. Interlocked keeps values unique across threads.
        /// </summary>
        private static int _G_HANDLE { get { return Interlocked.Increment(ref _g_handle); } }
        /// <summary>
        /// Frame copies that YUVCallBack has allocated and PlayOnScreen has not yet freed. The
        /// count is shared by all channels.
        /// </summary>
        private static int _MemCount = 0;
        /// <summary>
        /// Static, so once any source reports that YUV420 is unsupported every channel created
        /// afterwards asks the decoder for RGB32. No shown code sets it back.
        /// </summary>
        private static FrameFormat DecodeType = FrameFormat.YUV420;
        private IRenderSource _D3dSource = null;
        protected NetMediaDecodeLib.NetMediaDecode _MediaPlayer = null;
        protected DateTime _BeginTime = new DateTime();
        /// <summary>
        /// _RTSP is the recording URL that SetStartTime caches. _RTSP_NO_TIME is the copy that
        /// GetUrl sends. A non-null _RTSP_FILE takes precedence over both in PlayFileImpl.
        /// </summary>
        private string _RTSP = null;
        private string _RTSP_NO_TIME = null;
        private string _RTSP_FILE = null;
        private object _BeginLock = new object();
        private bool _Begin = false;
        /// <summary>
        /// The delegates live in static fields, which keeps them reachable for as long as the class
        /// is loaded.
        /// </summary>
        private static YUVCallBac S_CALLBACK = new YUVCallBac(YUVCallBack);
        private static ExInfoCallbackFun S_ExInfoCallback = new ExInfoCallbackFun(ExInfoCallback);
        protected int _LocalHandle = 0;
        protected string PlayMode = "";

        private float _Max_SPEED = 4f;//最高4倍速，需要一点缓冲来追直播进度
        private float _Min_SPEED = 0.25f;//最慢0.25倍速，需要一点缓冲来追直播进度

        private Renderer.Core.IUVYRender _Render;

        private Renderer.Core.IUVYRender Render
        {
            get { return _Render; }
            set { _Render = value; }
        }

        private IRawDataRender _RawRender;

        private IRawDataRender RawRender
        {
            get { return _RawRender; }
            set { _RawRender = value; }
        }

        /// <summary>
        /// Copies a decoded frame byte for byte into memory that this class allocated.
        /// </summary>
        [DllImport("msvcrt.dll", EntryPoint = "memcpy", CallingConvention = CallingConvention.Cdecl)]
        private static extern IntPtr memcpy(IntPtr dest, IntPtr src, UIntPtr count);
        #endregion

        #region Member methods
        protected YUVVideoChannel()
        { }
        static YUVVideoChannel()
        {
            // Creates the COM decoder from its class ID and initializes it before any channel can
            // use it.
            decoder = (NetMediaDecodeLib.NetMediaDecode)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("4D412688-5A72-45C0-83C8-4D78C7C1B189")));
            decoder.Init();

        }
        /// <summary>
        /// Valid only for FILE playback. The start is the decoder's RealStartTime with 'T' and 'Z'
        /// removed, or else _BeginTime. PlayTime seconds are then added to it. For example, a start
        /// of yyyyMMddHHmmss with PlayTime 90 gives a result 1 min 30 s later. In every other case
        /// the result is default(DateTime).
        /// </summary>
        public override DateTime CurrentPlayTime
        {
            get
            {
                if (_TYPE == PLAY_TYPE.FILE)
                {
                    if (_MediaPlayer != null)
                    {
                        string st = string.Empty;
                        if (!string.IsNullOrEmpty(_MediaPlayer.RealStartTime))
                        {
                            st = _MediaPlayer.RealStartTime.Replace("T", "").Replace("Z", "");
                        }
                        else
                        {

                            st = _BeginTime.ToString("yyyyMMddHHmmss");
                        }
                        DateTime dtStart;
                        // If parsing fails, dtStart stays at DateTime.MinValue (year 1), so the
                        // year check rejects it. It also rejects the zeroed _BeginTime that
                        // SetFileName sets.
                        DateTime.TryParseExact(st, "yyyyMMddHHmmss", CultureInfo.CurrentCulture, DateTimeStyles.None, out dtStart);
                        if (dtStart.Year > 2000)
                        {
                            int nTime = _MediaPlayer.PlayTime;
                            TimeSpan ts = new TimeSpan(0, 0, nTime);
                            return dtStart + ts;
                        }

                    }
                }
                return new DateTime();
            }
        }
        /// <summary>
        /// Owns mem. The memory is freed and _MemCount is decremented on every path, whether or not
        /// the frame was drawn. The null check is repeated inside the lock because StopImp locks
        /// the same source object while disposing it.
        /// </summary>
        protected static void PlayOnScreen(IntPtr mem, YUVVideoChannel channel, int width, int height)
        {
            if (channel._D3dSource != null)
            {
                lock (channel._D3dSource)
                {
                    if (channel._D3dSource != null)
                    {
                        if (channel.Begin)
                        {
                            // Resizes the surface before drawing whenever the frame size differs
                            // from the last size set up.
                            InitScreen(width, height, channel);

                            if (channel._D3dSource != null)
                            {
                                channel._D3dSource.Render(mem);

                            }
                        }
                    }

                }

            }
            else
            {
                LogHelper.Error("player", "_D3Dsource not found");
            }
            Marshal.FreeHGlobal(mem);
            Interlocked.Decrement(ref _MemCount);
        }

        /// <summary>
        /// Decoder callback that handles every channel; handle is the key that ties a native stream
        /// to its channel in _DICVChannel. Frames for unknown handles or non-YUV channels are
        /// dropped.
        /// </summary>
        private static void YUVCallBack(int nPort, System.IntPtr pBuf, int nSize, int nWidth, int nHeight, Int64 nStamp, int nType, int handle)
        {
            VideoChannel vc = null;
            Dictionary<int, VideoChannel> dicChanel;
            lock (dicChanel = _DICVChannel)
            {

                if (!_DICVChannel.TryGetValue(handle, out vc))
                {
                    return;
                }
            }
            YUVVideoChannel channel = vc as YUVVideoChannel;
            if (channel == null)
            {
                return;
            }
            try
            {
                if (Application.Current == null)
                {
                    return;
                }
                // The watchdog time and the 15-second timeout are refreshed even while the channel
                // is stopped, so a stream that is still arriving is not reported as lost.
                channel._LastTimeVideoCome = DateTime.Now;
                channel._RequestTimeSpan = 15;//如果15秒没有一针数据到来，则报告异常
                if (!channel.Begin)
                {
                    return;
                }

                // The first frame sets _IsYUVCome before the handler runs, so the handler fires
                // only once per channel. Dispatcher.Invoke is synchronous, so this decoder thread
                // waits through the 100 ms sleep and the handler.
                if (!channel._IsYUVCome)
                {
                    if (channel.VideoOnDataReady != null)
                    {
                        channel._IsYUVCome = true;

                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            Thread.Sleep(100);
                            channel.VideoOnDataReady(channel);
                        }));


                    }
                }
                if (channel.RawRender != null)
                {
                    // Plane pointers for the I420 layout: Y at 0, U at w*h, V at w*h/4*5. For
                    // 1920x1080, U starts at 2,073,600 and V at 2,592,000. Raw rendering replaces
                    // the D3D path completely.
                    channel.RawRender.OnRawDataCome(nWidth, nHeight, pBuf, IntPtr.Add(pBuf, nWidth * nHeight), IntPtr.Add(pBuf, nWidth * nHeight / 4 * 5));
                    return;
                }

                if (channel._D3dSource != null)
                {
                    // When the 66th copy would be made, the increment is undone and the frame is
                    // skipped. This bounds the memory that renders still waiting can hold.
                    if (Interlocked.Increment(ref _MemCount) > 65)
                    {
                        Interlocked.Decrement(ref _MemCount);
                        return;
                    }

                    try
                    {
                        // The frame is copied into memory that PlayOnScreen frees, so rendering
                        // can go on after this callback returns.
                        IntPtr ptr = Marshal.AllocHGlobal(nSize);
                        UIntPtr count = new UIntPtr((uint)(nSize));
                        memcpy(ptr, pBuf, count);
                        PlayOnScreenFun fun = new PlayOnScreenFun(PlayOnScreen);
                        fun.BeginInvoke(ptr, channel, nWidth, nHeight, null, null);

                    }
                    catch (Exception ex)
                    {
                        LogHelper.Exception("alloc nszie:" + nSize + ";ex:", ex);
                    }


                }
                else
                {
                    MessageBox.Show("3D player init error");
                    LogHelper.Error("YUVCallBack", "D3D source not found");
                }



            }
            catch (Exception ex)
            {
                LogHelper.Exception(ex);

            }
        }
        /// <summary>
        /// Runs only when the size changes. If SetupSurface fails, Width and Height keep their old
        /// values, so the next frame tries again. RenderAddin is attached again after every
        /// successful setup.
        /// </summary>
        private static void InitScreen(int nWidth, int nHeight, YUVVideoChannel channel)
        {
            if (channel.Width != nWidth || channel.Height != nHeight)
            {
                try
                {
                    if (channel._D3dSource == null)
                    {
                        channel._D3dSource = new Renderer.Core.D3DImageSource();
                    }
                    var isSet = channel._D3dSource.SetupSurface(nWidth, nHeight, DecodeType);
                    if (!isSet)
                    {
                        LogHelper.Error("YUV", "SetupSurface error");
                        return;
                    }
                    channel.Width = nWidth;
                    channel.Height = nHeight;
                    channel._D3dSource.RenderAddin = channel.Render;
                }
                catch (Exception ex)
                {
                    LogHelper.Exception("initScreen", ex);
                    string msg = ex.Message;
                    Exception inner = ex.InnerException;
                    while (inner != null)
                    {
                        msg += "\n" + inner;
                        inner = inner.InnerException;
                    }
                    LogHelper.Exception("error:", ex);
                }
            }
        }

        public override void CachPic(string path)
        {
            if (_MediaPlayer != null)
            {
                try
                {
                    _MediaPlayer.CapturePicture(path);
                }
                catch (Exception e)
                {
                    LogHelper.Exception(this, e);

                }
            }
        }
        /// <summary>
        /// Recording, capture and stop-saving all do nothing when there is no player, and any
        /// decoder exception is logged rather than raised.
        /// </summary>
        public override void BeginSaveFile(string path)
        {

            if (_MediaPlayer != null)
            {
                try
                {
                    _MediaPlayer.StartSaveFile(path, 1);
                }
                catch (Exception e)
                {

                    LogHelper.Exception(this, e);
                }
            }
        }
        public override void StopSaveFile()
        {

            if (_MediaPlayer != null)
            {
                try
                {
                    _MediaPlayer.StopSaveFile();
                }
                catch (Exception e)
                {

                    LogHelper.Exception(this, e);
                }
            }

        }
        #endregion

        #region Construction
        /// <summary>
        /// Accepts only meters whose template transport is STREAM; any other type throws before
        /// Mete is assigned.
        /// </summary>
        public YUVVideoChannel(VMObjBase<MeteInstance> mete, int handler, PLAY_TYPE type = PLAY_TYPE.VIDEO)
        {
            _LocalHandle = handler;
            if (mete.Model.MeteTemplate.TransType == TRANSTYPE.STREAM)
            {
                Mete = mete;
                _TYPE = type;
            }
            else
            {
                throw new Exception("mete type must be stream");
            }
        }
        #endregion

        #region Public methods

        /// <summary>
        /// Queries the record URL only while none is cached. Later calls return true at once and
        /// change only _BeginTime. Clearing _RTSP_FILE makes PlayFileImpl use the record URL and
        /// not a file.
        /// </summary>
        public override bool SetStartTime(DateTime dtTime)
        {
            _BeginTime = dtTime;
            _RTSP_FILE = null;
            if (_TYPE == PLAY_TYPE.VIDEO)
            {
                throw new Exception("cannot play file in video mode,please new a channel to do this");
            }
            if (Mete != null)
            {
                if (_RTSP == null)
                {
                    // The default dates leave the range open, so the query gives whatever record
                    // the service returns, together with whether the URL needs translation.
                    var file = FenroRen.ObjM.Extend.QueryFile.QueryVideoRecord(Mete, default(DateTime), default(DateTime));//由于时间无法指定，所以只能查找历史
                    if (file != null)
                    {
                        if (!string.IsNullOrEmpty(file.rtsp))
                        {
                            _RTSP = file.rtsp;
                            isNeedTranslate = file.needTranslate;
                            return true;
                        }
                    }
                }
                else
                {
                    return true;
                }

            }
            LogHelper.Error(this, "rtsp cannot obtained ");
            return false;
        }
        /// <summary>
        /// Puts the channel into file mode. PlayFileImpl then takes the file branch, and
        /// CurrentPlayTime relies on RealStartTime because the zeroed begin time fails its year
        /// check.
        /// </summary>
        public override void SetFileName(string fileName)
        {
            _RTSP_FILE = fileName;
            this._BeginTime = default(DateTime);//设置为文件回放的时候，将开始时间置零
            _TYPE = PLAY_TYPE.FILE;
        }
        /// <summary>
        /// Acts only when the value changes: true starts the video and marks FILE channels as
        /// record playback, false calls Stop(true). The setter never assigns _Begin itself, while
        /// the getter reads it under _BeginLock.
        /// </summary>
        public override bool Begin
        {
            set
            {
                if (value != _Begin)
                {
                    if (value)
                    {
                        BeginVideo();
                        if (this.PlayType == PLAY_TYPE.FILE)
                        {
                            isRecordPlay = true;
                        }
                    }
                    else
                    {
                        Stop(true);
                    }


                }

            }
            get
            {
                lock (_BeginLock)
                {
                    return _Begin;
                }
            }
        }

        /// <summary>
        /// Builds the protocol key from the object id and the template alias id, and returns
        /// whatever EditProtocol gives for the untimed URI and the times.
        /// </summary>
        private string GetUrl(string starttime, string endTime)
        {
            var url = ObjCfgManager.Instance.EditProtocol<RTSPURL, string>("records/record/" + this.Mete.Model.Obj.Id + "/" + this.Mete.Model.MeteTemplate.AliasId, new RTSPURL() { uri = this._RTSP_NO_TIME, starttime = starttime, endtime = endTime });
            return url;
        }
        /// <summary>
        /// Record playback needs a cached _RTSP and no file name. lastTime is _BeginTime formatted
        /// as yyyyMMddTHHmmssZ, because the space is replaced with 'T' and a 'Z' is appended.
        /// </summary>
        protected virtual void PlayFileImpl(NetMediaDecode player)
        {
            string lastTime = null;
            if ((_RTSP_FILE == null) && (!string.IsNullOrEmpty(_RTSP)))
            {
                _RTSP_NO_TIME = _RTSP;
                lastTime = _BeginTime.ToString("yyyyMMdd HHmmss").Replace(" ", "T") + "Z";
                string url = null;


                // URLs that contain "/playback" follow one of three rules: a server-relay marker,
                // a translated URL, or a GUID path segment.
                if (_RTSP.ToLower().Contains("/playback"))//nvr
                {
                    // Splits on the marker. The first part becomes the base, and the second part,
                    // with "url:" in front and its starttime appended, is Base64-encoded into the
                    // token query value. Each "??uiid??" placeholder becomes a fresh GUID.
                    var iRTSPPost = _RTSP.IndexOf("??nvrbyserver??");
                    if (iRTSPPost > 0)
                    {
                        string[] findStr = new string[] { "??nvrbyserver??" };
                        var s = _RTSP.Split(findStr, StringSplitOptions.RemoveEmptyEntries);
                        if (s.Length == 2)
                        {
                            url = s[0] + "?token=" + Convert.ToBase64String(System.Text.Encoding.Default.GetBytes("url:" + s[1] + "?starttime=" + lastTime));
                        }
                        url = url.Replace("??uiid??", Guid.NewGuid().ToString());
                    }
                    else
                    {
                        if (isNeedTranslate)
                        {
                            // Adds starttime with '&' when the URL already has a query and with
                            // '?' otherwise. A non-empty result from GetUrl then replaces this
                            // URL.
                            if (_RTSP.Contains("?"))
                            {
                                url = _RTSP + "&starttime=" + lastTime;
                            }
                            else
                            {
                                url = _RTSP + "?starttime=" + lastTime;
                            }
                            url = url.Replace("??uiid??", Guid.NewGuid().ToString());
                            var url2 = GetUrl(lastTime, null);
                            if (!string.IsNullOrEmpty(url2))
                            {
                                url = url2;
                            }

                        }
                        else
                        {
                            // Puts a new GUID in as a path segment, so each request gets a
                            // distinct URL.
                            url = _RTSP + "/" + Guid.NewGuid().ToString() + "?starttime=" + lastTime;
                        }

                    }
                }
                else//storage server
                {
                    // Any other URL only has starttime added.
                    _RTSP_NO_TIME = _RTSP;
                    if (_RTSP.Contains("?"))
                    {
                        url = _RTSP + "&starttime=" + lastTime;
                    }
                    else
                    {
                        url = _RTSP + "?starttime=" + lastTime;

                    }
                }


                // A translated URL is passed with no options; otherwise the start time is also
                // given as a startTime option.
                if (isNeedTranslate)
                {

                    player.StartPlayback(url, null);
                }
                else
                {
                    player.StartPlayback(url, "startTime=" + lastTime);
                }
            }
            else if (_RTSP_FILE != null)
            {
                // In this branch lastTime is still null, so GetUrl is asked for a URL with no
                // start time.
                _RTSP_FILE = _RTSP_FILE.Replace("??uiid??", Guid.NewGuid().ToString());
                if (isNeedTranslate)
                {
                    var url = GetUrl(lastTime, null);
                    if (!string.IsNullOrEmpty(url))
                    {
                        _RTSP_FILE = url;
                    }
                }
                player.StartPlayback(_RTSP_FILE, "");
            }
        }

        /// <summary>
        /// Resumes only FILE channels that are running; other channels are ignored.
        /// </summary>
        public override void Replay()
        {

            if (_TYPE == PLAY_TYPE.FILE)
            {
                if (_MediaPlayer != null && Begin)
                {
                    isRecordPlay = true;
                    _MediaPlayer.Play();
                }

            }
        }
        protected override void PauseImpl()
        {

            if (_MediaPlayer != null)
            {
                try
                {
                    // isRecordPlay is cleared before Pause, so it is false even if Pause throws.
                    isRecordPlay = false;
                    _MediaPlayer.Pause();
                }
                catch (Exception e)
                {

                    LogHelper.Exception(this, e);
                }
            }
        }
        /// <summary>
        /// Forwards the code only when there is a subscriber and a WPF Application is running.
        /// </summary>
        private void OnErrCome(int nError)
        {
            if (VideoErrorNotify != null && Application.Current != null)
            {
                VideoErrorNotify(nError, null);
            }
        }
        /// <summary>
        /// The enum value divided by 32 gives the scale factor, which is clamped to 0.25–4. For
        /// example, 64 gives 2.0; 256 gives 8, clamped to 4 with false returned; 4 gives 0.125,
        /// raised to 0.25 with false returned. Without a player it returns true.
        /// </summary>
        protected override bool SetSpeedImpl(PLAY_SPEED speed)
        {
            var re = true;
            if (_MediaPlayer != null)
            {

                int nSpeed = (int)(speed);
                float n = (float)nSpeed / 32f;
                if (n > _Max_SPEED)
                {
                    n = _Max_SPEED;
                    re = false;
                }
                else if (n < _Min_SPEED)
                {
                    n = _Min_SPEED;
                    re = false;
                }
                try
                {
                    _MediaPlayer.Scale(n);
                }
                catch (Exception e)
                {

                    LogHelper.Exception(this, e);
                }
            }
            return re;
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Makes sure the source exists, tests whether the current format is supported (switching
        /// to RGB32 for every channel if not), and tells the decoder which pixel format to produce.
        /// </summary>
        private void SetParam(NetMediaDecode player)
        {
            if (_D3dSource == null)
            {
                _D3dSource = new Renderer.Core.D3DImageSource();
            }
            var test = _D3dSource.CheckFormat(DecodeType);
            if (!test)
            {
                DecodeType = FrameFormat.RGB32;
            }

            if (player != null)
            {

                if (DecodeType == FrameFormat.YUV420)
                {
                    player.setParameter("PixelFormat", "YUV420");
                    LogHelper.Info("setformat", "yuv20");

                }
                else
                {
                    player.setParameter("PixelFormat", "RGB32");
                    LogHelper.Info("setformat", "RGB32");
                }
            }
        }

        /// <summary>
        /// Binds the source's ImageSource to the screen's image on that image's dispatcher thread.
        /// The format is tested only when the source is first created here.
        /// </summary>
        protected override void  ShowVideo(IVideoScreen item)
        {

            var image = item.GetImageForPlay();

            if (image != null)
            {
                item.VideoChannel = this;

                if (_D3dSource == null)
                {
                    _D3dSource = new Renderer.Core.D3DImageSource();
                    var test = _D3dSource.CheckFormat(DecodeType);
                    if (!test)
                    {
                        DecodeType = FrameFormat.RGB32;
                    }
                }
                if (image.Dispatcher.CheckAccess())
                {
                    image.Source = _D3dSource.ImageSource;

                }
                else
                {
                    image.Dispatcher.Invoke(new Action(() =>
                    {
                        image.Source = _D3dSource.ImageSource;

                    }), null);
                }
            }
        }

        /// <summary>
        /// The source is disposed only when isClear is true. Doing it under the source lock means a
        /// PlayOnScreen already holding that lock finishes drawing first.
        /// </summary>
        private static void StopImp(NetMediaDecode palyer, IRenderSource d3dSource, bool isClear, PLAY_TYPE type)
        {
            if (isClear)
            {

                if (d3dSource != null)
                {

                    lock (d3dSource)
                    {
                        d3dSource.Dispose();
                    }



                }

            }

            Debug.WriteLine("close finished!!!!!!!!!!!!!!!!");
        }
        /// <summary>
        /// All metrics are 0 while there is no player.
        /// </summary>
        protected override VideoInfo GetVideoInfo()
        {
            return new VideoInfo()
            {
                bitRate = _MediaPlayer == null ? 0 : _MediaPlayer.BitRate,
                channel = this,
                errorCode = _MediaPlayer == null ? 0 : _MediaPlayer.ErrorCode,
                lostRate = _MediaPlayer == null ? 0 : _MediaPlayer.LoseRate,
                frameRate = _MediaPlayer == null ? 0 : _MediaPlayer.VideoFPS
            };
        }
        #endregion
    }
}
