/*
 * Hosts one video tile. PlayVideoChart looks up the monitored object for a MeteInstance, shows a
 * waiting overlay with a countdown, attaches the embedded videoScreen to that object's
 * VideoChannel and wraps the content in a diamond transition. The countdown callback writes the
 * remaining seconds into the tips overlay on each tick and, at zero, stops the waiting storyboard
 * and shows a timeout message. The overlay is hidden either at once, when the channel already has
 * screens, or when the channel reports data ready. Mouse handlers mark this tile as the selected
 * one among its IVideoChart siblings, and a double-click opens a second, non-maximizable copy in a
 * MaximizeWindow.
 */
using FenroRen.GUI.CTRL;
using FenroRen.ObjM.Manager;
using FenroRen.ObjM.Model;
using FenroRen.ObjM.VM;
using SolteVan.Windows;
using TelsaFen.Common;
using TelsaFen.Thread;
using System;
using System.Media;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Transitionals;
using Transitionals.Controls;
using Transitionals.Transitions;

namespace SolteVan.Ctrl
{
    /// <summary>
    /// XAML interaction logic for SingleVideoCtrl.xaml
    /// </summary>
    public partial class SingleVideoCtrl : UserControl, IVideoChart
    {
        /// <summary>
        /// Countdown length in milliseconds handed to TimerRegister; 60 * 1000 shows as 60s and
        /// counts down to 0s.
        /// </summary>
        private const int videoConnectTimeout = 60 * 1000;

        public ObjMonitoredVM ObjVM { get; set; }

        public MeteInstance Mete { get; set; }

        /// 播放视频流
        public void PlayVideoChart(MeteInstance mete)
        {
            // Without an owning object there is no channel to look up, so the control stays idle.
            if (mete.Obj == null)
            {
                return;
            }

            // If FindWorthObj returns null, nothing is started and Mete keeps its previous value.
            ObjVM = ObjCfgManager.Instance.FindWorthObj(mete.Obj.Id);
            if (ObjVM != null)
            {
                this.Mete = mete;
                // The overlay is shown before PlayVideoStream so that a channel that is already
                // running can collapse it again at once through StopWaiting.
                ShowWaiting();

                this.PlayVideoStream();
                ShowTransitionAnimation();
            }
        }

        /// 重新连接操作
        public void Replay()
        {
            // Detaching first keeps the screen from being added to the channel twice when
            // PlayVideoChart attaches it again.
            this.StopPlay();
            System.Threading.Thread.Sleep(10);
            // Replays the Mete stored by an earlier PlayVideoChart call.
            this.PlayVideoChart(this.Mete);
        }

        /// 停止播放
        public void StopPlay()
        {
            // The channel is null when the screen was never attached, so stopping does nothing
            // then.
            if (this.videoScreen.VideoChannel != null)
            {
                this.videoScreen.VideoChannel.RemovePlayer(this.videoScreen);
            }
        }

        //// 视频播放状态
        public bool GetVideoState()
        {
            return this.videoScreen.currentPlayState;
        }

        /// 视频录制状态
        public bool GetIsVideoSaving()
        {
            return this.videoScreen.IsSavingVideo;
        }

        /// 视频窗口
        public VideoScreen GetVideoScreen()
        {
            return this.videoScreen;
        }

        /// 视频通道
        public VideoChannel GetVideoChannel()
        {
            return this.videoScreen.VideoChannel;
        }

        /// 设置控制模式
        public void SetCtrlMode(bool state)
        {
            this.videoScreen.IsCtrlMode = state;
        }

        /// <summary>
        /// 迷你样式：小窗口中不做云台控制
        /// </summary>
        public void SetMiniStyle()
        {
            // Only control mode is switched off; nothing else about the tile changes.
            this.SetCtrlMode(false);
        }

        #region 控制逻辑
        /// <summary>
        /// 视频唯一标识
        /// </summary>
        public string VideoKey
        {
            get
            {
                // The key joins the object Id and the Mete Id, so object 7 with mete 3 gives
                // "7-3".
                if (this.ObjVM != null)
                {
                    return this.ObjVM.Id + "-" + this.Mete.Id;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// 是否选中
        /// </summary>
        bool isCurrent = false;
        public bool IsCurrent
        {
            set
            {
                this.isCurrent = value;
                // Setting the flag also repaints the border, orange when selected and white smoke
                // otherwise.
                SetBorderBrushColor(this.isCurrent);
            }
            get
            {
                return this.isCurrent;
            }
        }

        /// <summary>
        /// 视频是否超时
        /// </summary>
        public bool IsTimeOut { get; private set; }

        /// <summary>
        /// Raised only by the close menu item, after playback has been stopped.
        /// </summary>
        public event RoutedEventHandler VideoClosed;
        /// <summary>
        /// Raised only when the channel reports data ready, not when the channel already had
        /// screens.
        /// </summary>
        public event EventHandler VideoPlayed;
        public event MouseEventHandler OnCtrlMouseMove;


        private bool canMaximize = true;
        public bool CanMaximize
        {
            get { return canMaximize; }
            set { canMaximize = value; }
        }
        #endregion

        #region 各类事件
        #region 视频开窗事件
        ///设置当前窗口状态
        public void SetCurrent()
        {
            // Only siblings inside a Grid parent are cleared. With any other parent, this tile
            // becomes current and the other tiles keep their state.
            Grid grdParent = this.Parent as Grid;
            if (grdParent != null)
            {
                foreach (object item in grdParent.Children)
                {
                    if (item is IVideoChart)
                    {
                        ((IVideoChart)item).IsCurrent = false;
                    }
                }
            }

            this.IsCurrent = true;
        }

        /// <summary>
        /// 关闭视频窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void miClose_Click(object sender, RoutedEventArgs e)
        {
            this.StopPlay();
            //执行父控件中定义的关闭委托事件
            if (this.VideoClosed != null)
            {
                this.VideoClosed(this, e);
            }
        }
        #endregion
        #endregion

        #region 各类鼠标事件
        private void UserControl_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            // Hovering always highlights the tile, while MouseLeave removes the highlight only
            // when the tile is not selected.
            this.SetBorderBrushColor(true);
        }

        private void UserControl_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (!this.IsCurrent)
            {
                this.SetBorderBrushColor(false);
            }
        }

        private void UserControl_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.SetCurrent();
        }

        /// <summary>
        /// The preview phase lets the parent see mouse moves even over child elements that handle
        /// the event.
        /// </summary>
        private void UserControl_PreviewMouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (this.OnCtrlMouseMove != null)
            {
                this.OnCtrlMouseMove(this, e);
            }
        }
        #endregion

        #region 开窗视频流事件
        private MaximizeWindow maximizeWindow;
        private void UserControl_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (this.Mete == null)
            {
                return;
            }

            // Maximizing is refused while the connect overlay is visible, that is, before data
            // arrives or after the timeout message.
            if (this.CanMaximize && this.bdConnectTips.Visibility == Visibility.Collapsed)
            {
                if (this.maximizeWindow == null)
                {
                    // The popup gets its own control for the same Mete. CanMaximize false keeps it
                    // from opening further windows, and PlayVideo skips the waiting overlay and
                    // the transition.
                    var videoCtrl = new SingleVideoCtrl();
                    videoCtrl.CanMaximize = false;
                    videoCtrl.PlayVideo(this.Mete);
                    this.maximizeWindow = new MaximizeWindow(videoCtrl, ((IsFitLanguageService.GetString("LNG_CustomKey231")) + this.ObjVM.Model.Parent.Name + "-" + Mete.Name));
                    // Closing stops the popup's playback and clears the field, so the next
                    // double-click builds a new window.
                    this.maximizeWindow.WindowClosed += (sender1, e1) =>
                    {
                        videoCtrl.StopPlay();
                        this.maximizeWindow = null;
                    };
                    this.maximizeWindow.Owner = ControlExtend.GetCurrentActiveWindow();
                    this.maximizeWindow.Show();
                }
                else
                {
                    // Double-clicking while the window is open only brings it to the front.
                    this.maximizeWindow.Activate();
                }
            }
        }

        private void PlayVideo(MeteInstance mete)
        {
            if (mete.Obj == null)
            {
                return;
            }

            ObjVM = ObjCfgManager.Instance.FindWorthObj(mete.Obj.Id);
            if (ObjVM != null)
            {
                this.Mete = mete;
                this.PlayVideoStream();
            }
        }
        #endregion

        #region 视频流播放相关
        /// 显示视频过渡动画
        private void ShowTransitionAnimation()
        {
            Grid grdContent = this.grdVideoContent;
            TransitionElement transitionElement = new TransitionElement();
            transitionElement.Transition = new DiamondsTransition();
            transitionElement.Content = grdContent;
            // Whatever grdMainVideo held is replaced by a transition element that wraps
            // grdVideoContent.
            this.grdMainVideo.Children.Clear();
            this.grdMainVideo.Children.Add(transitionElement);
        }

        /// 开始播放视频流
        private void PlayVideoStream()
        {
            // The countdown is started before the channel lookup, so it runs even when no channel
            // is found.
            this.ShowCountDownTimer();

            VideoChannel channel = ObjVM.GetVideoChannel(this.Mete.Id, null);
            if (channel == null)
            {
                // Passing -1 seconds leaves the countdown text unchanged.
                this.ShowMsg(IsFitLanguageService.GetString("LNG_CustomKey232"), -1, true);
                return;
            }
            if (channel != null)
            {
                // If other screens already use this channel, its data is flowing and the overlay
                // hides at once; otherwise the overlay waits for VideoOnDataReady.
                if (channel.Screens.Count > 0)
                {
                    this.StopWaiting();
                }
                else
                {
                    channel.VideoOnDataReady += OnVideoDataReady;
                }

                channel.AddPlayer(this.videoScreen);
            }
        }

        Storyboard storyboard;

        /// 显示倒计时器
        private void ShowCountDownTimer()
        {
            // Ticks whose source object Id differs from ObjVM's are ignored.
            TimerRegister.RegisterCountDownTimer(ObjVM, (TimerObject obj) =>
            {
                if (ObjVM.Id != ((ObjMonitoredVM)obj.ObjSource).Id)
                {
                    return;
                }

                // The remaining milliseconds become whole seconds, so 42000 is shown as "42s".
                ShowMsg(IsFitLanguageService.GetString("LNG_CustomKey230"), Convert.ToInt32(obj.CountDownRemainTime / 1000), false);

                if(obj.CountDownRemainTime <= 0)
                {
                    // The storyboard belongs to the UI thread, so it is stopped through the
                    // Dispatcher.
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        if (this.storyboard != null)
                        {
                            this.storyboard.Stop();
                        }
                    }));
                    // Zero seconds shows "0s", and the overlay stays visible, which also blocks
                    // maximizing.
                    ShowMsg(IsFitLanguageService.GetString("LNG_CustomKey233"), 0, true);
                }
            }, videoConnectTimeout);
        }

        /// 视频数据准备成功后触发的事件
        private void OnVideoDataReady(VideoChannel videoChannel)
        {
            this.StopWaiting();
            //触发一个事件
            if (this.VideoPlayed != null)
            {
                this.VideoPlayed(this, new EventArgs());
            }
        }
        #endregion

        #region 公共方法
        /// <summary>
        /// Runs on the UI thread, marshalling the update there when called from another thread. An
        /// empty msg keeps the current tip text, and negative seconds keep the countdown text.
        /// </summary>
        void ShowMsg(string msg, int seconds,bool isStop)
        {
            Action act = () =>
            {
                if (!string.IsNullOrEmpty(msg))
                {
                    this.tbkConnectTips.Text = msg;
                }

                if (seconds >= 0)
                {
                    this.tbkCountDownTime.Text = String.Format("{0}s", seconds);
                }
            };

            if (!this.Dispatcher.CheckAccess())
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    act();
                }));
            }
            else
            {
                act();
            }
        }

        /// 显示正在加载效果
        void ShowWaiting()
        {
            if (this.storyboard != null)
            {
                this.storyboard.Begin();
            }
            this.bdConnectTips.Visibility = Visibility.Visible;
        }

        /// 关闭正在加载效果
        void StopWaiting()
        {
            if(this.storyboard != null)
            {
                storyboard.Stop();
            }
            this.bdConnectTips.Visibility = Visibility.Collapsed;
        }
        #endregion

        #region 基础方法
        public SingleVideoCtrl()
        {
            this.InitializeComponent();
            // If the "waiting" resource is missing or is not a Storyboard, the field stays null,
            // and ShowWaiting and StopWaiting then only toggle the overlay's visibility.
            storyboard = this.Resources["waiting"] as Storyboard;
        }

        /// <summary>
        /// 设置边框颜色
        /// </summary>
        /// <param name="isCurrent"></param>
        private void SetBorderBrushColor(bool isCurrent)
        {
            if (isCurrent)
            {
                this.brdTop.BorderBrush = new SolidColorBrush(Colors.Orange);
            }
            else
            {
                this.brdTop.BorderBrush = new SolidColorBrush(Colors.WhiteSmoke);
            }
        }
        #endregion
    }

}
