/*
 * A WPF video tile that shows one VideoChannel's stream, its status readouts and a recording
 * indicator, and turns mouse wheel, mouse button and button input into camera move, zoom and iris
 * commands through OnvifCameraCtrl. Assigning VideoChannel detaches the previous channel's
 * handlers and attaches new ones that fill the bitrate, frame rate, loss, retry and error fields.
 * Begin then adds the tile as a player of the channel, and Stop removes it. Data-ready and error
 * events restart a one-second timer that counts ten ticks and then switches itself off. The mouse
 * handlers check IsCtrlMode and skip file playback, but the public On* methods call the camera
 * directly.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using FenroRen.ObjM.Extend;
using FenroRen.ObjM.Model;
using System.Timers;
using System.Windows.Input;
using TelsaFen.Common;
using TelsaFen.Thread;

namespace FenroRen.GUI.CTRL
{
    /// <summary>
    /// VideoScreen.xaml 的交互逻辑
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class VideoScreen : UserControl, IVideoScreen, INotifyPropertyChanged
    {
        /// <summary>
        /// Fires every 1000 ms once enabled. Its Elapsed handler counts waittime up and disables
        /// the timer after ten ticks.
        /// </summary>
        private System.Timers.Timer myTimer = null;
        private int waittime = 0;
        public VideoScreen()
        {
            this.InitializeComponent();
            this.IsCtrlMode = true;
            _isSavingVideo = false;

            myTimer = new System.Timers.Timer(1000);
            myTimer.Elapsed += new System.Timers.ElapsedEventHandler(theout);
            myTimer.AutoReset = true;
            // Starts disabled. Only the data-ready and error handlers enable it.
            myTimer.Enabled = false;

            waittime = 0;
        }

        /// <summary>
        /// Each tick raises waittime by one until it reaches 10, and the next tick resets it to 0
        /// and disables the timer. After an event the timer therefore runs for eleven ticks, about
        /// eleven seconds, unless another event resets the count first.
        /// </summary>
        public void theout(object sender, ElapsedEventArgs e)
        {
            if (waittime < 10)
            {
                waittime++;
            }
            else
            {
                waittime = 0;
                myTimer.Enabled = false;
            }
        }

        private string _ErrorInfo;

        /// <summary>
        /// 错误信息
        /// </summary>
        public string ErrorInfo
        {
            get
            {
                return _ErrorInfo;
            }

            set
            {
                _ErrorInfo = value;
            }
        }



        private bool _currentPlayState;

        public bool currentPlayState
        {
            get
            {
                return _currentPlayState;
            }

            set
            {
                _currentPlayState = value;
            }
        }


        private DateTime beginRecordTime;

        private bool _isSavingVideo;
        /// <summary>
        /// Setting true shows the recording grid, starts the flicker storyboard on imSaving and
        /// restarts the elapsed-time display from zero. Setting false stops both and hides the
        /// grid. Setting true again resets beginRecordTime, so the shown time starts over.
        /// </summary>
        public bool IsSavingVideo
        {
            get
            {
                return _isSavingVideo;
            }
            set
            {
                _isSavingVideo = value;
                if (_isSavingVideo)
                {
                    grdRecordingState.Visibility = Visibility.Visible;
                    Storyboard st = imSaving.FindResource("flickerStoryboard") as Storyboard;
                    st.Begin();
                    ShowRecordingTime();
                }
                else
                {
                    Storyboard st = imSaving.FindResource("flickerStoryboard") as Storyboard;
                    st.Stop();
                    grdRecordingState.Visibility = Visibility.Hidden;
                    StopRecordingTime();
                }
            }
        }

        /// <summary>
        /// Registers a 1000 ms callback keyed by tbkRecordingTime that recomputes the time since
        /// beginRecordTime and posts the text update through the TextBlock's Dispatcher. Only the
        /// Hours, Minutes and Seconds parts are shown, each padded to two digits, so 3725 seconds
        /// shows as 01:02:05.
        /// </summary>
        private void ShowRecordingTime()
        {
            beginRecordTime = DateTime.Now;
            tbkRecordingTime.Text = "00:00:00";
            TimerRegister.RegisterTimer(tbkRecordingTime, (timer) =>
            {
                TimeSpan ts = DateTime.Now - beginRecordTime;
                tbkRecordingTime.Dispatcher.BeginInvoke(new Action(() =>
                {
                    tbkRecordingTime.Text = $"{ts.Hours.ToString().PadLeft(2, '0')}:{ts.Minutes.ToString().PadLeft(2, '0')}:{ts.Seconds.ToString().PadLeft(2, '0')}";
                }));
            }, 1000);
        }

        /// <summary>
        /// Removes the callback by the same tbkRecordingTime key used at registration. The last
        /// text shown stays in place.
        /// </summary>
        private void StopRecordingTime()
        {
            TimerRegister.RemoveTimer(tbkRecordingTime);
        }



        /// <summary>
        /// Dispatcher.Invoke blocks until ScreenPlay is visible, so the Image is shown before it is
        /// returned. GetHwndForPlay is the counterpart that collapses it.
        /// </summary>
        public Image GetImageForPlay()
        {
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                ScreenPlay.Visibility = Visibility.Visible;
            }));
            return this.ScreenPlay;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        private VideoChannel _VideoChannel;
        // The handlers attached to _VideoChannel, kept so they can be detached when it is replaced.
        private VideoInfoNotifyDelegate _InfoNotify;
        private VideoChannel.VideoOnDataReadyDelegate _DataReady;
        private VideoRetryDelegate _RetryNotify;
        private VideoErrorDelegate _ErrorNotify;

        public VideoChannel VideoChannel
        {
            get
            {
                return _VideoChannel;
            }
            set
            {
                // Reassigning the same channel does nothing, so its handlers are not attached a
                // second time.
                if (_VideoChannel != value)
                {
                    if (_VideoChannel != null)
                    {
                        // The old channel loses this player and all four handlers before the field
                        // changes, so its events no longer update this tile.
                        _VideoChannel.RemovePlayer(this);
                        _VideoChannel.VideoInfoNotify -= _InfoNotify;
                        _VideoChannel.VideoOnDataReady -= _DataReady;
                        _VideoChannel.RetryNotify -= _RetryNotify;
                        _VideoChannel.VideoErrorNotify -= _ErrorNotify;
                    }
                    _VideoChannel = value;
                    if (_VideoChannel != null)
                    {
                        // The setter does not call AddPlayer. Adding this tile as a player is left
                        // to Begin, which should follow the assignment.
                        this.currentPlayState = true;
                        VideoChannel videoChannel = _VideoChannel;
                        // The handlers are attached on every new channel and detached above when
                        // the channel is replaced.
                        videoChannel.VideoInfoNotify += _InfoNotify = (bitRate, frameRate, lostRate) =>
                        {
                            // bitRate is divided by 1024 before display, so 2048 shows as 2.
                            tbBitRate.Text = (bitRate / 1024).ToString();
                            tbFrameRate.Text = frameRate.ToString();
                            tbLostRate.Text = lostRate.ToString();
                        };
                        _VideoChannel.VideoOnDataReady += _DataReady = (channel) =>
                        {
                            // Each data-ready event resets the count and enables the timer, which
                            // restarts its ten-tick window.
                            waittime = 0;
                            myTimer.Enabled = true;
                            tbDataReady.Text = "DataReady  ";
                        };
                        _VideoChannel.RetryNotify += _RetryNotify = () =>
                        {
                            tbRetry.Text = TelsaFen.Common.IsFitLanguageService.GetString("LNG_Retry") + DateTime.Now.ToString("yyyy-MM-ddHH:mm:ss");
                        };
                        _VideoChannel.VideoErrorNotify += _ErrorNotify = (errorCode, errorText) =>
                        {
                            waittime = 0;
                            myTimer.Enabled = true;
                            // ErrorInfo is set and then PropertyChanged is raised by hand, because
                            // the property setter does not notify.
                            ErrorInfo = TelsaFen.Common.IsFitLanguageService.GetString("LNG_ErrorCodeM") + errorCode.ToString() + "(" + errorText + ")";
                            if (this.PropertyChanged != null)
                            {
                                this.PropertyChanged(this, new PropertyChangedEventArgs("ErrorInfo"));
                            }
                        };
                    }
                }
            }
        }

        private bool _IsCtrlMode;
        public bool IsCtrlMode { get => _IsCtrlMode; set => _IsCtrlMode = value; }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Removes this tile from the channel and then clears the property. The setter removes it
        /// once more and detaches the handlers, and VideoChannel stays null until a new channel is
        /// assigned.
        /// </summary>
        public void Stop()
        {
            if (VideoChannel != null)
            {
                this.VideoChannel.RemovePlayer(this);
                this.VideoChannel = null;
            }
        }

        /// <summary>
        /// Does nothing when no channel is assigned.
        /// </summary>
        public void Begin()
        {
            if (VideoChannel != null)
            {
                VideoChannel.AddPlayer(this);
            }
        }

        private bool _isStatebarShow;

        public bool isStatebarShow
        {
            get
            {
                return _isStatebarShow;
            }

            set
            {
                _isStatebarShow = value;
            }
        }

        public void statebarShow()
        {
            grdDataInfo.Visibility = Visibility.Visible;
            isStatebarShow = true;
        }

        public void statebarHide()
        {
            // Hidden, not Collapsed, keeps the status bar's layout space while it is invisible.
            grdDataInfo.Visibility = Visibility.Hidden;
            isStatebarShow = false;
        }

        private void ScreenBackColor_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void StopCtrl(object sender, MouseButtonEventArgs e)
        {
            this.StopCtrl();
        }
        /// <summary>
        /// When IsCtrlMode is false no stop is sent. Calling OnStopCtrl directly skips this mode
        /// check.
        /// </summary>
        public void StopCtrl()
        {
            if(this.IsCtrlMode == false)
            {
                return;
            }
            this.OnStopCtrl();
        }

        public void OnStopCtrl()
        {
            if (this.VideoChannel != null && this.VideoChannel.PlayType != VideoChannel.PLAY_TYPE.FILE)
            {
                var mete = this.VideoChannel.Mete;
                if (mete != null)
                {
                    // Zero x and y with false as the last argument is the call that ends a move
                    // begun by StartCtrl or On2DMove.
                    OnvifCameraCtrl.Begin2DMove(mete.Model.Obj, mete.Model.MeteTemplate.AliasId, 0, 0, false);
                }
            }
        }
        private void StartCtrl(object sender, MouseButtonEventArgs e)
        {
            if (this.IsCtrlMode == false)
            {
                return;
            }
            if (this.VideoChannel != null && this.VideoChannel.PlayType != VideoChannel.PLAY_TYPE.FILE)
            {
                var mete = this.VideoChannel.Mete;
                if (mete != null)
                {
                    // A click inside the image is mapped to -1..1 around the centre of ScreenPlay,
                    // with Y negated so that up is positive. In an 800x600 image a click at
                    // (600,150) gives dw 400 and dh 300, so x = 0.5 and y = 0.5.
                    Point mousePoint = e.GetPosition(this.ScreenPlay);
                    double dw = this.ScreenPlay.ActualWidth * 0.5;
                    double dh = this.ScreenPlay.ActualHeight * 0.5;

                    OnvifCameraCtrl.Begin2DMove(mete.Model.Obj, mete.Model.MeteTemplate.AliasId,
                        (mousePoint.X - dw) / dw, -(mousePoint.Y - dh) / dh, true);
                }
            }
        }

        private void OnZoom(object sender, MouseWheelEventArgs e)
        {
            if (this.IsCtrlMode == false)
            {
                return;
            }
            if (this.VideoChannel != null && this.VideoChannel.PlayType != VideoChannel.PLAY_TYPE.FILE)
            {
                var mete = this.VideoChannel.Mete;
                if (mete != null)
                {
                    // Only the sign of the wheel delta matters. Each event zooms by a fixed 0.02
                    // step: in for a positive delta, and out otherwise, including zero.
                    if (e.Delta > 0)
                    {
                        OnvifCameraCtrl.RelativeZoom(mete.Model.Obj, mete.Model.MeteTemplate.AliasId, 0.02);
                    }
                    else
                    {
                        OnvifCameraCtrl.RelativeZoom(mete.Model.Obj, mete.Model.MeteTemplate.AliasId, -0.02);
                    }
                }
            }
        }

        /// <summary>
        /// Ends any move when the cursor leaves the image, so a move started by a press does not
        /// continue without a release.
        /// </summary>
        private void ScreenPlay_MouseLeave(object sender, MouseEventArgs e)
        {
            this.StopCtrl();
        }

        /// <summary>
        /// Integer axis values widen to double for On2DMove. Unlike StartCtrl, neither this method
        /// nor On2DMove checks for file playback.
        /// </summary>
        public void BtnDown_MouseButtonDownBegin2DMove(int n_x, int n_y)
        {
            if (this.IsCtrlMode == false)
            {
                return;
            }
            this.On2DMove(n_x, n_y);
        }
        public void On2DMove(double n_x, double n_y)
        {
            if (this.VideoChannel != null)
            {
                var mete = this.VideoChannel.Mete;
                if (mete != null)
                {
                    OnvifCameraCtrl.Begin2DMove(mete.Model.Obj, mete.Model.MeteTemplate.AliasId, n_x, n_y, true);
                }
            }
        }


        public void Btn_MouseButtonDownRelativeZoom(double dvalue)
        {
            if (this.IsCtrlMode == false)
            {
                return;
            }
            this.OnRelativeZoom(dvalue);
        }
        /// <summary>
        /// These On* camera methods check only for a channel and its Mete. They ignore IsCtrlMode
        /// and the play type, so gating is left to callers.
        /// </summary>
        public void OnRelativeIrisAuto()
        {
            if (this.VideoChannel != null)
            {
                var mete = this.VideoChannel.Mete;
                if (mete != null)
                {
                    OnvifCameraCtrl.RelativeIrisAuto(mete.Model.Obj, mete.Model.MeteTemplate.AliasId);
                }
            }
        }
        public void OnRelativeZoom(double dvalue)
        {
            if (this.VideoChannel != null)
            {
                var mete = this.VideoChannel.Mete;
                if (mete != null)
                {
                    OnvifCameraCtrl.RelativeZoom(mete.Model.Obj, mete.Model.MeteTemplate.AliasId, dvalue);
                }
            }
        }
        public void OnRelativeIris(double dvalue)
        {
            if (this.VideoChannel != null)
            {
                var mete = this.VideoChannel.Mete;
                if (mete != null)
                {
                    OnvifCameraCtrl.RelativeIris(mete.Model.Obj, mete.Model.MeteTemplate.AliasId, dvalue);
                }
            }
        }

        /// <summary>
        /// Collapses ScreenPlay synchronously and returns IntPtr.Zero rather than a window handle.
        /// </summary>
        public IntPtr GetHwndForPlay()
        {
            Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                ScreenPlay.Visibility = Visibility.Collapsed;
            }));
            return IntPtr.Zero;
        }
    }
}
