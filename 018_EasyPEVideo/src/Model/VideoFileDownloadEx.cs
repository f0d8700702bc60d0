/*
 * One device recording download for a time range. Download checks the device handle, builds the
 * target path, asks the playback manager to start and then starts a one-second timer. Tick polls
 * the download position and publishes it as Percent; at 100 or more it disposes the timer and
 * stops the download. fileHandle is filled by the start call and shared with every poll.
 */
using System;
using System.IO;
using System.Threading;
using FenroRen;
using FenroRen.ObjM.VM;
using GARNOVIA.Common;
using SolteVan.Helper;

namespace EasyPEVideo.Model
{
    /// <summary>
    /// 按时间段从设备下载一段录像（设备 SDK），每秒读一次下载进度，到 100 时结束
    /// </summary>
    public class VideoFileDownloadEx : CanNotifyPropertyChanged
    {
        private Timer progressTimer;
        private int fileHandle;

        public VideoFileDownloadEx(ObjMonitoredVM vm, DateTime beginTime, DateTime endTime)
        {
            this.VM = vm;
            this.BeginTime = beginTime;
            this.EndTime = endTime;
        }

        public Object Tag { get; set; }
        public ObjMonitoredVM VM { get; private set; }
        public DateTime BeginTime { get; private set; }
        public DateTime EndTime { get; private set; }

        /// <summary>
        /// 保存的文件：历史录像路径（未设置时为程序目录下的 videos）下的 设备名_开始时间.mp4
        /// </summary>
        public string FileName { get; private set; }

        private int m_Percent;
        /// <summary>
        /// 下载进度（0~100）
        /// </summary>
        public int Percent
        {
            get { return m_Percent; }
            private set
            {
                m_Percent = value;
                Notify("Percent");
            }
        }

        /// <summary>
        /// 开始下载；设备未连接（句柄不大于 0）或 SDK 未开始下载时返回 false
        /// </summary>
        public bool Download()
        {
            int devHandle = VM.Model.DevHandle;
            if (devHandle <= 0) return false;

            string folder = LocalInfoConfig.HistoryPathConfig;
            if (string.IsNullOrEmpty(folder))
            {
                folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "videos");
            }
            // CreateDirectory does nothing when the folder already exists, so repeated downloads
            // can call it freely.
            Directory.CreateDirectory(folder);
            FileName = Path.Combine(folder, string.Format("{0}_{1}.mp4", VM.Name, BeginTime.ToString("yyyyMMddHHmmss")));
            Notify("FileName");

            // The channel string is parsed as an integer and throws FormatException if it is not
            // numeric; when the start fails, no timer is created.
            if (!LocalPlayManager.Instance.PlayBackDownloadByTime(devHandle, ref fileHandle, int.Parse(VM.Model.mapSDK_channel), BeginTime, EndTime, FileName))
            {
                return false;
            }
            // System.Threading.Timer runs Tick on a thread-pool thread, first after 1000 ms and
            // then every 1000 ms, so Percent changes off the UI thread.
            progressTimer = new Timer(Tick, null, 1000, 1000);
            return true;
        }

        private void Tick(object state)
        {
            int pos = LocalPlayManager.Instance.PlayBackDownloadPos(fileHandle);
            if (pos >= 100)
            {
                progressTimer.Dispose();
                LocalPlayManager.Instance.PlayBackDownloadStop(fileHandle);
                pos = 100;
            }
            Percent = pos;
        }
    }
}
