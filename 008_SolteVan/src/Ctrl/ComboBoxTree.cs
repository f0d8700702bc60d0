using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace SolteVan.Ctrl
{
    /// <summary>
    /// 下拉树：按钮显示选中节点的名称，下拉框是 ItemsSource 的树（节点的 Children 为子节点）
    /// </summary>
    public class ComboBoxTree : UserControl
    {
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(ComboBoxTree),
            new PropertyMetadata(null, ItemsSourcePropertyChanged));

        public static readonly RoutedEvent SelectedItemChangedEvent =
            EventManager.RegisterRoutedEvent("SelectedItemChanged", RoutingStrategy.Bubble,
            typeof(RoutedPropertyChangedEventHandler<object>), typeof(ComboBoxTree));

        private readonly ToggleButton button;
        private readonly TreeView tree;

        public ComboBoxTree()
        {
            HierarchicalDataTemplate template = new HierarchicalDataTemplate();
            template.ItemsSource = new Binding("Children");
            FrameworkElementFactory text = new FrameworkElementFactory(typeof(TextBlock));
            text.SetBinding(TextBlock.TextProperty, new Binding("Name"));
            template.VisualTree = text;

            tree = new TreeView();
            tree.ItemTemplate = template;
            tree.SelectedItemChanged += Tree_SelectedItemChanged;

            button = new ToggleButton();
            button.HorizontalContentAlignment = HorizontalAlignment.Left;
            button.SetBinding(ContentControl.ContentProperty, new Binding("SelectedItem.Name") { Source = tree });

            Popup popup = new Popup();
            popup.PlacementTarget = button;
            popup.StaysOpen = false;
            popup.MaxHeight = 300;
            popup.SetBinding(Popup.MinWidthProperty, new Binding("ActualWidth") { Source = button });
            popup.SetBinding(Popup.IsOpenProperty, new Binding("IsChecked") { Source = button, Mode = BindingMode.TwoWay });
            popup.Child = new Border { BorderThickness = new Thickness(1), BorderBrush = SystemColors.ActiveBorderBrush, Child = tree };

            Grid grid = new Grid();
            grid.Children.Add(button);
            grid.Children.Add(popup);
            this.Content = grid;
        }

        /// <summary>
        /// 树的根节点
        /// </summary>
        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        /// <summary>
        /// 选中的节点
        /// </summary>
        public object SelectedItem
        {
            get { return tree.SelectedItem; }
        }

        /// <summary>
        /// 选中节点改变
        /// </summary>
        public event RoutedPropertyChangedEventHandler<object> SelectedItemChanged
        {
            add { AddHandler(SelectedItemChangedEvent, value); }
            remove { RemoveHandler(SelectedItemChangedEvent, value); }
        }

        private void Tree_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            e.Handled = true;
            button.IsChecked = false;
            RaiseEvent(new RoutedPropertyChangedEventArgs<object>(e.OldValue, e.NewValue, SelectedItemChangedEvent));
        }

        private static void ItemsSourcePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((ComboBoxTree)d).tree.ItemsSource = (IEnumerable)e.NewValue;
        }
    }
}
