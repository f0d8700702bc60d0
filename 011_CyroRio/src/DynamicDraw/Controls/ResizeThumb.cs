/*
 * Thumb that resizes the selected DesignerItems by scaling their group members around the edge
 * opposite the one being dragged. Its Vertical/HorizontalAlignment says which edge it is; a corner
 * thumb sets both and scales both axes. Each drag step is clamped by CalculateDragLimits, so items
 * neither pass zero on the top or left nor shrink below MinWidth/MinHeight. Resizing is off when
 * the item's content implements IResizeable and reports IsResize false. At drag end,
 * CommonCtrlHandler.EndAction saves the drawing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using TelsaFen.Common;

namespace DynamicDraw.Controls
{
    /// <summary>
    /// 调整尺寸大小
    /// </summary>
    [DesignTimeVisible(false)]
    public class ResizeThumb : Thumb
    {
        /// <summary>
        /// Defaults to true; SetCanResize may turn it off once the thumb is loaded.
        /// </summary>
        bool isCanResize = true;

        public ResizeThumb()
        {
            DragDelta += new DragDeltaEventHandler(ResizeThumb_DragDelta);
            DragCompleted += new DragCompletedEventHandler(CommonCtrlHandler.EndAction);
            // The check waits for Loaded so that the DataContext and the item's visual tree are in
            // place.
            this.Loaded += new RoutedEventHandler((object sender, RoutedEventArgs e) => SetCanResize());
        }

        private void SetCanResize()
        {
            DesignerItem designerItem = DataContext as DesignerItem;

            if (designerItem != null)
            {
                var obj = VisualDependency.FindVisualChildren<ContentPresenter>(designerItem);
                if (obj != null)
                {
                    // Only content implementing IResizeable can switch resizing off; any other
                    // content stays resizable.
                    if (obj.Content is CyroRio.Diagrams.Ctrls.IResizeable)
                    {
                        isCanResize = (obj.Content as CyroRio.Diagrams.Ctrls.IResizeable).IsResize;
                    }
                }
            }
        }

        /// <summary>
        /// 拖入某个大小边框
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ResizeThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            // Non-resizable content ignores the drag completely.
            if (!isCanResize) return;
            DesignerItem designerItem = DataContext as DesignerItem;
            var designerCanvas = VisualTreeHelper.GetParent(designerItem) as DesignerCanvas;

            if (designerItem != null && designerCanvas != null && designerItem.IsSelected)
            {
                double minLeft, minTop, minDeltaVertical, minDeltaHorizontal;
                var groupItems = designerCanvas.SelectionService.CurrentSelection.OfType<DesignerItem>();
                // The limits cover the whole selection, so one shared clamp keeps every item
                // within bounds during this step.
                CalculateDragLimits(groupItems, out minLeft, out minTop,
                                    out minDeltaHorizontal, out minDeltaVertical);
                foreach (DesignerItem item in groupItems)
                {
                    // Only top-level items (empty ParentID) are scaled here; their nested members
                    // move through GetGroupMembers in the Drag* methods.
                    if (item != null && item.ParentID == Guid.Empty) //只调整最外面的group
                    {
                        // only resize DesignerItems
                        double dragDeltaVertical, dragDeltaHorizontal, scaleVertical, scaleHorizontal;
                        switch (VerticalAlignment)
                        {
                            case VerticalAlignment.Bottom:
                                // dragDeltaVertical is the shrink amount. Example: height 100 and
                                // a drag down of 10 give -10 and scale 1.1; a drag up of 80 with
                                // MinHeight 40 is capped at 60, giving scale 0.4 and height 40.
                                dragDeltaVertical = Math.Min(-e.VerticalChange, minDeltaVertical);
                                scaleVertical = (item.ActualHeight - dragDeltaVertical) / item.ActualHeight;
                                DragBottom(scaleVertical, item, designerCanvas.SelectionService);
                                break;
                            case VerticalAlignment.Top:
                                double top = Canvas.GetTop(item);
                                // Growing upward is limited by -minTop so the top edge stays at or
                                // below 0; a drag of -50 with minTop 20 becomes -20, giving scale
                                // 1.2 for a 100-high item.
                                dragDeltaVertical = Math.Min(Math.Max(-minTop, e.VerticalChange), minDeltaVertical);

                                scaleVertical = (item.ActualHeight - dragDeltaVertical) / item.ActualHeight;

                                DragTop(scaleVertical, item, designerCanvas.SelectionService);
                                break;
                        }

                        switch (HorizontalAlignment)
                        {
                            case HorizontalAlignment.Left:
                                double left = Canvas.GetLeft(item);

                                // Same clamping as the top edge: growth to the left stops at x =
                                // 0, and shrinking stops at the narrowest allowed width.
                                dragDeltaHorizontal = Math.Min(Math.Max(-minLeft, e.HorizontalChange), minDeltaHorizontal);

                                scaleHorizontal = (item.ActualWidth - dragDeltaHorizontal) / item.ActualWidth;

                                DragLeft(scaleHorizontal, item, designerCanvas.SelectionService);
                                break;
                            case HorizontalAlignment.Right:
                                // The right edge is never limited on growth, only on shrinking
                                // past MinWidth.
                                dragDeltaHorizontal = Math.Min(-e.HorizontalChange, minDeltaHorizontal);
                                scaleHorizontal = (item.ActualWidth - dragDeltaHorizontal) / item.ActualWidth;
                                DragRight(scaleHorizontal, item, designerCanvas.SelectionService);
                                break;
                        }
                    }
                }
                // Marks the drag as handled so the event is not routed further.
                e.Handled = true;
            }
        }

        /// <summary>
        /// 左
        /// </summary>
        /// <param name="scale"></param>
        /// <param name="item"></param>
        /// <param name="selectionService"></param>
        private void DragLeft(double scale, DesignerItem item, SelectionService selectionService)
        {
            // The right edge of the dragged item stays fixed while its group members are scaled
            // toward or away from it.
            var groupItems = selectionService.GetGroupMembers(item).Cast<DesignerItem>();
            double right = Canvas.GetLeft(item) + item.Width;
            foreach (DesignerItem groupItem in groupItems)
            {
                double left = Canvas.GetLeft(groupItem);

                // Example: right 200, member left 100, scale 1.2 gives a delta of 20, so the
                // member moves to 80 and a width of 100 becomes 120, keeping its right edge at
                // 200.
                double horizontalDragDelta = (right - left) * (scale - 1);

                Canvas.SetLeft(groupItem, left - horizontalDragDelta);
                // Width is taken from ActualWidth, the rendered size, rather than from any
                // assigned Width.
                groupItem.Width = groupItem.ActualWidth * scale;
            }
        }

        /// <summary>
        /// 上
        /// </summary>
        /// <param name="scale"></param>
        /// <param name="item"></param>
        /// <param name="selectionService"></param>
        private void DragTop(double scale, DesignerItem item, SelectionService selectionService)
        {
            var groupItems = selectionService.GetGroupMembers(item).Cast<DesignerItem>();
            // The bottom edge of the dragged item is the fixed anchor for a top-edge drag.
            double bottom = Canvas.GetTop(item) + item.Height;
            foreach (DesignerItem groupItem in groupItems)
            {
                double top = Canvas.GetTop(groupItem);
                // Each member's distance from the anchor grows by the scale: top 100, bottom 200,
                // scale 0.5 moves the top to 150.
                double verticalDragDelta = (bottom - top) * (scale - 1);
                Canvas.SetTop(groupItem, top - verticalDragDelta);
                groupItem.Height = groupItem.ActualHeight * scale;
            }
        }

        /// <summary>
        /// 右
        /// </summary>
        /// <param name="scale"></param>
        /// <param name="item"></param>
        /// <param name="selectionService"></param>
        private void DragRight(double scale, DesignerItem item, SelectionService selectionService)
        {
            var groupItems = selectionService.GetGroupMembers(item).Cast<DesignerItem>();
            // For a right-edge drag the dragged item's left edge stays fixed.
            double left = Canvas.GetLeft(item);
            foreach (DesignerItem groupItem in groupItems)
            {
                double right = Canvas.GetLeft(groupItem);
                // Offsets from the anchor are scaled: anchor 100, member left 150, scale 2 moves
                // it to 200.
                double horizontalDragDelta = (right - left) * (scale - 1);
                Canvas.SetLeft(groupItem, right + horizontalDragDelta);
                groupItem.Width = groupItem.ActualWidth * scale;
            }
        }

        /// <summary>
        /// 下
        /// </summary>
        /// <param name="scale"></param>
        /// <param name="item"></param>
        /// <param name="selectionService"></param>
        private void DragBottom(double scale, DesignerItem item, SelectionService selectionService)
        {
            var groupItems = selectionService.GetGroupMembers(item).Cast<DesignerItem>();
            // For a bottom-edge drag the dragged item's top edge is the fixed anchor.
            double top = Canvas.GetTop(item);
            foreach (DesignerItem groupItem in groupItems)
            {
                double bottom = Canvas.GetTop(groupItem);

                // The member's top moves by its offset from the anchor times (scale - 1), the same
                // mapping as DragRight on the vertical axis.
                double verticalDragDelta = (bottom - top) * (scale - 1);

                Canvas.SetTop(groupItem, bottom + verticalDragDelta);
                groupItem.Height = groupItem.ActualHeight * scale;
            }
        }

        private void CalculateDragLimits(IEnumerable<DesignerItem> selectedItems,
                                         out double minLeft, out double minTop,
                                         out double minDeltaHorizontal, out double minDeltaVertical)
        {
            // With an empty selection these remain MaxValue, and the clamps in the caller then
            // limit nothing.
            minLeft = double.MaxValue;
            minTop = double.MaxValue;
            minDeltaVertical = double.MaxValue;
            minDeltaHorizontal = double.MaxValue;

            foreach (DesignerItem item in selectedItems)
            {
                double left = Canvas.GetLeft(item);
                double top = Canvas.GetTop(item);
                // As in DragThumb, an item with an unset position resets the running minimum to 0.
                minLeft = double.IsNaN(left) ? 0 : Math.Min(left, minLeft);
                minTop = double.IsNaN(top) ? 0 : Math.Min(top, minTop);

                // The shrink room is the smallest (actual size - minimum size) in the selection;
                // for example, height 100 with MinHeight 40 allows 60.
                minDeltaVertical = Math.Min(minDeltaVertical, item.ActualHeight - item.MinHeight);
                minDeltaHorizontal = Math.Min(minDeltaHorizontal, item.ActualWidth - item.MinWidth);
            }
        }
    }
}
