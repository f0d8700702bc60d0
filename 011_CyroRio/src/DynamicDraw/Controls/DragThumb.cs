/*
 * Thumb that moves every selected DesignerItem on its DesignerCanvas by the same drag offset,
 * clamped so that none goes left of or above zero. Its DataContext must be the DesignerItem it
 * belongs to, and only a selected item reacts. When the drag ends, CommonCtrlHandler.EndAction
 * saves the drawing if anything moved.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace DynamicDraw.Controls
{
    /// <summary>
    /// 移动图形控制类
    /// </summary>
    [DesignTimeVisible(false)]
    public class DragThumb : Thumb
    {
        public DragThumb()
        {
            DragDelta += new DragDeltaEventHandler(DragThumb_DragDelta);
            DragCompleted += new DragCompletedEventHandler(CommonCtrlHandler.EndAction);
        }

        private void DragThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            DesignerItem designerItem = DataContext as DesignerItem;
            var designerCanvas = VisualTreeHelper.GetParent(designerItem) as DesignerCanvas;
            if (designerItem != null && designerCanvas != null && designerItem.IsSelected)
            {
                // The smallest left and top across the selection set how far the group may move
                // toward the origin.
                double minLeft = double.MaxValue;
                double minTop = double.MaxValue;

                var groupItems = designerCanvas.SelectionService.CurrentSelection.OfType<DesignerItem>();
                foreach (DesignerItem item in groupItems)
                {
                    double left = Canvas.GetLeft(item);
                    double top = Canvas.GetTop(item);

                    // An item with no position set (NaN) resets the running minimum to 0.
                    minLeft = double.IsNaN(left) ? 0 : Math.Min(left, minLeft);
                    minTop = double.IsNaN(top) ? 0 : Math.Min(top, minTop);
                }

                // Example: with minLeft 30 and a drag of -50, the delta becomes -30, so the
                // leftmost item stops at 0 and the group keeps its layout.
                double deltaHorizontal = Math.Max(-minLeft, e.HorizontalChange);
                double deltaVertical = Math.Max(-minTop, e.VerticalChange);

                foreach (DesignerItem item in groupItems)
                {
                    double left = Canvas.GetLeft(item);
                    double top = Canvas.GetTop(item);

                    // Unset positions count as 0, so such items start moving from the origin.
                    if (double.IsNaN(left)) left = 0;
                    if (double.IsNaN(top)) top = 0;

                    Canvas.SetLeft(item, left + deltaHorizontal);
                    Canvas.SetTop(item, top + deltaVertical);
                }

                // Positions changed, so the canvas is asked to measure itself again.
                designerCanvas.InvalidateMeasure();
            }
        }
    }
}
