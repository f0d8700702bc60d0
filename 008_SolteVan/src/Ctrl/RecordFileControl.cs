/*
 * Draws a recording timeline on a canvas: blue bars for recorded file sections, yellow lines for
 * alarm points and an orange-red line for the play point, each placed by mapping a time to x as
 * (time - StartTime) / TotalSec * width. Setting the play point with a year of 2000 or later moves
 * the window through the property-changed callback; ChangedPlayPointTime then re-centres it. Mouse
 * events apply the reverse mapping and raise events carrying a DateTime, and the wheel raises a
 * zoom-direction event. Callers add sections and alarm points, which stay in lists until Reset.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace SolteVan.Ctrl
{
	/// <summary>
	/// 前端录像时间轴显示
	/// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
	public class RecordFileControl : Canvas
	{
        /// <summary>
        /// Public delegate field, not an event, so any caller can overwrite it; raised on each
        /// mouse move inside the width with the time under the cursor.
        /// </summary>
        public EventHandler<MouseDownDateTimeEventArgs> OnMouseMoveTime;

		/// <summary>
		/// Starts as the construction time and is otherwise set only by AddTimeSections.
		/// </summary>
		public DateTime MaxFileTime { get; set; }

        /// <summary>
        /// The setter drops times later than DateTime.Now, but only this wrapper checks that;
        /// SetValue and bindings reach the dependency property directly.
        /// </summary>
        public DateTime FilePlayPointTime
        {
            get { return (DateTime)GetValue(FilePlayPointTimeProperty); }
            set {
                if (value > DateTime.Now) return;
                SetValue(FilePlayPointTimeProperty, value); }
        }
        /// <summary>
        /// Defaults to DateTime.MinValue, whose year is below 2000, so the callback leaves the
        /// window alone until a real time is set.
        /// </summary>
        public static readonly DependencyProperty FilePlayPointTimeProperty =
            DependencyProperty.Register("FilePlayPointTime", typeof(DateTime), typeof(RecordFileControl), new PropertyMetadata(DateTime.MinValue, new PropertyChangedCallback(
                RecordFileControlPropertyChanged)));
        /// <summary>
        /// mouse out event
        /// </summary>
        public event EventHandler<EventArgs> Onmouseout;

        /// <summary>
        /// 单击事件
        /// </summary>
        public event EventHandler<EventArgs> OnSelected;

        /// <summary>
        /// 间隔改变事件。
        /// </summary>
        public event EventHandler<IntervalEventArgs> NotifyIntervalChanged;

        /// <summary>
        /// mouse down的时间值改变时。
        /// </summary>
        public event EventHandler<MouseDownDateTimeEventArgs> MouseDownTimeChanged;

        /// <summary>
        /// Left edge of the visible window; together with TotalSec it drives every time-to-pixel
        /// mapping.
        /// </summary>
        public DateTime StartTime { get; set; }

        public double TotalSec { get; set; }

        public object Owner { get; set; }
        /// <summary>
        /// 刻度。
        /// </summary>
        public int Scale = 12;

        /// <summary>
        /// Read only by OnMouseMove to choose the span used for the hover label.
        /// </summary>
        public TimeInterval TimeInterValue = TimeInterval.OneHour;

        /// <summary>
        /// 提示色刷。
        /// </summary>
        Brush hintBrush = Brushes.OrangeRed;

        System.Collections.Generic.List<FileTimeSection> fileCollection = new System.Collections.Generic.List<FileTimeSection>();
        System.Collections.Generic.List<AlarmPoint> alarmPoints = new System.Collections.Generic.List<AlarmPoint>();
        double margin = 1;
        /// <summary>
        /// Hover label showing the time under the cursor; it is a child of the canvas, so arrange
        /// positions it.
        /// </summary>
        TextBlock tbkMsg = new TextBlock();
        public RecordFileControl()
        {
            this.Children.Add(tbkMsg);

            tbkMsg.Foreground = hintBrush;
            Scale = 12;
            this.MaxFileTime = DateTime.Now;
        }

        protected override Size ArrangeOverride(Size arrangeSize)
        {
            // Reapplied on every arrange so the label stays 10 pixels above the bottom edge.
            SetBottom(tbkMsg, 10);
            return base.ArrangeOverride(arrangeSize);
        }

        private static void RecordFileControlPropertyChanged(System.Windows.DependencyObject d, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            RecordFileControl recordFileControl = d as RecordFileControl;
            if (recordFileControl != null)
            {
                // Guards against the default or placeholder times so they don't shift the window.
                if (((DateTime)e.NewValue).Year >= 2000)
                {
                    recordFileControl.UpdatePlayPointTime();
                }
            }
        }

        public void UpdatePlayPointTime()
        {
            // Puts the play point at the right edge. With Scale 12 and a point of 12:00, the
            // window runs from 00:00 for 43200 seconds.
            StartTime = FilePlayPointTime.AddHours(-1 * Scale);
            TotalSec = 3600 * Scale;
            this.InvalidateMeasure();
            this.InvalidateVisual();
        }

		/// <summary>
		/// 添加新录像片段。
		/// </summary>
		/// <param name="file">需要附加的文件片段</param>
		public void AddItem(FileTimeSection file)
		{
			this.fileCollection.Add(file);
			this.InvalidateVisual();
		}

		/// <summary>
		/// 添加录像片段区段
		/// </summary>
		/// <param name="lstSections"></param>
		public void AddTimeSections(System.Collections.Generic.List<FileTimeSection> lstSections)
		{
			foreach (var item in lstSections)
			{
				fileCollection.Add(item);
			}
			// Only the new batch is checked, so MaxFileTime is the latest end in this batch, not
			// in the whole collection.
			if (lstSections.Count > 0)
				this.MaxFileTime = lstSections.Max(item => item.EndTime);
			this.InvalidateVisual();
		}

		/// <summary>
		/// 添加一个警报点。
		/// </summary>
		/// <param name="ap">警报点</param>
		public void AddAlarmPoint(AlarmPoint ap)
		{
			alarmPoints.Add(ap);
			this.InvalidateMeasure();
			this.InvalidateVisual();
		}

		/// <summary>
		/// 更改点的时间。
		/// </summary>
		/// <param name="pointTime">Point time.</param>
		public void ChangedPlayPointTime(DateTime pointTime)
		{
			// Setting the property runs the callback first, which sets TotalSec and a left-edged
			// StartTime. The next line overrides StartTime to put the point in the centre, 6 hours
			// back with Scale 12. StartTime still moves if the setter rejected a future time.
			if (pointTime.Year > 1910)
			{
				FilePlayPointTime = pointTime;
				this.StartTime = pointTime.AddHours(-0.5 * Scale);
			}
		}

		protected override void OnRender(DrawingContext dc)
		{
			base.OnRender(dc);

			// Sections or points that only partly overlap the window are still drawn;
			// DrawFileSetionRect clips them.
			var endtime = this.StartTime.AddSeconds(this.TotalSec);

			fileCollection.ForEach(x =>
			{
				if (x.StartTime > endtime) return;
				if (x.EndTime < this.StartTime) return;
				this.DrawFileSetionRect(x, dc);
			});

			alarmPoints.ForEach(arg =>
			{
				if (arg.Ap > endtime) return;
				if (arg.Ap < this.StartTime) return;
				this.DrawAlarmPointLine(arg, dc);
			});
		}

        private void DrawAlarmPointLine(AlarmPoint ap, DrawingContext _dc)
        {
            // 计算开始渲染点。
            var x = ((ap.Ap - this.StartTime).TotalSeconds) / this.TotalSec * this.RenderSize.Width;
            _dc.DrawLine(new Pen(Brushes.Yellow, 1), new Point(x, 0), new Point(x, this.RenderSize.Height));
        }

		/// <summary>
		/// 渲染文件段。
		/// </summary>
		/// <param name="fc">文件时间段。</param>
		/// <param name="_dc">Dc由Xaml渲染的绘图环境。</param>
		private void DrawFileSetionRect(FileTimeSection fc, DrawingContext _dc)
		{
			// 计算开始渲染点。
			var x = fc.StartTime < this.StartTime ? this.StartTime : fc.StartTime;
			// Example: StartTime 00:00, TotalSec 43200, width 864, section 03:00–04:00 gives x1 =
			// 10800/43200*864 = 216. The next line gives x2 = 14400/43200*864 + 1 = 289; the extra
			// pixel keeps very short sections visible.
			var x1 = (x - this.StartTime).TotalSeconds / this.TotalSec * this.RenderSize.Width;
			var x2 = (fc.EndTime - this.StartTime).TotalSeconds / this.TotalSec * this.RenderSize.Width + 1;
			if (x2 > this.RenderSize.Width) x2 = this.RenderSize.Width;

            var fillBrush = new SolidColorBrush(Color.FromRgb(63, 125, 236));
			_dc.DrawRectangle(fillBrush, null, new Rect(new Point(x1, this.margin), new Point(x2, this.RenderSize.Height - this.margin)));

			// The play point line is drawn here, once for each visible section, so it appears only
			// while at least one section lies in the window.
			if (this.FilePlayPointTime < this.StartTime || this.FilePlayPointTime > this.StartTime.AddSeconds(this.TotalSec)) return;
			// 绘制点。
			var xp = (this.FilePlayPointTime - this.StartTime).TotalSeconds / this.TotalSec * this.RenderSize.Width;
			_dc.DrawLine(new Pen(hintBrush, 1), new Point(xp, 0), new Point(xp, this.RenderSize.Height));
		}

		/// <summary>
		/// Adds the arrange.
		/// </summary>
		/// <param name="files">Files.</param>
		public void AddArrange(System.Collections.Generic.IEnumerable<FileTimeSection> files)
		{
			foreach (var item in files)
			{
				this.AddItem(item);
			}
		}

		/// <summary>
		/// Notifies the refresh.
		/// </summary>
		public void NotifyRefresh()
		{
			this.InvalidateMeasure();
			this.InvalidateVisual();
		}

		#region 事件驱动开始
		protected override void OnMouseLeave(MouseEventArgs e)
		{
			base.OnMouseLeave(e);

			if (this.Onmouseout != null)
			{
				this.Onmouseout(this, EventArgs.Empty);
			}

			this.tbkMsg.Visibility = System.Windows.Visibility.Hidden;
		}

		protected override void OnMouseDown(MouseButtonEventArgs e)
		{
			base.OnMouseDown(e);

			// Raised for any mouse button; the time event below fires only for the left button.
			if (this.OnSelected != null) this.OnSelected(this, EventArgs.Empty);

			// 检查坐标是否正常。
			if (e.LeftButton == MouseButtonState.Pressed)
			{
				var mousePos = e.GetPosition(this);
				if (mousePos.X < 0 || mousePos.X > this.RenderSize.Width) return;

				if (this.MouseDownTimeChanged != null)
				{
					// Reverse mapping. Example: x 432 of width 864 with TotalSec 43200 gives
					// StartTime plus 21600 seconds.
					this.MouseDownTimeChanged(this, new MouseDownDateTimeEventArgs(this.StartTime.AddSeconds((mousePos.X / this.RenderSize.Width) * this.TotalSec)));
				}
			}
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);

            var mispos = e.GetPosition(this);
			// Leaving sideways raises Onmouseout but, unlike OnMouseLeave, leaves the label
			// visible.
			if (mispos.X > this.RenderSize.Width || mispos.X < 0)
			{
				if (this.Onmouseout != null) this.Onmouseout(this, EventArgs.Empty);
				return;
			}
            if (OnMouseMoveTime != null)
            {
                OnMouseMoveTime(this, new MouseDownDateTimeEventArgs(this.StartTime.AddSeconds((mispos.X / this.RenderSize.Width) * this.TotalSec)));
            }
			if (this.FilePlayPointTime.Year > 2000)
			{
				SetLeft(tbkMsg, mispos.X);
                // This label assumes the play point sits at the centre and uses the interval's
                // span, not StartTime and TotalSec. Example: OneHour gives 43200; x 648 of width
                // 864 gives (648-432)*43200/864 = 10800, so the label shows the play point plus 3
                // hours.
                double totalsec = (mispos.X - this.RenderSize.Width / 2) * this.RenderTotalSecs(TimeInterValue) / this.RenderSize.Width;
				tbkMsg.Text = this.FilePlayPointTime.AddSeconds(totalsec).ToString("HH:mm:ss");
				tbkMsg.Visibility = System.Windows.Visibility.Visible;
			}
		}

        /// <summary>
        /// Maps the zoom interval to the seconds spanned by the full width; the five named
        /// intervals map to 1, 2, 6, 12 and 24 hours.
        /// </summary>
        public double RenderTotalSecs (TimeInterval interval)
        {
            switch (interval)
            {
                case TimeInterval.FiveMin:
                    return 1 * 3600;
                case TimeInterval.TenMin:
                    return 2 * 3600;
                case TimeInterval.ThirtyMin:
                    return 6 * 3600;
                case TimeInterval.OneHour:
                    return 12 * 3600;
                case TimeInterval.TwoHour:
                    return 24 * 3600;
                default:
                    // Any other value is read as minutes.
                    return (int)interval * 60;
            }
        }

        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            base.OnMouseWheel(e);

            if (this.NotifyIntervalChanged != null)
            {
                // A positive delta (wheel away from the user) sends IsZoom true; the control
                // leaves the actual zoom change to the listener.
                NotifyIntervalChanged(this, new IntervalEventArgs(e.Delta > 0 ? true : false));
            }
            // Marks the wheel event handled so it stops bubbling to parent elements.
            e.Handled = true;
        }

		#endregion

		/// <summary>
		/// 重置控件。
		/// </summary>
		public void Reset()
		{
			// Clears the data only; StartTime, TotalSec, MaxFileTime and the play point keep their
			// values.
			this.Owner = null;
			this.DataContext = null;
			this.fileCollection.Clear();
			this.alarmPoints.Clear();
			this.InvalidateMeasure();
			this.InvalidateVisual();
		}
	}

    public class MouseDownDateTimeEventArgs : EventArgs
    {
        private DateTime time;
        public DateTime MouseDateTime
        {
            get { return time; }
        }

        public MouseDownDateTimeEventArgs(DateTime currentTime)
        {
            this.time = currentTime;
        }
    }

    public class IntervalEventArgs : EventArgs
    {
        private bool _isZoom;
        public bool IsZoom
        {
            get { return _isZoom; }
        }

        public IntervalEventArgs(bool args)
        {
            _isZoom = args;
        }
    }

    /// <summary>
    /// Nothing checks that EndTime comes after StartTime.
    /// </summary>
    public  class FileTimeSection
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
    public class AlarmPoint
    {
        private DateTime _ap;
        /// <summary>
        /// Fixed at construction; OnRender draws the point only when it falls inside the visible
        /// window.
        /// </summary>
        public DateTime Ap
        {
            get { return _ap; }
        }

        public AlarmPoint(DateTime dt)
        {
            _ap = dt;
        }
    }
}
