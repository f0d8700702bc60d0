using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace SolteVan.Ctrl
{
    /// <summary>
    /// 下拉树：按钮显示选中的节点，点开后在弹出框中以树列出 ItemsSource 的节点（子节点取 Children），
    /// 选中一个节点即收起
    /// </summary>
    public class ComboBoxTree : ContentControl
    {
        private readonly ToggleButton button = new ToggleButton();
        private readonly Popup popup = new Popup();
        private readonly TreeView tree = new TreeView();

        public ComboBoxTree()
        {
            FrameworkElementFactory text = new FrameworkElementFactory(typeof(TextBlock));
            text.SetBinding(TextBlock.TextProperty, new Binding());
            HierarchicalDataTemplate template = new HierarchicalDataTemplate();
            template.ItemsSource = new Binding("Children");
            template.VisualTree = text;
            tree.ItemTemplate = template;
            tree.MinHeight = 100;
            tree.MaxHeight = 300;
            tree.SelectedItemChanged += Tree_SelectedItemChanged;

            button.HorizontalContentAlignment = HorizontalAlignment.Left;
            popup.Child = tree;
            popup.PlacementTarget = button;
            popup.StaysOpen = false;
            popup.SetBinding(FrameworkElement.MinWidthProperty, new Binding("ActualWidth") { Source = button });
            popup.SetBinding(Popup.IsOpenProperty, new Binding("IsChecked") { Source = button, Mode = BindingMode.TwoWay });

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
            get { return tree.ItemsSource; }
            set { tree.ItemsSource = value; }
        }

        /// <summary>
        /// 选中的节点
        /// </summary>
        public object SelectedItem
        {
            get { return tree.SelectedItem; }
        }

        /// <summary>
        /// 选中的节点改变
        /// </summary>
        public event RoutedPropertyChangedEventHandler<object> SelectedItemChanged;

        private void Tree_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            button.Content = e.NewValue;
            button.IsChecked = false;
            if (SelectedItemChanged != null)
            {
                SelectedItemChanged(this, e);
            }
        }
    }
}
