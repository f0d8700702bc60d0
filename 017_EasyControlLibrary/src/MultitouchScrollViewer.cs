/*
 * Lets bound values drive scrolling, and turns multi-finger touch gestures into zooming of a
 * Viewbox placed as the content. Assigning SetHorizontalOffset or SetVerticalOffset runs a change
 * callback that scrolls to the new value. Each manipulation starts with all modes enabled, and
 * every delta goes to GWPage2DOnManipulationDelta unless IsGISPage is true. With two or more
 * manipulators, that method resizes the Viewbox height using the step length and height limits of
 * the templated parent, then marks the event handled. With fewer manipulators, the default
 * ScrollViewer handling runs instead.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel;

namespace EasyControlLibrary
{
    public class MultitouchScrollViewer : ScrollViewer
    {
        #region 设置ScrollViwer水平偏移

        /// <summary>
        /// 设置ScrollViwer水平偏移
        /// </summary>
        [Category("AlarmCenter Properties")]
        [Description("设置ScrollViwer水平")]
        public double SetHorizontalOffset
        {
            get { return (double)GetValue(SetHorizontalOffsetProperty); }
            set { SetValue(SetHorizontalOffsetProperty, value); }
        }

        /// <summary>
        /// 设置ScrollViwer水平偏移
        /// </summary>
        public static readonly DependencyProperty SetHorizontalOffsetProperty =
              DependencyProperty.Register("SetHorizontalOffset", typeof(double), typeof(MultitouchScrollViewer),
              new PropertyMetadata(0.0, new PropertyChangedCallback(OnSetHorizontalOffsetPropertyChanged)));

        /// <summary>
        /// 设置ScrollViwer水平偏移改变
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void OnSetHorizontalOffsetPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            MultitouchScrollViewer owner = d as MultitouchScrollViewer;
            if (owner != null)
            {
                // The callback fires only when the stored value changes. Assigning the same offset
                // again will not rescroll, even if the user has since scrolled away.
                owner.ScrollToHorizontalOffset(owner.SetHorizontalOffset);
            }
        }
        #endregion

        #region 设置ScrollViwer垂直偏移

        /// <summary>
        /// 设置ScrollViwer垂直偏移
        /// </summary>
        [Category("AlarmCenter Properties")]
        [Description("设置ScrollViwer垂直")]
        public double SetVerticalOffset
        {
            get { return (double)GetValue(SetVerticalOffsetProperty); }
            set { SetValue(SetVerticalOffsetProperty, value); }
        }

        /// <summary>
        /// 设置ScrollViwer垂直偏移
        /// </summary>
        public static readonly DependencyProperty SetVerticalOffsetProperty =
              DependencyProperty.Register("SetVerticalOffset", typeof(double), typeof(MultitouchScrollViewer),
              new PropertyMetadata(0.0, new PropertyChangedCallback(OnSetVerticalOffsetPropertyChanged)));

        /// <summary>
        /// 设置ScrollViwer垂直偏移改变
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        private static void OnSetVerticalOffsetPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            MultitouchScrollViewer owner = d as MultitouchScrollViewer;
            if (owner != null)
            {
                owner.ScrollToVerticalOffset(owner.SetVerticalOffset);
            }
        }
        #endregion

        /// <summary>
        /// 是否GIS共建单位页面
        /// </summary>
        public bool IsGISPage { get; set; }

        static MultitouchScrollViewer()
        {
            // Makes WPF look up a default style keyed by this type rather than reusing
            // ScrollViewer's style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(MultitouchScrollViewer),
                new FrameworkPropertyMetadata(typeof(MultitouchScrollViewer)));
        }

        public MultitouchScrollViewer()
        {
            IsGISPage = false;
        }

        protected override void OnManipulationStarting(ManipulationStartingEventArgs e)//在操作开始时执行。  
        {
            base.OnManipulationStarting(e);
            // Enabling all modes lets the delta carry scale data, which the pinch zoom below
            // reads.
            e.Mode = ManipulationModes.All;
        }
        protected override void OnManipulationDelta(ManipulationDeltaEventArgs e)//在触控设备上移动   
        {
            // When true, deltas are dropped entirely: neither zooming nor base panning runs, and
            // the event stays unhandled.
            if (IsGISPage == true)
            {
                return;
            }
            GWPage2DOnManipulationDelta(e);        
        }
  
        private void GWPage2DOnManipulationDelta(ManipulationDeltaEventArgs e)
        {
            ManipulationDelta md = e.DeltaManipulation;
            // Count() from LINQ enumerates the active manipulators. Two or more fingers are
            // treated as a pinch.
            if (e.Manipulators.Count() >= 2)
            {
                // Auto scroll bars let the user reach parts of an enlarged Viewbox.
                HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;
                VerticalScrollBarVisibility = ScrollBarVisibility.Auto;

                // Scaling only happens when the direct Content is a Viewbox; otherwise both
                // branches below are skipped.
                Viewbox viewbox = Content as Viewbox;
                if (this.TemplatedParent is PageContentControl)
                {
                    PageContentControl pageContent = this.TemplatedParent as PageContentControl;
                    if (viewbox != null && pageContent != null)//缩放viewbox的height    
                    {
                        var currentViewboxHeigh = viewbox.ActualHeight;//为视图Viewbox当前高度

                        if (md.Scale.X >= 1)//放大
                        {
                            // Only the X scale is used. For example, with ActualHeight 800,
                            // Scale.X 1.1 and StepLength 2, the new height is 800 × (1 + 0.1 × 2)
                            // = 960, then capped at ViewboxMaxHeight.
                            var newHeight = currentViewboxHeigh * (1 + (md.Scale.X - 1) * pageContent.StepLength);
                            viewbox.Height = (newHeight <= pageContent.ViewboxMaxHeight) ?
                                newHeight : pageContent.ViewboxMaxHeight;
                        }
                        else if (md.Scale.X < 1)//缩小    
                        {
                            // For example, with ActualHeight 800, Scale.X 0.9 and StepLength 2,
                            // the new height is 800 × (1 − 0.1 × 2) = 640, then raised to
                            // ViewboxMinHeight if it falls below it.
                            var newHeight = currentViewboxHeigh * (1 - (1 - md.Scale.X) * pageContent.StepLength);
                            viewbox.Height = (newHeight >= pageContent.ViewboxMinHeight) ?
                                newHeight : pageContent.ViewboxMinHeight;
                        }
                        // Marking the event handled and returning keeps the base ScrollViewer from
                        // also panning with this pinch, and skips the ContainerContentControl
                        // check.
                        e.Handled = true;
                        return;
                    }
                }
                // Uses the same arithmetic with the ContainerContentControl's own step length and
                // limits. It is reached only when the first branch did not return.
                if (this.TemplatedParent is ContainerContentControl)
                {
                    ContainerContentControl containerContentControl = this.TemplatedParent as ContainerContentControl;
                    if (viewbox != null && containerContentControl != null)//缩放viewbox的height   
                    {
                        var currentViewboxHeigh = viewbox.ActualHeight;//为视图Viewbox当前高度

                        if (md.Scale.X >= 1)//放大
                        {
                            var newHeight = currentViewboxHeigh * (1 + (md.Scale.X - 1) * containerContentControl.StepLength);
                            viewbox.Height = (newHeight <= containerContentControl.ViewboxMaxHeight) ?
                                newHeight : containerContentControl.ViewboxMaxHeight;
                        }
                        else if (md.Scale.X < 1)//缩小    
                        {
                            var newHeight = currentViewboxHeigh * (1 - (1 - md.Scale.X) * containerContentControl.StepLength);
                            viewbox.Height = (newHeight >= containerContentControl.ViewboxMinHeight) ?
                                newHeight : containerContentControl.ViewboxMinHeight;
                        }
                        e.Handled = true;
                        return;
                    }
                }
            }
            else
            {
                // Single-finger gestures get ScrollViewer's normal manipulation handling. A pinch
                // whose parent matches neither type, or whose content is not a Viewbox, reaches
                // neither this line nor a scaling branch, so it is left unhandled.
                base.OnManipulationDelta(e);
            }

        }
    }
}
