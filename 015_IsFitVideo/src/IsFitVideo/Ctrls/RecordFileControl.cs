using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Input;
using System.Windows.Resources;
using GARNOVIA.Common;
using TimeInterval = SolteVan.Ctrl.TimeInterval;


namespace IsFitVideo.Ctrls
{
    /// <summary>
    /// Hidden from the designer toolbox; the timeline is only built from code.
    /// </summary>
    [DesignTimeVisible(false)] 
    public class RecordFileControl : Canvas
    {
        #region Ctor
        /// <summary>
        /// 录像时间轴控件项
        /// </summary>
        public RecordFileControl()
            : base()
        {
            // The hover label is the only child; segments and alarm marks are drawn in OnRender
            // instead of being added as elements.
            Children.Add(tb);
            tb.Foreground = Brushes.Red;
            nScale = 12;
        }

        /// <summary>
        /// Hours shown on each side of the play point. With 12 the visible window is 24 hours, from
        /// FilePlayPointTime minus 12 h to plus 12 h.
        /// </summary>
        public int nScale = 12;
        #endregion

        #region 重载虚函数
        /// <summary>
        /// 安排坐标
        /// </summary>
        /// <param name="arrangeSize"></param>
        /// <returns></returns>
        protected override Size ArrangeOverride(Size arrangeSize)
        {
            // Pins the hover label 3 units above the bottom edge on every layout pass.
            SetBottom(tb, 3);
            return base.ArrangeOverride(arrangeSize);
        }
        #endregion

        #region 依赖属性 回放时间轴定点时间戳
        /// <summary>
        /// 文件回放定点时间戳
        /// </summary>
        public DateTime FilePlayPointTime
        {
            get { return (DateTime)GetValue(FilePlayPointTimeProperty); }
            set { SetValue(FilePlayPointTimeProperty, value); }
        }
        /// <summary>
        ///文件回放定点时间戳 
        ///  1，设置开始时间
        ///  2，计算总时间
        /// </summary>
        public static readonly DependencyProperty FilePlayPointTimeProperty =
            DependencyProperty.Register("FilePlayPointTime", typeof(DateTime), typeof(RecordFileControl), new PropertyMetadata(DateTime.MinValue, RecordFileControlPropertyChanged))
            ;
        /// <summary>
        /// 依赖属性变化回调
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void RecordFileControlPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RecordFileControl rfc = d as RecordFileControl;
            if (rfc != null)
            {
                DateTime dt = (DateTime)e.NewValue;
                // Values before 2000, including the default DateTime.MinValue, leave StartTime and
                // TotalSec untouched, so clearing the property does not move the window.
                if (dt.Year >= 2000)
                {
                    // Centres the window on the play point. With nScale 12 and a play point at
                    // 12:00, StartTime becomes 00:00 of the same day and TotalSec 43200.
                    rfc.StartTime = ((DateTime)e.NewValue).AddHours(-1 * rfc.nScale);
                    rfc.TotalSec = 3600 * rfc.nScale;
                    rfc.InvalidateVisual();
                }
            }
        }
        #endregion

        #region 添加时间段，遍历
        /// <summary>
        /// 添加录像时间段
        /// </summary>
        /// <param name="file"></param>
        public void AddItem(FileTimeSection file)
        {
            fileCollection.Add(file);
            this.InvalidateVisual();
        }

        /// <summary>
        /// 处理告警时间段
        /// </summary>
        /// <param name="ap"></param>
        public void AddAlarmPoint(AlarmPoint ap)
        {
            alarmPoints.Add(ap);
            this.InvalidateVisual();
        }

        
        /// <summary>
        /// 回调录像时间段，报警时间段
        /// </summary>
        /// <param name="dc"></param>
        protected override void OnRender(DrawingContext dc)
        {
            base.OnRender(dc);
            // Only segments and alarms overlapping [StartTime, endtime] are drawn; anything
            // outside is skipped rather than clipped. Until TotalSec is set it is 0, so endtime
            // equals StartTime.
            DateTime endtime = StartTime.AddSeconds(TotalSec);
            fileCollection.ForEach(x =>
            {
                if (x.StartTime > endtime) return;
                if (x.EndTime < StartTime) return;
                DrawFileSetionRect(x, dc);
            });
            alarmPoints.ForEach(arg =>
            {
                if (arg.Ap > endtime) return;
                if (arg.Ap < StartTime) return;
                DrawAlarmPointLine(arg, dc);
            });
        }

        /// <summary>
        /// DrawAlarmPointLine
        /// </summary>
        /// <param name="ap"></param>
        /// <param name="_dc"></param>
        private void DrawAlarmPointLine(AlarmPoint ap, DrawingContext _dc)
        {
            // Maps a time linearly onto the width. With TotalSec 86400 and width 864, an alarm
            // 3600 s after StartTime lands at x = 36.
            double x = (ap.Ap - StartTime).TotalSeconds / TotalSec * this.RenderSize.Width;
            _dc.DrawLine(new Pen(Brushes.Yellow, 1), new Point(x, 0), new Point(x, RenderSize.Height));
        }

        /// <summary>
        /// DrawFileSetionRect
        /// </summary>
        /// <param name="fc"></param>
        /// <param name="_dc"></param>
        private void DrawFileSetionRect(FileTimeSection fc, DrawingContext _dc)
        {
            // A segment that starts before the window is clamped to the left edge. Its end is not
            // clamped and may lie past the right edge.
            DateTime dt = fc.StartTime < StartTime ? StartTime : fc.StartTime;
            double from = (dt - StartTime).TotalSeconds / TotalSec * this.RenderSize.Width;

            // The extra unit keeps very short segments at least one unit wide.
            double to = (fc.EndTime - StartTime).TotalSeconds / TotalSec * this.RenderSize.Width + 1;
            _dc.DrawRectangle(new SolidColorBrush(Color.FromRgb(0x3f, 0x7d, 0xec)), null, new Rect(new Point(from, margin), new Point(to, RenderSize.Height - margin)));
            // The red play-point line is drawn inside the per-segment routine, so it appears only
            // when at least one visible segment exists. It is redrawn once for each such segment.
            if (FilePlayPointTime < StartTime || FilePlayPointTime > StartTime.AddSeconds(TotalSec))
                return;
            double m_dFilePlayPointX = (FilePlayPointTime - StartTime).TotalSeconds / TotalSec * this.RenderSize.Width;
            _dc.DrawLine(new Pen(Brushes.Red, 1.0), new Point(m_dFilePlayPointX, 0), new Point(m_dFilePlayPointX, RenderSize.Height));

        }
        #endregion

        #region General Attribute
        /// <summary>
        /// Gets or sets the start time.
        /// </summary>
        /// <value>The start time.</value>
        public DateTime StartTime
        {
            get;
            set;
        }
        /// <summary>
        /// 时间轴总体时长
        /// </summary>
        public double TotalSec { get;set; }
        #endregion

        #region AddArrange
        /// <summary>
        /// Adds the record file collection.
        /// </summary>
        /// <param name="files">The files.</param>
        public void AddArrange(IEnumerable<FileTimeSection> files)
        {
            foreach (FileTimeSection file in files)
            {
                AddItem(file);
            }
        }
        #endregion

        #region NotifyRefreash
        /// <summary>
        /// 刷新
        /// </summary>
        public void NotifyRefreash()
        {
            this.InvalidateVisual();
        }
        #endregion

        #region Events
        /// <summary>
        /// Occurs when [mouse move time].
        /// </summary>
        public EventHandler<MouseDownDateTimeEventArgs> OnMouseMoveTime;
        /// <summary>
        /// Called when [mouse leave].
        /// </summary>
        /// <param name="e">The <see cref="System.Windows.Input.MouseEventArgs"/> instance containing the event data.</param>
        protected override void OnMouseLeave(System.Windows.Input.MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            if (Onmouseout != null) Onmouseout(this, EventArgs.Empty);
            tb.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Called when [mouse down].
        /// </summary>
        /// <param name="e">The <see cref="System.Windows.Input.MouseButtonEventArgs"/> instance containing the event data.</param>
        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);

            if (OnSelected != null) OnSelected(this, EventArgs.Empty);

            if (e.LeftButton == MouseButtonState.Pressed)
            {
                Point current = e.GetPosition(this);
                // Clicks outside the control's width report no time. OnSelected has already been
                // raised by this point.
                if (current.X < 0 || current.X > RenderSize.Width)
                    return;
                if (MouseDownTimeChanged != null)
                {
                    // Converts x back to time with the same scale used for drawing. With width 864
                    // and TotalSec 86400, x = 432 gives StartTime plus 43200 s.
                    MouseDownTimeChanged(this, new MouseDownDateTimeEventArgs(StartTime.AddSeconds(current.X / RenderSize.Width * TotalSec)));
                }
            }
        }
        /// <summary>
        /// 如果有订阅OnMouseMoveTime则触发
        /// Called when [mouse move].
        /// </summary>
        /// <param name="e">The <see cref="System.Windows.Input.MouseEventArgs"/> instance containing the event data.</param>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            Point ptCur = e.GetPosition(this);
            // Leaving the width horizontally is treated like a mouse-out. The label is not hidden
            // here; only OnMouseLeave hides it.
            if (ptCur.X > RenderSize.Width || ptCur.X < 0)
            {
                if (Onmouseout != null) Onmouseout(this, EventArgs.Empty);
                return;
            }
            if (OnMouseMoveTime != null) 
            {
                OnMouseMoveTime(this, new MouseDownDateTimeEventArgs(StartTime.AddSeconds(ptCur.X / RenderSize.Width * TotalSec)));
            }
            // The label needs a real play point; at or before year 2000 only the time event is
            // raised.
            if (FilePlayPointTime.Year <= 2000)
                return;
            SetLeft(tb, ptCur.X);
            // The label time is measured from the centre as an offset from the play point, using
            // the span from timeInterValEm, not TotalSec. With OneHour (43200 s) and width 864, a
            // point 100 units right of centre shows the play point plus 5000 s. This equals the
            // time reported by OnMouseMoveTime only when both spans agree.
            double d = (ptCur.X - RenderSize.Width / 2d) * RenderTotalSecs(timeInterValEm) / RenderSize.Width;
            tb.Text = FilePlayPointTime.AddSeconds(d).ToString("HH:mm:ss");
            tb.Visibility = Visibility.Visible;
        }

        /// <summary>
        /// Renders the total secs.
        /// </summary>
        /// <param name="interval">The interval.</param>
        /// <returns></returns>
        public double RenderTotalSecs(TimeInterval interval)
        {
            // Each named interval maps to a fixed span, for example FiveMin to 3600 s. Any other
            // value is taken as minutes and multiplied by 60.
            switch (interval)
            {
                case TimeInterval.FiveMin: return 3600;
                case TimeInterval.TenMin: return 7200;
                case TimeInterval.ThirtyMin: return 21600;
                case TimeInterval.OneHour: return 43200;
                case TimeInterval.TwoHour: return 86400;
                default:
                    return (int)interval * 60;
            }
        }
        /// <summary>
        /// Occurs when [onmouseout].
        /// </summary>
        public event EventHandler<EventArgs> Onmouseout;
        /// <summary>
        /// Occurs when [on selected].
        /// </summary>
        public event EventHandler<EventArgs> OnSelected;
        /// <summary>
        /// Called when [mouse wheel].
        /// </summary>
        /// <param name="e">The <see cref="System.Windows.Input.MouseWheelEventArgs"/> instance containing the event data.</param>
        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            base.OnMouseWheel(e);
            if (NotifyIntervalChanged != null)
            {
                // A positive wheel delta reports true and any other delta reports false. The
                // control never changes its own scale here; subscribers decide.
                NotifyIntervalChanged(this, new IntervalEventArgs(e.Delta > 0 ? true : false));
            }
            // Marked handled so a surrounding scroll viewer does not also scroll.
            e.Handled = true;
        }

        /// <summary>
        /// Occurs when [notify interval changed].
        /// </summary>
        public event EventHandler<IntervalEventArgs> NotifyIntervalChanged;
        /// <summary>
        /// Occurs when [mouse down time changed].
        /// </summary>
        public event EventHandler<MouseDownDateTimeEventArgs> MouseDownTimeChanged;

        #endregion
        #region Variables Declaration
        /// <summary>
        /// 设备子项页面 对应的类
        /// </summary>
        public object Owner { get; set; }
        /// <summary>
        /// 回放时间轴 间隔值
        /// </summary>
        public TimeInterval timeInterValEm = TimeInterval.OneHour;
        /// <summary>
        /// 文件列表
        /// </summary>
        private List<FileTimeSection> fileCollection = new List<FileTimeSection>();
        /// <summary>
        ///  告警时间戳
        /// </summary>
        private List<AlarmPoint> alarmPoints = new List<AlarmPoint>();
        /// <summary>
        /// margin
        /// </summary>
        private double margin = 3;
        /// <summary>
        /// tb
        /// </summary>
        TextBlock tb = new TextBlock();
        #endregion

        #region public void Reset()
        /// <summary>
        /// Resets this instance.
        /// </summary>
        public void Reset()
        {
            // Clears the data and owner but keeps StartTime, TotalSec and the interval, so the
            // next data is drawn in the same window.
            Owner = null;
            DataContext = null;
            fileCollection.Clear();
            alarmPoints.Clear();
            InvalidateVisual();
        }
        #endregion

    }

    /// <summary>
    /// MouseDownDateTimeEventArgs
    /// </summary>
    public class MouseDownDateTimeEventArgs : EventArgs
    {
        private DateTime time;
        /// <summary>
        /// Gets the mouse date time.
        /// </summary>
        /// <value>The mouse date time.</value>
        public DateTime MouseDateTime { get { return time; } }
        /// <summary>
        /// Initializes a new instance of the <see cref="MouseDownDateTimeEventArgs"/> class.
        /// </summary>
        /// <param name="currentTime">The current time.</param>
        public MouseDownDateTimeEventArgs(DateTime currentTime)
        {
            time = currentTime;
        }
    }

    /// <summary>
    /// IntervalEventArgs ：时间间隔转换事件
    /// </summary>
    public class IntervalEventArgs : EventArgs
    {
        private bool _isZoom;
        /// <summary>
        /// Gets a value indicating whether this instance is zoom.
        /// </summary>
        /// <value><c>true</c> if this instance is zoom; otherwise, <c>false</c>.</value>
        public bool IsZoom { get { return _isZoom; } }
        /// <summary>
        /// Initializes a new instance of the <see cref="IntervalEventArgs"/> class.
        /// </summary>
        /// <param name="args">if set to <c>true</c> [args].</param>
        public IntervalEventArgs(bool args)
        {
            _isZoom = args;
        }
    }


    /// <summary>
    /// FileTimeSection 一段录像的时间轴
    /// </summary>
    public class FileTimeSection
    {
        /// <summary>
        /// Gets or sets the start time.
        /// </summary>
        /// <value>The start time.</value>
        public DateTime StartTime { get; set; }
        /// <summary>
        /// Gets or sets the end time.
        /// </summary>
        /// <value>The end time.</value>
        public DateTime EndTime { get; set; }
    }

    /// <summary>
    /// 时间轴上告警时刻
    /// </summary>
    public class AlarmPoint
    {
        private DateTime _ap;
        /// <summary>
        /// Ap
        /// </summary>
        public DateTime Ap { get { return _ap; } }
        /// <summary>
        /// Initializes a new instance of the <see cref="AlarmPoint"/> class.
        /// </summary>
        /// <param name="dt">The dt.</param>
        public AlarmPoint(DateTime dt)
        {
            _ap = dt;
        }
    }
}
