/*
 * Downloads a recorded video segment of a measuring point into a file through a COM decoder and
 * reports progress while it runs. Download builds a playback URL from the point's Value property
 * and the requested times, starts the decoder's playback and file saving, then starts a one-second
 * timer whose Tick raises change notifications. Reading CompletePercent turns the decoder's play
 * time into a percentage; on reaching 100 it stops the download once and raises OnDownloadComplete
 * asynchronously. StopDownload uses the timer and decoder that Download creates, so it is meant to
 * follow a successful Download.
 */
using FenroRen.ObjM.Model;
using FenroRen.ObjM.Manager;
using TelsaFen.Common;
using GARNOVIA.Common;
using NetMediaDecodeLib;
using System;

namespace FenroRen.ObjM.Model
{
    public class VideoFileDownload:CanNotifyPropertyChanged
    {
        /// <summary>
        /// Created by Download with a 1000 ms due time and period, and disposed by StopDownload.
        /// </summary>
        public System.Threading.Timer _TimerForPlayTime = null;
        private NetMediaDecodeLib.NetMediaDecode netmedia;
        public VideoErrorDelegate VideoErrorNotify;
        /// <summary>
        /// String form of the point's "Value" property, passed as the uri of the protocol request;
        /// null when that property is null.
        /// </summary>
        private string _RTSP_NO_TIME;
        private DateTime m_BeginTime;//视频文件的开始时间
        private DateTime m_EndTime;//视频文件的结束时间

        public delegate void OnDownloadCompleteDelegate();
        //定时执行一些操作
        public void Tick(object data)
        {
            // Runs on a thread-pool timer thread each second; if listeners re-read CompletePercent
            // after this notification, that getter is where completion is detected and the
            // download is stopped.
            this.Notify("RealStartTime");
            this.Notify("RealStopTime");
            this.Notify("CompletePercent");
        }

        public VideoFileDownload()
        {
            
        }
        public event OnDownloadCompleteDelegate OnDownloadComplete;
        public DateTime BeginTime
        {
            get
            {
                return this.m_BeginTime;
            }
            set
            {
                this.m_BeginTime = value;
            }
        }
        public DateTime EndTime
        {
            get
            {
                return m_EndTime;
            }
            set
            {
                this.m_EndTime = value;
            }
        }
        public class RTSPURL
        {
            public String uri { get; set; }
            public String endtime { get; set; }
            public String starttime { get; set; }
        }
        /// <summary>
        /// Requests the protocol path "records/record/{object id}/{template alias id}" with the uri
        /// and both time strings, and returns the resulting URL as given.
        /// </summary>
        private string GetUrl(string starttime, string endTime, VMObjBase<MeteInstance> Mete)
        {

            String url = ObjCfgManager.Instance.EditProtocol<RTSPURL, String>("records/record/" + Mete.Model.Obj.Id + "/" + Mete.Model.MeteTemplate.AliasId, 
                new RTSPURL() { uri = _RTSP_NO_TIME, starttime = starttime, endtime = endTime });
            return url;
        }
        /// <summary>
        /// Forwards the decoder's current error text with the code to VideoErrorNotify, and logs it
        /// only when a handler is set.
        /// </summary>
        private void Netmedia_NotifyError(int errcode)
        {
            if (VideoErrorNotify != null)
            {
                string errmsg = netmedia.ErrorText;
                TelsaFen.Common.LogHelper.Info(this, "Netmedia_NotifyError" + errmsg);
                VideoErrorNotify(errcode, errmsg);
            }
        }
        /// <summary>
        /// Last distinct decoder play time seen by CompletePercent.
        /// </summary>
        private int lastDownTime = 0;
        /// <summary>
        /// Number of consecutive CompletePercent reads in which the play time did not change.
        /// </summary>
        private int checkNoProgressCount = 0;
        /// <summary>
        /// Set once completion is handled, so stopping and the completion event happen only once
        /// per Download.
        /// </summary>
        bool SendComplate = false;
        /// <summary>
        /// 下载测点 begin~end 的录像到文件：向服务器取录像地址，由解码器回放并存文件，每秒通知一次进度；
        /// 解码器无法创建或启动时返回 false
        /// </summary>
        public bool Download(string fileName, DateTime beginTime, DateTime endTime, VMObjBase<MeteInstance> mete)
        {
            try
            {
                this.BeginTime = beginTime;
                this.EndTime = endTime;
                // Reset so a reused instance can report completion again.
                SendComplate = false;
                object value = null;
                mete.TryGetPropertyByName("Value", out value);
                _RTSP_NO_TIME = value == null ? null : value.ToString();
                // Times use a literal T and Z around the digits; the DateTime values are formatted
                // as they are, with no UTC conversion.
                string url = GetUrl(beginTime.ToString("yyyyMMdd'T'HHmmss'Z'"), endTime.ToString("yyyyMMdd'T'HHmmss'Z'"), mete);
                // Each call creates a new decoder from its COM class id and replaces the previous
                // one in the field.
                netmedia = (NetMediaDecodeLib.NetMediaDecode)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("4D412688-5A72-45C0-83C8-4D78C7C1B189")));
                netmedia.Init();
                // Playback is started before saving to the file begins.
                netmedia.StartPlayback(url, null);
                netmedia.StartSaveFile(fileName, 1);
                _TimerForPlayTime = new System.Threading.Timer(Tick, null, 1000, 1000);
            }
            catch (Exception exp)
            {
                // Any failure, including COM creation, is logged and returns false; the timer is
                // not started in that case.
                TelsaFen.Common.LogHelper.Exception(exp);
                return false;
            }
            return true;
        }
        public bool StopDownload()
        {
            try
            {
                //停止计时
                _TimerForPlayTime.Dispose();
                //停止播放
                netmedia.StopDownload();
            }
            catch (Exception exp)
            {
                TelsaFen.Common.LogHelper.Exception(exp);
                return false;
            }
            return true;
        }
        /// <summary>
        /// 预计开始时间
        /// </summary>
        public DateTime RealStartTime
        {
            get
            {
                // The decoder time is a string like yyyyMMdd'T'HHmmss'Z'; removing T and Z leaves
                // 14 digits parsed exactly, while no decoder or an empty string gives the default
                // DateTime (year 1).
                if (this.netmedia != null && this.netmedia.RealStartTime != null)
                {


                    System.Globalization.DateTimeFormatInfo dtFormat = new System.Globalization.DateTimeFormatInfo();
                    dtFormat.ShortDatePattern = "yyyyMMddHHmmss";
                    string time = this.netmedia.RealStartTime.Replace("T", "").Replace("Z", "");
                    if (string.IsNullOrEmpty(time))
                        return new DateTime();
                    return DateTime.ParseExact(time.ToString(), "yyyyMMddHHmmss", System.Globalization.CultureInfo.CurrentCulture);
                }
                return new DateTime();
            }
        }
        /// <summary>
        /// 预计停止时间
        /// </summary>
        public DateTime RealStopTime
        {
            get
            {
                // The guard tests RealEndTime, so a null RealEndTime never reaches Replace below.
                if (this.netmedia != null && this.netmedia.RealEndTime != null)
                {


                    System.Globalization.DateTimeFormatInfo dtFormat = new System.Globalization.DateTimeFormatInfo();
                    dtFormat.ShortDatePattern = "yyyyMMddHHmmss";
                    string time = this.netmedia.RealEndTime.Replace("T", "").Replace("Z", "");
                    if (string.IsNullOrEmpty(time))
                        return new DateTime();
                    return DateTime.ParseExact(time.ToString(), "yyyyMMddHHmmss", System.Globalization.CultureInfo.CurrentCulture);
                }
                return new DateTime();
            }
        }
        public Double CompletePercent
        {
            get
            {
                if (this.netmedia != null && this.netmedia.RealStartTime != null)
                {
                    // The round trip through a seconds-only string drops fractions, e.g.
                    // 10:00:00.700 becomes 10:00:00.
                    DateTime ed = DateTime.ParseExact(this.EndTime.ToString("yyyyMMddHHmmss"), "yyyyMMddHHmmss", System.Globalization.CultureInfo.CurrentCulture);
                    DateTime bd = DateTime.ParseExact(this.BeginTime.ToString("yyyyMMddHHmmss"), "yyyyMMddHHmmss", System.Globalization.CultureInfo.CurrentCulture);
                    // Default total length comes from the requested range, e.g. 10:00:00 to
                    // 10:05:00 gives 300 seconds.
                    TimeSpan t = ed - bd;
                   
                    int playTime = this.netmedia.PlayTime;
                    LogHelper.Info(this, (string.Format("Download video file playTime:" + playTime, new Object[] { })));
                    if (this.RealStartTime != null)
                    {
                        //使用RealTime 计算播放进度更准确
                        if (RealStopTime.Year > 2000)
                        {
                            t = (RealStopTime - RealStartTime);
                            LogHelper.Info(this, "RealTimeSpan TotalSeconds:" + t.TotalSeconds);
                        }
                    }
                    if(playTime > 0)
                    {
                        // Stall handling: lastDownTime is not advanced, so each read with an
                        // unchanged value adds 1, and from the tenth such read also count*5; e.g.
                        // stuck at 290 of 300 with count 10 gives 341, forcing completion.
                        if (lastDownTime == playTime)
                        {
                            checkNoProgressCount++;
                            if (checkNoProgressCount >= 10)
                            {
                                playTime += (checkNoProgressCount * 5);
                            }
                            playTime++;
                            LogHelper.Info(this, "playTime:"+ playTime);
                        }
                        else
                        {
                            checkNoProgressCount = 0;
                            lastDownTime = playTime;
                        }
                    }
                    LogHelper.Info(this, "TimeSpan TotalSeconds:" + t.TotalSeconds);
                    if (!SendComplate)
                    {
                        // E.g. 150 of 300 seconds gives 50.00; with a zero-length span a positive
                        // play time gives infinity and counts as complete.
                        double percent = 100 * (playTime / t.TotalSeconds);
                        LogHelper.Info(this, "percent:" + percent);
                        if (percent >= 100)
                        {
                            percent = 100;

                            if (!SendComplate)
                            {
                                // Set before StopDownload and Notify so a re-entrant read
                                // triggered by the notification returns 100 without repeating the
                                // stop.
                                SendComplate = true;
                                this.StopDownload();
                                Notify("CompletePercent");
                                //异步发送下载完成事件
                                Action asyncAction = () =>
                                {
                                    if (OnDownloadComplete != null)
                                    {
                                        OnDownloadComplete();
                                    }
                                };
                                // Raised on a thread-pool thread so handlers do not run inside
                                // this getter.
                                asyncAction.BeginInvoke(null, null);
                            }
                        }
                        else
                        {
                            SendComplate = false;
                            
                            return Math.Round(percent, 2);
                        }
                    }
                }
                // After completion every read returns 100; before the decoder reports a start time
                // it returns 0.
                if (SendComplate)
                    return 100;
                return 0;
            }
        }
    }
}
