// Stand-in for the layout model of the Xceed AvalonDock docking library (namespace
// Xceed.Wpf.AvalonDock.Layout), a control library no registry serves: a root with its panel of
// document panes and pane groups, the documents in them, and the (empty) anchor sides. A change
// anywhere in the model is reported up to the root, which the DockingManager shows.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows.Markup;

namespace Xceed.Wpf.AvalonDock.Layout
{
    /// <summary>
    /// Forwards each element's internal Changed event to its parent through TrackChildren or
    /// RootPanel, so a change in any document reaches the LayoutRoot with the changed element still
    /// as sender.
    /// </summary>
    public abstract class LayoutElement : ILayoutElement
    {
        /// <summary>
        /// Raised with the element that changed as sender.
        /// </summary>
        internal event EventHandler Changed;

        internal void OnChanged(object sender, EventArgs e)
        {
            Changed?.Invoke(sender, e);
        }

        /// <summary>
        /// Makes the children's changes, and adding or removing children, changes of this element.
        /// </summary>
        internal void TrackChildren<T>(ObservableCollection<T> children)
        {
            children.CollectionChanged += (sender, e) =>
            {
                if (e.OldItems != null)
                {
                    foreach (LayoutElement child in e.OldItems)
                    {
                        child.Changed -= OnChanged;
                    }
                }
                if (e.NewItems != null)
                {
                    foreach (LayoutElement child in e.NewItems)
                    {
                        child.Changed += OnChanged;
                    }
                }
                OnChanged(this, EventArgs.Empty);
            };
        }
    }

    public interface ILayoutElement
    {
    }

    public interface ILayoutDocumentPane : ILayoutElement
    {
    }

    public static class LayoutElementExtensions
    {
        /// <summary>
        /// 元素之下的所有元素，先父后子
        /// </summary>
        public static IEnumerable<ILayoutElement> Descendents(this ILayoutElement element)
        {
            // Only panels, pane groups and document panes have children here, so a LayoutRoot
            // yields nothing, unlike AvalonDock, where a root's descendents include its RootPanel
            // and anchor sides.
            var children = (IEnumerable)(element as LayoutPanel)?.Children ?? (IEnumerable)(element as LayoutDocumentPaneGroup)?.Children
                ?? (IEnumerable)(element as LayoutDocumentPane)?.Children ?? new ILayoutElement[0];
            foreach (ILayoutElement child in children.OfType<ILayoutElement>().ToList())
            {
                yield return child;
                foreach (var descendent in child.Descendents())
                {
                    yield return descendent;
                }
            }
        }
    }

    [ContentProperty(nameof(RootPanel))]
    public class LayoutRoot : LayoutElement
    {
        private LayoutPanel rootPanel;

        /// <summary>
        /// A new LayoutRoot here has no RootPanel and no sides, unlike AvalonDock, whose LayoutRoot
        /// creates a panel with one document pane and all four sides.
        /// </summary>
        public LayoutPanel RootPanel
        {
            get { return rootPanel; }
            set
            {
                if (rootPanel != null)
                {
                    rootPanel.Changed -= OnChanged;
                }
                rootPanel = value;
                if (rootPanel != null)
                {
                    rootPanel.Changed += OnChanged;
                }
                OnChanged(this, EventArgs.Empty);
            }
        }

        public LayoutAnchorSide LeftSide { get; set; }

        public LayoutAnchorSide RightSide { get; set; }

        public LayoutAnchorSide TopSide { get; set; }

        public LayoutAnchorSide BottomSide { get; set; }
    }

    /// <summary>
    /// 文档窗格和窗格组的面板
    /// </summary>
    [ContentProperty(nameof(Children))]
    public class LayoutPanel : LayoutElement
    {
        public LayoutPanel()
        {
            TrackChildren(Children);
        }

        public ObservableCollection<ILayoutDocumentPane> Children { get; } = new ObservableCollection<ILayoutDocumentPane>();
    }

    [ContentProperty(nameof(Children))]
    public class LayoutDocumentPaneGroup : LayoutElement, ILayoutDocumentPane
    {
        public LayoutDocumentPaneGroup()
        {
            TrackChildren(Children);
        }

        public ObservableCollection<ILayoutDocumentPane> Children { get; } = new ObservableCollection<ILayoutDocumentPane>();
    }

    [ContentProperty(nameof(Children))]
    public class LayoutDocumentPane : LayoutElement, ILayoutDocumentPane
    {
        public LayoutDocumentPane()
        {
            TrackChildren(Children);
        }

        public ObservableCollection<LayoutDocument> Children { get; } = new ObservableCollection<LayoutDocument>();
    }

    /// <summary>
    /// 文档：标题和内容；IsActive 的文档被显示
    /// </summary>
    public class LayoutDocument : LayoutElement
    {
        private string title;
        private object content;
        private bool isActive;

        public string Title
        {
            get { return title; }
            set { title = value; OnChanged(this, EventArgs.Empty); }
        }

        public string ContentId { get; set; }

        public object Content
        {
            get { return content; }
            set { content = value; OnChanged(this, EventArgs.Empty); }
        }

        public bool IsActive
        {
            get { return isActive; }
            set { isActive = value; OnChanged(this, EventArgs.Empty); }
        }
    }

    [ContentProperty(nameof(Children))]
    public class LayoutAnchorSide
    {
        public Collection<LayoutAnchorGroup> Children { get; } = new Collection<LayoutAnchorGroup>();
    }

    /// <summary>
    /// 停靠边上的一组可停靠内容（此处为空组）
    /// </summary>
    public class LayoutAnchorGroup
    {
    }
}
