/*
 * Shows a waiting overlay with a hint message and a live elapsed-seconds counter. ShowWaiting and
 * HideWaiting can be called from any thread, because both move to the control's dispatcher before
 * touching visuals. Showing records the start time. Each tick of the "waiting" storyboard then
 * recomputes the elapsed time into tbkSeconds, so the storyboard only sets how often the text
 * refreshes and the count itself comes from the wall clock. Hiding stops the storyboard and
 * collapses the control, and hiding again while collapsed does nothing.
 */
using System;

using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

using TelsaFen.Common;

namespace SolteVan.Ctrl
{
    /// <summary>
    /// WaitingBox.xaml 的交互逻辑
    /// </summary>
    public partial class WaitingBox : UserControl
    {
        #region Method
        private Storyboard storyboard;

        /// <summary>
        /// The default message is looked up once, when this static field is initialised, so a later
        /// language change does not alter the default.
        /// </summary>
        public static readonly DependencyProperty HintMessageProperty =
             DependencyProperty.Register("HintMessage", typeof(string), typeof(WaitingBox), new PropertyMetadata(IsFitLanguageService.GetString("LNG_WaitingDefault")));

        /// <summary>
        /// 提示信息
        /// </summary>
        public string HintMessage
        {
            get { return (string)GetValue(HintMessageProperty); }
            set { SetValue(HintMessageProperty, value); }

        }

        /// <summary>
        /// 开始等待时间
        /// </summary>
        private DateTime beginStoryboardTime = DateTime.Now;

        /// <summary>
        /// 等待是否开始
        /// </summary>
        public bool IsWaiting
        {
            get;
            set;
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="WaitingBox" /> class.
        /// </summary>
        public WaitingBox()
        {
            this.InitializeComponent();
            // The storyboard's CurrentTimeInvalidated event fires as its clock advances, and that
            // is what refreshes the seconds text while waiting.
            storyboard = Resources["waiting"] as Storyboard;
            storyboard.CurrentTimeInvalidated += new EventHandler(Storyboard_CurrentTimeInvalidated);
        }

        public void ShowWaiting()
        {
            // This overload always goes through Invoke, so HintMessage, a dependency property, is
            // read on the UI thread even when the caller is on another thread.
            this.Dispatcher.Invoke(new Action(() => this.ShowWaiting(this.HintMessage)));
        }
        /// <summary>
        /// 开启等待
        /// </summary>
        /// <param name="msg">等待信息</param>
        public void ShowWaiting(string msg)
        {
            if (!this.Dispatcher.CheckAccess())
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    this.ShowWaitingOnTop(msg);
                }));
            }
            else
            {
                this.ShowWaitingOnTop(msg);
            }
        }


        /// <summary>
        /// 开启等待
        /// </summary>
        private void ShowWaitingOnTop(string msg)
        {
            // IsWaiting becomes true here and false in HideWaitingOnBottom; its public setter can
            // also change it.
            this.IsWaiting = true;

            //通过datetime记录等待开始时间，通过当前时间减去开始时间得到等待时间
            this.beginStoryboardTime = DateTime.Now;
            //文本清0
            this.tbkSeconds.Text = "0s";
            if (storyboard != null)
            {
                // The property is written only when the text differs, so an unchanged message
                // leaves it untouched.
                if (this.HintMessage != msg)
                {
                    this.HintMessage = msg;
                }
                storyboard.Begin();
            }
            this.Visibility = Visibility.Visible;
        }

        /// <summary>
		/// 事件通知函数
		/// </summary>
		/// <param name="sender">Sender object</param>
		/// <param name="e">Event arguments</param>
		private void Storyboard_CurrentTimeInvalidated(object sender, EventArgs e)
        {
            // Exceptions from a tick are swallowed so that a failed text update cannot escape the
            // storyboard's event.
            try
            {
                OnTimeChanged();
            }
            catch
            {

            }
        }

        /// <summary>
        /// 时间改变
        /// </summary>
        private void OnTimeChanged()
        {
            // Elapsed time is measured from beginStoryboardTime. Values under 0.1 get 0.1 added so
            // the first ticks do not read "0.0s": for example, 0.02 becomes 0.12 and displays as
            // "0.1s".
            double seconds = ((DateTime.Now) - beginStoryboardTime).TotalSeconds;
            if (seconds < 0.1)
                seconds += 0.1;

            // Invoke is synchronous, which lets HideWaiting update the text even when it calls
            // this before switching to the UI thread.
            tbkSeconds.Dispatcher.Invoke(new Action(() =>
            {
                tbkSeconds.Text = seconds.ToString("0.0") + "s";
            }));
        }

        /// <summary>
        /// 关闭等待
        /// </summary>
        public void HideWaiting()
        {
            // Refreshing the counter before hiding leaves the final elapsed time shown in
            // tbkSeconds.
            this.OnTimeChanged();
            if (!this.Dispatcher.CheckAccess())
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    this.HideWaitingOnBottom();
                }));
            }
            else
            {
                this.HideWaitingOnBottom();
            }
        }

        /// <summary>
        /// 设置等待窗口的背景颜色
        /// </summary>
        public void SetctrlWaitingBoxBackGround(System.Windows.Media.Color incolor)
        {
            this.ctrlWaitingBox.Background = new System.Windows.Media.SolidColorBrush(incolor);
            this.borderBackgroup.Background = new System.Windows.Media.SolidColorBrush(incolor);
            this.borderBackgroup.BorderBrush = new System.Windows.Media.SolidColorBrush(incolor);
        }

        /// <summary>
        /// 关闭等待
        /// </summary>
        private void HideWaitingOnBottom()
        {
            // The early return makes repeated hides harmless and leaves IsWaiting unchanged when
            // the control is already hidden.
            if (this.Visibility == Visibility.Collapsed)
                return;

            this.IsWaiting = false;
            if (storyboard != null)
            {
                storyboard.Stop();
            }
            this.Visibility = Visibility.Collapsed;
        }
        #endregion
    }
}
