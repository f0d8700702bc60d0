/*
 * Waiting indicator that starts its animation and a thirty-second countdown as soon as it is
 * built, showing the searching text. A countdown callback updates the remaining seconds on each
 * tick. When the time reaches zero it stops the animation and shows a timeout message. ShowMsg
 * moves each update onto the UI thread, because the callback may arrive on another thread.
 */
using System;
using TelsaFen.Common;
using TelsaFen.Thread;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;


namespace EasyPicMap.UI.Ctrl
{
    /// <summary>
    /// WaitingTip.xaml 的交互逻辑
    /// </summary>
    public partial class WaitingTip : UserControl
    {
        #region Private Member

        /// <summary>
        /// 视频连接超时时间
        /// </summary>
        private const int videoConnectTimeout = 30000;

        /// <summary>
        /// Taken from the control's resources under the key waiting. It is null if that resource is
        /// missing or is not a Storyboard, and ShowWaiting allows for that.
        /// </summary>
        private Storyboard storyboard;

        #endregion

        /// <summary>
        /// 获取该错误提示控件
        /// </summary>
        public WaitingTip()
        {
            this.InitializeComponent();
            storyboard = this.Resources["waiting"] as Storyboard;
            this.ShowCountDownTimer(IsFitLanguageService.GetString("LNG_FaceSearching"));
        }

        /// <summary>
        /// 显示等待图标 和等待提示
        /// </summary>
        private void ShowWaiting()
        {
            //开始动画
            if (storyboard != null)
            {
                storyboard.Begin();
            }
            bdConnectTips.Visibility = Visibility.Visible;
            tbkConnectTips.Visibility = Visibility.Visible;
        }

        public void ShowCountDownTimer(string msg)
        {
            this.ShowWaiting();
            TimerRegister.RegisterCountDownTimer(this, new Action<TimerObject>(obj =>
            {
                // Remaining time is in milliseconds, so 30000 at the start shows as 30s.
                this.ShowMsg(msg, Convert.ToInt32(obj.CountDownRemainTime / 1000), false);
                if (obj.CountDownRemainTime <= 0)
                {
                    storyboard.Stop();
                    this.ShowMsg("TimeOut", 0, true);
                }
            }), WaitingTip.videoConnectTimeout);
        }

        /// <summary>
        /// 显示消息
        /// </summary>
        /// <param name="msg">消息文字</param>
        /// <param name="seconds">倒数计时时间</param>
        /// <param name="isStop">是否停止等待</param>
        private void ShowMsg(string msg, int seconds, bool isStop)
        {
            if (!this.Dispatcher.CheckAccess())
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    this.ShowMsg(msg, seconds, isStop);
                }));
            }
            else
            {
                if (!string.IsNullOrEmpty(msg))
                {
                    this.tbkConnectTips.Text = msg;
                }

                // Zero still counts, so the timeout path ends showing 0s; a negative value leaves
                // the last count on screen.
                if (seconds >= 0)
                {
                    this.tbkCountDownTime.Text = string.Format("{0}s", seconds);
                }
            }
        }
    }
}
