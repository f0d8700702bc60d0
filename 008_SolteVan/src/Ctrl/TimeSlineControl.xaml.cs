/*
 * Draws a horizontal time ruler on a Canvas: a vertical center marker labelled with MidTime's full
 * date and time, plus short HH:mm ticks spaced by the current TimeInterval, with the whole width
 * covering RenderTotalSecs of that interval. Dragging with the left button moves MidTime so the
 * time under the pointer follows it. The wheel, NarrowRange/EnlargeRange and ZoomIn/ZoomOut change
 * the interval, and hovering shows the time under the pointer in a hint TextBlock. MidTime stays
 * at or before the current time and can be set from outside through SetMidTime or the
 * MidTimePublished dependency property. Drag state (IsMouseDown, the pressed point and the drag
 * anchor) is set on mouse down and cleared by RaiseChangeTimeMouseUp.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.ComponentModel;

namespace SolteVan.Ctrl
{
    [DesignTimeVisible(false)]
    public class TimeSlineControl : System.Windows.Controls.Canvas 
    {
        /// <summary>
        /// Bindable entry point for MidTime: every change runs OnMidTimePublishedChangedCallback,
        /// which calls SetMidTime. The default is DateTime.Now, read once when the property is
        /// registered. Bindings and SetValue bypass the CLR wrapper's future-time check, but
        /// MidTime's own setter still drops future times.
        /// </summary>
        public static readonly System.Windows.DependencyProperty MidTimePublishedProperty = System.Windows.DependencyProperty.Register("MidTimePublished", typeof(System.DateTime), typeof(TimeSlineControl), new System.Windows.PropertyMetadata(System.DateTime.Now, new System.Windows.PropertyChangedCallback(TimeSlineControl.OnMidTimePublishedChangedCallback)));
        /// <summary>
        /// Backing delegate for NotifyMidTimeChanged; the MidTime setter raises it only while no
        /// drag is in progress.
        /// </summary>
        private System.EventHandler<System.EventArgs> notifyMidTimeChanged;
        /// <summary>
        /// 控件显示的中间时间有变化事件
        /// </summary>
        public event System.EventHandler<System.EventArgs> NotifyMidTimeChanged
        {
            // Adds the handler without a lock: it combines the handler with the delegate read last
            // and retries if another thread replaced the field in between, which CompareExchange
            // reports by returning a different delegate. The remove accessors and the other three
            // events use the same loop.
            add
            {
                System.EventHandler<System.EventArgs> eventHandler = this.notifyMidTimeChanged;
                System.EventHandler<System.EventArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    eventHandler = System.Threading.Interlocked.CompareExchange<System.EventHandler<System.EventArgs>>(ref this.notifyMidTimeChanged, (System.EventHandler<System.EventArgs>)System.Delegate.Combine(eventHandler2, value), eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
            remove
            {
                System.EventHandler<System.EventArgs> eventHandler = this.notifyMidTimeChanged;
                System.EventHandler<System.EventArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    eventHandler = System.Threading.Interlocked.CompareExchange<System.EventHandler<System.EventArgs>>(ref this.notifyMidTimeChanged, (System.EventHandler<System.EventArgs>)System.Delegate.Remove(eventHandler2, value), eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
        }

        /// <summary>
        /// Raised by the IntervalEM setter only when the interval actually changes.
        /// </summary>
        private System.EventHandler<System.EventArgs> intervalChanged;
        /// <summary>
        /// 控制的视频范围级别变化事件
        /// </summary>
        public event System.EventHandler<System.EventArgs> IntervalChanged
        {
            add
            {
                System.EventHandler<System.EventArgs> eventHandler = this.intervalChanged;
                System.EventHandler<System.EventArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    eventHandler = System.Threading.Interlocked.CompareExchange<System.EventHandler<System.EventArgs>>(ref this.intervalChanged, (System.EventHandler<System.EventArgs>)System.Delegate.Combine(eventHandler2, value), eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
            remove
            {
                System.EventHandler<System.EventArgs> eventHandler = this.intervalChanged;
                System.EventHandler<System.EventArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    eventHandler = System.Threading.Interlocked.CompareExchange<System.EventHandler<System.EventArgs>>(ref this.intervalChanged, (System.EventHandler<System.EventArgs>)System.Delegate.Remove(eventHandler2, value), eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
        }

        /// <summary>
        /// Raised by RaiseChangeTimeMouseUp on every mouse-up over the control, and from
        /// CheckMouseUp when a drag is still open; IsMouseDown is already false when handlers run.
        /// </summary>
        private System.EventHandler<System.EventArgs> changeTimeMouseUp;
        /// <summary>
        /// 控制器滑动鼠标松开事件
        /// </summary>
        public event System.EventHandler<System.EventArgs> OnChangeTimeMouseUp
        {
            add
            {
                System.EventHandler<System.EventArgs> eventHandler = this.changeTimeMouseUp;
                System.EventHandler<System.EventArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    eventHandler = System.Threading.Interlocked.CompareExchange<System.EventHandler<System.EventArgs>>(ref this.changeTimeMouseUp, (System.EventHandler<System.EventArgs>)System.Delegate.Combine(eventHandler2, value), eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
            remove
            {
                System.EventHandler<System.EventArgs> eventHandler = this.changeTimeMouseUp;
                System.EventHandler<System.EventArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    eventHandler = System.Threading.Interlocked.CompareExchange<System.EventHandler<System.EventArgs>>(ref this.changeTimeMouseUp, (System.EventHandler<System.EventArgs>)System.Delegate.Remove(eventHandler2, value), eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
        }	
        /// <summary>
        /// Raised on a left-button press after the drag anchor and MouseDownMidTime have been
        /// recorded.
        /// </summary>
        private System.EventHandler<System.EventArgs> changeTimeMouseDown;

        /// <summary>
        /// 控制器滑动鼠标按下事件
        /// </summary>
        public event System.EventHandler<System.EventArgs> OnChangeTimeMouseDown
        {
            add
            {
                System.EventHandler<System.EventArgs> eventHandler = this.changeTimeMouseDown;
                System.EventHandler<System.EventArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    eventHandler = System.Threading.Interlocked.CompareExchange<System.EventHandler<System.EventArgs>>(ref this.changeTimeMouseDown, (System.EventHandler<System.EventArgs>)System.Delegate.Combine(eventHandler2, value), eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
            remove
            {
                System.EventHandler<System.EventArgs> eventHandler = this.changeTimeMouseDown;
                System.EventHandler<System.EventArgs> eventHandler2;
                do
                {
                    eventHandler2 = eventHandler;
                    eventHandler = System.Threading.Interlocked.CompareExchange<System.EventHandler<System.EventArgs>>(ref this.changeTimeMouseDown, (System.EventHandler<System.EventArgs>)System.Delegate.Remove(eventHandler2, value), eventHandler2);
                }
                while (eventHandler != eventHandler2);
            }
        }
        /// <summary>
        /// Playback control kept in step by NarrowRange, EnlargeRange and UpdateRecordFileTime;
        /// those methods dereference it, so it must be assigned before the wheel is used.
        /// </summary>
        internal RecordFileControl ctrlRecordFile;
        /// <summary>
        /// Hover hint showing the time under the pointer; its left edge follows the pointer in
        /// OnMouseMove and its bottom is pinned in ArrangeOverride.
        /// </summary>
        TextBlock tbkHintTime = new TextBlock();
        /// <summary>
        /// Height in pixels of each tick mark at the bottom edge.
        /// </summary>
        double lineH = 6;
        TimeInterval timeInterValEm = TimeInterval.OneHour;
        private System.Windows.Media.Brush _lineBrush = System.Windows.Media.Brushes.White;
        Brush hintBrush = Brushes.OrangeRed;
        /// <summary>
        /// Rolling tick offset stepped by GetOffSetValue, cycling through -10 to 10.
        /// </summary>
        int rangeOffsetValue = 10;
        // the Mouse x Y
        Point currentMousdownP;
      
        // the Mouse x Y point time
        DateTime currentDownTimePoint;
        /// <summary>
        /// Mouse Down时,当前的时间
        /// </summary>
        public DateTime MouseDownMidTime { get; set; }
        /// <summary>
        /// Mouse Move时,当前的时间
        /// </summary>
        public DateTime MouseMoveMidTime { get; set; }
        /// <summary>
        /// True from a left-button press until RaiseChangeTimeMouseUp; while true, mouse moves drag
        /// the ruler and MidTime changes raise no NotifyMidTimeChanged.
        /// </summary>
        public bool IsMouseDown { get; set; }
        
        // the control middle need to display time
        DateTime mouseDownMoveMidTime = DateTime.Now;
        /// <summary>
        /// Backing value for MidTime; write it through the property so the future-time guard, the
        /// redraw and the notification all take place.
        /// </summary>
        DateTime _midTime = DateTime.Now;

        /// <summary>
        /// 获取控件显示的中间时间点
        /// </summary>
        public DateTime MidTime
        {
            get { return _midTime; }
            private set
            {
                // A time later than now is dropped silently, keeping the previous value and
                // raising nothing.
                if (value <= DateTime.Now)
                {
                    _midTime = value;
                    // Arrange and render are both invalidated so OnRender redraws the ticks around
                    // the new center.
                    this.InvalidateArrange();
                    this.InvalidateVisual();
                    //  call event
                    if (notifyMidTimeChanged != null && !IsMouseDown)
                    {
                        notifyMidTimeChanged(this, EventArgs.Empty);
                    }
                }
            }
        }

        public TimeSlineControl()
            : base()
        {
            this.MinHeight = 30;
            currentDownTimePoint = _midTime;
            this.Children.Add(tbkHintTime);
            tbkHintTime.Foreground = hintBrush;
            this.MouseDownMidTime = DateTime.Now;
        }
        protected override System.Windows.Size ArrangeOverride(System.Windows.Size arrangeSize)
        {
            // arrange text position
            Canvas.SetBottom(tbkHintTime, 10);
            return base.ArrangeOverride(arrangeSize);
        }
        public TimeInterval IntervalEM
        {
            get { return timeInterValEm; }
            // A real change resets the pressed point to (0,0) so OnRender's bounds check lets the
            // redraw through, re-anchors the pressed time on MidTime and raises IntervalChanged;
            // setting the same value does nothing.
            set
            {
                if (timeInterValEm != value)
                {
                    this.timeInterValEm = value;
                    currentMousdownP = new Point(0, 0);
                    this.currentDownTimePoint = MidTime;
                    this.InvalidateVisual();
                    if (this.intervalChanged != null)
                    {
                        this.intervalChanged(this, EventArgs.Empty);
                    }
                }
            }
        }
        
        /// <summary>
        /// Draws nothing when the last pressed or dragged point lies outside the control's width;
        /// that point is reset to (0,0) on mouse-up, by SetMidTime and on interval changes.
        /// perSecWidth is pixels per second: a 720 px control at OneHour gives 720 / 43200 = 1/60
        /// px, one pixel per minute.
        /// </summary>
        protected override void OnRender(DrawingContext dc)
        {
            base.OnRender(dc);

            // contorl time avg width
            double perSecWidth = this.RenderSize.Width / RenderTotalSecs(timeInterValEm);

            if (currentMousdownP.X < 0 || currentMousdownP.X > this.RenderSize.Width)
            {
                // no refersh
                return;
            }

            // find the reander time
            DateTime reanderTime = FindMidLeftRenderTime(MidTime);

            // MidTime sits at the horizontal center; ticks are laid out left and right from the
            // rounded-down time.
            DrawAbsLine(reanderTime, this.RenderSize.Width / 2, perSecWidth, dc);
        }

        /// <summary>
        /// Wheel up narrows the span and wheel down widens it; marking the event handled keeps
        /// other elements from acting on the same wheel turn.
        /// </summary>
        protected override void OnPreviewMouseWheel(MouseWheelEventArgs e)
        {
            if (e.Delta > 0)
            {
                NarrowRange();//向上滚动，时间间隔变短

            }
            else
            {
                EnlargeRange();//向下滚动，时间间隔变大
            }
            e.Handled = true;
            base.OnPreviewMouseWheel(e);
        }
       
        //缩小时间范围
        public void NarrowRange()
        {
            // Steps one interval shorter and divides the RecordFileControl scale by the same ratio
            // as the total span. RenderTotalSecs drops from 7200 to 3600, 21600 to 7200, 43200 to
            // 21600 and 86400 to 43200, hence /2, /3, /2, /2. At FiveMin nothing changes, but the
            // play point is still refreshed.
            switch (this.IntervalEM)
            {
                case TimeInterval.TenMin:
                    this.ctrlRecordFile.Scale = ctrlRecordFile.Scale / 2;
                    ctrlRecordFile.TimeInterValue = TimeInterval.FiveMin;
                    this.IntervalEM = TimeInterval.FiveMin;
                    break;
                case TimeInterval.ThirtyMin:
                    this.ctrlRecordFile.Scale = ctrlRecordFile.Scale / 3;
                    ctrlRecordFile.TimeInterValue = TimeInterval.TenMin;
                    this.IntervalEM = TimeInterval.TenMin;
                    break;
                case TimeInterval.OneHour:
                    this.ctrlRecordFile.Scale = ctrlRecordFile.Scale / 2;
                    ctrlRecordFile.TimeInterValue = TimeInterval.ThirtyMin;
                    this.IntervalEM = TimeInterval.ThirtyMin;
                    break;
                case TimeInterval.TwoHour:
                    this.ctrlRecordFile.Scale = ctrlRecordFile.Scale / 2;
                    ctrlRecordFile.TimeInterValue = TimeInterval.OneHour;
                    this.IntervalEM = TimeInterval.OneHour;
                    break;
                default:
                    break;
            }
            UpdateRecordFileTime();
        }

        //放大时间范围
        public void EnlargeRange()
        {
            // Reverse of NarrowRange: the scale is multiplied by 2, 3, 2 and 2 as the span grows;
            // TwoHour is the widest and is left alone, though the play point is still refreshed.
            switch (this.IntervalEM)
            {
                case TimeInterval.FiveMin:
                    this.ctrlRecordFile.Scale = ctrlRecordFile.Scale * 2;
                    ctrlRecordFile.TimeInterValue = TimeInterval.TenMin;
                    this.IntervalEM = TimeInterval.TenMin;
                    break;
                case TimeInterval.TenMin:
                    this.ctrlRecordFile.Scale = ctrlRecordFile.Scale * 3;
                    ctrlRecordFile.TimeInterValue = TimeInterval.ThirtyMin;
                    this.IntervalEM = TimeInterval.ThirtyMin;
                    break;
                case TimeInterval.ThirtyMin:
                    this.ctrlRecordFile.Scale = ctrlRecordFile.Scale * 2;
                    ctrlRecordFile.TimeInterValue = TimeInterval.OneHour;
                    this.IntervalEM = TimeInterval.OneHour;
                    break;
                case TimeInterval.OneHour:
                    this.ctrlRecordFile.Scale = ctrlRecordFile.Scale * 2;
                    ctrlRecordFile.TimeInterValue = TimeInterval.TwoHour;
                    this.IntervalEM = TimeInterval.TwoHour;
                    break;
                default:
                    break;
            }
            UpdateRecordFileTime();
        }

        /// <summary>
        /// Sends MidTime, shifted by a few ticks from GetOffSetValue, to the playback control as
        /// its play point.
        /// </summary>
        private void UpdateRecordFileTime()
        {
            DateTime time = new DateTime(MidTime.Ticks + GetOffSetValue());
            ctrlRecordFile.ChangedPlayPointTime(time);
        }
        //获取回放的偏移值
        private int GetOffSetValue()
        {
            // Returns 10 first, then -10, -9 and so on up to 10, then wraps back to -10, so
            // consecutive calls never return the same offset. In 100 ns ticks the shift is at most
            // one microsecond.
            if (rangeOffsetValue > 10)
            {
                rangeOffsetValue = -10;
            }
            return rangeOffsetValue++;
        }

        private void DrawAbsLine(DateTime lefMidTime, double midPosition, double perSecWidth, System.Windows.Media.DrawingContext _dc)
        {

            // Skips drawing for a start time before the year 2000, which includes the
            // DateTime.MinValue that FindMidLeftRenderTime returns for unknown intervals.
            if (lefMidTime.Year < 2000)
            {
                return;
            }

            // A near-zero scale, such as a zero-width control, also stops drawing, because
            // otherwise the tick loops below would barely advance.
            if (perSecWidth <= 0.00001)
            {
                return;
            }

            DrawMidText(_dc);

            // The first tick lies left of center by its distance from MidTime. Example: width 720
            // at OneHour with MidTime 10:45:00 rounds down to 10:00:00; 2700 s × 1/60 px is 45 px,
            // so the first tick is at 360 - 45 = 315.
            double tempPosition = midPosition - (MidTime - lefMidTime).TotalSeconds * perSecWidth;
            double firstRenderPosition = tempPosition;
            DateTime firstRenderTime = lefMidTime;
            // left
            while (tempPosition > 0)
            {
                // Each tick gets an HH:mm label centered above a short line at the bottom edge;
                // the step is the interval's integer value times 60 seconds.
                FormattedText text = new FormattedText(lefMidTime.ToString("HH:mm"), System.Globalization.CultureInfo.CurrentCulture, System.Windows.FlowDirection.LeftToRight, new Typeface("Verdana"), 10, Brushes.White);
                _dc.DrawText(text, new Point(tempPosition - text.Width / 2, this.RenderSize.Height - lineH - text.Height-2));
                _dc.DrawLine(new System.Windows.Media.Pen(_lineBrush, 1), new Point(tempPosition, this.RenderSize.Height), new Point(tempPosition, this.RenderSize.Height - lineH));
                tempPosition -= (int)timeInterValEm * 60 * perSecWidth;
                lefMidTime = lefMidTime.AddSeconds(-(int)timeInterValEm * 60);
            }

            // The right pass starts one step past the first tick so that tick is not drawn twice,
            // and it includes a tick landing exactly on the right edge.
            tempPosition = firstRenderPosition + (int)timeInterValEm * 60 * perSecWidth;
            lefMidTime = firstRenderTime.AddSeconds((int)timeInterValEm * 60);
            // right
            while(tempPosition <= this.RenderSize.Width)
            {
                FormattedText text = new FormattedText(lefMidTime.ToString("HH:mm"), System.Globalization.CultureInfo.CurrentCulture, System.Windows.FlowDirection.LeftToRight, new Typeface("Verdana"), 10, Brushes.White);
                _dc.DrawText(text, new Point(tempPosition - text.Width / 2, this.RenderSize.Height - lineH - text.Height-2));
                _dc.DrawLine(new System.Windows.Media.Pen(_lineBrush, 1), new Point(tempPosition, this.RenderSize.Height), new Point(tempPosition, this.RenderSize.Height - lineH));
                tempPosition += (int)timeInterValEm * 60 * perSecWidth;
                lefMidTime = lefMidTime.AddSeconds((int)timeInterValEm * 60);
            }
        }

        private void DrawMidText(System.Windows.Media.DrawingContext _dc)
        {
            // Draws the bottom baseline, the full-height center marker in the hint brush, and
            // MidTime's date and time centered at the top.
            FormattedText m_String = new FormattedText(MidTime.ToString("yyyy-MM-dd HH:mm:ss"), System.Globalization.CultureInfo.CurrentCulture, System.Windows.FlowDirection.LeftToRight, new Typeface("Verdana"), 11, hintBrush);
            _dc.DrawLine(new System.Windows.Media.Pen(_lineBrush, 1), new Point(0, this.RenderSize.Height), new Point(this.RenderSize.Width, this.RenderSize.Height));
            _dc.DrawLine(new System.Windows.Media.Pen(hintBrush, 1), new Point(this.RenderSize.Width / 2, this.RenderSize.Height), new Point(this.RenderSize.Width / 2, 0));
            _dc.DrawText(m_String, new Point(this.RenderSize.Width / 2 - m_String.Width / 2, 2));
            
        }

        private DateTime FindMidLeftRenderTime(DateTime _midReanderTime)
        {
            // Rounds the center time down to a tick and drops seconds by formatting and reparsing
            // the string. OneHour turns 10:47:30 into 10:00:00; TwoHour turns 13:20 into 12:00
            // because 13 % 2 is 1. For the three minute-based intervals, the minute is reduced by
            // its remainder modulo the interval's integer value.
            switch (timeInterValEm)
            {
                case TimeInterval.FiveMin:
                case TimeInterval.TenMin:
                case TimeInterval.ThirtyMin:
                    int reanderTime_Minute = _midReanderTime.Minute % (int)this.timeInterValEm;
                    return DateTime.Parse(_midReanderTime.AddMinutes(-reanderTime_Minute).ToString("yyyy-MM-dd HH:mm:00"));
                case TimeInterval.OneHour:
                    return DateTime.Parse(_midReanderTime.ToString("yyyy-MM-dd HH:00:00"));
                case TimeInterval.TwoHour:
                    int reanderTime_TwoHour = _midReanderTime.Hour % 2;
                    return DateTime.Parse(_midReanderTime.AddHours(-reanderTime_TwoHour).ToString("yyyy-MM-dd HH:00:00"));
                default:
                    return DateTime.MinValue;
            }
        }

        public double RenderTotalSecs(TimeInterval interval)//总的秒数
        {
            // Seconds covered by the full width for each known interval; any other value falls
            // back to its integer value times 60.
            switch (interval)
            {
                case TimeInterval.FiveMin:
                    return 3600;
                case TimeInterval.TenMin:
                    return 7200;
                case TimeInterval.ThirtyMin:
                    return 21600;
                case TimeInterval.OneHour:
                    return 43200;
                case TimeInterval.TwoHour:
                    return 86400;
                default:
                    return ((int)interval) * 60;
            }
        }

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);
            // Starts a drag only for the left button. It records the pressed point and, when
            // MidTime is after 2000, stores the time under the pointer as the anchor OnMouseMove
            // drags from. MouseDownMidTime keeps the center time as it was before the drag.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                IsMouseDown = true;
                currentMousdownP = e.GetPosition(this);
                double sec = GetMouseRelativeMidSeconds(currentMousdownP);
                DateTime pointDt = MidTime;
                if (pointDt.Year > 2000)
                {
                    currentDownTimePoint = MidTime.AddSeconds(sec);
                    mouseDownMoveMidTime = currentDownTimePoint;
                }
                this.MouseDownMidTime = MidTime;
                if (changeTimeMouseDown != null)
                {
                    changeTimeMouseDown(this, EventArgs.Empty);
                }
            }
        }

        protected override void OnMouseEnter(MouseEventArgs e)
        {
            // Capturing on entry routes mouse input to this control until ReleaseMouseCapture runs
            // on leave or on a move outside its bounds.
            Mouse.Capture(this);
            this.Cursor = Cursors.Hand;
            base.OnMouseEnter(e);
        }

        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            // Every button release ends the drag and raises OnChangeTimeMouseUp, whether or not a
            // press started here.
            e.Handled = true;
            this.RaiseChangeTimeMouseUp();
            base.OnMouseUp(e);
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            this.ReleaseMouseCapture();
            this.Cursor = null;
           
            this.tbkHintTime.Visibility = Visibility.Hidden;
        }

        public void SetTipTimeVisiable(Visibility vb)
        {
            this.tbkHintTime.Visibility = vb;
        }
        protected override void OnMouseMove(MouseEventArgs e)
        {
            e.Handled = true;
            Point mousePoint = e.GetPosition(this);

            // Moves reported with another element as the source, such as the hint TextBlock, are
            // ignored.
            if (!e.Source.Equals(this))
                return;
            // if over control area
            if (!IsMouseOver || mousePoint.X > this.RenderSize.Width || mousePoint.X < 0 || mousePoint.Y > this.RenderSize.Height || mousePoint.Y < 0)
            {
                // Outside the control's bounds the capture is dropped and nothing else happens.
                this.ReleaseMouseCapture();
                this.Cursor = null;
                return;
            }

            // change mid time
            if (IsMouseDown && e.LeftButton == MouseButtonState.Pressed)
            {
                // Here the value is seconds per pixel. Setting MidTime to anchor - (x - W/2) ×
                // s/px keeps the pressed time under the pointer. Example: width 720 at OneHour
                // gives 60 s/px; pressing at x 400 puts the anchor 2400 s after MidTime, and
                // moving to x 460 sets MidTime 3600 s before its value at the press, one hour for
                // 60 px to the right.
                double perSecWidth = RenderTotalSecs(timeInterValEm) / this.RenderSize.Width;
                MidTime = mouseDownMoveMidTime.AddSeconds(-(mousePoint.X - this.RenderSize.Width / 2) * perSecWidth);
                // The dragged point keeps OnRender's bounds check satisfied.
                currentMousdownP = mousePoint;
            }

            // Once the center reaches the present it is pinned there and the hover hint is left
            // unchanged.
            if (MidTime >= DateTime.Now)
            {
                MidTime = DateTime.Now;
                base.OnMouseMove(e);
                return;
            }
            base.OnMouseMove(e);
            Canvas.SetLeft(tbkHintTime, mousePoint.X);

            // The hint shows the time under the pointer, using the same offset formula as the drag
            // anchor.
            double offsetSecs = GetMouseRelativeMidSeconds(mousePoint);
            DateTime pointDate = MidTime;
            if (pointDate.Year >= 2000)
            {
                tbkHintTime.Text = MidTime.AddSeconds(offsetSecs).ToString("HH:mm:ss");
                tbkHintTime.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// 获取鼠标所在点,与中间点的 时间差
        /// </summary>
        /// <param name="mousePoint"></param>
        /// <returns></returns>
        private double GetMouseRelativeMidSeconds(Point mousePoint)
        {
            // Offset from the center in seconds, negative to the left. Width 720 at OneHour with x
            // 180 gives (180 - 360) × 43200 / 720 = -10800 s, three hours earlier.
            double offsetSecs = (mousePoint.X - this.RenderSize.Width / 2) * RenderTotalSecs(timeInterValEm) / this.RenderSize.Width;
            return offsetSecs;
        }
        /// <summary>
        /// 拉动滑块缩小时间范围
        /// </summary>
        public void ZoomIn()
        {
            // Moves one interval narrower and stops at FiveMin; unlike NarrowRange, it leaves the
            // RecordFileControl's scale and play point untouched.
            switch (IntervalEM)
            {
                case TimeInterval.TwoHour:
                    IntervalEM = TimeInterval.OneHour;
                    break;
                case TimeInterval.OneHour:
                    IntervalEM = TimeInterval.ThirtyMin;
                    break;
                case TimeInterval.ThirtyMin:
                    IntervalEM = TimeInterval.TenMin;
                    break;
                case TimeInterval.TenMin:
                    IntervalEM = TimeInterval.FiveMin;
                    break;
                case TimeInterval.FiveMin:
                    break;
                default:
                    break;
            }
        }
        /// <summary>
        /// 拉动滑块放大时间范围
        /// </summary>
        public void ZoomOut()
        {

            // Moves one interval wider and stops at TwoHour; unlike EnlargeRange, it does not
            // touch the RecordFileControl.
            switch (IntervalEM)
            {
                case TimeInterval.FiveMin:
                    IntervalEM = TimeInterval.TenMin;
                    break;
                case TimeInterval.TenMin:
                    IntervalEM = TimeInterval.ThirtyMin;
                    break;
                case TimeInterval.ThirtyMin:
                    IntervalEM = TimeInterval.OneHour;
                    break;
                case TimeInterval.OneHour:
                    IntervalEM = TimeInterval.TwoHour;
                    break;
                case TimeInterval.TwoHour:
                    break;
                default:
                    break;
            }
        }

        public void SetMidTime(DateTime _time)
        {
            // Resets the pressed point so OnRender will draw, then assigns MidTime; a future time
            // is ignored by that setter and the previous center stays.
            currentMousdownP = new Point(0, 0);
            this.currentDownTimePoint = _time;
            this.MidTime = _time;
        }

        private static void OnMidTimePublishedChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TimeSlineControl t = d as TimeSlineControl;
            if (t != null)
            {
                // Runs for every change of MidTimePublished, whether it comes through the wrapper,
                // SetValue or a binding.
                t.SetMidTime(t.MidTimePublished);
            }
        }

        public DateTime MidTimePublished
        {
            get { return (DateTime)GetValue(MidTimePublishedProperty); }
            set
            {
                // Future times are dropped here, leaving the property unchanged.
                if (value <= DateTime.Now)
                {
                    this.SetValue(MidTimePublishedProperty, value);
                }
            }
        }

        /// <summary>
        /// 发出OnChangeTimeMouseUp事件
        /// </summary>
        private void RaiseChangeTimeMouseUp()
        {
            // Clears the drag before raising the event, so handlers see IsMouseDown false and
            // later MidTime changes raise NotifyMidTimeChanged again.
            currentMousdownP = new Point(0, 0);
            IsMouseDown = false;
            if (changeTimeMouseUp != null)
            {
                changeTimeMouseUp(this, EventArgs.Empty);
            }
        }

        public void CheckMouseUp()
        {
            // Lets outside code finish a drag whose release never reached this control; it does
            // nothing unless a drag is open.
            if (IsMouseDown)
            {
                RaiseChangeTimeMouseUp();
            }
        }


    }
}
