/*
 * Device status light driven by the Status dependency property. With IsShowAnimation on, which is
 * the default, the online state starts the lightStoryboard resource and the offline state stops
 * it. With the animation off, the brush scb is set to OnLineColor or OffLineColor instead. Status
 * changes go through StatusPropertyChanged to OnStatusChanged. The Loaded handler applies the
 * starting state, because the default value never fires the change callback.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace PelvaTro.Ctrl
{
    /// <summary>
    /// StatusPropertyChanged compares these as integers, OnLine as 0 and OffLine as 1.
    /// </summary>
    public enum DeviceStatus
    {
        OnLine,
        OffLine
    }
    /// <summary>
    /// StatusIndicatorBox.xaml 的交互逻辑
    /// </summary>
    public partial class StatusIndicatorBox : UserControl
    {
        public StatusIndicatorBox()
        {
            InitializeComponent();
            // The change callback does not run for the default OnLine value, so Loaded is what
            // first shows the state.
            this.Loaded += new RoutedEventHandler(StatusIndicatorBox_Loaded);
        }

        /// <summary>
        /// 控件加载的时候更行输出状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void StatusIndicatorBox_Loaded(object sender, RoutedEventArgs e)
        {
            this.OnStatusChanged();
        }

        /// <summary>
        /// 停止动画
        /// </summary>
        private void StopStoryboard()
        {
            // Looked up by key in this control's resources. A missing or non-Storyboard entry
            // makes the call do nothing.
            Storyboard sb = this.Resources["lightStoryboard"] as Storyboard;
            if (sb != null)
                sb.Stop();
        }

        /// <summary>
        /// 开始动画
        /// </summary>
        private void BeginStoryboard()
        {
            Storyboard sb = this.Resources["lightStoryboard"] as Storyboard;
            if (sb != null)
                sb.Begin();
        }

        /// <summary>
        /// 当状态状态改变的时候
        /// </summary>
        public void OnStatusChanged()
        {
            // scb is assigned only when IsShowAnimation is false, so the two color properties have
            // no effect while animation is on.
            if (this.Status == DeviceStatus.OnLine)
            {
                if (this.IsShowAnimation)
                    this.BeginStoryboard();
                else
                {
                    this.SetIndicatorColor(true);
                }
            }
            else
            {
                // With animation on, going offline only stops the storyboard. No color is set
                // here.
                if (this.IsShowAnimation)
                    this.StopStoryboard();
                else
                {
                    this.SetIndicatorColor(false);
                }
            }
        }

        /// <summary>
        /// 设置呼吸灯颜色
        /// </summary>
        /// <param name="bIsOnLine"></param>
        private void SetIndicatorColor(bool bIsOnLine)
        {
            if (bIsOnLine)
            {
                scb.Color = OnLineColor;
            }
            else
            {
                scb.Color = OffLineColor;
            }
        }

        /// <summary>
        /// 状态改变的时候
        /// </summary>
        /// <param name="dObj"></param>
        /// <param name="e"></param>
        private static void StatusPropertyChanged(DependencyObject dObj, DependencyPropertyChangedEventArgs e)
        {
            StatusIndicatorBox ctrl = dObj as StatusIndicatorBox;
            if (ctrl != null)
            {
                // Enum values convert to their underlying integers, so switching from OffLine to
                // OnLine compares 0 with 1 and calls OnStatusChanged.
                int iNew = Convert.ToInt32(e.NewValue);
                int iOld = Convert.ToInt32(e.OldValue);
                if (iNew != iOld)
                {
                    ctrl.OnStatusChanged();
                }
            }
        }

        public DeviceStatus Status
        {
            get { return (DeviceStatus)GetValue(StatusProperty); }
            set { SetValue(StatusProperty, value); }
        }

        /// <summary>
        /// BindsTwoWayByDefault lets a binding on Status write back without setting Mode=TwoWay.
        /// The starting value is OnLine.
        /// </summary>
        public static readonly DependencyProperty StatusProperty =
            DependencyProperty.Register(
           "Status", typeof(DeviceStatus), typeof(StatusIndicatorBox),
           new FrameworkPropertyMetadata(DeviceStatus.OnLine,
           FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
           new PropertyChangedCallback(StatusPropertyChanged)));


        public System.Windows.Media.Color OnLineColor
        {
            get { return (System.Windows.Media.Color)GetValue(OnLineColorProperty); }
            set { SetValue(OnLineColorProperty, value); }
        }

        /// <summary>
        /// Opaque default color (alpha 255), applied only when animation is off.
        /// </summary>
        public static readonly DependencyProperty OnLineColorProperty =
            DependencyProperty.Register(
           "OnLineColor", typeof(System.Windows.Media.Color), typeof(StatusIndicatorBox),
           new PropertyMetadata(Color.FromArgb(255, 3, 249, 59)));

        public System.Windows.Media.Color OffLineColor
        {
            get { return (System.Windows.Media.Color)GetValue(OffLineColorProperty); }
            set { SetValue(OffLineColorProperty, value); }
        }

        /// <summary>
        /// Opaque default offline color, also used only when animation is off.
        /// </summary>
        public static readonly DependencyProperty OffLineColorProperty =
            DependencyProperty.Register(
           "OffLineColor", typeof(System.Windows.Media.Color), typeof(StatusIndicatorBox),
           new PropertyMetadata(Color.FromArgb(255, 207, 213, 218)));

        public bool IsShowAnimation
        {
            get { return (bool)GetValue(IsShowAnimationProperty); }
            set { SetValue(IsShowAnimationProperty, value); }
        }

        /// <summary>
        /// Defaults to true. There is no change callback, so switching it takes effect on the next
        /// Status change or Loaded.
        /// </summary>
        public static readonly DependencyProperty IsShowAnimationProperty =
            DependencyProperty.Register(
           "IsShowAnimation", typeof(System.Boolean), typeof(StatusIndicatorBox),
           new PropertyMetadata(true));

    }
}
