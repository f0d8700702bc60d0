/*
 * Builds a drop-down tree in code: a toggle button showing the selected node's text opens a popup
 * holding a TreeView. SelectedItem and SelectedValue are kept in step through their change
 * callbacks: picking a node sets SelectedItem, which writes the node's Id into SelectedValue, and
 * setting SelectedValue searches ItemsSource depth-first for a DataTreeItem with that Id. Both
 * bind two-way by default. Values are compared as text, so a value 5 matches an Id "5".
 */
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using FenroRen.Cache;

namespace SolteVan.Ctrl
{
    /// <summary>
    /// 下拉树：下拉部分是一棵树（节点的子节点为 Children），选中的节点为 SelectedItem，其 Id 为 SelectedValue
    /// </summary>
    public class ComboBoxTree : UserControl
    {
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(ComboBoxTree),
            new PropertyMetadata(null, (d, e) => ((ComboBoxTree)d).OnItemsSourceChanged()));

        public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register("SelectedItem", typeof(object), typeof(ComboBoxTree),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((ComboBoxTree)d).OnSelectedItemChanged(e.OldValue)));

        public static readonly DependencyProperty SelectedValueProperty = DependencyProperty.Register("SelectedValue", typeof(object), typeof(ComboBoxTree),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((ComboBoxTree)d).OnSelectedValueChanged()));

        public static readonly RoutedEvent SelectedItemChangedEvent = EventManager.RegisterRoutedEvent("SelectedItemChanged", RoutingStrategy.Bubble,
            typeof(RoutedPropertyChangedEventHandler<object>), typeof(ComboBoxTree));

        private readonly TextBlock text = new TextBlock();
        private readonly TreeView tree = new TreeView();

        public ComboBoxTree()
        {
            HierarchicalDataTemplate template = new HierarchicalDataTemplate();
            // Child nodes are read from a property named Children, and each node is shown by its
            // ToString text.
            template.ItemsSource = new Binding("Children");
            FrameworkElementFactory itemText = new FrameworkElementFactory(typeof(TextBlock));
            itemText.SetBinding(TextBlock.TextProperty, new Binding());
            template.VisualTree = itemText;
            this.tree.ItemTemplate = template;
            this.tree.MinHeight = 120;
            this.tree.MaxHeight = 300;

            ToggleButton toggle = new ToggleButton();
            toggle.Content = this.text;
            toggle.HorizontalContentAlignment = HorizontalAlignment.Left;
            Popup popup = new Popup();
            popup.PlacementTarget = toggle;
            // With StaysOpen false a click outside closes the popup, and the two-way IsChecked
            // binding then unchecks the toggle.
            popup.StaysOpen = false;
            popup.Child = this.tree;
            // The popup is at least as wide as the toggle.
            popup.SetBinding(Popup.MinWidthProperty, new Binding("ActualWidth") { Source = toggle });
            popup.SetBinding(Popup.IsOpenProperty, new Binding("IsChecked") { Source = toggle, Mode = BindingMode.TwoWay });
            this.tree.SelectedItemChanged += (sender, e) =>
            {
                // 在树上点选节点即选中并收起下拉
                if (e.NewValue != null)
                {
                    this.SelectedItem = e.NewValue;
                    popup.IsOpen = false;
                }
            };

            Grid root = new Grid();
            root.Children.Add(toggle);
            root.Children.Add(popup);
            this.Content = root;
        }

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }

        /// <summary>
        /// 选中节点改变
        /// </summary>
        public event RoutedPropertyChangedEventHandler<object> SelectedItemChanged
        {
            add { AddHandler(SelectedItemChangedEvent, value); }
            remove { RemoveHandler(SelectedItemChangedEvent, value); }
        }

        /// <summary>
        /// 选中节点的 Id；设置时选中 Id 相同（按文本比较）的节点
        /// </summary>
        public object SelectedValue
        {
            get { return GetValue(SelectedValueProperty); }
            set { SetValue(SelectedValueProperty, value); }
        }

        private void OnItemsSourceChanged()
        {
            // The tree shows the new source; the lookup that follows then replaces SelectedItem,
            // which becomes null when no node matches or SelectedValue is null.
            this.tree.ItemsSource = this.ItemsSource;
            // 先设置的 SelectedValue 在数据源到来后生效
            this.SelectedItem = FindItem(this.ItemsSource, this.SelectedValue);
        }

        private void OnSelectedItemChanged(object oldItem)
        {
            object item = this.SelectedItem;
            // Raised on every change, changes to null included, before the displayed text updates.
            RaiseEvent(new RoutedPropertyChangedEventArgs<object>(oldItem, item, SelectedItemChangedEvent));
            // A non-null item shows its ToString text; null shows an empty box.
            this.text.Text = item == null ? string.Empty : item.ToString();
            DataTreeItem treeItem = item as DataTreeItem;
            // SelectedValue is written only when its text differs from the node's Id, which keeps
            // the SelectedValue callback from searching again. Null and items that are not
            // DataTreeItem leave SelectedValue as it is.
            if (treeItem != null && !Equals(ValueText(this.SelectedValue), treeItem.Id))
            {
                this.SelectedValue = treeItem.Id;
            }
        }

        private void OnSelectedValueChanged()
        {
            DataTreeItem treeItem = this.SelectedItem as DataTreeItem;
            // A search runs only when the current item is missing, is not a DataTreeItem or has
            // another Id; setting 5 while the item's Id is "5" does nothing.
            if (treeItem == null || !Equals(treeItem.Id, ValueText(this.SelectedValue)))
            {
                // The search may set SelectedItem to null, which does not clear SelectedValue, so
                // a value with no matching node stays as set.
                this.SelectedItem = FindItem(this.ItemsSource, this.SelectedValue);
            }
        }

        private static string ValueText(object value)
        {
            return value == null ? null : value.ToString();
        }

        /// <summary>
        /// Depth-first, each node before its children, and the first match wins; entries that are
        /// not DataTreeItem are skipped along with anything below them. The recursive call passes
        /// the id string, which ValueText returns unchanged.
        /// </summary>
        private static DataTreeItem FindItem(IEnumerable items, object value)
        {
            string id = ValueText(value);
            if (items == null || id == null)
            {
                return null;
            }
            foreach (object item in items)
            {
                DataTreeItem treeItem = item as DataTreeItem;
                if (treeItem == null)
                {
                    continue;
                }
                if (treeItem.Id == id)
                {
                    return treeItem;
                }
                DataTreeItem found = FindItem(treeItem.Children, id);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }
}
