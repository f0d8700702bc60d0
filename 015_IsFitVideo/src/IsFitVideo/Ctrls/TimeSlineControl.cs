/*
 * Draws a horizontal time ruler on a Canvas, centred on MidTime, and lets the user drag it to move
 * through time. The code treats the integer value of the TimeInterval enum as minutes: it sets the
 * tick spacing, and RenderTotalSecs sets the time span the full width covers. Dragging, stepping,
 * zooming and SetMidTime all share one anchor, a pixel position (currentMousdownP) paired with the
 * time drawn there (currentDownTimePoint). OnRender lays out ticks from that anchor. A red
 * TextBlock child shows the time under the pointer or at MousePointTime.
 */
using System;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows;
using System.Globalization;
using System.Windows.Input;
using Brush = System.Windows.Media.Brush;
using Brushes = System.Windows.Media.Brushes;
using Color = System.Windows.Media.Color;
using ColorConverter = System.Windows.Media.ColorConverter;
using FontFamily = System.Windows.Media.FontFamily;
using Pen = System.Windows.Media.Pen;
using TimeInterval = SolteVan.Ctrl.TimeInterval;

namespace IsFitVideo.Ctrls
{
    [System.ComponentModel.DesignTimeVisible(false)]
    public class TimeSlineControl : System.Windows.Controls.Canvas
    {
        public event EventHandler<EventArgs> NotifyMidTimeChanged;
        public event EventHandler<EventArgs> IntervalChanged;
        public event EventHandler<EventArgs> OnChangeTimeMouseUp;
        public event EventHandler<EventArgs> OnChangeTimeMouseDown;

        /// <summary>
        /// The drag state is set on left-button down and cleared on mouse up. Moves only change
        /// MidTime while it is set.
        /// </summary>
        private bool ismousedown = false;
        /// <summary>
        /// The pixel where the anchor time is drawn. The point (0,0) means "use the horizontal
        /// centre", which every reset relies on.
        /// </summary>
        private Point currentMousdownP;
        /// <summary>
        /// The time pinned under currentMousdownP. During a drag it stays fixed while MidTime is
        /// recomputed around it.
        /// </summary>
        private DateTime currentDownTimePoint;

        private TimeInterval timeInterValEm = TimeInterval.OneHour;
        private Brush _lineBrush = Brushes.Gray;
        private double lineH = 6.0;

        private DateTime _midTime = DateTime.Now;
        /// <summary>
        /// The setter is private, so outside code moves the time through SetMidTime, the steps, or
        /// MidTimePublished. Each assignment repaints and raises NotifyMidTimeChanged, including
        /// drag updates.
        /// </summary>
        public DateTime MidTime
        {
            get
            {
                return _midTime;
            }
            private set
            {
                _midTime = value;
                this.InvalidateVisual();
                if (NotifyMidTimeChanged != null)
                    NotifyMidTimeChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Hover and MousePointTime label. It is a Canvas child, so SetLeft and SetBottom position
        /// it.
        /// </summary>
        private TextBlock tb=new TextBlock();
        public TimeSlineControl()
        {
            this.MinHeight = 30;
            currentDownTimePoint = _midTime;
            this.Children.Add(tb);
            tb.Foreground = Brushes.Red;
        }

        protected override System.Windows.Size ArrangeOverride(System.Windows.Size arrangeSize)
        {
            // Pins the label 10 px above the bottom edge on every arrange pass. The horizontal
            // position is set separately.
            SetBottom(tb, 10);
            return base.ArrangeOverride(arrangeSize);
        }
        public TimeInterval IntervalEM
        {
            get
            {
                return timeInterValEm;
            }
            set
            {
                // Repeating the same value raises no IntervalChanged and does no reset.
                if (timeInterValEm == value) return;
                timeInterValEm = value;
                // Re-centres the anchor on MidTime, because a tick layout anchored at the old
                // scale's pixel would no longer match.
                currentMousdownP = new System.Windows.Point(0, 0);
                currentDownTimePoint = MidTime;
                this.InvalidateVisual();
                 if(IntervalChanged!=null)
                     IntervalChanged(this, EventArgs.Empty);
                
            }
        }

        
        protected override void OnRender(DrawingContext dc)
        {
          
            base.OnRender(dc);
            double persec;
            System.Windows.Size drawAreaSize = this.RenderSize;
            // persec is pixels per second. Example: width 1200 at OneHour spans 43200 s, giving
            // 1/36 px per second and ticks 100 px apart.
            persec = drawAreaSize.Width / RenderTotalSecs(timeInterValEm);
            // With the anchor outside the control, no ruler is drawn at all, not even the centre
            // line.
            if (currentMousdownP.X < 0 || currentMousdownP.X > this.RenderSize.Width)
            {
                return;
            }
            DateTime midlefttime=FindMidLeftRenderTime(currentDownTimePoint);
            DrawAbsLine(midlefttime, currentMousdownP.X == 0 ? this.RenderSize.Width / 2 : currentMousdownP.X, persec, dc);
        }


        /// <summary>
        /// Draws tick marks and HH:mm labels at each interval boundary across the width. It first
        /// places the boundary leftime relative to the anchor, then walks left to the edge and
        /// right from the next boundary.
        /// </summary>
        private void DrawAbsLine(DateTime leftime,double currentpos, double persec,DrawingContext _dc)
        {
            // Catches DateTime.MinValue from FindMidLeftRenderTime's default case and any pre-2000
            // time, and skips drawing.
            if (leftime.Year < 2000)
            {
                return;
            }
            if (persec <= 0.00000001)
            {
                return;
            }
            DrawMidLine(_dc);
            // Example: anchor at 600 px for 10:25, leftime 10:00, 1/36 px/s. Then 1500 s × 1/36 =
            // 41.67, so the 10:00 tick sits at 558.33.
            double xpos= currentpos - (currentDownTimePoint - leftime).TotalSeconds * persec;
            double xpos2 = xpos;
            DateTime rLeftTime2 = leftime;
            // The loop stops at xpos2 <= 0, so a boundary exactly on the left edge is not drawn.
            // The right loop includes the right edge.
            while (xpos2>0)
            {
                FormattedText ft = new FormattedText(leftime.ToString("HH:mm"), CultureInfo.CurrentCulture, System.Windows.FlowDirection.LeftToRight, new System.Windows.Media.Typeface("Verdana"), 10, Brushes.White);
                _dc.DrawText(ft, new System.Windows.Point(xpos2 - ft.Width / 2, RenderSize.Height - lineH - ft.Height - 2));
                _dc.DrawLine(new Pen(_lineBrush, 1), new Point(xpos2, RenderSize.Height), new Point(xpos2, RenderSize.Height - lineH));
                xpos2 -= (int)timeInterValEm * 60 * persec;
                leftime = leftime.AddSeconds((int)timeInterValEm * -60);
            }
            // Starts one interval to the right of leftime, so the tick already drawn by the
            // left-going loop is not repeated.
            xpos += (int)timeInterValEm * 60 * persec;
            rLeftTime2 = rLeftTime2.AddSeconds((int)timeInterValEm * 60);
            while (xpos <= this.RenderSize.Width)
            {
                FormattedText ft = new FormattedText(rLeftTime2.ToString("HH:mm"), CultureInfo.CurrentCulture, System.Windows.FlowDirection.LeftToRight, new System.Windows.Media.Typeface("Verdana"), 10, Brushes.White);
                _dc.DrawText(ft, new System.Windows.Point(xpos - ft.Width / 2, RenderSize.Height - lineH - ft.Height - 2));
                _dc.DrawLine(new Pen(_lineBrush, 1), new Point(xpos, RenderSize.Height), new Point(xpos, RenderSize.Height - lineH));
                xpos += (int)timeInterValEm * 60 * persec;
                rLeftTime2 = rLeftTime2.AddSeconds((int)timeInterValEm * 60);
            }
            
        }


        /// <summary>
        /// Draws the full date and time of MidTime, centred at the top in red, with a red vertical
        /// centre line and a baseline along the bottom.
        /// </summary>
        private void DrawMidLine(DrawingContext _dc)
        {
            FormattedText ft = new FormattedText(MidTime.ToString("yyyy-MM-dd HH:mm:ss"), CultureInfo.CurrentCulture, System.Windows.FlowDirection.LeftToRight, new System.Windows.Media.Typeface("Verdana"), 10, Brushes.Red);
            _dc.DrawText(ft, new System.Windows.Point(this.RenderSize.Width / 2 - ft.Width / 2, 2));

            _dc.DrawLine(new Pen(Brushes.Red, 1), new Point(this.RenderSize.Width / 2, RenderSize.Height), new Point(this.RenderSize.Width / 2,0));
            _dc.DrawLine(new Pen(_lineBrush, 1), new Point(0, this.RenderSize.Height), new Point(this.RenderSize.Width,this.RenderSize.Height));
        }
        /// <summary>
        /// Rounds a time down to the last interval boundary. Example: FiveMin at 10:23:40 subtracts
        /// 23 % 5 = 3 minutes. The format-and-parse round trip then drops the seconds, giving
        /// 10:20:00. TwoHour drops back to an even hour.
        /// </summary>
        private DateTime FindMidLeftRenderTime(DateTime _midReanderTime)
        {
            switch (timeInterValEm)
            {
                case TimeInterval.FiveMin:
                case TimeInterval.TenMin:
                case TimeInterval.ThirtyMin:
                    int yv = _midReanderTime.Minute % (int)timeInterValEm;
                    DateTime vlt = _midReanderTime.AddMinutes(-yv);
                   return DateTime.Parse(vlt.ToString("yyyy-MM-dd HH:mm:00"));
                case TimeInterval.OneHour:
                       return DateTime.Parse(_midReanderTime.ToString("yyyy-MM-dd HH:00:00"));
                case TimeInterval.TwoHour:
                    int ahod=_midReanderTime.Hour%2;
                       return DateTime.Parse(_midReanderTime.AddHours(-ahod).ToString("yyyy-MM-dd HH:00:00"));
                default:
                    return DateTime.MinValue;
            }
        }

        /// <summary>
        /// Width span in seconds: twelve intervals for most scales. TwoHour covers 24 hours, which
        /// is also twelve of its intervals. Any other value spans one interval.
        /// </summary>
        public double RenderTotalSecs(TimeInterval interval)
        {
            switch (interval)
            {
                case TimeInterval.FiveMin:
                    return 5 * 60 * 12;
                case TimeInterval.TenMin:
                    return 10 * 60 * 12;
                case TimeInterval.ThirtyMin:
                    return 30 * 60 * 12;
                case TimeInterval.OneHour:
                    return 60 * 60 * 12;
                case TimeInterval.TwoHour:
                    return 60 * 60 * 24;
                default:
                    return (int)interval * 60;
            }
        }

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                ismousedown = true;
                currentMousdownP = e.GetPosition(this);
                // Converts the click offset from centre into seconds. Example: width 1200 at
                // OneHour, a click at x=700 gives 100 × 36 = 3600 s, so the anchor time is MidTime
                // plus one hour.
                double offsetsecs = (currentMousdownP.X - this.RenderSize.Width / 2) * RenderTotalSecs(IntervalEM) / this.RenderSize.Width;
                if (MidTime.Year > 2000) currentDownTimePoint = MidTime.AddSeconds(offsetsecs);
            }

            // Raised for any mouse button, not only the left one.
            if (OnChangeTimeMouseDown != null)
                OnChangeTimeMouseDown(this, EventArgs.Empty);
        }

        protected override void OnMouseEnter(MouseEventArgs e)
        {
            // Captures the mouse on entry so move events keep arriving. OnMouseMove then releases
            // capture once the pointer leaves the bounds.
            Mouse.Capture(this);
            this.Cursor = Cursors.Hand;
          
            base.OnMouseEnter(e);
        }

        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            // Ends the drag and puts the anchor back on the centre at the current MidTime. Later
            // renders and steps then start from the centre.
            ismousedown = false;
            currentMousdownP = new System.Windows.Point(0, 0);
            currentDownTimePoint = MidTime;
            base.OnMouseUp(e);
            if(OnChangeTimeMouseUp!=null)
                OnChangeTimeMouseUp(this, EventArgs.Empty);
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            this.ReleaseMouseCapture();
            this.Cursor = null;
            // Hides the hover label when the pointer leaves, even if MousePointTime made it
            // visible.
            tb.Visibility = System.Windows.Visibility.Hidden;
        }
        /// <summary>
        /// Shows a given time on the label, only if it falls inside the visible window, MidTime ±
        /// half the span. For OneHour that is ±6 hours. Times outside hide the label.
        /// </summary>
        public DateTime MousePointTime
        {
            set
            {
                double totalSecsAtcurentReanderInterval = RenderTotalSecs(timeInterValEm);
                if (value < MidTime.AddSeconds(-totalSecsAtcurentReanderInterval / 2) || value > MidTime.AddSeconds(totalSecsAtcurentReanderInterval / 2))
                {
                    tb.Visibility = System.Windows.Visibility.Hidden;
                    return;
                }
                tb.Text = value.ToString("HH:mm:ss");
                double offsetsec = (value - MidTime).TotalSeconds;
                // Maps the seconds offset to pixels from the centre. Example: +1 hour at OneHour
                // on 1200 px is 3600/43200 × 1200 = 100 px right of the centre.
                double offsetpos=offsetsec/ totalSecsAtcurentReanderInterval* this.RenderSize.Width;
                SetLeft(tb, this.RenderSize.Width / 2 + offsetpos);
                tb.Visibility = System.Windows.Visibility.Visible;
            }
        }

        public void SetTipTimeVisiable(System.Windows.Visibility vb)
        {
            tb.Visibility = vb;
        }
        protected override void OnMouseMove(MouseEventArgs e)
        {
            System.Windows.Point mousP = e.GetPosition(this);

            // Ignores moves routed from other elements such as the TextBlock child, so the label
            // cannot drive the drag.
            if (!e.Source.Equals(this)) return;
            if (!this.IsMouseOver || mousP.X > this.RenderSize.Width || mousP.X < 0 || mousP.Y > this.RenderSize.Height || mousP.Y < 0)
            {
                this.ReleaseMouseCapture();
                this.Cursor = null;
                return;
            }
            base.OnMouseMove(e);
            SetLeft(tb, mousP.X);
            // The same pixel-to-seconds mapping as OnMouseDown, used here to label the time under
            // the pointer.
            double offsetsecs = (mousP.X - this.RenderSize.Width / 2) * RenderTotalSecs(timeInterValEm) / this.RenderSize.Width;
            // Before 2000, the label still moves but keeps its old text, and no drag is applied.
            if (MidTime.Year < 2000) return;

            tb.Text = MidTime.AddSeconds(offsetsecs).ToString("HH:mm:ss");
            tb.Visibility = System.Windows.Visibility.Visible;

            if (ismousedown && e.LeftButton == MouseButtonState.Pressed)
            {
                currentMousdownP = mousP;
                // Despite the name, this is seconds per pixel, the inverse of OnRender's persec.
                double persec = RenderTotalSecs(timeInterValEm) / this.RenderSize.Width;
                // Keeps the anchor time under the pointer. Example: at 36 s/px, dragging 100 px
                // right of the centre sets MidTime to the anchor minus 3600 s, one hour earlier.
                MidTime = currentDownTimePoint.AddSeconds(-(mousP.X - this.RenderSize.Width / 2) * persec);
            }
        }

        /// <summary>
        /// Steps one level down the FiveMin–TwoHour ladder. At FiveMin, or with an unlisted value,
        /// nothing changes. Changes go through IntervalEM, so they reset the anchor and raise
        /// IntervalChanged.
        /// </summary>
        public void ZoomIn()
        {
            switch (IntervalEM)
            {
                case TimeInterval.FiveMin:
                    break;
                case TimeInterval.TenMin:
                    IntervalEM = TimeInterval.FiveMin;
                    break;
                case TimeInterval.ThirtyMin:
                    IntervalEM = TimeInterval.TenMin;
                    break;
                case TimeInterval.OneHour:
                    IntervalEM = TimeInterval.ThirtyMin;
                    break;
                case TimeInterval.TwoHour:
                    IntervalEM = TimeInterval.OneHour;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Steps one level up the ladder. TwoHour is the top, and an unlisted value does nothing.
        /// </summary>
        public void ZoomOut()
        {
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

        /// <summary>
        /// The bindable entry point for the centre time. OnB forwards each change into SetMidTime.
        /// Dragging and stepping change MidTime but never write back to this property.
        /// </summary>
        public static readonly DependencyProperty MidTimePublishedProperty = DependencyProperty.Register("MidTimePublished", typeof(DateTime), typeof(TimeSlineControl), new PropertyMetadata(DateTime.Now, OnB));

        public DateTime MidTimePublished { get { return (DateTime)GetValue(MidTimePublishedProperty); } set { SetValue(MidTimePublishedProperty, value); } }

        /// <summary>
        /// Moves the centre back by one interval and re-centres the anchor on the new time, so
        /// OnRender lays out ticks around the centre.
        /// </summary>
        public void StepDecrease()
        {
            currentMousdownP = new System.Windows.Point(0, 0);
            currentDownTimePoint = this.MidTime.AddSeconds((int)timeInterValEm * -60);
            MidTime = MidTime.AddSeconds((int)timeInterValEm * -60);
         
        }

        public void StepIncrease()
        {
            currentMousdownP = new System.Windows.Point(0, 0);
            currentDownTimePoint = this.MidTime.AddSeconds((int)timeInterValEm * 60);
            MidTime = MidTime.AddSeconds((int)timeInterValEm * 60);
        }

        /// <summary>
        /// Moving the anchor and its time together keeps OnRender and later drags consistent with
        /// the new centre.
        /// </summary>
        public void SetMidTime(DateTime _time)
        {
            currentMousdownP = new System.Windows.Point(0, 0);
            currentDownTimePoint = _time;
            MidTime = _time;
        }
        /// <summary>
        /// Property-changed callback for MidTimePublished. WPF calls it only when the value
        /// actually changes, so republishing the same time does not re-centre.
        /// </summary>
        private static void OnB(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var ts = d as TimeSlineControl;
            if (ts != null)
            {
                ts.SetMidTime(ts.MidTimePublished);
            }
        }
    }



}
