/*
 * Reports which bound data items are on screen after the list's own scroll viewer scrolls. The
 * constructor adds a handler for the routed scroll-changed event on the list control. The handler
 * ignores scroll viewers nested inside items. It then tests each generated item container against
 * the viewer's visible rectangle and raises ScrollItemChanged with the items that overlap it.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace SolteVan.Helper
{
    /// <summary>
    /// 滚动事件参数：滚动后可见的数据项
    /// </summary>
    public class ScrollItemChangedEventArgs : EventArgs
    {
        public ScrollItemChangedEventArgs(IList<object> visibleItems)
        {
            this.VisibleItems = visibleItems;
        }

        /// <summary>
        /// 可见的数据项
        /// </summary>
        public IList<object> VisibleItems { get; private set; }
    }

    /// <summary>
    /// 监听列表控件自身的滚动条，滚动后报告可见的数据项
    /// </summary>
    public class ViewScrollEventRegister
    {
        private readonly ItemsControl itemsControl;

        public event ScrollItemChangedEventHandler ScrollItemChanged;

        public ViewScrollEventRegister(ItemsControl itemsControl)
        {
            this.itemsControl = itemsControl;
            // A handler added on the list receives the bubbling event from every scroll viewer
            // inside it, including viewers in item templates, hence the filter below.
            itemsControl.AddHandler(ScrollViewer.ScrollChangedEvent, new ScrollChangedEventHandler(OnScrollChanged));
        }

        private void OnScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            ScrollViewer viewer = e.OriginalSource as ScrollViewer;
            // 只处理列表模板中的滚动条，单元格内的滚动条不算
            if (viewer == null || viewer.TemplatedParent != itemsControl || ScrollItemChanged == null)
            {
                return;
            }
            // The viewport is in the viewer's own coordinates, and each container is transformed
            // into that space, so an item that is only partly shown still counts as visible.
            Rect view = new Rect(0, 0, viewer.ActualWidth, viewer.ActualHeight);
            List<object> visibleItems = new List<object>();
            foreach (object item in itemsControl.Items)
            {
                // Items that have no generated container yield null and are skipped.
                FrameworkElement container = itemsControl.ItemContainerGenerator.ContainerFromItem(item) as FrameworkElement;
                if (container != null && container.IsVisible && viewer.IsAncestorOf(container))
                {
                    Rect bounds = container.TransformToAncestor(viewer).TransformBounds(new Rect(container.RenderSize));
                    if (view.IntersectsWith(bounds))
                    {
                        visibleItems.Add(item);
                    }
                }
            }
            ScrollItemChanged(itemsControl, new ScrollItemChangedEventArgs(visibleItems));
        }
    }
}
