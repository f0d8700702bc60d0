/*
 * Hosts content in a zoomable, scrollable area whose template supplies a scroll viewer, a Viewbox,
 * a zoom slider, a percentage label and three zoom buttons. These parts are found by name once the
 * control has loaded, and their events are hooked up then. The slider value is the zoom
 * percentage, and changing it resizes the Viewbox relative to a baseline size. The buttons and
 * Ctrl+wheel step a shared rate between 100 and 300 and write it into the slider. Every size
 * change makes the scroll viewer's current size the new 100% baseline and resets the zoom. Above
 * 100%, the content is moved by dragging with the left mouse button.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using System.Windows.Input;

namespace DynamicDraw
{
    /// <summary>
    /// 可缩放的容器
    /// </summary>
    [TemplatePart(Name = "PART_ContentPresenter", Type = typeof(ContentPresenter))]
    [DesignTimeVisible(false)]
    public class DesignerViewBox : ContentControl
    {
        /// <summary>
        /// The scroll viewer's size at the last size change, used as the 100% baseline; at 150%,
        /// 800x600 becomes 1200x900.
        /// </summary>
        private double originalWidth;
        private double originalHeight;

        static DesignerViewBox()
        {
            // Makes the control use the theme style keyed by this type, whose template must
            // contain the named parts that InitControl looks up.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(DesignerViewBox), new FrameworkPropertyMetadata(typeof(DesignerViewBox)));

        }

        public DesignerViewBox()
        {
            // Template parts can be looked up only after the template is applied, so the lookup
            // waits for Loaded.
            this.Loaded += new RoutedEventHandler(DesignerViewBox_Loaded);

            this.SizeChanged += new SizeChangedEventHandler(DesignerViewBox_SizeChanged);
            
       }

        void DesignerViewBox_Loaded(object sender, RoutedEventArgs e)
        {
            InitControl();
        }

        void DesignerViewBox_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            OnSizeChanged();
        }

        private ScrollViewer scrollViewer = null;
        private Viewbox viewbox = null;
        private TextBlock tbkZoomText = null;
        private Button btnZoomIn = null;
        private Button btnZoomOut = null;
        private Button btnZoomFull = null;
        private Slider sldZoomRate = null;
        private bool hasLoaded = false;

        /// <summary>
        /// Parts are looked up only while viewbox is null, so a second Loaded event does not attach
        /// the handlers twice; the zoom baseline is reset either way.
        /// </summary>
        private void InitControl()
        {
            if (viewbox == null)
            {
                scrollViewer = this.Template.FindName("svScroll", this) as ScrollViewer;
                viewbox = this.Template.FindName("vbZoom", this) as Viewbox;
                tbkZoomText = this.Template.FindName("tbkZoomText", this) as TextBlock;
                btnZoomIn = this.Template.FindName("btnZoomIn", this) as Button;
                sldZoomRate = this.Template.FindName("sldZoomRate", this) as Slider;
                btnZoomOut = this.Template.FindName("btnZoomOut", this) as Button;
                btnZoomFull = this.Template.FindName("btnZoomFull", this) as Button;

                if (viewbox != null)
                {
                    btnZoomIn.Click += new RoutedEventHandler(BtnZoomIn_Click);
                    btnZoomOut.Click += new RoutedEventHandler(BtnZoomOut_Click);
                    btnZoomFull.Click += new RoutedEventHandler(BtnZoomFull_Click);
                    sldZoomRate.ValueChanged += new RoutedPropertyChangedEventHandler<double>(SldZoomRate_ValueChanged);
                    viewbox.PreviewMouseWheel += new MouseWheelEventHandler(Viewbox_PreviewMouseWheel);

                    scrollViewer.PreviewMouseWheel += new MouseWheelEventHandler(ScrollViewer_PreviewMouseWheel);
                    scrollViewer.PreviewMouseDown += new MouseButtonEventHandler(ScrollViewer_PreviewMouseDown);
                    scrollViewer.PreviewMouseMove += new MouseEventHandler(ScrollViewer_PreviewMouseMove);
                }
            }

            OnSizeChanged();
        }

        /// <summary>
        /// The last pointer position during a drag, in scroll viewer coordinates; (0,0) means no
        /// drag has been recorded.
        /// </summary>
        private Point mouseLeftButtonDownPoint = new Point(0, 0);

        void ScrollViewer_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (mouseLeftButtonDownPoint.X > 0 || mouseLeftButtonDownPoint.Y > 0 && scrollViewer.VerticalScrollBarVisibility != ScrollBarVisibility.Disabled)
            {
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    // Scrolls against the pointer's movement so the content follows the cursor:
                    // moving 10 px right lowers HorizontalOffset by 10. The stored point then
                    // moves to the current position, so each move event applies only its own step.
                    Point currentMousePoint = e.GetPosition(scrollViewer as IInputElement);
                    double offectX = currentMousePoint.X - mouseLeftButtonDownPoint.X;
                    double offectY = currentMousePoint.Y - mouseLeftButtonDownPoint.Y;

                    scrollViewer.ScrollToHorizontalOffset(scrollViewer.HorizontalOffset - offectX);
                    scrollViewer.ScrollToVerticalOffset(scrollViewer.VerticalOffset - offectY);

                    mouseLeftButtonDownPoint = currentMousePoint;
                }
            }
        }

        void ScrollViewer_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // A left press records where the drag starts; a press of any other button clears it to
            // (0,0), which stops panning.
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                mouseLeftButtonDownPoint = e.GetPosition(scrollViewer as IInputElement);
            }
            else
            {
                mouseLeftButtonDownPoint = new Point(0, 0);
            }

            
        }

        void ScrollViewer_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {

        }

        /// <summary>
        /// Makes the Viewbox fill the scroll viewer, records that size as the baseline and returns
        /// to 100%; the slider raises ValueChanged only if its value actually changes.
        /// </summary>
        void OnSizeChanged()
        {

            if (viewbox != null)
            {
                viewbox.Height = scrollViewer.ActualHeight;
                viewbox.Width = scrollViewer.ActualWidth;

                originalWidth = scrollViewer.ActualWidth;
                originalHeight = scrollViewer.ActualHeight;

                currentZoomRate = 100;
                sldZoomRate.Value = 100;
            }


        }

        /// <summary>
        /// Scales the baseline by the slider percentage and shows it rounded; at 125, 800x600
        /// becomes 1000x750 and the label reads "125%".
        /// </summary>
        void SldZoomRate_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            double sliderValue = sldZoomRate.Value;

            this.viewbox.Width = originalWidth * (sliderValue / 100);
            this.viewbox.Height = originalHeight * (sliderValue / 100);

            this.tbkZoomText.Text = sliderValue.ToString("0") + "%";

            // At or below 100% the content fits inside the scroll viewer, so scrolling is turned
            // off; above it, scrolling stays on with the bars hidden, so only panning or offset
            // changes move the view.
            if (sliderValue <= 100)
            {
                scrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
                scrollViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;
            }
            else
            {
                scrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Hidden;
                scrollViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Hidden;
                
            }

            // Keeps the shared rate in step when the slider is dragged directly, so the buttons
            // and the wheel continue from the slider's value.
            currentZoomRate = sliderValue;
        
        }

        void Viewbox_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Only Ctrl+wheel zooms. Each event moves the rate by 1 whatever the size of Delta,
            // and the result is clamped to 100..300.
            if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
            {
                double num = currentZoomRate;
                if (e.Delta > 0)
                {
                    num += 1;
                    if (num > 300)
                    {
                        num = 300;
                    }
                }
                else 
                {
                    num -= 1;
                    if (num < 100)
                    {
                        num = 100;
                    }
                }

                currentZoomRate = num;
                sldZoomRate.Value = num;
            }
        }

        void BtnZoomFull_Click(object sender, RoutedEventArgs e)
        {
            sldZoomRate.Value = 100;
        }

        /// <summary>
        /// The shared zoom percentage that the buttons and the wheel step from before writing it
        /// into the slider.
        /// </summary>
        double currentZoomRate = 100;
        void BtnZoomIn_Click(object sender, RoutedEventArgs e)
        {
            // Zooming in adds 5 and clamps at 300; for example 297 becomes 302, which is cut back
            // to 300.
            if (currentZoomRate >= 300)
            {
                return;
            }

            currentZoomRate += 5;

            if (currentZoomRate >= 300)
            {
                currentZoomRate = 300;
            }

            sldZoomRate.Value = currentZoomRate;
        }

        void BtnZoomOut_Click(object sender, RoutedEventArgs e)
        {
            // Zooming out subtracts 5 with a floor of 100; for example 103 becomes 98, which is
            // raised to 100.
            if (currentZoomRate <= 100)
            {
                return;
            }

            currentZoomRate -= 5;

            if (currentZoomRate < 100)
            {
                currentZoomRate = 100;
            }

            sldZoomRate.Value = currentZoomRate;
           
        }
    }
}
