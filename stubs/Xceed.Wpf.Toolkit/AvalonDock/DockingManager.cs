// Stand-in for the docking manager of the Xceed AvalonDock docking library (namespace
// Xceed.Wpf.AvalonDock), a control library no registry serves: shows the documents of its layout
// as tabs, in the order of the panes, the active document selected; selecting a tab makes its
// document the active one. No docking, floating or splitting.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using Xceed.Wpf.AvalonDock.Layout;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/avalondock", "Xceed.Wpf.AvalonDock")]
[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/avalondock", "Xceed.Wpf.AvalonDock.Layout")]

namespace Xceed.Wpf.AvalonDock
{
    /// <summary>
    /// Flattens the layout's document panes into one TabControl and keeps IsActive and the selected
    /// tab in step both ways; the updating flag stops each side's handler from reacting to changes
    /// the other side makes.
    /// </summary>
    [ContentProperty(nameof(Layout))]
    public class DockingManager : Control
    {
        private readonly TabControl tabs = new TabControl();
        private readonly Dictionary<LayoutDocument, TabItem> tabOfDocument = new Dictionary<LayoutDocument, TabItem>();
        private LayoutRoot layout;
        private bool updating;

        public DockingManager()
        {
            AddVisualChild(tabs);
            tabs.SelectionChanged += Tabs_SelectionChanged;
        }

        /// <summary>
        /// Layout is a plain property here, not a dependency property as in AvalonDock's
        /// DockingManager, so it cannot be bound or set from a style; replacing it moves the
        /// Changed handler to the new root.
        /// </summary>
        public LayoutRoot Layout
        {
            get { return layout; }
            set
            {
                if (layout != null)
                {
                    layout.Changed -= Layout_Changed;
                }
                layout = value;
                if (layout != null)
                {
                    layout.Changed += Layout_Changed;
                }
                ShowDocuments();
            }
        }

        protected override int VisualChildrenCount => 1;

        protected override Visual GetVisualChild(int index)
        {
            return tabs;
        }

        private void Layout_Changed(object sender, EventArgs e)
        {
            if (updating)
            {
                return;
            }
            // Only one document is active: activating one deactivates the others.
            LayoutDocument changed = sender as LayoutDocument;
            if (changed != null && changed.IsActive)
            {
                updating = true;
                foreach (LayoutDocument document in tabOfDocument.Keys.Where(item => item != changed))
                {
                    document.IsActive = false;
                }
                updating = false;
            }
            ShowDocuments();
        }

        private void ShowDocuments()
        {
            List<LayoutDocument> documents = new List<LayoutDocument>();
            if (layout?.RootPanel != null)
            {
                foreach (ILayoutDocumentPane pane in layout.RootPanel.Children)
                {
                    CollectDocuments(pane, documents);
                }
            }
            updating = true;
            foreach (LayoutDocument removed in tabOfDocument.Keys.Except(documents).ToList())
            {
                tabOfDocument[removed].Content = null;
                tabOfDocument.Remove(removed);
            }
            List<TabItem> shown = new List<TabItem>();
            foreach (LayoutDocument document in documents)
            {
                if (!tabOfDocument.TryGetValue(document, out TabItem tab))
                {
                    tab = new TabItem();
                    tabOfDocument.Add(document, tab);
                }
                tab.Header = document.Title;
                if (tab.Content != document.Content)
                {
                    tab.Content = document.Content;
                }
                shown.Add(tab);
            }
            // The tabs are put again only when the documents or their order changed, so the shown
            // content is not reloaded on every change.
            if (!tabs.Items.Cast<TabItem>().SequenceEqual(shown))
            {
                tabs.Items.Clear();
                shown.ForEach(tab => tabs.Items.Add(tab));
            }
            LayoutDocument active = documents.FirstOrDefault(item => item.IsActive) ?? documents.FirstOrDefault();
            tabs.SelectedItem = active == null ? null : tabOfDocument[active];
            updating = false;
        }

        private static void CollectDocuments(ILayoutDocumentPane pane, List<LayoutDocument> documents)
        {
            if (pane is LayoutDocumentPane documentPane)
            {
                foreach (LayoutDocument document in documentPane.Children)
                {
                    if (!documents.Contains(document))
                    {
                        documents.Add(document);
                    }
                }
            }
            else if (pane is LayoutDocumentPaneGroup group)
            {
                foreach (ILayoutDocumentPane child in group.Children)
                {
                    CollectDocuments(child, documents);
                }
            }
        }

        private void Tabs_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (updating || e.OriginalSource != tabs)
            {
                return;
            }
            updating = true;
            foreach (KeyValuePair<LayoutDocument, TabItem> pair in tabOfDocument)
            {
                pair.Key.IsActive = pair.Value.IsSelected;
            }
            updating = false;
        }
    }
}
