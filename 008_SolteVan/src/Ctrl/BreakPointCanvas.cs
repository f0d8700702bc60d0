/*
 * Draws a timeline of data ranges as horizontal line segments across the top of a canvas and shows
 * a timestamp popup over it. The canvas width stands for the span from StartTime to EndTime, and
 * each DataRange is scaled into that span during OnRender. A new DataRanges value triggers a
 * redraw through the property-changed callback. ShowHintTime and HideHintTime manage one popup
 * child that is created on first use and afterwards only moved, re-texted or collapsed.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Collections.Generic;

namespace SolteVan.Ctrl
{
    public class BreakPointCanvas : Canvas
    {
        public static readonly DependencyProperty StartTimeProperty = DependencyProperty.Register("StartTime", typeof(DateTime?), typeof(BreakPointCanvas));
        public static readonly DependencyProperty EndTimeProperty = DependencyProperty.Register("EndTime", typeof(DateTime?), typeof(BreakPointCanvas));
        /// <summary>
        /// The callback runs only when a different list is assigned. Adding items to the same list
        /// raises nothing, so after an in-place edit OnDataRangeChanged has to be called to get a
        /// redraw.
        /// </summary>
        public static readonly DependencyProperty DataRangesProperty = DependencyProperty.Register("DataRanges", typeof(List<DataRange>), typeof(BreakPointCanvas), new PropertyMetadata(null, DataRangesPropertyChangedCallback));
        /// <summary>
        /// Created lazily by the first ShowHintTime call and then reused; HideHintTime does nothing
        /// until it exists.
        /// </summary>
        private PopupMsgBox popupMsgBox;
        public DateTime? StartTime
        {
            get { return (DateTime?)GetValue(StartTimeProperty); }
            set { SetValue(StartTimeProperty, value); }
        }
        public DateTime? EndTime
        {
            get { return (DateTime?)GetValue(EndTimeProperty); }
            set { SetValue(EndTimeProperty, value); }
        }
        public List<DataRange> DataRanges
        {
            get { return (List<DataRange>)GetValue(DataRangesProperty); }
            set { SetValue(DataRangesProperty, value); }
        }
        Pen linePen = new Pen(new SolidColorBrush(Color.FromRgb(0, 0xff, 50)), 2);
        public BreakPointCanvas()
        {
            this.SnapsToDevicePixels = true;            
        }
        /// <summary>
        /// Places the popup 69 px left of point.X and 45 px above the canvas top, so it can sit
        /// outside the canvas bounds. Z-index 1000 keeps it above other children added to the
        /// canvas.
        /// </summary>
        public void ShowHintTime(Point point, DateTime dt)
        {
            if (popupMsgBox == null)
            {
                popupMsgBox = new PopupMsgBox();
                this.Children.Add(popupMsgBox);
                Panel.SetZIndex(popupMsgBox, 1000);
            }
            popupMsgBox.Visibility = Visibility.Visible;
            popupMsgBox.MessageText = dt.ToString("yyyy-MM-dd HH:mm:ss");
            SetLeft(popupMsgBox, point.X - 69);
            SetTop(popupMsgBox, -45);
        }
        public void HideHintTime()
        {
            if (popupMsgBox != null)
            {
                popupMsgBox.Visibility = Visibility.Collapsed;
            }
        }
        protected override void OnRender(DrawingContext dc)
        {
            base.OnRender(dc);
            DrawDataRange(dc);
        }

        /// <summary>
        /// Maps times linearly onto the width and draws each range at y = 1. Example: StartTime
        /// 10:00 and EndTime 11:00 give 3600 s; with a width of 720, a range from 10:15 to 10:30
        /// runs from x = 900*720/3600 = 180 to x = 360. Both StartTime and EndTime must have values
        /// when DataRanges is non-empty. Ranges outside the window produce x values below 0 or
        /// above the width.
        /// </summary>
        private void DrawDataRange(DrawingContext dc)
        {
            if (!double.IsNaN(this.ActualWidth))
            {
                if (DataRanges != null && DataRanges.Count > 0)
                {
                    double width = ActualWidth;
                    double totalTimes = (EndTime.Value - StartTime.Value).TotalSeconds;

                    foreach (var dataRange in DataRanges)
                    {
                        double startTimePoi = (dataRange.StartTime - StartTime.Value).TotalSeconds * width / totalTimes;
                        Point startPoint = new Point(startTimePoi, 1);

                        double endTimePoi = (dataRange.EndTime - StartTime.Value).TotalSeconds * width / totalTimes;
                        Point endPoint = new Point(endTimePoi, 1);

                        dc.DrawLine(linePen, startPoint, endPoint);                        
                    }
                }
            }
        }
        /// <summary>
        /// InvalidateVisual schedules OnRender, which redraws every range from the current property
        /// values.
        /// </summary>
        internal void OnDataRangeChanged()
        {
            this.InvalidateArrange();
            this.InvalidateVisual();
        }
        private static void DataRangesPropertyChangedCallback(DependencyObject dObj, DependencyPropertyChangedEventArgs e)
        {
            BreakPointCanvas breakPointCanvas = dObj as BreakPointCanvas;
            if (breakPointCanvas != null)
            {
                breakPointCanvas.OnDataRangeChanged();
            }
        }
    }
    /// <summary>
    /// 连续数据范围
    /// </summary>
    public class DataRange
    {
        public DateTime StartTime { get; set; }
        public DateTime EndTime { get; set; }
    }

}
