/*
 * Hosts chartVideoCtrl, which shows either a monitored object's video or a chart of meter
 * instances, and adds a magnifier to it: mainFierRectangle inside mainCanvas, filled with a
 * VisualBrush of that control. The zoom button toggles the magnifier and sizes it from
 * enlargeBoxWidth and enlargeBoxHeigth, which the window recomputes on every resize. Mouse moves
 * over the control, while it is hit-test visible, pan the brush Viewbox to the pointer and move
 * the magnifier beside it. The mouse wheel shrinks or grows the Viewbox. Closing the window clears
 * the control, and the control's CloseAllVideo event closes the window.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace PelvaTro.Win
{
    /// <summary>
    /// MonitorChartVideoWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MonitorChartVideoWindow : SolteVan.Ctrl.IsFitWindow
    {
        /// <summary>
        /// Magnifier size, starting at 796 by 496 and recomputed on each window size change.
        /// </summary>
        double enlargeBoxWidth;
        double enlargeBoxHeigth;
        public MonitorChartVideoWindow()
        {
            enlargeBoxWidth = 796;
            enlargeBoxHeigth = 496;
            InitializeComponent();
            // Clear also runs when the CloseAllVideo handler calls Close, since that raises
            // Closing too.
            this.Closing += (sender, e) => {
                chartVideoCtrl.Clear();
                
            };
            this.SizeChanged += MonitorChartVideoWindow_SizeChanged;
            chartVideoCtrl.CloseAllVideo += ChartVideoCtrl_CloseAllVideo;
        }

        void MonitorChartVideoWindow_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Above 1200 wide the magnifier keeps its 796 width; otherwise it is half the window
            // minus 10, e.g. a 1000-wide window gives 490.
            if (this.ActualWidth > 1200)
            {
                enlargeBoxWidth = 796;
            }
            else {
                enlargeBoxWidth = this.ActualWidth / 2 - 10;
            }
            // Height follows the same rule with a 1000 threshold, e.g. an 800-high window gives
            // 390.
            if (this.ActualHeight > 1000)
            {
                enlargeBoxHeigth = 496;
            }
            else
            {
                enlargeBoxHeigth = this.ActualHeight / 2 - 10;
            }
            // Passes the maximized state to the control on every size change.
            if (this.WindowState == System.Windows.WindowState.Maximized)
            {
                chartVideoCtrl.IsMaximize = true;
            }
            else 
            {
                chartVideoCtrl.IsMaximize = false;
            }
        }

        void ChartVideoCtrl_CloseAllVideo(object sender, EventArgs e)
        {
            this.Close();
        }

        private void chartVideoCtrl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The point (0,0) selects the branch that centres the magnifier inside the control.
            SetMaximizeeEnlargeViewPosition(new Point(0, 0));
        }
        private void btnZoomIn_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
            Button senderBtn = sender as Button;
            // Tag holds the toggle state: null means the magnifier is closed, so this click builds
            // it and marks the button "Open".
            if (senderBtn.Tag == null)
            {
                senderBtn.Tag = "Open";
                VisualBrush brush = (VisualBrush)this.mainFierRectangle.Fill;
                // A Viewport of (0,0,1,1) makes the brush content fill the whole rectangle.
                brush.Viewport = new Rect(0, 0, 1, 1);
                Rect rect = brush.Viewbox;
                mainFierRectangle.Width = enlargeBoxWidth;
                mainFierRectangle.Height = enlargeBoxHeigth;
                // The Viewbox is half the magnifier's width and height, e.g. 398 by 248 for a 796
                // by 496 magnifier; its position is then set by SetEnlargeViewPoint on mouse
                // moves.
                rect = new Rect(0, 0, enlargeBoxWidth / 2, enlargeBoxHeigth / 2);
                brush.Viewbox = rect;
                // The magnifier is centred before the brush target is set and the canvas shown.
                SetMaximizeeEnlargeViewPosition(new Point(0, 0));
                brush.Visual = chartVideoCtrl;
                mainCanvas.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                // A second click hides the canvas and resets Tag, so the next click rebuilds the
                // magnifier at the current size.
                mainCanvas.Visibility = System.Windows.Visibility.Collapsed;
                senderBtn.Tag = null;
            }
        }
        private void chartVideoCtrl_PreviewMouseMoveMouseMove(object sender, MouseEventArgs e)
        {
            Point mousePositon = e.MouseDevice.GetPosition(chartVideoCtrl);
            if (chartVideoCtrl.IsHitTestVisible)
            {
                // Pans the Viewbox to the pointer first, then moves the magnifier beside it.
                SetEnlargeViewPoint(mousePositon);
                SetMaximizeeEnlargeViewPosition(mousePositon);
            }
        }
        private void chartVideoCtrl_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            Point mousePositon = e.MouseDevice.GetPosition(chartVideoCtrl);
            // The zoom stays on the pointer because ZoomInEnlargeView re-pans the Viewbox to this
            // position after resizing it.
            ZoomInEnlargeView(e, mousePositon);
        }
        /// <summary>
        /// 展示视频，此为视频页面统一入口，
        /// </summary>
        /// <param name="obj"></param>
        public void ShowVideo(FenroRen.ObjM.VM.ObjMonitoredVM obj)
        {
            chartVideoCtrl.ShowVideo(obj);
        }
        /// <summary>
        /// 展示图表，此为图表展示统一入口，
        /// </summary>
        /// <param name="lstMetes"></param>
        public void ShowChart(List<FenroRen.ObjM.Model.MeteInstance> lstMetes)
        {
            chartVideoCtrl.ShowChart(lstMetes);
        }
        /// <summary>
        /// 设置放大视窗的位置
        /// </summary>
        private void SetMinimizeeEnlargeViewPosition()
        {
            // Places the canvas 2 to the left of the origin and enlargeBoxHeigth + 32 above it.
            Canvas.SetLeft(mainCanvas, -2);
            Canvas.SetTop(mainCanvas, -(enlargeBoxHeigth + 32));
        }
        /// <summary>
        /// 设置放大视窗的位置
        /// </summary>
        /// <param name="mousePositon"></param>
        private void SetMaximizeeEnlargeViewPosition(Point mousePositon)
        {
            double top;
            double left;
            // fatherH holds the control's width and fatherV its height.
            double fatherH = chartVideoCtrl.ActualWidth;
            double fatherV = chartVideoCtrl.ActualHeight;
            // A pointer exactly at the control's top-left corner also takes this centring branch.
            if (mousePositon.X == 0 && mousePositon.Y == 0)
            {
                top = (fatherV - enlargeBoxHeigth) / 2;
                left = (fatherH - enlargeBoxWidth) / 2;
                Canvas.SetLeft(mainCanvas, left);
                Canvas.SetTop(mainCanvas, top);
            }
            else 
            {
                int offset = 20;
                // The magnifier goes 20 to the left of the pointer when it fits there, else 20 to
                // the right; e.g. with width 796, X=900 gives left 84 and X=300 gives 320.
                if (mousePositon.X > enlargeBoxWidth)
                {
                    left = mousePositon.X - enlargeBoxWidth - offset;
                }
                else
                {
                    left = mousePositon.X + offset;
                }
                if (mousePositon.Y > enlargeBoxHeigth)
                {
                    top = mousePositon.Y - enlargeBoxHeigth - offset;
                }
                else 
                {
                    top = mousePositon.Y + offset;
                }
                // A magnifier that still spills past the right edge is pulled in to end 20 short
                // of it; one that spills past the bottom jumps to top 0.
                if (left + enlargeBoxWidth > fatherH)
                {
                    left = fatherH - enlargeBoxWidth - offset;
                }
                if (top + enlargeBoxHeigth > fatherV)
                {
                    top = 0;
                }
                Canvas.SetLeft(mainCanvas, left);
                Canvas.SetTop(mainCanvas, top);
            }
        }
        /// <summary>
        /// 放大视窗放大缩小
        /// </summary>
        /// <param name="e"></param>
        /// <param name="pos"></param>
        private void ZoomInEnlargeView(MouseWheelEventArgs e, Point pos)
        {
            VisualBrush brush = (VisualBrush)this.mainFierRectangle.Fill;
            Rect rect = brush.Viewbox;
            double width = rect.Width;
            double height = rect.Height;
            // Each wheel event scales the Viewbox by 1.1: a positive Delta shrinks it, which
            // enlarges the content, and a negative Delta grows it. A step that would take either
            // side to 5 or below, or to 5000 or above, is skipped.
            var rate = 1.1;
            if (e.Delta > 0)
            {
                if (width / rate > 5 && height / rate > 5)
                {
                    width = width / rate;
                    height = height / rate;
                }
            }
            else
            {
                if (width * rate < 5000 && height * rate < 5000)
                {
                    width = width * rate;
                    height = height * rate;
                }
            }
            // Only the size changes here; X and Y keep their old values until SetEnlargeViewPoint
            // recentres the box on the pointer.
            rect.Width = width;
            rect.Height = height;
            brush.Viewbox = rect;
            SetEnlargeViewPoint(pos);
        }
        private void SetEnlargeViewPoint(Point pos) 
        {
            VisualBrush brush = (VisualBrush)this.mainFierRectangle.Fill;
            Rect rect = brush.Viewbox;
            // Centres the Viewbox on pos using half its size rounded up, e.g. a 398-wide box at
            // X=100 gives 100 - 199 = -99, which is clamped to 0.
            double widthHalf = Math.Ceiling(rect.Width / 2);
            double heightHalf = Math.Ceiling(rect.Height / 2);
            double pointX = pos.X - widthHalf;
            double pointY = pos.Y - heightHalf;
            if (pointX < 0)
            {
                pointX = 0;
            }
            else if (pointX > 0 && pointX > chartVideoCtrl.ActualWidth - rect.Width)
            {
                pointX = chartVideoCtrl.ActualWidth - rect.Width;
            }
            if (pointY < 0)
            {
                pointY = 0;
            }
            // The bottom cap works the same way, capping Y at the control height minus the box
            // height.
            if (pointY > 0 && pointY > chartVideoCtrl.ActualHeight - rect.Height)
            {
                pointY = chartVideoCtrl.ActualHeight - rect.Height;
            }
            rect.X = pointX;
            rect.Y = pointY;
            brush.Viewbox = rect;
        }
    }
}
