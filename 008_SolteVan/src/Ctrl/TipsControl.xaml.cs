/*
 * Shows a transient message banner. Show fills Message, fades the control in and starts a
 * countdown that hides it after delayHideTime. Hide fades it out and collapses it once the fade
 * ends. Hovering the grid reveals a close button that hides the banner early.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using TelsaFen.Animation;
using TelsaFen.Thread;

namespace SolteVan.Ctrl
{
    /// <summary>
    /// TipsControl.xaml 的交互逻辑
    /// </summary>
    public partial class TipsControl : UserControl
    {
        /// <summary>
        /// Passed to TimerRegister as the countdown length before the automatic Hide runs.
        /// </summary>
        private const int delayHideTime = 5000;

        #region 属性

        public string Message
        {
            get { return (string)GetValue(MessageProperty); }
            set { SetValue(MessageProperty, value); }
        }

        public static readonly DependencyProperty MessageProperty =
            DependencyProperty.Register("Message", typeof(string), typeof(TipsControl), new PropertyMetadata(""));

        #endregion

        public TipsControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 显示消息
        /// </summary>
        /// <param name="message">消息体</param>
        public void Show(string message)
        {
            Message = message;
            Visibility = Visibility.Visible;
            // The fade always starts from opacity 0, so a banner still shown from an earlier call
            // restarts from transparent.
            AnimationHelper.DoublueAnimation(this, OpacityProperty, 0.0, 1.0, 0.3);
            TimerRegister.RegisterCountDownTimer(this, timer =>
            {
                if (timer.CountDownRemainTime <= 0)
                {
                    // BeginInvoke queues Hide on the control's dispatcher thread, because the fade
                    // changes a dependency property that only that thread may set.
                    Dispatcher.BeginInvoke(new Action(Hide));
                }
            }, delayHideTime);
        }

        /// <summary>
        /// 隐藏
        /// </summary>
        public void Hide()
        {
            AnimationHelper.DoublueAnimation(this, OpacityProperty, 1.0, 0.0, 0.3, (sender, e) =>
            {
                // Collapsing only after the fade completes keeps the fade-out visible, and
                // Collapsed also frees the banner's layout space.
                Dispatcher.Invoke(new Action(() => { Visibility = Visibility.Collapsed; }));
            });
        }

        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            Hide();
        }

        private void Grid_MouseEnter(object sender, MouseEventArgs e)
        {
            btnClose.Visibility = Visibility.Visible;
        }

        private void Grid_MouseLeave(object sender, MouseEventArgs e)
        {
            // Hidden, not Collapsed, keeps the button's space, so the layout does not shift as the
            // pointer enters and leaves.
            btnClose.Visibility = Visibility.Hidden;
        }
    }
}
