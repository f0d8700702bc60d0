/*
 * Wraps a VlcControl as the whole content of a user control. Play turns a file path into a Uri and
 * hands it to the control's media player. A relative path makes the Uri constructor throw.
 */
using System;
using System.Windows.Controls;
using Vlc.DotNet.Wpf;

namespace SolteVan.Ctrl
{
    /// <summary>
    /// 本地录像文件播放器（Vlc 播放控件）
    /// </summary>
    public class VLCVideoPlayer : UserControl
    {
        public VLCVideoPlayer()
        {
            this.myControl = new VlcControl();
            this.Content = this.myControl;
        }

        /// <summary>
        /// 播放控件
        /// </summary>
        public VlcControl myControl { get; private set; }

        /// <summary>
        /// 播放文件
        /// </summary>
        public void Play(string path)
        {
            this.myControl.MediaPlayer.Play(new Uri(path));
        }
    }
}
