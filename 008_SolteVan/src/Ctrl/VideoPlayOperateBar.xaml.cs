/*
 * Provides a WPF video operation bar that turns button clicks into public events and switches its
 * visible buttons between a live-playing mode and a playback mode. Mode is only stored by its
 * setter; SetModeControls must be called afterwards to rebuild visibility, and it leaves alone any
 * button listed in lstUserHideControls. That list is filled by the Display* methods, so they
 * should run before mode switches if a caller's visibility choice must survive them. Play/pause
 * and recording buttons keep their toggle state as the strings "1" or "2" in Tag, and those same
 * strings travel to subscribers through VideoRecordingArgs. Host code picks a layout with the
 * Set*Style methods, enables or disables buttons, and fades the bar in and out with Show and Hide.
 */
namespace SolteVan.Ctrl
{
    using FenroRen.ObjM.Manager;
    using FenroRen.ObjM.Model;
    using FenroRen.ObjM.VM;
    using TelsaFen.Animation;
    using TelsaFen.Common;
    using TelsaFen.Thread;
    using IsFitDomain.Model;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// 按钮状态
    /// </summary>
    public enum ButtonState
    {
        /// <summary>
        /// 重启
        /// </summary>
        Rese,
        /// <summary>
        /// 开始
        /// </summary>
        Start,
        /// <summary>
        /// 结束
        /// </summary>
        End
    }

    /// <summary>
    /// VideoPlayOperateBar.xaml 的交互逻辑
    /// </summary>
    public partial class VideoPlayOperateBar : UserControl
    {
        #region 字段属性

        /// <summary>
        /// 播放/暂停 事件
        /// </summary>
        public event EventHandler PlayOrPauseClick;

        /// <summary>
        /// 录制视频 事件
        /// </summary>
        public event EventHandler RecordingClick;

        /// <summary>
        /// 截图 事件
        /// </summary>
        public event EventHandler CaptureClick;

        /// <summary>
        /// 退出预览/回放 事件
        /// </summary>
        public event EventHandler ExitPlayClick;

        /// <summary>
        /// 全屏 事件
        /// </summary>
        public event EventHandler FullScreenClick;

        /// <summary>
        /// 回放 事件
        /// </summary>
        public event EventHandler PlaybackClick;

        /// <summary>
        /// 图片查询 事件
        /// </summary>
        public event EventHandler PictureQueryClick;

        /// <summary>
        /// 视频查询 事件
        /// </summary>
        public event EventHandler VideoQueryClick;

        /// <summary>
        /// 参数状态 事件
        /// </summary>
        public event EventHandler ParamStateClick;

        /// <summary>
        /// 视频控制 事件
        /// </summary>
        public event EventHandler VideoCtrlClick;

        /// <summary>
        /// 确认时间 事件
        /// </summary>
        public event EventHandler ComfirmTimeClick;

        /// <summary>
        /// 慢放 事件
        /// </summary>
        public event EventHandler SlowSpeedClick;

        /// <summary>
        /// 快放 事件
        /// </summary>
        public event EventHandler FastSpeedClick;

        /// <summary>
        /// 文件下载 事件 
        /// </summary>
        public event EventHandler DownFileClick;

        /// <summary>
        /// 时间巡航 事件
        /// </summary>
        public event EventHandler TimePlayClick;

        /// <summary>
        /// Backing field for IsDisplay; within this file it is only written, by the setter and by
        /// Display.
        /// </summary>
        private bool _IsDsiplay = true;

        /// <summary>
        /// 是否显示
        /// </summary>
        public bool IsDisplay
        {
            get { return _IsDsiplay; }
            set { _IsDsiplay = value; }
        }

        /// <summary>
        /// Starts as Playing, so the constructor's SetModeControls call builds the live-view
        /// layout.
        /// </summary>
        private PlayModel mode = PlayModel.Playing;

        /// <summary>
        /// 当前工作模式
        /// </summary>
        public PlayModel Mode
        {
            get
            {
                return mode;
            }
            set
            {
                // Only stores the value; visibility is not refreshed here, which is why
                // SetPlaybackMode and btnTimePlay_Click call SetModeControls right after assigning
                // Mode.
                mode = value;
            }
        }

        /// <summary>
        /// 选择的回放时间
        /// </summary>
        public DateTime PlaybackTime
        {
            get
            {
                // Reads straight from the date-time picker, so it reflects whatever was last
                // selected or set by SetPlaybackMode, even if the user never confirmed it.
                return dtcPlayTime.SelectTime;
            }
        }

        /// <summary>
        /// Set by SetStreamMete; its Obj supplies the id and name used to build the video title.
        /// </summary>
        private MeteInstance mete;

        /// <summary>
        /// 用户自定义隐藏的控件列表，
        /// 用于应对影响模式切换
        /// </summary>
        List<FrameworkElement> lstUserHideControls = new List<FrameworkElement>();
        #endregion

        /// <summary>
        /// 视频操作条
        /// </summary>
        public VideoPlayOperateBar()
        {
            
            // InitializeComponent must run first because every named element used below is created
            // by it.
            this.InitializeComponent();
            // Hands the time-slider control a reference to the record-file control placed beside
            // it, so the two work as one timeline.
            this.ctrlTimeSline.ctrlRecordFile = ctrlRecordFile;
            // Builds the initial Playing layout; at this point lstUserHideControls is empty, so no
            // button is held back by it.
            this.SetModeControls();

            //处理回放按钮是否显示
            bool showPlayBack = ICSharpCode.Core.PropertyService.Get<bool>("ShowPlayBack", true);
            // PropertyService.Get returns the given default (true) when the key is not stored, so
            // the button stays unless the setting is explicitly false.
            if (!showPlayBack)
            {
                // This collapse is not recorded in lstUserHideControls, so a later SetModeControls
                // in Playing mode makes the button visible again.
                this.btnVideoPlayback.Visibility = Visibility.Collapsed;
            }
        }

        #region 5个基本操作按钮点击处理：  播放/暂停，录像，截图，退出，全屏

        /// <summary>
        /// 播放/暂停
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnPlayOrPause_Click(object sender, RoutedEventArgs e)
        {
            //设置Tip显示和图片
            string playStatus = this.SetPlayStatus(btnPlayOrPause);

            //设置快慢放按钮是否可用
            if (playStatus=="2")
            {
                // SetPlayStatus returned "2", meaning the button now shows the pause image; e.g.
                // Tag "1" before the click becomes "2" and enables both speed buttons, while Tag
                // "2" becomes "1" and disables them.
                btnSlowSpeed.IsEnabled = btnFastSpeed.IsEnabled = true;
            }
            else
            {
                btnSlowSpeed.IsEnabled = btnFastSpeed.IsEnabled = false;
            }

            if (this.PlayOrPauseClick != null)
            {
                // Subscribers receive the new status string ("1" or "2") through
                // VideoRecordingArgs, not the routed event args.
                this.PlayOrPauseClick(this, new VideoRecordingArgs(playStatus));
            }
        }

        /// <summary>
        /// 录像开始或结束
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnRecording_Click(object sender, RoutedEventArgs e)
        {
            //设置录像的开始和结束图标
            Image imgRecord = new Image();
            // Toggle rule: Tag null or "2" gives "1" with the stop image, any other Tag gives "2"
            // with the recording image, so the first click yields "1".
            string recordStatus = "1";
            if (btnRecording.Tag == null || btnRecording.Tag.ToString() == "2")
            {
                imgRecord.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/SolteVan;component/Imgs/videoRecordStop.png"));
            }
            else
            {
                recordStatus = "2";
                imgRecord.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/SolteVan;component/Imgs/videoRecording.png"));
            }
            // The new status is kept in Tag so the next click can flip it back.
            this.btnRecording.Tag = recordStatus;
            this.btnRecording.Content = imgRecord;

            if (this.RecordingClick != null)
            {
                // The status string just computed is passed on so handlers know which way the
                // toggle went.
                this.RecordingClick(this, new VideoRecordingArgs(recordStatus));
            }
        }

        /// <summary>
        /// 截图
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCapture_Click(object sender, RoutedEventArgs e)
        {
            if (this.CaptureClick != null)
            {
                this.CaptureClick(this, e);
            }
        }

        /// <summary>
        /// 点击结束预览
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnExitPlay_Click(object sender, RoutedEventArgs e)
        {
            if (this.ExitPlayClick != null)
            {
                this.ExitPlayClick(this, e);
            }
        }

        /// <summary>
        /// 进入、退出全屏
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnFullScreen_Click(object sender, RoutedEventArgs e)
        {
            if (this.FullScreenClick != null)
            {
                this.FullScreenClick(this, e);
            }
        }
        #endregion


        #region playback操作  ：  进入录像回放，时间巡航，快慢放，选择播放时间，下载

        /// <summary>
        /// 录像回放
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnVideoPlayback_Click(object sender, RoutedEventArgs e)
        {
            //设置回放模式，并更新操作条显示
            this.SetPlaybackMode();

            // SetPlaybackMode runs first, so handlers already see Mode as Playback and
            // PlaybackTime set to the current time.
            if (this.PlaybackClick != null)
            {
                this.PlaybackClick(this, e);
            }
        }

        /// <summary>
        /// 时间巡航
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnTimePlay_Click(object sender, RoutedEventArgs e)
        {
            //设置播放模式，并更新操作条显示
            this.Mode = PlayModel.Playing;
            // Returns the bar to the live layout; the play/pause button is reset by
            // SetModeControls to its pause image.
            this.SetModeControls();

            if (this.TimePlayClick != null)
            {
                this.TimePlayClick(this, e);
            }
        }
        #endregion


        #region 其它菜单：图片查询，视频查询，参数显示，视频控制
        private void btnMoreOptions_Click(object sender, RoutedEventArgs e)
        {
            // Only opens the popup; it is closed by HidePopup when one of its items is clicked.
            if (!this.popMoreOptions.IsOpen)
            {
                this.popMoreOptions.IsOpen = true;
            }
        }

        private void btnPictureQuery_Click(object sender, RoutedEventArgs e)
        {
            // Closes the more-options popup before raising the event, so the menu does not stay
            // open over whatever the handler shows.
            this.HidePopup();

            if (this.PictureQueryClick != null)
            {
                this.PictureQueryClick(this, e);
            }
        }

        private void btnVideoQuery_Click(object sender, RoutedEventArgs e)
        {
            this.HidePopup();

            if (this.VideoQueryClick != null)
            {
                this.VideoQueryClick(this, e);
            }
        }

        private void btnParamState_Click(object sender, RoutedEventArgs e)
        {
            // Marks the routed click handled so it stops bubbling to parent elements.
            e.Handled = true;

            this.HidePopup();

            if (this.ParamStateClick != null)
            {
                this.ParamStateClick(this, e);
            }

          
        }

        private void btnVideoCtrl_Click(object sender, RoutedEventArgs e)
        {
            this.HidePopup();

            if (this.VideoCtrlClick != null)
            {
                this.VideoCtrlClick(this, e);
            }
        }
        #endregion





        #region 时间操作 ：选择时间，文件下载，

        /// <summary>
        /// 文件下载
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnFileDownLoad_Click(object sender, RoutedEventArgs e)
        {
            if (this.DownFileClick != null)
            {
                // Raised with the routed args, not with a time argument; handlers that need the
                // time can read PlaybackTime.
                ComfirmTimeArgs _args = new ComfirmTimeArgs(this.dtcPlayTime.SelectTime);
                this.DownFileClick(this, e);
            }
        }

        private void btnSelectPlayTime_Click(object sender, RoutedEventArgs e)
        {
            // Opens the time picker popup; dtcPlayTime_ConfirmSelectDateTime closes it after a
            // confirmation.
            if (!this.popSelectTime.IsOpen)
            {
                this.popSelectTime.IsOpen = true;
            }
        }

        /// <summary>
        /// 选择播放时间
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dtcPlayTime_ConfirmSelectDateTime(object sender, RoutedEventArgs e)
        {
            // The time is read once so the event argument carries the value the picker held at
            // confirmation.
            DateTime tm = this.dtcPlayTime.SelectTime;
            if (this.ComfirmTimeClick != null)
            {
                ComfirmTimeArgs _args = new ComfirmTimeArgs(tm);
                this.ComfirmTimeClick(this, _args);
            }

            // The popup is closed whether or not anyone handles ComfirmTimeClick.
            if (this.popSelectTime.IsOpen)
            {
                this.popSelectTime.IsOpen = false;
            }
        }
        #endregion

        #region 快放和慢放速度控制
        /// <summary>
        /// 慢放
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSlowSpeed_Click(object sender, RoutedEventArgs e)
        {
            // Speed buttons are enabled or disabled by btnPlayOrPause_Click; this handler only
            // forwards the click.
            if (this.SlowSpeedClick != null)
            {
                this.SlowSpeedClick(this, e);
            }
            
        }

        /// <summary>
        /// 快放
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnFastSpeed_Click(object sender, RoutedEventArgs e)
        {
            if (this.FastSpeedClick != null)
            {
                this.FastSpeedClick(this, e);
            }
        }
        #endregion

        /// <summary>
        /// 设置回放模式
        /// </summary>
        public void SetPlaybackMode()
        {
            // Mode is set before SetModeControls because that method branches on it.
            this.Mode = PlayModel.Playback;
            this.SetModeControls();

            //设置播放时间为当前时间
            this.dtcPlayTime.SelectTime = DateTime.Now;
        }

        /// <summary>
        /// 设置流媒体计量信息
        /// </summary>
        /// <param name="mete"></param>
        public void SetStreamMete(MeteInstance mete)
        {
            // mete must not be null, since its Obj is read on the next step.
            this.mete = mete;

            //更新视频标题
            if (this.mete.Obj != null)
            {
                // The title is changed only when the monitored object is found and has a parent;
                // e.g. parent "Area A" and object "Cam 1" give "Area A-Cam 1", and in every other
                // case the previous title stays.
                ObjMonitoredVM obj = ObjCfgManager.Instance.FindWorthObj(this.mete.Obj.Id);
                if (obj != null)
                {
                    if (obj.Model.Parent != null)
                    {
                        this.tbkVideoName.Text = obj.Model.Parent.Name + "-" + this.mete.Obj.Name;
                    }
                }
            }
        }

        /// <summary>
        /// 显示
        /// </summary>
        public void Show()
        {
            // Visibility is set before the fade so the opacity animation from 0.0 to 1.0 is
            // actually seen.
            this.Visibility = System.Windows.Visibility.Visible;
            AnimationHelper.DoublueAnimation(this, OpacityProperty, 0.0, 1.0, 0.5);
        }

        /// <summary>
        /// 隐藏
        /// </summary>
        public void Hide()
        {
            // While the more-options popup is open the bar is not hidden at all, so the open menu
            // keeps its anchor.
            if (!this.popMoreOptions.IsOpen)
            {
                AnimationHelper.DoublueAnimation(
                    this, OpacityProperty, 1.0, 0.0, 0.5,
                    (sender, e) =>
                    {
                        // The control is collapsed only when this callback runs, so it stays laid
                        // out while the opacity falls from 1.0 to 0.0.
                        this.Visibility = System.Windows.Visibility.Collapsed;
                    }
                    );
            }
        }

        /// <summary>
        /// Used by every more-options item handler so the menu closes after a choice.
        /// </summary>
        private void HidePopup()
        {
            if (this.popMoreOptions.IsOpen)
            {
                this.popMoreOptions.IsOpen = false;
            }
        }

        /// <summary>
        /// 设置迷你样式
        /// </summary>
        public void SetMiniStyle()
        {
            //在菜单盒的按钮
            List<Button> butns = this.spButtons1.Children.OfType<Button>().ToList();
            // Buttons from both button panels are combined so one pass covers the whole bar.
            butns.AddRange(this.spButtons2.Children.OfType<Button>().ToList());
            // Only collapses; buttons that match are left as they are, and nothing is shown again
            // here, so undoing this needs SetModeControls or the Display* methods.
            foreach (var btn in butns)
            {
                //判断菜单名
                if (!string.IsNullOrEmpty(btn.Name)
                    && "btnPlayOrPause,btnFullScreen,btnExitPlay".IndexOf(btn.Name, StringComparison.OrdinalIgnoreCase) < 0)
                {
                    // The test is a case-insensitive substring search in the comma list, so a name
                    // matches if it appears anywhere in that text; unnamed buttons also stay
                    // visible because the empty-name check fails first.
                    btn.Visibility = System.Windows.Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// 巡视模式时
        /// </summary>
        public void SetTourStyle()
        {
            // Same pattern as SetMiniStyle, but only full screen and exit stay; play/pause is
            // collapsed too.
            List<Button> butns = this.spButtons1.Children.OfType<Button>().ToList();
            butns.AddRange(this.spButtons2.Children.OfType<Button>().ToList());
            foreach (var btn in butns)
            {
                //判断菜单名
                if (!string.IsNullOrEmpty(btn.Name)
                    && "btnFullScreen,btnExitPlay".IndexOf(btn.Name, StringComparison.OrdinalIgnoreCase) < 0)
                {
                    // Collapses every named button whose name is not found in the
                    // "btnFullScreen,btnExitPlay" text.
                    btn.Visibility = System.Windows.Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// 巡视模式时--非最大化样式
        /// </summary>
        public void SetTourNoMaxStyle()
        {
            // The narrowest layout: only the exit button, plus any unnamed buttons, stays visible.
            List<Button> butns = this.spButtons1.Children.OfType<Button>().ToList();
            butns.AddRange(this.spButtons2.Children.OfType<Button>().ToList());
            foreach (var btn in butns)
            {
                //判断菜单名
                if (!string.IsNullOrEmpty(btn.Name)
                    && "btnExitPlay".IndexOf(btn.Name, StringComparison.OrdinalIgnoreCase) < 0)
                {
                    // Collapses every named button whose name is not found in "btnExitPlay".
                    btn.Visibility = System.Windows.Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// 设置按钮有效性
        /// </summary>
        public void SetButtonEnable(bool isEnabled)
        {
            //查找可设置可用性的按钮
            List<Button> lstButtons = VisualDependency.FindVisualAllChildren<Button>(this.grdOperateAreas);
            // With no buttons found nothing changes, including the timeline controls below.
            if (lstButtons.Count > 0)
            {
                foreach (var btn in lstButtons)
                {
                    // Exit and more-options stay usable so the user can always leave or open the
                    // menu, even while the other buttons are disabled.
                    if (btn.Name == this.btnExitPlay.Name
                       || btn.Name == this.btnMoreOptions.Name)
                    {
                        continue;
                    }

                    btn.IsEnabled = isEnabled;
                }
                // The timeline is touched only when its state differs from the request, so
                // repeated calls with the same value do not register new timers.
                if (this.ctrlRecordFile.IsEnabled != isEnabled)
                {
                    // The timeline follows the requested state now, and the countdown below
                    // re-enables it later if it is still disabled.
                    this.SetTimeSlineEnabled(isEnabled);
                    //解决快图切换时不能及时更新tip时间错误
                    TimerRegister.RegisterCountDownTimer(this.ctrlRecordFile, (timer) =>
                    {
                        // The countdown is registered with 3000 as its length; only once the
                        // remaining time reaches zero does the callback act.
                        if (timer.CountDownRemainTime <= 0)
                        {
                            // The change is queued on the control's dispatcher so the UI
                            // properties are set on its own thread, whichever thread runs the
                            // timer callback.
                            this.Dispatcher.BeginInvoke(new Action(() =>
                            {
                                // Re-checked inside the queued action, so if something re-enabled
                                // the timeline meanwhile, nothing is done.
                                if (!this.ctrlRecordFile.IsEnabled)
                                {
                                    this.SetTimeSlineEnabled(true);
                                }
                            }));
                        }
                    }, 3000);
                }
            }
        }


        /// <summary>
        /// Turns every button in the operating area on, exit and more-options included, for file
        /// playback.
        /// </summary>
        internal void SetFilePlayButtonEnable()
        {
            //查找可设置可用性的按钮
            List<Button> lstButtons = VisualDependency.FindVisualAllChildren<Button>(this.grdOperateAreas);
            if (lstButtons.Count > 0)
            {
                foreach (var btn in lstButtons)
                {
                    btn.IsEnabled = true;
                }
            }

            // Hides the download, time-selection and playback time controls, which file playback
            // does not use; a later SetModeControls in Playback mode shows them again unless they
            // are user-hidden.
            this.btnFileDownLoad.Visibility = this.btnSelectPlayTime.Visibility = this.grdPlaybackTimeInfo.Visibility = Visibility.Collapsed;
        }
        #region 时间滚动条
        /// <summary>
        /// Keeps the record-file strip and time slider in the same enabled state, and dims both to
        /// 0.8 opacity when disabled so the state is visible.
        /// </summary>
        private void SetTimeSlineEnabled(bool isEnabled)
        {
            this.ctrlRecordFile.IsEnabled = isEnabled;
            this.ctrlTimeSline.IsEnabled = isEnabled;
            if (isEnabled)
            {
                this.ctrlRecordFile.Opacity = 1.0;
                this.ctrlTimeSline.Opacity = 1.0;
            }
            else
            {
                this.ctrlRecordFile.Opacity = 0.8;
                this.ctrlTimeSline.Opacity = 0.8;
            }
        }
        #endregion
        #region 设置菜单显示
        /// <summary>
        /// 显示
        /// </summary>
        /// <param name="display"></param>
        public void Display(bool display)
        {
            // Only stores the flag; no visibility is changed here.
            this.IsDisplay = display;
        }
        /// <summary>
        /// 显示到菜单：播放、暂停
        /// </summary>
        /// <param name="display"></param>
        public void DisplayPlay(bool display)
        {
            // Sets the button right away, then lists it so SetModeControls will no longer make it
            // visible in any mode, whether display was true or false.
            this.btnPlayOrPause.Visibility = display ? Visibility.Visible : Visibility.Collapsed;
            // Added on every call, so repeated calls leave duplicates; Contains checks still
            // behave the same.
            this.lstUserHideControls.Add(this.btnPlayOrPause);
        }
        /// <summary>
        /// 显示到菜单：录制、结束录制
        /// </summary>
        /// <param name="display"></param>
        public void DisplayRecording(bool display)
        {
            // Recording is shown only in Playing mode by SetModeControls; once listed here, that
            // re-show is skipped.
            this.btnRecording.Visibility = display ? Visibility.Visible : Visibility.Collapsed;
            this.lstUserHideControls.Add(this.btnRecording);
        }
        /// <summary>
        /// 显示到菜单：截图
        /// </summary>
        /// <param name="display"></param>
        public void DisplayCapture(bool display)
        {
            // Same rule as DisplayPlay: once listed, SetModeControls leaves this button's
            // visibility to the caller.
            this.btnCapture.Visibility = display ? Visibility.Visible : Visibility.Collapsed;
            this.lstUserHideControls.Add(this.btnCapture);
        }
        /// <summary>
        /// 退出预览
        /// </summary>
        /// <param name="display"></param>
        public void DisplayExitPlay(bool display)
        {
            // Once listed, SetModeControls no longer forces the exit button visible in either
            // mode.
            this.btnExitPlay.Visibility = display ? Visibility.Visible : Visibility.Collapsed;
            this.lstUserHideControls.Add(this.btnExitPlay);
        }
        /// <summary>
        /// 显示到菜单：全屏
        /// </summary>
        /// <param name="display"></param>
        public void DisplayFullScreen(bool display)
        {
            // Once listed, SetModeControls no longer forces the full-screen button visible in
            // either mode.
            this.btnFullScreen.Visibility = display ? Visibility.Visible : Visibility.Collapsed;
            this.lstUserHideControls.Add(this.btnFullScreen);
        }
        /// <summary>
        /// 显示菜单：进入回放
        /// </summary>
        /// <param name="display"></param>
        public void DisplayPlayback(bool display)
        {
            // Listed here, the button is no longer re-shown by SetModeControls in Playing mode;
            // Playback mode still collapses it regardless.
            this.btnVideoPlayback.Visibility = display ? Visibility.Visible : Visibility.Collapsed;
            this.lstUserHideControls.Add(this.btnVideoPlayback);
        }
        /// <summary>
        /// 显示到菜单：图片查询
        /// </summary>
        /// <param name="display"></param>
        public void DisplayPictureQuery(bool display)
        {
            // Once listed, SetModeControls no longer forces the picture query button visible in
            // either mode.
            this.btnPictureQuery.Visibility = display ? Visibility.Visible : Visibility.Collapsed;
            this.lstUserHideControls.Add(this.btnPictureQuery);
        }
        /// <summary>
        /// 显示到菜单：参数状态
        /// </summary>
        /// <param name="display"></param>
        public void DisplayParamState(bool display)
        {
            // Once listed, SetModeControls no longer forces the parameter state button visible in
            // either mode.
            this.btnParamState.Visibility = display ? Visibility.Visible : Visibility.Collapsed;
            this.lstUserHideControls.Add(this.btnParamState);
        }
        /// <summary>
        /// 显示到菜单：视频控制
        /// </summary>
        /// <param name="display"></param>
        public void DisplayVideoCtrl(bool display)
        {
            // Listed here, the button is no longer re-shown in Playing mode; Playback mode still
            // collapses it regardless.
            this.btnVideoCtrl.Visibility = display ? Visibility.Visible : Visibility.Collapsed;
            this.lstUserHideControls.Add(this.btnVideoCtrl);
        }
        /// <summary>
        /// 显示到菜单：选择时间
        /// </summary>
        /// <param name="display"></param>
        public void DisplaySelectTime(bool display)
        {
            // Listed here, the button is no longer re-shown in Playback mode; Playing mode still
            // collapses it regardless.
            this.btnSelectPlayTime.Visibility = display ? Visibility.Visible : Visibility.Collapsed;
            this.lstUserHideControls.Add(this.btnSelectPlayTime);
        }
        /// <summary>
        /// 显示到菜单：慢放
        /// </summary>
        /// <param name="display"></param>
        public void DisplaySlowSpeed(bool display)
        {
            // Listed here, the button is no longer re-shown in Playback mode; Playing mode still
            // collapses it regardless.
            this.btnSlowSpeed.Visibility = display ? Visibility.Visible : Visibility.Collapsed;
            this.lstUserHideControls.Add(this.btnSlowSpeed);
        }
        /// <summary>
        /// 显示到菜单：快放
        /// </summary>
        /// <param name="display"></param>
        public void DisplayFastSpeed(bool display)
        {
            // Listed here, the button is no longer re-shown in Playback mode; Playing mode still
            // collapses it regardless.
            this.btnFastSpeed.Visibility = display ? Visibility.Visible : Visibility.Collapsed;
            this.lstUserHideControls.Add(this.btnFastSpeed);
        }
        /// <summary>
        /// 显示到菜单：下载
        /// </summary>
        /// <param name="display"></param>
        public void DisplayDownFile(bool display)
        {
            // Same rule as the other playback-only buttons: Playing mode collapses it and, once
            // listed, Playback mode leaves it alone.
            this.btnFileDownLoad.Visibility = display ? Visibility.Visible : Visibility.Collapsed;
            this.lstUserHideControls.Add(this.btnFileDownLoad);
        }
        /// <summary>
        /// 显示更多菜单
        /// </summary>
        /// <param name="display"></param>
        public void DisplayMoreOptions(bool display)
        {
            // Once listed, SetModeControls no longer forces the more-options button visible.
            this.btnMoreOptions.Visibility = display ? Visibility.Visible : Visibility.Collapsed;
            this.lstUserHideControls.Add(this.btnMoreOptions);
        }
        /// <summary>
        /// 设置播放/暂停按钮的状态--停止自动控制按钮切换状态
        /// </summary>
        /// <param name="intag"></param>
        public void ChangebtnPlayOrPauseTag( string intag)
        {
            // SetPlayStatus flips the value just written, so passing "1" leaves Tag "2" with the
            // pause image, and passing "2" leaves Tag "1" with the play image.
            this.btnPlayOrPause.Tag = intag;
            //设置Tip显示和图片
            string playStatus = this.SetPlayStatus(btnPlayOrPause);
        }
        /// <summary>
        /// 添加菜单
        /// </summary>
        /// <param name="element"></param>
        public void AddOperater(FrameworkElement element)
        {
            // Extra elements go into the more-options panel, so they appear inside the popup
            // opened by btnMoreOptions_Click.
            this.spMoreOperates.Children.Add(element);
        }
        #endregion

        #region util

        /// <summary>
        /// Rebuilds button visibility for the current Mode: a common set first, then a hide step
        /// and a show step that depend on the mode; every "show" honors lstUserHideControls, but
        /// every "hide" is unconditional.
        /// </summary>
        private void SetModeControls()
        {
            //设置播放/暂停
            this.btnPlayOrPause.Tag = "1";
            // With Tag "1", SetPlayStatus yields "2", so after any mode switch the button shows
            // the pause image and Tag "2"; the speed buttons' enabled state is not changed here.
            SetPlayStatus(this.btnPlayOrPause);

            //显示更多操作
            if (!this.lstUserHideControls.Contains(this.btnMoreOptions))
            {
                // The five common controls are shown in both modes unless a Display* call has
                // listed them.
                this.btnMoreOptions.Visibility = System.Windows.Visibility.Visible;
            }
            //全屏
            if (!this.lstUserHideControls.Contains(this.btnFullScreen))
            {
                this.btnFullScreen.Visibility = System.Windows.Visibility.Visible;
            }
            //退出预览 
            if (!this.lstUserHideControls.Contains(this.btnExitPlay))
            {
                this.btnExitPlay.Visibility = System.Windows.Visibility.Visible;
            }
            //参数状态
            if (!this.lstUserHideControls.Contains(this.btnParamState))
            {
                this.btnParamState.Visibility = System.Windows.Visibility.Visible;
            }
            //图片查询
            if (!this.lstUserHideControls.Contains(this.btnPictureQuery))
            {
                this.btnPictureQuery.Visibility = System.Windows.Visibility.Visible;
            }

            // Any Mode other than Playing takes the playback branch.
            if (this.Mode == PlayModel.Playing)
            {
                //STEP 1:隐藏部分菜单
                this.btnSelectPlayTime.Visibility = System.Windows.Visibility.Collapsed;
                // Playback-only controls are collapsed even if a caller asked to show them.
                this.btnSlowSpeed.Visibility = System.Windows.Visibility.Collapsed;
                this.btnFastSpeed.Visibility = System.Windows.Visibility.Collapsed;
                this.btnFileDownLoad.Visibility = System.Windows.Visibility.Collapsed;
                this.btnTimePlay.Visibility = System.Windows.Visibility.Collapsed;
                this.grdPlaybackTimeInfo.Visibility = System.Windows.Visibility.Collapsed;


                //STEP 2:显示需要显示的菜单
                //播放或暂停
                if (!this.lstUserHideControls.Contains(this.btnPlayOrPause))
                {
                    // Live-view buttons come back unless a caller listed them through a Display*
                    // method.
                    this.btnPlayOrPause.Visibility = System.Windows.Visibility.Visible;
                }
                //录像
                if (!this.lstUserHideControls.Contains(this.btnRecording))
                {
                    this.btnRecording.Visibility = System.Windows.Visibility.Visible;
                }
                //截图
                if (!this.lstUserHideControls.Contains(this.btnCapture))
                {
                    this.btnCapture.Visibility = System.Windows.Visibility.Visible;
                }
                //回放
                if (!this.lstUserHideControls.Contains(this.btnVideoPlayback))
                {
                    this.btnVideoPlayback.Visibility = System.Windows.Visibility.Visible;
                }
                //视频控制
                if (!this.lstUserHideControls.Contains(this.btnVideoCtrl))
                {
                    this.btnVideoCtrl.Visibility = System.Windows.Visibility.Visible;
                }
            }
            else
            {
                //STEP 1:隐藏部分菜单，显示回放时间信息
                this.btnVideoPlayback.Visibility = System.Windows.Visibility.Collapsed;
                // Live-only buttons are collapsed in playback regardless of the caller's list.
                this.btnRecording.Visibility = System.Windows.Visibility.Collapsed;
                this.btnVideoCtrl.Visibility = System.Windows.Visibility.Collapsed;
                // The playback time panel is always shown in this mode; only
                // SetFilePlayButtonEnable or a return to Playing collapses it.
                this.grdPlaybackTimeInfo.Visibility = System.Windows.Visibility.Visible;

                //STEP 2:显示需要显示的按钮
                //选择时间
                if (!this.lstUserHideControls.Contains(this.btnSelectPlayTime))
                {
                    // Playback controls come back unless a caller listed them through a Display*
                    // method.
                    this.btnSelectPlayTime.Visibility = System.Windows.Visibility.Visible;
                }
                //慢放
                if (!this.lstUserHideControls.Contains(this.btnSlowSpeed))
                {
                    this.btnSlowSpeed.Visibility = System.Windows.Visibility.Visible;
                }
                //快放
                if (!this.lstUserHideControls.Contains(this.btnFastSpeed))
                {
                    this.btnFastSpeed.Visibility = System.Windows.Visibility.Visible;
                }
                //文件下载
                if (!this.lstUserHideControls.Contains(this.btnFileDownLoad))
                {
                    this.btnFileDownLoad.Visibility = System.Windows.Visibility.Visible;
                }
                //时间巡航
                if (!this.lstUserHideControls.Contains(this.btnTimePlay))
                {
                    this.btnTimePlay.Visibility = System.Windows.Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// Flips the Tag-held state and returns the new one: Tag null or "2" gives "1" with the run
        /// image and the LNG_CustomKey226 tooltip; anything else gives "2" with the pause image and
        /// the LNG_CustomKey224 tooltip.
        /// </summary>
        private string SetPlayStatus(Button btn)
        {
            //设置播放暂停按钮的Tip和图片
            Image imgPlay = new Image();
            string status = "1";
            // A null Tag is treated like "2", so a button never set up starts by returning "1".
            if (btn.Tag == null || btn.Tag.ToString() == "2")
            {
                btn.ToolTip = TelsaFen.Common.IsFitLanguageService.GetString("LNG_CustomKey226");
                imgPlay.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/SolteVan;component/Imgs/gorun.png"));
            }
            else
            {
                status = "2";
                btn.ToolTip = TelsaFen.Common.IsFitLanguageService.GetString("LNG_CustomKey224");
                imgPlay.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/SolteVan;component/Imgs/pause.png"));
            }
            // The returned status is written back to Tag so the next call flips it again.
            btn.Tag = status;
            btn.Content = imgPlay;
            return status;
        }

        #endregion

    }
}
