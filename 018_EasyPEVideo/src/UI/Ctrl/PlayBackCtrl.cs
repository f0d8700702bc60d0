/*
 * WPF control that plays a device recording into a hosted WinForms panel, whose native handle goes
 * to the playback manager. FilePlayBack starts playback and keeps the play handle and a key. The
 * close button and Dispose both go through StopPlayBack, which stops only while a handle is held.
 */
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms.Integration;
using FenroRen;
using FenroRen.ObjM.VM;

namespace EasyPEVideo.UI.Ctrl
{
    /// <summary>
    /// 录像文件回放控件：SDK 把设备上的录像文件画到 WinForms 面板上，右上角按钮关闭回放
    /// </summary>
    public class PlayBackCtrl : UserControl, IDisposable
    {
        private readonly System.Windows.Forms.Panel videoPanel = new System.Windows.Forms.Panel();
        private int playHandle;

        /// <summary>
        /// 用户关闭回放
        /// </summary>
        public event EventHandler VideoClosed;

        public PlayBackCtrl()
        {
            videoPanel.BackColor = Color.Black;
            Button btnClose = new Button { Content = "×", Width = 24, HorizontalAlignment = HorizontalAlignment.Right };
            btnClose.Click += (sender, e) =>
            {
                StopPlayBack();
                // Playback is stopped before VideoClosed is raised, so handlers see a control that
                // no longer plays.
                VideoClosed?.Invoke(this, EventArgs.Empty);
            };

            DockPanel dock = new DockPanel();
            DockPanel.SetDock(btnClose, Dock.Top);
            dock.Children.Add(btnClose);
            // Added last, the host fills the space left below the docked close button.
            dock.Children.Add(new WindowsFormsHost { Child = videoPanel });
            this.Content = dock;
        }

        /// <summary>
        /// 回放标识：对象ID-通道号-录像开始时间（yyyy-MM-dd HH:mm:ss）
        /// </summary>
        public string PlayBackKey { get; private set; }

        /// <summary>
        /// 按文件名回放设备通道上的录像（通道用其父设备的句柄，见 ObjMonitored.DevHandle）；未连接或 SDK 打不开时返回 false
        /// </summary>
        public bool FilePlayBack(ObjMonitoredVM objvm, DEVICE_RECORD record)
        {
            int devHandle = objvm.Model.DevHandle;
            if (devHandle <= 0) return false;
            playHandle = LocalPlayManager.Instance.PlayBackByName(devHandle, int.Parse(objvm.Model.mapSDK_channel), record, (uint)videoPanel.Handle.ToInt32());
            if (playHandle <= 0) return false;
            // Set only after playback has opened; for example object id 7 on channel 2 gives 7-2-
            // followed by the begin time.
            PlayBackKey = objvm.Id + "-" + objvm.Model.channel + "-" + Convert.ToDateTime(record.chBeginTime).ToString("yyyy-MM-dd HH:mm:ss");
            return true;
        }

        private void StopPlayBack()
        {
            if (playHandle > 0)
            {
                LocalPlayManager.Instance.PlayBackStop(playHandle);
                // Resetting to 0 makes a second stop, such as Dispose after closing, skip the SDK
                // call.
                playHandle = 0;
            }
        }

        public void Dispose()
        {
            StopPlayBack();
            videoPanel.Dispose();
        }
    }
}
