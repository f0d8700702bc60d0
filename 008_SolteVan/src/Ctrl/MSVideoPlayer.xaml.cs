/*
 * A WPF user control that plays a video file in the XAML MediaElement mediaPlayer, with
 * play/pause, speed, file-open and seek controls. Play resets the state, loads the file and starts
 * playback. When the media opens, the duration is read and a 100 ms DispatcherTimer copies the
 * position into CurrentSeconds and PlayTimeStr for the bound UI. The progress border turns mouse X
 * into a second count through GetPointValue, which drives both the hover hint popup and
 * click-to-seek. A countdown registered at construction fades the operate bar out when the mouse
 * leaves or goes idle, and mouse movement fades it back in.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using System.Threading;
using System.Timers;
using Microsoft.Win32;
using System.Windows.Controls.Primitives;
using TelsaFen.Common;
using TelsaFen.Animation;
using TelsaFen.Thread;
using Timer = System.Timers.Timer;

namespace SolteVan.Ctrl
{
    /// <summary>
    /// MSVideoPlayer.xaml 的交互逻辑
    /// </summary>
    public partial class MSVideoPlayer : UserControl
    {
        /// <summary>
        /// Created by StartPlayTimer once media has opened, and stopped and set to null by
        /// StopTimer, so null means no progress refresh is running.
        /// </summary>
        private DispatcherTimer timer;//播放进度更新 定时器
        /// <summary>
        /// Created on the first hover over the progress bar and reused afterwards, only toggling
        /// its Visibility.
        /// </summary>
        private PopupMsgBox popupMsgBox;
        /// <summary>
        /// TotalSeconds defaults to 1, and GetPointValue treats 1 or less as an unknown duration,
        /// so seeking stays disabled until MediaOpened sets a real value.
        /// </summary>
        public static readonly DependencyProperty TotalSecondsProperty =
          DependencyProperty.Register("TotalSeconds", typeof(int), typeof(MSVideoPlayer), new PropertyMetadata(1));
        public static readonly DependencyProperty CurrentSecondsProperty =
            DependencyProperty.Register("CurrentSeconds", typeof(int), typeof(MSVideoPlayer), new PropertyMetadata(0));
        public static readonly DependencyProperty TotalTimeStrProperty =
         DependencyProperty.Register("TotalTimeStr", typeof(string), typeof(MSVideoPlayer), new PropertyMetadata("00:00:00"));
        public static readonly DependencyProperty PlayTimeStrProperty =
          DependencyProperty.Register("PlayTimeStr", typeof(string), typeof(MSVideoPlayer), new PropertyMetadata("00:00:00"));

        #region Props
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

        public TimeSpan VideoTimeSpan { get; set; }
        #endregion
       /// <summary>
       /// Kept only so the load-failure message can name the file.
       /// </summary>
       private string playFilePath = string.Empty; //播放文件路径
       /// <summary>
       /// Current playback rate: it moves in steps of 0.2 below normal speed and steps of 1 above
       /// it.
       /// </summary>
       private Double speedRatio = 1;
        /// <summary>
        /// Read by the hide countdown to tell whether the mouse has been idle for more than 3
        /// seconds.
        /// </summary>
        private DateTime lastMouseMoveTime = DateTime.Now;


        #region  构造函数
        public MSVideoPlayer()
        {
            InitializeComponent();

            // Must run after InitializeComponent, because it subscribes to events of mediaPlayer,
            // which is created from the XAML.
            this.Init();
        }

        private void Init()
        {
            //注册播放完成 处理
            MediaElement mElement = new MediaElement();
            mediaPlayer.MediaFailed += new EventHandler<ExceptionRoutedEventArgs>(MediaPlayer_MediaFailed);
            this.mediaPlayer.MediaOpened += new RoutedEventHandler(MediaPlayer_MediaOpened);
            this.mediaPlayer.MediaEnded += new RoutedEventHandler(MediaPlayer_MediaEnded);

            // Registers the countdown that hides the operate bar. It runs once per control
            // instance.
            RegistOperaterBarHide();
        }
        #endregion

        #region 视频时间条   （鼠标事件）
        private void brdSlider_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Marking the press handled stops the inner track from reacting to it, so only
            // GotoPlayPosition moves the playhead.
            e.Handled = true;
            Border slider = sender as Border ;
            if (slider != null)
            {
                Point point = e.GetPosition(slider);

                // A value of 0 or less comes from a click at the far left or from an unknown
                // duration, and it is ignored.
                int positionValue = GetPointValue(slider, point);
                if (positionValue <= 0)
                {
                    return;
                }

                GotoPlayPosition(positionValue);
            }
        }

        //鼠标移动到 视频播放位置 条 ，提示 对应位置的 播放时间
        private void brdSlider_PreviewMouseMove(object sender, MouseEventArgs e)
        {
           Border slider = sender as Border;
           if (slider!=null)
            {
                Point point = e.GetPosition(slider);
                int positionValue = GetPointValue(slider, point);
                if (positionValue <= 0)
                {
                    return;
                }

                // The hint is only shown for a positive second value, the same rule used for
                // clicks.
                ShowHintTime(slider, point, positionValue);
            }
        }

        private void brdSlider_MouseLeave(object sender, MouseEventArgs e)
        {
            HideHintTime();
        }

        private void PART_Track_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            // Swallowing moves over the track leaves the hover and seek logic to the enclosing
            // border.
            e.Handled = true;
        }
        #endregion

        #region 视频播放时控制面板按钮    （鼠标事件）
        //播放或者暂停
        private void btnPlayOrPause_Click(object sender, RoutedEventArgs e)
        {
            // SetPlayStatus flips the button's Tag. A null or "2" tag becomes "1", which shows the
            // run icon and means pause. Otherwise it becomes "2", which shows the pause icon and
            // means resume. The first click after Play therefore pauses.
            string actType=SetPlayStatus(btnPlayOrPause);
            if (actType=="1")
            {
                mediaPlayer.Pause();
            }
            else
            {
               // Resuming always returns to normal speed.
               this.speedRatio = 1;
                mediaPlayer.SpeedRatio = speedRatio;
                mediaPlayer.Play();
            }
       }

        //减速
        private void btnSlowSpeed_Click(object sender, RoutedEventArgs e)
        {
            // From 3 the steps go 2, 1, then 0.8, 0.6, 0.4 and about 0.2. At that point the 0.21
            // guard stops any further steps, so the rate never reaches zero.
            if (this.speedRatio >1)//大于正常速度
            {
                this.speedRatio -=1;
            }
            else if(this.speedRatio >0.21)//小于正常速度
            {
                this.speedRatio -= 0.2;
            }

            this.mediaPlayer.SpeedRatio = this.speedRatio;
            ShowPlaySpeed(this.speedRatio);
        }


        //加速
        private void btnFastSpeed_Click(object sender, RoutedEventArgs e)
        {
            // Below 1 the rate climbs in 0.2 steps, and from 1 it climbs in whole steps. Once the
            // rate is 4 or more, nothing changes.
            if (this.speedRatio <1)//小于正常速度
            {
                this.speedRatio += 0.2;
            }
            else if (this.speedRatio <4)//大于正常速度 && 小于 最大速度
            {
                this.speedRatio += 1;
            }

            this.mediaPlayer.SpeedRatio = this.speedRatio;
            ShowPlaySpeed(this.speedRatio);
        }

        //打开视频文件
        private void btnOpenFile_Click(object sender, RoutedEventArgs e)
        {
            //打开对话框
            OpenFileDialog openFileDialog = new OpenFileDialog();
            // The dialog's file-type filter comes from the language resource.
            openFileDialog.Filter = TelsaFen.Common.IsFitLanguageService.GetString("LNG_CustomKey237");

            string fileName;
            if(openFileDialog.ShowDialog()==true)
            {
                fileName = openFileDialog.FileName;
               
                // Nothing happens if the dialog is cancelled.
                Play(fileName);
            }
        }


       
        #endregion

     

        #region  视频文件加载完成 和  播放完成 处理
        //文件已经加载完成
        void MediaPlayer_MediaOpened(object sender, RoutedEventArgs e)
        {
            // When the media has no known duration, TotalSeconds keeps the reset value 1, so
            // seeking and hover hints stay disabled.
            if (mediaPlayer.NaturalDuration.HasTimeSpan)
            {
                this.VideoTimeSpan = this.mediaPlayer.NaturalDuration.TimeSpan;
                // Convert.ToInt32 rounds, so 90.6 s becomes 91.
                this.TotalSeconds = Convert.ToInt32(mediaPlayer.NaturalDuration.TimeSpan.TotalSeconds);
            }
            else
            {
                this.VideoTimeSpan = TimeSpan.FromMilliseconds(0);
            }

            // Only the Hours, Minutes and Seconds components are shown, so 3725 s displays as
            // 01:02:05 and whole days are dropped.
            TotalTimeStr = string.Format("{0}:{1}:{2}",this.VideoTimeSpan.Hours.ToString().PadLeft(2,'0'),this.VideoTimeSpan.Minutes.ToString().PadLeft(2,'0'),this.VideoTimeSpan.Seconds.ToString().PadLeft(2,'0'));
            // Progress refresh starts only after opening, because Position is meaningless before
            // then.
            StartPlayTimer();
        }

        //文件加载失败 
        void MediaPlayer_MediaFailed(object sender, ExceptionRoutedEventArgs e)
        {
            // The localized failure text is followed by the path that failed, and the message is
            // shown in tbkPlayMsg.
            string msg = string.Format(TelsaFen.Common.IsFitLanguageService.GetString("LNG_CustomKey238") + playFilePath);
            ShowMsg(msg);
        }

        //播放完成
        void MediaPlayer_MediaEnded(object sender, RoutedEventArgs e)
        {
        }
        #endregion

        #region 显示播放操作菜单
        private void msVideoPlayer_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            this.lastMouseMoveTime = DateTime.Now;
            // Any movement inside the control refreshes the idle clock and brings the bar back.
            ShowPlayOperateBar();
        }


        private void RegistOperaterBarHide()
        {
            TimerRegister.RegisterCountDownTimer(this,timer =>{
            // The callback acts only once the countdown has run out.
            if (timer.CountDownRemainTime <= 0)
            {
                    // Mouse position and ActualWidth/ActualHeight are UI-thread values, so the
                    // check is queued to the Dispatcher.
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        Point point = Mouse.GetPosition(this);
                        double viewHeight = this.ActualHeight;
                        double viewWidth = this.ActualWidth;
                 
                        // If the pointer is outside the control's bounds, the bar hides at once,
                        // whatever the idle time.
                        if (point.Y <= 0 || point.X <= 0 || point.Y > viewHeight || point.X > viewWidth)//离开界面
                        {
                            HidePlayOperateBar();
                        }
                        else
                        {
                            //底部误区
                            if (viewHeight - point.Y > 80)
                            {
                                // Elsewhere in the control the bar hides only after more than 3
                                // seconds without mouse movement.
                                if ((DateTime.Now - lastMouseMoveTime).TotalSeconds > 3)//超过3秒
                                {
                                    HidePlayOperateBar();
                                }
                            }
                        }
                    }));
            }
            }, 5000, true);
        }
        #endregion

        #region 视频播放
        //视频播放
        public void Play(string filePath)
        {
            //默认值 设定
            this.SetDefualtValue();
            // The bar is shown and any earlier error text is cleared, so a new file starts with a
            // clean display.
            ShowPlayOperateBar();
            this.tbkPlayMsg.Text = "";
            //关闭上一个已经打开视频
            if (mediaPlayer.HasVideo == true)
            {
                // A previously loaded video is closed before the new source is assigned.
                mediaPlayer.Close();
            }

            // Stored before loading so that MediaFailed can report it.
            this.playFilePath = filePath;

            //播放
            Uri source = new Uri(filePath, UriKind.RelativeOrAbsolute);
            // RelativeOrAbsolute accepts both full and relative paths. Duration and the progress
            // timer are handled later in MediaOpened.
            mediaPlayer.Source = source;
            mediaPlayer.Play();
        }

        public void StopPlay()
        {
            // The refresh timer is stopped first, so the time display stays at the last position.
            this.StopTimer();
            mediaPlayer.Stop();
        }
        #endregion

        #region 其他……

        //根据 播放时间条的位置获取值
        private int GetPointValue(Border brd, Point point)
        {
            // A duration of 1 s or less counts as unknown and yields 0, which the callers ignore.
            if (this.TotalSeconds > 1)
            {
                double totalWidth =brd.ActualWidth ;
                // With width 400, TotalSeconds 200 and X 101, the result is (100 / 400) * 200 = 50
                // s. The 1 px offset makes X of 1 or less map to 0 or below.
                return Convert.ToInt32((point.X - 1) / totalWidth * this.TotalSeconds);
            }
            else
            {
                return 0;
            }
        }

        //提示 播放时间
        private void ShowHintTime(Border brd, Point point, int positionValue)
        {
            //准备数据
            if (this.popupMsgBox == null)
            {
                // The hint is placed on a Canvas found among the visuals of the border's parent.
                // If there is no such canvas, no hint is shown.
                FrameworkElement frame = brd.Parent as FrameworkElement;
                Canvas cansvas = VisualDependency.FindVisualChildren<Canvas>(frame);
                if (cansvas == null)
                {
                    return;
                }

                this.popupMsgBox = new PopupMsgBox();
                cansvas.Children.Add(this.popupMsgBox);
                // The high Z-index keeps the hint above the canvas's other children.
                Panel.SetZIndex(this.popupMsgBox, 1000);//指定在前端显示
            }

            //time
            TimeSpan ts = new TimeSpan(0, 0, positionValue);
            this.popupMsgBox.Visibility = Visibility.Visible;
            // The hint uses the same hh:mm:ss format as the total and play time strings.
            this.popupMsgBox.MessageText = string.Format("{0}:{1}:{2}", ts.Hours.ToString().PadLeft(2, '0'), ts.Minutes.ToString().PadLeft(2, '0'), ts.Seconds.ToString().PadLeft(2, '0'));

            // The hint sits 30 px left of the cursor and 40 px above the canvas top.
            Canvas.SetLeft(popupMsgBox, point.X - 30);
            Canvas.SetTop(popupMsgBox, -40);
        }

        private void HideHintTime()
        {
            if (this.popupMsgBox != null)
            {
                this.popupMsgBox.Visibility = Visibility.Collapsed;
            }
        }


        //设置 播放时间位置
        void GotoPlayPosition(int positionValue)
        {
            // The player is paused before the jump and played afterwards, so seeking always
            // resumes playback, even from a paused state.
            this.mediaPlayer.Pause();
            mediaPlayer.Position = new TimeSpan(0, 0, positionValue);
            this.mediaPlayer.Play();
        }

        private string SetPlayStatus(Button btn)
        {
            // A new Image is built on every toggle and replaces the button content.
            Image img = new Image();
            string ret = "1";
            
            if (btn.Tag == null || btn.Tag.ToString() == "2")
            {
                btn.ToolTip = TelsaFen.Common.IsFitLanguageService.GetString("LNG_CustomKey226");
                img.Source = new BitmapImage(new Uri("pack://application:,,,/SolteVan;component/Imgs/gorun.png"));
            }
            else
            {
                ret = "2";
                btn.ToolTip = TelsaFen.Common.IsFitLanguageService.GetString("LNG_CustomKey224");
                img.Source = new BitmapImage(new Uri("pack://application:,,,/SolteVan;component/Imgs/pause.png"));
            }
            btn.Tag = ret;
            btn.Content = img;
            return ret;
        }

        /// <summary>
        /// The fade-in runs only from Collapsed, so repeated mouse moves don't restart it.
        /// </summary>
        private void ShowPlayOperateBar()
        {
             if (brdOperate.Visibility == Visibility.Collapsed)
            {
                brdOperate.Visibility = Visibility.Visible;
                AnimationHelper.DoublueAnimation(brdOperate, OpacityProperty, 0, 1, 0.5);
            }
        }

        private void HidePlayOperateBar()
        {
             if (brdOperate.Visibility == Visibility.Visible)
            {
                // The bar is collapsed in the completion callback, after the 0.5 s fade to zero
                // finishes.
                AnimationHelper.DoublueAnimation(brdOperate, OpacityProperty, 1, 0, 0.5, (sender, e) =>
                {
                    brdOperate.Visibility = Visibility.Collapsed;
                });
            }
        }

        private void ShowPlaySpeed(Double speedRadio)
        {
            // Above 1 the text is X plus the rate, for example X3. At or below 1 it is -X plus (1
            // - rate) * 10 / 2, so 0.6 gives (0.4 * 10) / 2 = 2, shown as -X2. Rounding absorbs
            // small floating-point drift.
            string content = "X1";
            if (speedRadio>1)
            {
                content = "X" + this.speedRatio.ToString();
            }
            else
            {
                content = "-X" + Convert.ToInt32((1 - speedRatio )*10 / 2);
            }
            this.tbkPlaySpeed.Text = content;

            // At exactly normal speed the label is hidden. Otherwise it fades in only if it was
            // not already visible.
            if (speedRadio == 1)
            {
                this.tbkPlaySpeed.Visibility = Visibility.Collapsed;
            }
            else
            {
                if (this.tbkPlaySpeed.Visibility != Visibility.Visible)
                {
                    this.tbkPlaySpeed.Visibility = Visibility.Visible;
                    AnimationHelper.DoublueAnimation(this.tbkPlaySpeed, OpacityProperty, 0, 1, 0.5);
                }
            }
        }
        //设置默认值
        private void SetDefualtValue()
        {
            // Using the same value 1 as the dependency-property default keeps seeking disabled
            // until the new media reports its duration.
            this.TotalSeconds = 1;
            this.CurrentSeconds = 0;
            this.TotalTimeStr = "00:00:00";
            this.PlayTimeStr = "00:00:00";
            this.VideoTimeSpan = new TimeSpan(0,0,0);
            this.speedRatio = 1;
            this.mediaPlayer.SpeedRatio = this.speedRatio;
            // Stops the previous file's timer so it no longer writes old positions.
            this.StopTimer(); //进度条停止刷新
            ShowPlaySpeed(this.speedRatio);
        }

        private void StopTimer()
        {
            if (this.timer != null)
            {
                this.timer.Stop();
                this.timer = null;
            }
        }

        //显示提示 
        private void ShowMsg(string msg)
        {
            this.tbkPlayMsg.Text = msg;
        }
        #endregion

        #region 播放进度条刷新
        private void StartPlayTimer()
        {
            // Any earlier timer is stopped first, so only one timer ever updates the display.
            this.StopTimer();

            timer = new DispatcherTimer();
            timer.Interval = TimeSpan.FromMilliseconds(100);
            timer.Tick += new EventHandler(Timer_Tick);
            timer.Start();
        }

        void Timer_Tick(object sender, EventArgs e)
        {
            // Rounded to whole seconds, so 12.6 s gives 13. PlayTimeStr, by contrast, is built
            // from the truncated Seconds component.
            this.CurrentSeconds = Convert.ToInt32(mediaPlayer.Position.TotalSeconds);
            this.PlayTimeStr = string.Format("{0}:{1}:{2}",mediaPlayer.Position.Hours.ToString().PadLeft(2,'0'),mediaPlayer.Position.Minutes.ToString().PadLeft(2,'0'),mediaPlayer.Position.Seconds.ToString().PadLeft(2,'0'));
        }
        #endregion
    }
}
