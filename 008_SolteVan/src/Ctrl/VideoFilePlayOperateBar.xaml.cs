/*
 * A WPF control bar for live viewing and playback of one video channel, whose button clicks become
 * events that a host window handles. The Mode value picks the layout in SetModeControls. Each
 * Display* call puts its button into lstUserHideControls, and from then on a mode switch no longer
 * makes that button visible. Assigning VC starts a one-second DispatcherTimer. On each tick the
 * timer measures VC.CurrentPlayTime against BeginTime, updates the progress values and raises
 * ExitPlayClick when playback stalls or runs past TotalSeconds. A click on the progress border
 * turns the X position into a second offset and raises TrackChange with the matching time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using FenroRen.ObjM.Model;
using TelsaFen.Common;
using FenroRen;
using GARNOVIA.Common;
using TelsaFen.Animation;
using FenroRen.ObjM.VM;
using FenroRen.ObjM.Manager;
using System.Windows.Threading;

namespace SolteVan.Ctrl
{
    /// <summary>
    /// VideoFilePlayOperateBar.xaml 的交互逻辑
    /// </summary>
    public partial class VideoFilePlayOperateBar : UserControl
    {
        /// <summary>
        /// 播放暂停按钮点击
        /// </summary>
        public event EventHandler PlayOrPauseClick;
        /// <summary>
        /// 录制按口点击
        /// </summary>
        public event EventHandler RecordingClick;
        /// <summary>
        /// 抓拍按钮点击
        /// </summary>
        public event EventHandler CaptureClick;

        /// <summary>
        /// 退出播放按钮点击
        /// </summary>
        public event EventHandler ExitPlayClick;

        /// <summary>
        /// 全屏按钮点击
        /// </summary>
        public event EventHandler FullScreenClick;
        /// <summary>
        /// 切换到回放模式
        /// </summary>
        public event EventHandler PlaybackClick;
        /// <summary>
        /// 图片查询按钮点击
        /// </summary>
        public event EventHandler PictureQueryClick;
        /// <summary>
        /// 录像查询按钮点击
        /// </summary>
        public event EventHandler VideoQueryClick;
        /// <summary>
        /// 参数状态按钮点击
        /// </summary>
        public event EventHandler ParamStateClick;

        /// <summary>
        /// 视频控制按钮点击
        /// </summary>
        public event EventHandler VideoCtrlClick;

        /// <summary>
        /// 确定时间按钮点击
        /// </summary>
        public event EventHandler ComfirmTimeClick;

        /// <summary>
        /// 减速按钮点击
        /// </summary>
        public event EventHandler SlowSpeedClick;

        /// <summary>
        /// 加速按钮点击
        /// </summary>
        public event EventHandler FastSpeedClick;

        /// <summary>
        /// Raised by the file download button, which SetModeControls shows only in playback mode.
        /// </summary>
        public event EventHandler DownFileClick;
        /// <summary>
        /// 开始定时回放
        /// </summary>
        public event EventHandler TimePlayClick;

        /// <summary>
        /// 切换播放段时调用
        /// </summary>
        public event EventHandler<TimeEventArgs> TrackChange;

        private bool _IsDsiplay = true;
        public bool IsDisplay
        {
            get { return _IsDsiplay; }
            set { _IsDsiplay = value; }
        }

        /// <summary>
        /// Defaults to live playing, so the SetModeControls call in the constructor starts the bar
        /// in the live layout.
        /// </summary>
        private PlayModel mode = PlayModel.Playing;
        public PlayModel Mode
        {
            get { return mode; }
            set { mode = value; }
        }
        /// <summary>
        /// Reads the time picker's current selection; SetPlaybackMode resets that selection to the
        /// current time on each switch into playback.
        /// </summary>
        public DateTime PlaybackTime
        {
            get
            {
                return dtcPlayTime.SelectTime;
            }
        }

        /// <summary>
        /// Defaults to 1. GetPointValue needs more than one second, so with the default, slider
        /// clicks and hovers do nothing, and a tick one second or more past BeginTime ends
        /// playback.
        /// </summary>
        public static readonly DependencyProperty TotalSecondsProperty = DependencyProperty.Register("TotalSeconds", typeof(int), typeof(VideoFilePlayOperateBar), new PropertyMetadata(1));
        public static readonly DependencyProperty CurrentSecondsProperty = DependencyProperty.Register("CurrentSeconds", typeof(int), typeof(VideoFilePlayOperateBar), new PropertyMetadata(0));
        public static readonly DependencyProperty TotalTimeStrProperty = DependencyProperty.Register("TotalTimeStr", typeof(string), typeof(VideoFilePlayOperateBar), new PropertyMetadata("00:00:00"));
        public static readonly DependencyProperty PlayTimeStrProperty = DependencyProperty.Register("PlayTimeStr", typeof(string), typeof(VideoFilePlayOperateBar), new PropertyMetadata("00:00:00"));
        /// <summary>
        /// Playback rate shown on the bar; SetSpeed halves or doubles it from the default of 1.0.
        /// </summary>
        public static readonly DependencyProperty PlaySpeedProperty = DependencyProperty.Register("PlaySpeed", typeof(double), typeof(VideoFilePlayOperateBar), new PropertyMetadata(1.0));

        /// <summary>
        /// Stream instance given through SetStreamMete, which uses it to build the title text.
        /// </summary>
        private MeteInstance mete = null;
        /// <summary>
        /// Null whenever the timer is stopped; StopTimer clears it, so StartPlayTimer always builds
        /// a new one.
        /// </summary>
        private DispatcherTimer timer;

        private VideoChannel m_VC;
        public VideoChannel VC
        {
            get { return m_VC; }
            // Assigning a non-null channel restarts the tick timer, so assigning another channel
            // resets the clock without adding a second timer.
            set
            {
                m_VC = value;
                if (m_VC != null)
                {
                    StartPlayTimer();
                }
            }
        }
        /// <summary>
        /// Origin of the segment: tick offsets and slider seek times are both measured from this
        /// value.
        /// </summary>
        public DateTime BeginTime
        {
            get; set;
        }
        /// <summary>
        /// Not used in any calculation here; it is only passed through in TrackChange.
        /// </summary>
        public DateTime EndTime
        {
            get; set;
        }
        public int TotalSeconds
        {
            get { return (int)GetValue(TotalSecondsProperty); }
            set { SetValue(TotalSecondsProperty, value); }
        }
        public int CurrentSeconds
        {
            get { return (int)GetValue(CurrentSecondsProperty); }
            set { SetValue(CurrentSecondsProperty, value); }
        }
        public string TotalTimeStr
        {
            get { return (string)GetValue(TotalTimeStrProperty); }
            set { SetValue(TotalTimeStrProperty, value); }
        }
        public string PlayTimeStr
        {
            get { return (string)GetValue(PlayTimeStrProperty); }
            set { SetValue(PlayTimeStrProperty, value); }
        }
        /// <summary>
        /// 播放速率
        /// </summary>
        public double PlaySpeed
        {
            get { return (double)GetValue(PlaySpeedProperty); }
            set { SetValue(PlaySpeedProperty, value); }
        }
        /// <summary>
        /// Each slow code halves the rate and each fast code doubles it, with no bound: 1.0 becomes
        /// 0.5 and then 0.25, or 2.0 and then 4.0. Any other code leaves the rate as it is.
        /// </summary>
        public void SetSpeed(DEVICE_RECORD_CONTROLCODE speed)
        {
            if (speed == DEVICE_RECORD_CONTROLCODE.kRCC_SLOW)
            {
                PlaySpeed = PlaySpeed / 2.0;
            }
            if (speed == DEVICE_RECORD_CONTROLCODE.kRCC_FAST)
            {
                PlaySpeed = PlaySpeed * 2.0;
            }
        }


        /// <summary>
        /// Buttons whose visibility a caller has set through a Display* method. SetModeControls
        /// skips making these Visible, although its unconditional hides still apply to them.
        /// </summary>
        List<FrameworkElement> lstUserHideControls = new List<FrameworkElement>();
        public VideoFilePlayOperateBar()
        {
            InitializeComponent();
            // Applies the layout for the default Playing mode and sets the play button's Tag.
            // Timer_Tick later reads that Tag without a null check.
            SetModeControls();
            // Sets the symbol text that is shown next to tbkPlaySpeed in playback mode.
            tbkOperator.Text = "×";
        }

        private void btnPlayOrPause_Click(object sender, RoutedEventArgs e)
        {
            // SetPlayStatus toggles the button and returns the new state: "2" means the pause
            // image is shown, so the stream is running; "1" means the play image is shown.
            string flag = SetPlayStatus(btnPlayOrPause);

            if (flag == "2")
            {
                // Speed changes are allowed only while running; pausing disables both speed
                // buttons.
                btnSlowSpeed.IsEnabled = btnFastSpeed.IsEnabled = true;
            }
            else
            {
                btnSlowSpeed.IsEnabled = btnFastSpeed.IsEnabled = false;
            }
            if (PlayOrPauseClick != null)
            {
                PlayOrPauseClick(this, new VideoRecordingArgs(flag));
            }
        }

        /// <summary>
        /// Toggles the recording button with the same Tag scheme as the play button. The first
        /// click (Tag null) gives "1" with the stop image, and the next gives "2" with the
        /// recording image. The new flag goes out in VideoRecordingArgs.
        /// </summary>
        private void btnRecording_Click(object sender, RoutedEventArgs e)
        {
            Image img = new Image();
            img.Width = 15;
            img.Height = 15;
            string flag = "1";
            if (btnRecording.Tag == null || btnRecording.Tag.ToString() == "2")
            {
                img.Source = new BitmapImage(new Uri("pack://application:,,,/SolteVan;component/Imgs/videoRecordStop.png"));
            }
            else
            {
                flag = "2";
                img.Source = new BitmapImage(new Uri("pack://application:,,,/SolteVan;component/Imgs/videoRecording.png"));
            }
            btnRecording.Tag = flag;
            btnRecording.Content = img;
            if (RecordingClick != null)
            {
                RecordingClick(this, new VideoRecordingArgs(flag));
            }
        }

        private void btnCapture_Click(object sender, RoutedEventArgs e)
        {
            if (CaptureClick != null)
            {
                CaptureClick(this, e);
            }
        }

        private void btnExitPlay_Click(object sender, RoutedEventArgs e)
        {
            // The timer is stopped only inside the subscriber check, so with no handler attached
            // the click changes nothing.
            if (ExitPlayClick != null)
            {
                StopTimer();
                ExitPlayClick(this, e);
            }
        }

        private void btnFullScreen_Click(object sender, RoutedEventArgs e)
        {
            if (FullScreenClick != null)
            {
                FullScreenClick(this, e);
            }
        }

        private void btnVideoPlayback_Click(object sender, RoutedEventArgs e)
        {
            // The layout switches to playback before the event fires, so handlers already see the
            // playback controls.
            SetPlaybackMode();
            if (PlaybackClick != null)
            {
                PlaybackClick(this, e);
            }
        }

        private void btnTimePlay_Click(object sender, RoutedEventArgs e)
        {
            // Switches back to the Playing layout, which hides the playback controls, and then
            // tells the host to start timed playback.
            Mode = PlayModel.Playing;
            SetModeControls();
            if (TimePlayClick != null)
            {
                TimePlayClick(this, e);
            }
        }
        /// <summary>
        /// Only opens the popup; the query and control buttons below close it again through
        /// HidePopup before they raise their events.
        /// </summary>
        private void btnMoreOptions_Click(object sender, RoutedEventArgs e)
        {
            if (!popMoreOptions.IsOpen)
            {
                popMoreOptions.IsOpen = true;
            }
        }
        private void btnPictureQuery_Click(object sender, RoutedEventArgs e)
        {
            HidePopup();
            if (PictureQueryClick != null)
            {
                PictureQueryClick(this, e);
            }
        }
        private void btnVideoQuery_Click(object sender, RoutedEventArgs e)
        {
            HidePopup();
            if (VideoQueryClick != null)
            {
                VideoQueryClick(this, e);
            }
        }

        private void btnParamState_Click(object sender, RoutedEventArgs e)
        {
            // Marks the routed click as handled so it does not bubble further up the element tree.
            e.Handled = true;
            HidePopup();
            if (ParamStateClick != null)
            {
                ParamStateClick(this, e);
            }
        }

        private void btnVideoCtrl_Click(object sender, RoutedEventArgs e)
        {
            HidePopup();
            if (VideoCtrlClick != null)
            {
                VideoCtrlClick(this, e);
            }
        }

        private void btnFileDownLoad_Click(object sender, RoutedEventArgs e)
        {
            if (DownFileClick != null)
            {
                DownFileClick(this, e);
            }
        }

        private void btnSelectPlayTime_Click(object sender, RoutedEventArgs e)
        {
            if (!popSelectTime.IsOpen)
            {
                popSelectTime.IsOpen = true;
            }
        }

        /// <summary>
        /// Raises the selected time in ComfirmTimeArgs and then closes the time popup, whether or
        /// not anyone is listening.
        /// </summary>
        private void dtcPlayTime_ConfirmSelectDateTime(object sender, RoutedEventArgs e)
        {
            DateTime dt = dtcPlayTime.SelectTime;
            if (ComfirmTimeClick != null)
            {
                ComfirmTimeArgs args = new ComfirmTimeArgs(dt);
                ComfirmTimeClick(this, args);
            }
            if (popSelectTime.IsOpen) popSelectTime.IsOpen = false;
        }

        private void btnSlowSpeed_Click(object sender, RoutedEventArgs e)
        {
            if (SlowSpeedClick != null)
            {
                SlowSpeedClick(this, e);
            }
        }
        private void btnFastSpeed_Click(object sender, RoutedEventArgs e)
        {
            if (FastSpeedClick != null)
            {
                FastSpeedClick(this, e);
            }
        }

        /// <summary>
        /// Switches to the playback layout and resets the time picker to now, so PlaybackTime
        /// starts from the present.
        /// </summary>
        public void SetPlaybackMode()
        {
            Mode = PlayModel.Playback;
            SetModeControls();
            dtcPlayTime.SelectTime = DateTime.Now;
        }

        /// <summary>
        /// Builds the title as "parent name-object name" when the object is found in ObjCfgManager
        /// and has a parent. In any other case the title keeps its previous text.
        /// </summary>
        public void SetStreamMete(MeteInstance mete)
        {
            this.mete = mete;
            if (mete.Obj != null)
            {
                ObjMonitoredVM objMonitored = ObjCfgManager.Instance.FindWorthObj(mete.Obj.Id);
                if (objMonitored != null && objMonitored.Model.Parent != null)
                {
                    tbkVideoName.Text = objMonitored.Model.Parent.Name + "-" + this.mete.Obj.Name;
                }
            }
        }

        /// <summary>
        /// Makes the bar visible first so that the 0 to 1 opacity fade over 0.5 can be seen.
        /// </summary>
        public void Show()
        {
            Visibility = Visibility.Visible;
            AnimationHelper.DoublueAnimation(this, UserControl.OpacityProperty, 0, 1, 0.5);
        }
        /// <summary>
        /// Does nothing while the more-options popup is open. Otherwise it fades out and sets
        /// Hidden only in the completion callback, so the bar stays visible and clickable until the
        /// fade ends.
        /// </summary>
        public void Hide()
        {
            if (!popMoreOptions.IsOpen)
            {
                AnimationHelper.DoublueAnimation(this, UserControl.OpacityProperty, 1, 0, 0.5, (sender, e) =>
                {
                    Visibility = Visibility.Hidden;
                });
            }
        }
        private void HidePopup()
        {
            if (popMoreOptions.IsOpen)
            {
                popMoreOptions.IsOpen = false;
            }
        }
        /// <summary>
        /// 视频左边所有视频控件隐藏，只显示退出视频播放
        /// </summary>
        public void SetMiniStyle()
        {

            // Collects the buttons from both button panels and hides every named one except those
            // whose name is contained in btnExitPlay's name, ignoring case. Unnamed buttons are
            // left as they are.
            List<Button> lstctrl = spButtons1.Children.OfType<Button>().ToList();
            lstctrl.AddRange(spButtons2.Children.OfType<Button>().ToList());
            foreach (Button ctrl in lstctrl)
            {
                if (string.IsNullOrEmpty(ctrl.Name)) continue;
                if (btnExitPlay.Name.IndexOf(ctrl.Name, StringComparison.OrdinalIgnoreCase) >= 0)
                    continue;
                ctrl.Visibility = Visibility.Hidden;
            }
        }

        public void SetPlayBackStyle()
        {
            List<Button> lstctrl = spButtons1.Children.OfType<Button>().ToList();
            lstctrl.AddRange(spButtons2.Children.OfType<Button>().ToList());
            foreach (Button ctrl in lstctrl)
            {
                if (string.IsNullOrEmpty(ctrl.Name)) continue;
                // The match is a substring test against the comma list, ignoring case, so any
                // button name that appears inside the list, such as "btnPlay" inside
                // "btnPlayOrPause", is also kept visible.
                if ("btnFullScreen,btnExitPlay,btnPlayOrPause,btnSlowSpeed,btnFastSpeed,tbkOperator,tbkPlaySpeed".IndexOf(ctrl.Name, StringComparison.OrdinalIgnoreCase) >= 0)
                    continue;
                ctrl.Visibility = Visibility.Hidden;
            }

        }

        /// <summary>
        /// Enables or disables every button under grdOperateAreas except exit and more-options, so
        /// the user can still leave playback or open the menu while the others are locked.
        /// </summary>
        public void SetButtonEnable(bool isEnabled)
        {
            var lstbtn = VisualDependency.FindVisualAllChildren<Button>(grdOperateAreas);
            if (lstbtn.Count > 0)
            {
                foreach (var item in lstbtn)
                {
                    if (item.Name == (btnExitPlay.Name) || item.Name == (btnMoreOptions.Name)) continue;
                    item.IsEnabled = isEnabled;
                }
            }
        }
        /// <summary>
        /// Enables every button and then collapses download, time selection and more-options. Those
        /// three join lstUserHideControls, so later mode switches do not show them again.
        /// btnTimePlay is hidden directly and is not added, so a switch to playback mode shows it
        /// again.
        /// </summary>
        internal void SetFilePlayButtonEnable()
        {
            var lstbtn = VisualDependency.FindVisualAllChildren<Button>(grdOperateAreas);
            if (lstbtn.Count > 0)
            {
                foreach (var item in lstbtn)
                {
                    item.IsEnabled = true;

                }
            }
            DisplayDownFile(false);
            DisplaySelectTime(false);
            DisplayMoreOptions(false);
            btnTimePlay.Visibility = Visibility.Hidden;
        }
        public void Display(bool display)
        {
            // Only stores the flag; the bar's own visibility is changed through Show and Hide.
            IsDisplay = display;
        }
        /// <summary>
        /// 显示播放按钮
        /// 在业务处理前调用，添加的按钮是固定按
        /// </summary>
        public void DisplayPlay(bool display)
        {
            btnPlayOrPause.Visibility = display ? Visibility.Visible : Visibility.Collapsed;
            lstUserHideControls.Add(btnPlayOrPause);
        }
        /// <summary>
        /// 显示录制按钮
        /// </summary>
        public void DisplayRecording(bool display)
        {
            btnRecording.Visibility = display ? Visibility.Visible : Visibility.Collapsed;
            lstUserHideControls.Add(btnRecording);
        }
        /// <summary>
        /// 显示抓拍按钮
        /// </summary>
        public void DisplayCapture(bool display)
        {
            btnCapture.Visibility = display ? Visibility.Visible : Visibility.Collapsed;
            lstUserHideControls.Add(btnCapture);
        }
        /// <summary>
        /// 显示退出播放按钮
        /// </summary>
        public void DisplayExitPlay(bool display)
        {
            btnExitPlay.Visibility = display ? Visibility.Visible : Visibility.Collapsed;
            lstUserHideControls.Add(btnExitPlay);
        }
        /// <summary>
        /// 显示全屏按钮
        /// </summary>
        public void DisplayFullScreen(bool display)
        {
            btnFullScreen.Visibility = display ? Visibility.Visible : Visibility.Collapsed;
            lstUserHideControls.Add(btnFullScreen);
        }
        /// <summary>
        /// 显示回放按钮
        /// </summary>
        public void DisplayPlayback(bool display)
        {
            btnVideoPlayback.Visibility = display ? Visibility.Visible : Visibility.Collapsed;
            lstUserHideControls.Add(btnVideoPlayback);
        }

        /// <summary>
        /// 显示位置按钮
        /// </summary>
        public void DisplayCameraLocation(bool display)
        {
            btnCameraLocation.Visibility = display ? Visibility.Visible : Visibility.Collapsed;
            lstUserHideControls.Add(btnCameraLocation);
        }

        /// <summary>
        /// 显示图片查询按钮
        /// </summary>
        public void DisplayPictureQuery(bool display)
        {
            btnPictureQuery.Visibility = display ? Visibility.Visible : Visibility.Collapsed;
            lstUserHideControls.Add(btnPictureQuery);
        }
        /// <summary> 
        /// 显示参数状态
        /// </summary>
        public void DisplayParamState(bool display)
        {
            btnParamState.Visibility = display ? Visibility.Visible : Visibility.Collapsed;
            lstUserHideControls.Add(btnParamState);
        }
        /// <summary>
        /// 显示视频控制按钮
        /// </summary>
        public void DisplayVideoCtrl(bool display)
        {
            btnVideoCtrl.Visibility = display ? Visibility.Visible : Visibility.Collapsed;
            lstUserHideControls.Add(btnVideoCtrl);
        }

        /// <summary>
        /// 显示选时间
        /// </summary>
        public void DisplaySelectTime(bool display)
        {
            btnSelectPlayTime.Visibility = display ? Visibility.Visible : Visibility.Collapsed;
            lstUserHideControls.Add(btnSelectPlayTime);
        }
        /// <summary>
        /// 显示减速
        /// </summary>
        public void DisplaySlowSpeed(bool display)
        {
            btnSlowSpeed.Visibility = display ? Visibility.Visible : Visibility.Collapsed;
            lstUserHideControls.Add(btnSlowSpeed);
        }
        /// <summary>
        /// 显示加速
        /// </summary>
        public void DisplayFastSpeed(bool display)
        {
            btnFastSpeed.Visibility = display ? Visibility.Visible : Visibility.Collapsed;
            lstUserHideControls.Add(btnFastSpeed);
        }
        /// <summary>
        /// 显示下载按钮
        /// </summary>
        public void DisplayDownFile(bool display)
        {
            btnFileDownLoad.Visibility = display ? Visibility.Visible : Visibility.Collapsed;
            lstUserHideControls.Add(btnFileDownLoad);
        }
        /// <summary>
        /// 显示更多按钮
        /// </summary>
        public void DisplayMoreOptions(bool display)
        {
            btnMoreOptions.Visibility = display ? Visibility.Visible : Visibility.Collapsed;
            lstUserHideControls.Add(btnMoreOptions);
        }

        /// <summary>
        /// SetPlayStatus toggles from the given tag, so passing "1" leaves the pause image and Tag
        /// "2", and passing "2" leaves the play image and Tag "1". Unlike a click, this raises no
        /// event and leaves the speed buttons unchanged.
        /// </summary>
        public void ChangebtnPlayOrPauseTag(string intag, double imageHeight = 15, double imageWidch = 15)
        {
            btnPlayOrPause.Tag = intag;
            SetPlayStatus(btnPlayOrPause, imageHeight, imageWidch);
        }

        /// <summary>
        /// 添加操作功能，如果不符合布局需求，应重新设计布局
        /// </summary>
        public void AddOperater(FrameworkElement element)
        {
            // Appends the element to the spMoreOperates panel after any already added; nothing
            // removes them.
            spMoreOperates.Children.Add(element);
        }
        //设置播放按钮状态
        private void SetModeControls()
        {
            // Seeds the tag with "1" so the toggle below always ends at "2", the running state
            // with the pause image, after every mode switch.
            btnPlayOrPause.Tag = "1";
            SetPlayStatus(btnPlayOrPause);

            // These three buttons belong to both modes and are shown unless a caller has taken
            // over their visibility.
            if (!lstUserHideControls.Contains(btnExitPlay))
            {
                btnExitPlay.Visibility = Visibility.Visible;
            }
            if (!lstUserHideControls.Contains(btnParamState))
            {
                btnParamState.Visibility = Visibility.Visible;
            }
            if (!lstUserHideControls.Contains(btnPictureQuery))
            {
                btnPictureQuery.Visibility = Visibility.Visible;
            }

            // In Playing mode the playback-only controls are hidden without exception, and the
            // live controls are shown unless a caller has taken them over.
            if (Mode == PlayModel.Playing)
            {
                btnSelectPlayTime.Visibility = Visibility.Hidden;
                btnSlowSpeed.Visibility = Visibility.Hidden;
                btnFastSpeed.Visibility = Visibility.Hidden;
                btnFileDownLoad.Visibility = Visibility.Hidden;
                btnTimePlay.Visibility = Visibility.Hidden;
                grdPlaybackTimeInfo.Visibility = Visibility.Hidden;
                btnPlayOrPause.Visibility = Visibility.Hidden;
                tbkOperator.Visibility = Visibility.Hidden;
                tbkPlaySpeed.Visibility = Visibility.Hidden;

                if (!lstUserHideControls.Contains(btnRecording))
                {
                    btnRecording.Visibility = Visibility.Visible;
                }
                if (!lstUserHideControls.Contains(btnCapture))
                {
                    btnCapture.Visibility = Visibility.Visible;
                }
                if (!lstUserHideControls.Contains(btnVideoPlayback))
                {
                    btnVideoPlayback.Visibility = Visibility.Visible;
                }
                if (!lstUserHideControls.Contains(btnVideoCtrl))
                {
                    btnVideoCtrl.Visibility = Visibility.Visible;
                }
            }
            else
            {
                // In Playback mode the live-only buttons are hidden without exception. The play
                // button, time info and speed labels are always shown, and the optional playback
                // buttons respect lstUserHideControls.
                btnVideoPlayback.Visibility = Visibility.Hidden;
                btnRecording.Visibility = Visibility.Hidden;
                btnVideoCtrl.Visibility = Visibility.Hidden;

                btnPlayOrPause.Visibility = Visibility.Visible;
                grdPlaybackTimeInfo.Visibility = Visibility.Visible;
                tbkOperator.Visibility = Visibility.Visible;
                tbkPlaySpeed.Visibility = Visibility.Visible;
                if (!lstUserHideControls.Contains(btnSelectPlayTime))
                {
                    btnSelectPlayTime.Visibility = Visibility.Visible;
                }
                if (!lstUserHideControls.Contains(btnSlowSpeed))
                {
                    btnSlowSpeed.Visibility = Visibility.Visible;
                }
                if (!lstUserHideControls.Contains(btnFastSpeed))
                {
                    btnFastSpeed.Visibility = Visibility.Visible;
                }
                if (!lstUserHideControls.Contains(btnFileDownLoad))
                {
                    btnFileDownLoad.Visibility = Visibility.Visible;
                }
                if (!lstUserHideControls.Contains(btnTimePlay))
                {
                    btnTimePlay.Visibility = Visibility.Visible;
                }
            }



        }

        /// <summary>
        /// A Tag of null or "2" becomes "1" with the play image and tooltip key 226. Any other Tag
        /// becomes "2" with the pause image and key 224. The new flag is stored in Tag, and the
        /// image is sized by the given height and width.
        /// </summary>
        private string SetPlayStatus(Button btn, double imageHeight = 15, double imageWidch = 15)
        {
            Image img = new Image();
            img.Height = imageHeight;
            img.Width = imageWidch;
            string flag = "1";
            if (btn.Tag == null || btn.Tag.ToString() == "2")
            {
                btn.ToolTip = IsFitLanguageService.GetString("LNG_CustomKey226");
                img.Source = new BitmapImage(new Uri("pack://application:,,,/SolteVan;component/Imgs/gorun.png"));
            }
            else
            {
                flag = "2";
                btn.ToolTip = IsFitLanguageService.GetString("LNG_CustomKey224");
                img.Source = new BitmapImage(new Uri("pack://application:,,,/SolteVan;component/Imgs/pause.png"));
            }
            btn.Tag = flag;
            btn.Content = img;
            return flag;
        }

        private void brdSlider_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Marks the mouse event handled and stops the tick timer before seeking. Nothing here
            // restarts the timer, which starts again only when VC is assigned.
            e.Handled = true;
            Border brd = sender as Border;
            if (brd != null)
            {
                StopTimer();
                Point point = e.GetPosition(brd);
                int positionValue = GetPointValue(brd, point);
                // Offsets of zero or less, at the far left edge or with TotalSeconds of 1 or less,
                // are ignored, but the timer has already been stopped.
                if (positionValue <= 0) return;
                GotoPlayPosition(positionValue);
            }

        }
        /// <summary>
        /// Needs a channel to be set. With BeginTime 10:00:00 and an offset of 90, the event
        /// carries 10:01:30 together with the unchanged begin and end times.
        /// </summary>
        private void GotoPlayPosition(int positionValue)
        {
            if (VC != null)
            {
                DateTime dt = BeginTime.AddSeconds(positionValue);
                if (TrackChange != null)
                {
                    TrackChange(this, new TimeEventArgs(BeginTime, EndTime, dt));
                }
            }
        }
        /// <summary>
        /// Maps the X position to seconds in proportion to the border width, after subtracting one
        /// pixel. With a width of 300, TotalSeconds of 600 and X of 151, the result is 150 / 300 *
        /// 600 = 300. Convert.ToInt32 rounds to the nearest integer, with halves going to the even
        /// number.
        /// </summary>
        private int GetPointValue(Border brd, Point point)
        {
            if (TotalSeconds > 1)
            {
                double brdWidth = brd.ActualWidth;
                return Convert.ToInt32((point.X - 1) / brdWidth * TotalSeconds);
            }
            return 0;
        }

        /// <summary>
        /// Shows the hint time under the cursor during hover; unlike the click handler, it leaves
        /// the timer running.
        /// </summary>
        private void brdSlider_PreviewMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            Border brd = sender as Border;
            if (brd != null)
            {
                Point point = e.GetPosition(brd);
                int positionValue = GetPointValue(brd, point);
                if (positionValue <= 0) return;
                ShowHintTime(brd, point, positionValue);
            }
        }
        private void brdSlider_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            HideHintTime();
        }

        /// <summary>
        /// Swallows mouse moves on the track part so they do not reach handlers further up.
        /// </summary>
        private void PART_Track_PreviewMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            e.Handled = true;
        }
        /// <summary>
        /// Created once, on the first hover, and reused afterwards; HideHintTime only hides it.
        /// </summary>
        private PopupMsgBox popupMsgBox = null;
        private void HideHintTime()
        {
            if (popupMsgBox != null)
            {
                popupMsgBox.Visibility = Visibility.Hidden;
            }
        }
        /// <summary>
        /// The first call looks for a Canvas among the visual children of the border's parent. If
        /// none is found, no hint is shown. Otherwise the hint is added with a ZIndex of 1000 so it
        /// draws over other children.
        /// </summary>
        private void ShowHintTime(Border brd, Point point, int positionValue)
        {
            if (popupMsgBox == null)
            {
                FrameworkElement fe = brd.Parent as FrameworkElement;
                Canvas parent = VisualDependency.FindVisualChildren<Canvas>(fe);
                if (parent == null) return;
                popupMsgBox = new PopupMsgBox();
                parent.Children.Add(popupMsgBox);
                Panel.SetZIndex(popupMsgBox, 1000);
            }
            TimeSpan ts = new TimeSpan(0, 0, positionValue);
            popupMsgBox.Visibility = Visibility.Visible;
            // Formats the offset as zero-padded hours, minutes and seconds: 3725 seconds gives
            // "01:02:05".
            popupMsgBox.MessageText = string.Format("{0}:{1}:{2}", ts.Hours.ToString().PadLeft(2, '0'), ts.Minutes.ToString().PadLeft(2, '0'), ts.Seconds.ToString().PadLeft(2, '0'));
            // Places the hint 30 units to the left of the cursor and 40 units above the canvas
            // origin.
            Canvas.SetLeft(popupMsgBox, point.X - 30);
            Canvas.SetTop(popupMsgBox, -40);
        }

        /// <summary>
        /// Counts consecutive ticks in which the channel's play time has not moved while the play
        /// button shows the running state.
        /// </summary>
        int acttime = 0;
        DateTime lastplaytime = new DateTime();
        /// <summary>
        /// A running stream whose CurrentPlayTime stays the same for 10 ticks in a row, about ten
        /// seconds at the one-second interval, is treated as ended: the timer stops and
        /// ExitPlayClick fires. Any change in the time resets the count. While paused, the count is
        /// neither advanced nor reset.
        /// </summary>
        private void Timer_Tick(object sender, EventArgs e)
        {
            if (btnPlayOrPause.Tag.ToString() == "2")
            {
                if (lastplaytime == VC.CurrentPlayTime)
                {
                    acttime++;
                    if (acttime == 10)
                    {
                        StopTimer();
                        if (ExitPlayClick != null)
                        {
                            ExitPlayClick(this, e);
                        }
                        return;
                    }
                }
                else
                {
                    acttime = 0;
                    lastplaytime = VC.CurrentPlayTime;
                }
            }
            // Elapsed time within [0, TotalSeconds) updates the slider and text. With BeginTime
            // 10:00:00, TotalSeconds 600 and a play time of 10:05:30, the values are 330 and
            // "00:05:30". A time before BeginTime stops the timer silently, and 600 seconds or
            // more stops it and raises ExitPlayClick.
            TimeSpan ts = VC.CurrentPlayTime - BeginTime;
            if (ts.TotalSeconds >= 0 && ts.TotalSeconds < TotalSeconds)
            {
                CurrentSeconds = Convert.ToInt32(ts.TotalSeconds);
                PlayTimeStr = string.Format("{0}:{1}:{2}", ts.Hours.ToString().PadLeft(2, '0'), ts.Minutes.ToString().PadLeft(2, '0'), ts.Seconds.ToString().PadLeft(2, '0'));
                return;
            }
            else if (ts.TotalSeconds < 0)
            {
                StopTimer();
                return;
            }
            StopTimer();
            if (ExitPlayClick != null)
            {
                ExitPlayClick(this, e);
            }
        }
        /// <summary>
        /// Stops the timer and releases it, so StartPlayTimer can safely call this first and no
        /// earlier timer keeps ticking.
        /// </summary>
        private void StopTimer()
        {
            if (timer != null)
            {
                timer.Stop();
                timer = null;
            }
        }
        private void StartPlayTimer()
        {
            StopTimer();
            timer = new DispatcherTimer();
            // One-second interval. The ten-tick stall limit in Timer_Tick and the whole-second
            // progress values both assume this rate.
            timer.Interval = TimeSpan.FromMilliseconds(1000);
            timer.Tick += Timer_Tick;
            timer.Start();
        }

        /// <summary>
        /// 切换视频监控位置事件
        /// </summary>
        public event EventHandler DeviceLocationEvent;
        /// <summary>
        /// Raised by the camera location button for the host to switch the monitored location; the
        /// bar itself keeps no state for it.
        /// </summary>
        private void btnCameraLocation_Click(object sender, RoutedEventArgs e)
        {
            if(DeviceLocationEvent != null)
            {
                DeviceLocationEvent(this, e);
            }
        }
    }
}
