/*
 * A WPF popup that, once built, starts a waiting animation and a 30-second countdown. The lambda
 * passed to the timer sends the message and remaining seconds to ShowMsg, and swaps in a "TimeOut"
 * message once time runs out. ShowMsg runs its text updates on the window's dispatcher thread.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace EasyPicMap.Windows
{
    public partial class WindowTip : System.Windows.Window
    {
        private Storyboard storyboard = null;
        /// <summary>
        /// Milliseconds; the timer lambda divides the remaining time by 1000, so 30000 shows as
        /// "30s".
        /// </summary>
        private const int videoConnectTimeout = 30000;   //访客预约到场事件视频窗口30s
        public WindowTip()
        {
            InitializeComponent();
            // Null when the "waiting" resource is absent or not a Storyboard; ShowWaiting checks
            // for this before starting it.
            storyboard = this.Resources["waiting"] as Storyboard;//影响播放的动画分镜  

            //加载正在识别中窗口
            ShowCountDownTimer(TelsaFen.Common.IsFitLanguageService.GetString("LNG_FaceSearching"));
        }


        private void ShowWaiting()
        {
            if (storyboard != null)
            {
                storyboard.Begin();
            }
            bdConnectTips.Visibility = Visibility.Visible;
            tbkConnectTips.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// 显示倒计时器
        /// </summary>
        /// <param name="msg"></param>
        public void ShowCountDownTimer(string msg)
        {
            ShowWaiting();
            TelsaFen.Thread.TimerRegister.RegisterCountDownTimer(this, (obj) =>
            {
                //更新UI倒计时
                ShowMsg(msg, Convert.ToInt32(obj.CountDownRemainTime / 1000), false);
                // On the final tick the normal message is written first, then replaced by
                // "TimeOut" and "0s".
                if (obj.CountDownRemainTime <= 0)
                {
                    //停止更新UI倒计时
                    storyboard.Stop();
                    ShowMsg("TimeOut", 0, true);
                }
            }, videoConnectTimeout);
        }

        /// <summary>
        /// 显示消息
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="seconds"></param>
        /// <param name="isStop"></param>
        void ShowMsg(string msg, int seconds, bool isStop)
        {
            Action action = () =>
            {
                if (!string.IsNullOrEmpty(msg))
                {
                    //VideoConnecting=正在接入 Connecting.., TimeOut=超时未接入
                    tbkConnectTips.Text = msg;

                }
                // A negative count leaves the countdown text as it was, just as an empty msg
                // leaves the tip text.
                if (seconds >= 0)
                {
                    tbkCountDownTime.Text = string.Format("{0}s", seconds);

                }
            };

            // Invoke blocks until the UI thread has run the action; on the UI thread it runs
            // directly.
            if (!Dispatcher.CheckAccess())
            {
                this.Dispatcher.Invoke(action);
            }
            else
            {
                action();
            }
        }
    }
}
