/*
 * Shows one video-playback window for a monitored object and keeps it as a single shared instance.
 * GetInstance builds the window on first use and places it at the bottom-right of the work area.
 * PlayVideo reads a stream number for the object's id and resolves the matching stream entry
 * through GetVideoStream. If no entry is found, a fading tip is shown; otherwise a PlayCtrl is
 * created and added, unless one is already in the panel. When the player raises VideoClosed the
 * window closes, and the Closed handler removes and disposes the player, unhooks the handlers and
 * clears the shared instance, so the next GetInstance call builds a fresh window.
 */
using FenroRen.ObjM.Model;
using FenroRen.ObjM.VM;
using FenroRen.Template.Model;
using GARNOVIA.Common;
using TelsaFen.Animation;
using TelsaFen.Common;
using TelsaFen.Thread;
using SolteVan.Ctrl;
using IsFitDomain.Config;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace EasyBusiness
{
    /// <summary>
    /// PlayVideoWin.xaml 的交互逻辑
    /// </summary>
    public partial class PlayVideoWin : System.Windows.Window
    {
        #region 单例
        /// <summary>
        /// Shared window returned by GetInstance; it is reset to null in the Closed handler so a
        /// closed window is never handed out again.
        /// </summary>
        private static PlayVideoWin staticInstance;
        #endregion 

        #region 变量
        /// <summary>
         /// 播放控件容器
         /// </summary>
        private PlayCtrl videoPlayer;
        #endregion

        #region 构造
        public PlayVideoWin()
        {
            InitializeComponent();
          
            // A left-button press anywhere on the window starts DragMove, so the user can
            // reposition the window by dragging its body.
            this.MouseLeftButtonDown += new MouseButtonEventHandler(PlayVideoWin_MouseLeftButtonDown);
            Closed += new EventHandler(PlayVideoWin_Closed);
        }
        #endregion 

        #region 事件处理
        /// <summary>
        /// 点击关闭按钮，关闭窗口，清空单例对象
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void PlayVideoWin_Closed(object sender, EventArgs e)
        {
            // videoPlayer is still null when PlayVideo never created a player, for example when
            // the stream lookup failed and only the tip was shown.
            if (videoPlayer != null)
            {
                VideoPanel.Children.Remove(videoPlayer);
                // The event is detached before Dispose so the disposed player keeps no handler
                // pointing back at this window.
                videoPlayer.VideoClosed -= new EventHandler(VideoPlayer_VideoClosed);
                videoPlayer.Dispose();
            }

            // Clearing the instance makes GetInstance build a new window next time, because a
            // closed WPF window cannot be shown again.
            staticInstance = null;//清空窗口对象

            this.MouseLeftButtonDown -= new MouseButtonEventHandler(PlayVideoWin_MouseLeftButtonDown);
            Closed -= new EventHandler(PlayVideoWin_Closed);

            Close();
        }
        void PlayVideoWin_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            DragMove();
        }
        #endregion 

        #region 共有方法
        /// <summary>
        /// 获取单例对象
        /// </summary>
        /// <returns></returns>
        public static PlayVideoWin GetInstance()
        {
            // The position is set only when the window is created, so a window the user has
            // dragged keeps its place on later calls.
            if (staticInstance == null)
            {
                staticInstance = new PlayVideoWin();
                staticInstance.WindowStartupLocation = System.Windows.WindowStartupLocation.Manual;
                // Left is the work area width minus the window width. For example, a 1920-wide
                // work area and a 480-wide window give Left 1440, so the right edges line up; Top
                // is worked out the same way for the bottom edge.
                staticInstance.Left = SystemParameters.WorkArea.Width - staticInstance.Width;
                staticInstance.Top = SystemParameters.WorkArea.Height - staticInstance.Height;
            }
            return staticInstance;
        }
        /// <summary>
        /// 播放视频
        /// </summary>
        /// <param name="videoObj"></param>
        public void PlayVideo(ObjMonitoredVM videoObj)
        {
            // The stream number comes from configuration keyed by the object's id; GetVideoStream
            // understands 1 to 5, and any other value yields null.
            int streamType = VideoPlayModeConfigDef.GetMode(videoObj.Id);
            VMObjBase<MeteInstance> meteInstance = GetVideoStream(videoObj, streamType);
            // On a failed lookup only the tip is shown; the panel and any running player are left
            // unchanged.
            if (meteInstance == null)
            {
                ShowTipMsg(IsFitLanguageService.GetString("LNG_UnableToGetStreamInformation"));
                return;
            }
           
            // Only one player is allowed at a time. If a PlayCtrl is already in the panel, a
            // second call returns here and the stream already playing is not replaced.
            if (VideoPanel.Children.Count > 0)
            {
                foreach (UIElement ele in VideoPanel.Children)
                {
                    if (ele is PlayCtrl)
                    {
                        return;
                    }
                }
            }

            videoPlayer = new PlayCtrl();
            videoPlayer.videoObj = videoObj;
            videoPlayer.VideoClosed += new EventHandler(VideoPlayer_VideoClosed);
            // Id must parse as a long; otherwise long.Parse throws before the player is added to
            // the panel.
            videoPlayer.play(long.Parse(videoObj.Id), videoObj.Model.channel, streamType);
            VideoPanel.Children.Add(videoPlayer);

        }

        #endregion

        #region 私有方法
        /// <summary>
        /// 提示
        /// </summary>
        private void ShowTipMsg(string msg)
        {
            // The tip is made visible and its opacity animated from 0 to 1, and then a countdown
            // of 5000 is registered that collapses it again.
            tbkTipMsg.Text = msg;
            if (tbkTipMsg.Visibility != System.Windows.Visibility.Visible)
            {
                tbkTipMsg.Visibility = System.Windows.Visibility.Visible;
            }
            AnimationHelper.DoublueAnimation(tbkTipMsg, OpacityProperty, 0, 1, 0.5);
            TimerRegister.RegisterCountDownTimer(tbkTipMsg, (timer) =>
            {
                // The callback can run more than once, but it acts only after the remaining time
                // reaches zero; the collapse goes through the Dispatcher so it runs on the
                // window's thread.
                if (timer.CountDownRemainTime <= 0)
                {
                    Dispatcher.BeginInvoke(new Action(() =>
                        {
                            tbkTipMsg.Visibility = System.Windows.Visibility.Collapsed;//隐藏页码压盖提示                     
                        }));
                }
            }, 5000, true);
        }
        /// <summary>
        /// 关闭视频通道
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void VideoPlayer_VideoClosed(object sender, EventArgs e)
        {
            // Closing the window raises Closed, and that handler does all the cleanup of the
            // player and the shared instance.
            Close();
        }
        /// <summary>
        /// 获取视频子设备
        /// </summary>
        /// <param name="videoObj"></param>
        /// <param name="streamNum">码流序号 1:主码流 2:辅码流 3-5:第三至第五码流</param>
        /// <returns></returns>
        private VMObjBase<MeteInstance> GetVideoStream(ObjMonitoredVM videoObj, int streamNum)
        {
            // Stream 1 is the object's FirstStreamMete. Streams 2 to 5 scan MetesView and take the
            // first entry whose template name contains the localized label for that stream. For
            // example, streamNum 3 returns the first entry whose name contains the LNG_ThirdStream
            // text. The match is case-sensitive and depends on the current language.
            switch (streamNum)
            {
                case 1:
                    // This can itself be null, and PlayVideo treats that as a failed lookup.
                    return videoObj.FirstStreamMete;
                case 2:
                    foreach (VMObjBase<MeteInstance> mete in videoObj.MetesView)
                    {
                        if (mete.Model.MeteTemplate.Name.Contains(IsFitLanguageService.GetString("LNG_SecondStream")))
                        {
                            return mete;
                        }
                    }
                    break;
                case 3:
                    foreach (VMObjBase<MeteInstance> mete in videoObj.MetesView)
                    {
                        if (mete.Model.MeteTemplate.Name.Contains(IsFitLanguageService.GetString("LNG_ThirdStream")))
                        {
                            return mete;
                        }
                    }
                    break;
                case 4:
                    foreach (VMObjBase<MeteInstance> mete in videoObj.MetesView)
                    {
                        if (mete.Model.MeteTemplate.Name.Contains(IsFitLanguageService.GetString("LNG_FourthStream")))
                        {
                            return mete;
                        }
                    }
                    break;
                case 5:
                    foreach (VMObjBase<MeteInstance> mete in videoObj.MetesView)
                    {
                        if (mete.Model.MeteTemplate.Name.Contains(IsFitLanguageService.GetString("LNG_FifthStream")))
                        {
                            return mete;
                        }
                    }
                    break;
                default:
                    break;
            }

            // Reached when no entry matches or the number is outside 1 to 5.
            return null;
        }

        #endregion
    }

   
}
