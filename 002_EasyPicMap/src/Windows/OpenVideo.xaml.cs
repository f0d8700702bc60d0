/*
 * Video playback window. When it closes, it stops every PlayCtrl hosted in its grid and then
 * raises clearOpenVideoEvent so the opener can clean up.
 */
using System;
using System.Windows;
using SolteVan.Ctrl;
using FenroRen.ObjM.VM;
using System.Windows.Interop;

using FenroRen.ObjM.Model;


using System.Windows.Threading;
using System.Timers;
using EasyPicMap.Model;


namespace EasyPicMap.Windows
{
    public partial class OpenVideo : IsFitWindow
    {
        public OpenVideo()
        {
            InitializeComponent();
        }
        public event EventHandler clearOpenVideoEvent; 
        protected override void OnClosed(EventArgs e)
        {
            foreach (var chd in GridvideoPlayer.Children)
            {
                if (chd != null && chd is PlayCtrl)
                {
                    var ctrl = chd as PlayCtrl;
                    // The id and channel are held as strings and parsed to integers here;
                    // int.Parse throws if either one is not numeric.
                    ctrl.stop(int.Parse(ctrl.videoObj.Id), int.Parse(ctrl.videoObj.Model.mapSDK_channel), 0);
                }
            }
            if (clearOpenVideoEvent != null)
            {
                clearOpenVideoEvent(this, e);
            }
        }
        /// <summary>
		/// 设置窗口标题（PlayCtrl播放控件通知更改）
		/// </summary>
        public void SetWinTitle(string title)
        {
            winOpenVideo.Title = title;
        }

        /// <summary>
        /// It has the EventHandler signature, so it can be subscribed directly to any event that
        /// should close this window.
        /// </summary>
        public void windowClose(object sender, EventArgs e)
        {
            this.Close();
        }
      
    }
}
