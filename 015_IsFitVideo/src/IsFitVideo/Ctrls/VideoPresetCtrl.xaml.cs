/*
 * Shows the preset list and the related objects of one monitored object inside a panel that slides
 * open and shut by animating its height. The child preset list raises begin and completed events;
 * these drive a waiting indicator and a message line in this control. LoadPresets rebuilds the
 * panel only when a different object is passed in. At that moment it also takes a snapshot of the
 * current video channel from the GetCurrentVideoChannel delegate, which the host must set
 * beforehand.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using GenLibrary.GenControls;
using TelsaFen;
using TelsaFen.Animation;
using SolteVan.Ctrl;
using FenroRen.Template.Model;
using FenroRen.ObjM.VM;
using FenroRen.ObjM.Model;


namespace IsFitVideo.Ctrls
{
    /// <summary>
    /// 可监控对象云台镜头预置点控件
    /// </summary>
    public partial class VideoPresetCtrl : UserControl
    {
        /// <summary>
        /// 当前可监控对象
        /// </summary>
        private ObjMonitoredVM videoVM;

        /// <summary>
        /// 获取当前视频通道
        /// </summary>
        public Func<VideoChannel> GetCurrentVideoChannel;

        /// <summary>
        /// Snapshot taken in LoadPresets, and null if no provider was set; IsVideoTimePlay reads
        /// it, so it can be stale until another object is loaded.
        /// </summary>
        private VideoChannel videoChannel;


        public VideoPresetCtrl()
        {
            InitializeComponent();

            // Subscribed once here so that every reload by the preset list drives the waiting box
            // and the message line.
            ctrlPresetList.BeginLoadPreset += CtrlPresetList_BeginLoadPreset;
            ctrlPresetList.LoadPresetCompleted += CtrlPresetList_LoadPresetCompleted;
        }


        /// <summary>
        /// 关闭点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Hide();
        }


        /// <summary>
        /// 加载预置点完成事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void CtrlPresetList_LoadPresetCompleted(object sender, LoadPresetCompletedArgs args)
        {
            // The waiting box is hidden before the message is checked, so it closes whether the
            // load found data or not.
            waitingBox.HideWaiting();

            //当没有数据时，显示一个提示信息
            if (!string.IsNullOrEmpty(args.Message))
                ShowMsg(args.Message);
        }


        /// <summary>
        /// 开始加载预置点事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CtrlPresetList_BeginLoadPreset(object sender, EventArgs e)
        {
            ClearMsg();

            waitingBox.ShowWaiting();
        }



        /// <summary>
        /// 加载预置点
        /// </summary>
        /// <param name="videoVM"></param>
        public void LoadPresets(ObjMonitoredVM videoVM)
        {
            // Selecting the same object again (same Id) does nothing, which keeps the loaded lists
            // and the earlier channel snapshot.
            if (this.videoVM == null || this.videoVM.Id != videoVM.Id)
            {
                this.videoChannel = GetVideoChannel();

                this.videoVM = videoVM;

                // SetTitleName reads this.videoVM, so it must run after the assignment above.
                SetTitleName();

                //加载预置点
                ctrlPresetList.Init(videoVM);

                //加载关联对象
                ctrlRelevanceObject.Init(videoVM);
            }
        }


        /// <summary>
        /// 显示预置点控件
        /// </summary>
        public void Show()
        {
            if (this.Visibility != Visibility.Visible)
            {
                this.Visibility = Visibility.Visible;

                // Visibility is set before the height grows from 0 to 500, so the growth is seen;
                // an already visible panel is not animated again.
                AnimationHelper.DoublueAnimation(this, HeightProperty, 0, 500, 0.3);
            }
        }


        /// <summary>
        /// 隐藏预置点控件
        /// </summary>
        public void Hide()
        {
            if (this.Visibility != Visibility.Collapsed)
            {
                // Collapsing waits for the completion callback so the shrink from 500 to 0 stays
                // visible; collapsing first would hide it at once.
                AnimationHelper.DoublueAnimation(this, HeightProperty, 500, 0, 0.3, (sender, e) =>
                {
                    this.Visibility = Visibility.Collapsed;
                });
            }
        }


        /// <summary>
        /// 设置窗体名称
        /// </summary>
        private void SetTitleName()
        {
            string name = String.Empty;
            // Example: parent "Floor1" and object "Cam2" give "Floor1-Cam2-" followed by the
            // localized preset caption.
            if (videoVM.Model.Parent != null)
                name = videoVM.Model.Parent.Name + "-" + videoVM.Model.Name;
            else
                name = videoVM.Model.Name;

            name = name + "-" + TelsaFen.Common.IsFitLanguageService.GetString("LNG_PresetInfo");

            tbkTitle.Text = name;
            tbkTitle.ToolTip = name;
        }


        /// <summary>
        /// 获取预置点类型
        /// </summary>
        /// <returns></returns>
        private int GetPresetType()
        {
            // Any template name containing "HKYS" maps to type 2; every other name maps to type 1.
            if (videoVM.Model.Template.Name.Contains("HKYS"))
                return 2;
            else
                return 1;
        }


        /// <summary>
        /// 获取视频通道
        /// </summary>
        /// <returns></returns>
        private VideoChannel GetVideoChannel()
        {
            // Without a provider there is no channel, and IsVideoTimePlay then reports false.
            if (GetCurrentVideoChannel != null)
                return GetCurrentVideoChannel();

            return null;
        }


        /// <summary>
        /// 判断视频通道是否在播放
        /// </summary>
        /// <returns></returns>
        private bool IsVideoTimePlay()
        {
            //判断视频通道是否在播放
            if (videoChannel != null && videoChannel.PlayType == VideoChannel.PLAY_TYPE.VIDEO)
            {
                // Only a captured channel whose play type is VIDEO counts as playing; a null
                // channel or any other play type gives false.
                return true;
            }
            else
            {
                return false;
            }
        }


        /// <summary>
        /// 判断是否可以操作预置点
        /// </summary>
        /// <param name="msg"></param>
        /// <returns></returns>
        private bool CanOperatePreset(string msg)
        {
            // Clearing first means a passing check leaves no stale warning on screen.
            ClearMsg();

            //判断视频通道是否在播放
            if (!IsVideoTimePlay())
            {
                // The caller's text is appended directly after the localized not-playing message.
                ShowMsg(TelsaFen.Common.IsFitLanguageService.GetString("LNG_VideoNotPlayingOrPlaying") + msg);
                return false;
            }

            return true;
        }


        /// <summary>
        /// 清空信息
        /// </summary>
        private void ClearMsg()
        {
            tbkMsg.Text = String.Empty;
        }


        /// <summary>
        /// 显示消息
        /// </summary>
        /// <param name="msg"></param>
        private void ShowMsg(string msg)
        {
            // Calls from other threads are posted to the dispatcher asynchronously, so the text
            // arrives later instead of raising a cross-thread exception.
            if (Dispatcher.CheckAccess())
                tbkMsg.Text = msg;
            else
                Dispatcher.BeginInvoke(new Action(() => { tbkMsg.Text = msg; }));
        }

    }
}
