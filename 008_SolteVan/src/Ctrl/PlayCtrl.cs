/*
 * Shows live video inside WPF. A WinForms panel hosted in a WindowsFormsHost gives the playback
 * manager a native window handle to draw on, and an operate bar is docked above it. play records
 * the device id and channel before asking PlayvideoManager to render into the panel's handle.
 * stop, ExitPlay, StopPlay and the bar's close button then act on the values that play last
 * recorded. The playing flag holds the last result of play, and any stop or exit clears it.
 * Dispose exits the stream only while that flag is set.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using FenroRen.ObjM.VM;

namespace SolteVan.Ctrl
{
    /// <summary>
    /// 实时视频播放控件：操作条在上，SDK 把视频画到下方的 WinForms 面板上（经 PlayvideoManager）
    /// </summary>
    public class PlayCtrl : UserControl, IDisposable
    {
        private readonly VideoPlayOperateBar operateBar = new VideoPlayOperateBar();
        private readonly System.Windows.Forms.Panel videoPanel = new System.Windows.Forms.Panel();
        private bool playing;

        /// <summary>
        /// 用户关闭视频
        /// </summary>
        public event EventHandler VideoClosed;

        /// <summary>
        /// 视频面板上按下鼠标（sender 为本控件）
        /// </summary>
        public event EventHandler WindowsForms_MouseDown;

        /// <summary>
        /// 视频面板上双击（sender 为本控件）
        /// </summary>
        public event EventHandler WindowsFormsPanel_MouseDoubleClick;

        public PlayCtrl()
        {
            videoPanel.BackColor = Color.Black;
            // Panel mouse events are raised again with this control as sender, so WPF-side
            // handlers get the PlayCtrl instead of the WinForms panel.
            videoPanel.MouseDown += (sender, e) => WindowsForms_MouseDown?.Invoke(this, e);
            videoPanel.MouseDoubleClick += (sender, e) => WindowsFormsPanel_MouseDoubleClick?.Invoke(this, e);
            operateBar.ExitPlayClick += (sender, e) =>
            {
                // Closing from the bar exits the stream recorded by the last play call, then
                // raises VideoClosed. Both values stay 0 until play has run.
                ExitPlay(Objid, Channel, 0);
                VideoClosed?.Invoke(this, EventArgs.Empty);
            };

            DockPanel dock = new DockPanel();
            DockPanel.SetDock(operateBar, Dock.Top);
            dock.Children.Add(operateBar);
            // The host is added last, so the DockPanel gives it all the space left below the bar.
            dock.Children.Add(new WindowsFormsHost { Child = videoPanel });
            this.Content = dock;
        }

        /// <summary>
        /// 播放的视频对象
        /// </summary>
        public ObjMonitoredVM videoObj { get; set; }

        /// <summary>
        /// 播放时的设备ID
        /// </summary>
        public long Objid { get; private set; }

        /// <summary>
        /// 播放时的通道号
        /// </summary>
        public int Channel { get; private set; }

        /// <summary>
        /// 是否正在播放
        /// </summary>
        public bool isplaying
        {
            get { return playing; }
        }

        /// <summary>
        /// 视频标识：对象ID-通道号
        /// </summary>
        public string VideoKey
        {
            // Built from videoObj, not from the values recorded by play. For example, Id 12 with
            // channel 3 gives "12-3", and no object gives an empty string.
            get { return videoObj == null ? string.Empty : videoObj.Id + "-" + videoObj.Model.channel; }
        }

        /// <summary>
        /// 在视频面板上播放设备通道的码流
        /// </summary>
        public bool play(long objid, int channel, int streamType)
        {
            Objid = objid;
            Channel = channel;
            // The panel's native handle is passed as a 32-bit integer. The manager's boolean
            // result becomes the playing state, so a failed start leaves isplaying false.
            playing = PlayvideoManager.Instance.PlayVideo(objid, videoPanel.Handle.ToInt32(), channel, streamType);
            return playing;
        }

        /// <summary>
        /// 停止播放（保留设备连接）；关闭按设备和通道进行
        /// </summary>
        public void stop(long objid, int channel, int streamType)
        {
            // Only device and channel identify the stream to stop. streamType is not passed on.
            PlayvideoManager.Instance.StopVideo(objid, channel);
            playing = false;
        }

        /// <summary>
        /// 退出播放并断开设备连接；关闭按设备和通道进行
        /// </summary>
        public void ExitPlay(long objid, int channel, int streamType)
        {
            PlayvideoManager.Instance.ExitVideo(objid, channel);
            playing = false;
        }

        /// <summary>
        /// 停止本控件的播放
        /// </summary>
        public void StopPlay()
        {
            stop(Objid, Channel, 0);
        }

        /// <summary>
        /// 迷你样式：操作条只留播放/暂停、全屏、关闭
        /// </summary>
        public void SetMiniStyle()
        {
            operateBar.SetMiniStyle();
        }

        /// <summary>
        /// 把视频面板当前画面存为 JPEG 文件
        /// </summary>
        public void CapturePicture(string path)
        {
            // Screen coordinates are used because CopyFromScreen copies whatever is on screen in
            // that rectangle, including any window lying over the panel.
            Rectangle area = videoPanel.RectangleToScreen(videoPanel.ClientRectangle);
            // A zero-size panel, such as one not yet laid out, would make the Bitmap constructor
            // throw, so nothing is saved in that case.
            if (area.Width <= 0 || area.Height <= 0)
            {
                return;
            }
            using (Bitmap bitmap = new Bitmap(area.Width, area.Height))
            {
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    graphics.CopyFromScreen(area.Location, Point.Empty, area.Size);
                }
                bitmap.Save(path, ImageFormat.Jpeg);
            }
        }

        public void Dispose()
        {
            if (playing)
            {
                ExitPlay(Objid, Channel, 0);
            }
            videoPanel.Dispose();
        }
    }
}
