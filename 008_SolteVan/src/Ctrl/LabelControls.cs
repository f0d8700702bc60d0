/*
 * Provides labelled form controls that build their templates in code, plus small XAML helpers.
 * LabelTemplate.Create lays out a label, a red required-field star and a body, and every labelled
 * control uses it. LabelTemplate.DropDown supplies the toggle-and-popup body shared by the combo
 * box and the tree picker. Both builders bind by name ("Label", "IsNeed" and the open-state path)
 * to the templated parent. Every owner type therefore declares its own properties with those
 * names. LabelComboBoxTree walks arbitrary node objects through reflection to turn a selected
 * value into display text.
 */
using System;
using System.Collections;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media;
using FenroRen.Cache;
using TelsaFen.Common;

namespace SolteVan.Ctrl
{
    /// <summary>
    /// 停靠布局：子元素用 DockLayout.Dock 停靠
    /// </summary>
    public class DockLayout : DockPanel
    {
        /// <summary>
        /// Forwards to DockPanel's attached Dock property, so a value set through either class is
        /// the same value.
        /// </summary>
        public static Dock GetDock(UIElement element)
        {
            return DockPanel.GetDock(element);
        }

        public static void SetDock(UIElement element, Dock dock)
        {
            DockPanel.SetDock(element, dock);
        }
    }

    /// <summary>
    /// 输入校验方式
    /// </summary>
    public enum TextValidationType
    {
        None,

        /// <summary>
        /// 只能输入整数
        /// </summary>
        IntNum
    }

    /// <summary>
    /// 时间单位
    /// </summary>
    public enum TimeUnit
    {
        Second,
        Minute,
        Hour
    }

    /// <summary>
    /// 枚举的全部值，如 {EnumValues local:TimeUnit}
    /// </summary>
    [MarkupExtensionReturnType(typeof(Array))]
    public class EnumValuesExtension : MarkupExtension
    {
        /// <summary>
        /// The constructor argument lets XAML write the enum type positionally, as in the summary's
        /// example.
        /// </summary>
        public EnumValuesExtension(Type enumType)
        {
            EnumType = enumType;
        }

        /// <summary>
        /// ConstructorArgument tells XAML serialization that EnumType corresponds to the
        /// constructor parameter, so the property can be written back positionally.
        /// </summary>
        [ConstructorArgument("enumType")]
        public Type EnumType { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            // Enum.GetValues returns one element per declared member, ordered by underlying value;
            // for TimeUnit that is Second, Minute, Hour. It throws if EnumType is null or not an
            // enum type.
            return Enum.GetValues(EnumType);
        }
    }

    /// <summary>
    /// 带标签的控件的模板：左侧为标签（必填时带红色 *），右侧为控件本体
    /// </summary>
    internal static class LabelTemplate
    {
        /// <summary>
        /// The body factory is appended last, so it fills the DockPanel's remaining width after the
        /// label and the star take their natural widths.
        /// </summary>
        public static ControlTemplate Create(Type ownerType, FrameworkElementFactory body)
        {
            RelativeSource parent = RelativeSource.TemplatedParent;

            FrameworkElementFactory label = new FrameworkElementFactory(typeof(TextBlock));
            label.SetValue(DockPanel.DockProperty, Dock.Left);
            label.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
            label.SetValue(FrameworkElement.MarginProperty, new Thickness(5, 0, 2, 0));
            // Binding by the path "Label" works for any owner type that declares a property with
            // that name; an owner without it simply shows no label text.
            label.SetBinding(TextBlock.TextProperty, new Binding("Label") { RelativeSource = parent });

            FrameworkElementFactory need = new FrameworkElementFactory(typeof(TextBlock));
            need.SetValue(DockPanel.DockProperty, Dock.Left);
            need.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);
            need.SetValue(TextBlock.TextProperty, "*");
            need.SetValue(TextBlock.ForegroundProperty, Brushes.Red);
            // When IsNeed is false the star is Collapsed rather than hidden, so it takes no space
            // between the label and the body.
            need.SetBinding(UIElement.VisibilityProperty, new Binding("IsNeed") { RelativeSource = parent, Converter = new BooleanToVisibilityConverter() });

            FrameworkElementFactory dock = new FrameworkElementFactory(typeof(DockPanel));
            dock.SetValue(FrameworkElement.MarginProperty, new Thickness(0, 2, 5, 2));
            dock.AppendChild(label);
            dock.AppendChild(need);
            dock.AppendChild(body);
            return new ControlTemplate(ownerType) { VisualTree = dock };
        }

        /// <summary>
        /// 下拉部分：按钮打开弹出层，选中内容显示在按钮上
        /// </summary>
        public static FrameworkElementFactory DropDown(string isOpenPath, FrameworkElementFactory shown, FrameworkElementFactory popupContent)
        {
            RelativeSource parent = RelativeSource.TemplatedParent;

            // Both the toggle and the popup bind two-way to the same open-state property on the
            // templated parent. A click on the toggle therefore opens the popup, and the popup
            // closing itself unchecks the toggle.
            FrameworkElementFactory toggle = new FrameworkElementFactory(typeof(ToggleButton), "PART_Toggle");
            toggle.SetBinding(ToggleButton.IsCheckedProperty, new Binding(isOpenPath) { RelativeSource = parent, Mode = BindingMode.TwoWay });

            // The shown content sits on top of the toggle in the same Grid cell. Turning off hit
            // testing lets clicks on it reach the toggle, and the right margin of 20 leaves the
            // toggle's edge uncovered.
            shown.SetValue(UIElement.IsHitTestVisibleProperty, false);
            shown.SetValue(FrameworkElement.MarginProperty, new Thickness(4, 2, 20, 2));
            shown.SetValue(FrameworkElement.VerticalAlignmentProperty, VerticalAlignment.Center);

            FrameworkElementFactory border = new FrameworkElementFactory(typeof(Border));
            border.SetValue(Border.BackgroundProperty, SystemColors.WindowBrush);
            border.SetValue(Border.BorderBrushProperty, SystemColors.ActiveBorderBrush);
            border.SetValue(Border.BorderThicknessProperty, new Thickness(1));
            // Long lists are capped at 300 units high; the popup content supplies its own
            // scrolling.
            border.SetValue(FrameworkElement.MaxHeightProperty, 300.0);
            border.AppendChild(popupContent);

            FrameworkElementFactory popup = new FrameworkElementFactory(typeof(Popup));
            // With StaysOpen false, a click outside closes the popup, and the two-way binding
            // writes false back to the open-state property.
            popup.SetValue(Popup.StaysOpenProperty, false);
            popup.SetValue(Popup.PlacementProperty, PlacementMode.Bottom);
            popup.SetBinding(Popup.IsOpenProperty, new Binding(isOpenPath) { RelativeSource = parent, Mode = BindingMode.TwoWay });
            // ActualWidth here is that of the whole templated control, label included, so the
            // popup is at least as wide as the full row.
            popup.SetBinding(FrameworkElement.MinWidthProperty, new Binding("ActualWidth") { RelativeSource = parent });
            popup.AppendChild(border);

            FrameworkElementFactory grid = new FrameworkElementFactory(typeof(Grid));
            // The toggle, the shown content and the popup all share one Grid cell; the popup takes
            // no layout space of its own.
            grid.SetValue(FrameworkElement.MinWidthProperty, 120.0);
            grid.AppendChild(toggle);
            grid.AppendChild(shown);
            grid.AppendChild(popup);
            return grid;
        }
    }

    /// <summary>
    /// 带标签的文本框
    /// </summary>
    public class LabelTextBox : TextBox
    {
        public static readonly DependencyProperty LabelProperty =
            DependencyProperty.Register("Label", typeof(string), typeof(LabelTextBox), new PropertyMetadata(null));

        public static readonly DependencyProperty IsNeedProperty =
            DependencyProperty.Register("IsNeed", typeof(bool), typeof(LabelTextBox), new PropertyMetadata(false));

        public static readonly DependencyProperty FormatStringProperty =
            DependencyProperty.Register("FormatString", typeof(string), typeof(LabelTextBox),
                new PropertyMetadata(null, (d, e) => ((LabelTextBox)d).ToolTip = IsFitLanguageService.GetString((string)e.NewValue)));

        public LabelTextBox()
        {
            // A TextBox template must name its text host PART_ContentHost; the TextBox places its
            // editable text inside that element.
            FrameworkElementFactory host = new FrameworkElementFactory(typeof(ScrollViewer), "PART_ContentHost");
            FrameworkElementFactory border = new FrameworkElementFactory(typeof(Border));
            border.SetValue(Border.BorderBrushProperty, new TemplateBindingExtension(Control.BorderBrushProperty));
            border.SetValue(Border.BorderThicknessProperty, new TemplateBindingExtension(Control.BorderThicknessProperty));
            border.SetValue(Border.BackgroundProperty, new TemplateBindingExtension(Control.BackgroundProperty));
            border.SetValue(FrameworkElement.MinWidthProperty, 120.0);
            border.AppendChild(host);
            this.Template = LabelTemplate.Create(typeof(LabelTextBox), border);

            // Only typed text is filtered; the check runs before the text is inserted, so marking
            // the event handled drops the input.
            this.PreviewTextInput += (sender, e) =>
            {
                if (TextValidationType == TextValidationType.IntNum)
                {
                    // All() is true for empty text, and char.IsDigit accepts any Unicode decimal
                    // digit. For example "12" is accepted, while "-" or "3.5" is rejected as a
                    // whole.
                    e.Handled = !e.Text.All(char.IsDigit);
                }
            };
        }

        public string Label
        {
            get { return (string)GetValue(LabelProperty); }
            set { SetValue(LabelProperty, value); }
        }

        /// <summary>
        /// 是否必填（标签后显示 *）
        /// </summary>
        public bool IsNeed
        {
            get { return (bool)GetValue(IsNeedProperty); }
            set { SetValue(IsNeedProperty, value); }
        }

        /// <summary>
        /// A plain CLR property, so it can be set in XAML but not bound; the input handler reads it
        /// on every keystroke.
        /// </summary>
        public TextValidationType TextValidationType { get; set; }

        /// <summary>
        /// 说明文字的语言资源键，显示为提示
        /// </summary>
        public string FormatString
        {
            get { return (string)GetValue(FormatStringProperty); }
            set { SetValue(FormatStringProperty, value); }
        }
    }

    /// <summary>
    /// 带标签的下拉框
    /// </summary>
    public class LabelComboBox : ComboBox
    {
        public static readonly DependencyProperty LabelProperty =
            DependencyProperty.Register("Label", typeof(string), typeof(LabelComboBox), new PropertyMetadata(null));

        public static readonly DependencyProperty IsNeedProperty =
            DependencyProperty.Register("IsNeed", typeof(bool), typeof(LabelComboBox), new PropertyMetadata(false));

        public LabelComboBox()
        {
            RelativeSource parent = RelativeSource.TemplatedParent;
            FrameworkElementFactory shown = new FrameworkElementFactory(typeof(ContentPresenter));
            // SelectionBoxItem and its template are the ComboBox's own read-only properties for
            // the currently selected item, shown on top of the toggle.
            shown.SetBinding(ContentPresenter.ContentProperty, new Binding("SelectionBoxItem") { RelativeSource = parent });
            shown.SetBinding(ContentPresenter.ContentTemplateProperty, new Binding("SelectionBoxItemTemplate") { RelativeSource = parent });

            FrameworkElementFactory items = new FrameworkElementFactory(typeof(ScrollViewer));
            // ItemsPresenter is where the ComboBox generates its item containers; the ScrollViewer
            // around it scrolls within the popup's 300-unit height cap.
            items.AppendChild(new FrameworkElementFactory(typeof(ItemsPresenter)));
            // The open-state path is the ComboBox's own IsDropDownOpen, so opening and closing
            // follow the standard ComboBox behaviour.
            this.Template = LabelTemplate.Create(typeof(LabelComboBox), LabelTemplate.DropDown("IsDropDownOpen", shown, items));
        }

        public string Label
        {
            get { return (string)GetValue(LabelProperty); }
            set { SetValue(LabelProperty, value); }
        }

        public bool IsNeed
        {
            get { return (bool)GetValue(IsNeedProperty); }
            set { SetValue(IsNeedProperty, value); }
        }
    }

    /// <summary>
    /// 带标签的下拉树（节点的子节点为 Children），默认列出区域；SelectedValue 为选中节点 ValuePath 属性的值
    /// </summary>
    public class LabelComboBoxTree : Control
    {
        public static readonly DependencyProperty LabelProperty =
            DependencyProperty.Register("Label", typeof(string), typeof(LabelComboBoxTree), new PropertyMetadata(null));

        public static readonly DependencyProperty IsNeedProperty =
            DependencyProperty.Register("IsNeed", typeof(bool), typeof(LabelComboBoxTree), new PropertyMetadata(false));

        /// <summary>
        /// Each change runs OnDropDownChanged, which reloads the tree only when the drop-down
        /// opens.
        /// </summary>
        public static readonly DependencyProperty IsDropDownOpenProperty =
            DependencyProperty.Register("IsDropDownOpen", typeof(bool), typeof(LabelComboBoxTree),
                new PropertyMetadata(false, (d, e) => ((LabelComboBoxTree)d).OnDropDownChanged()));

        /// <summary>
        /// Binds two-way by default so a bound view model receives the value picked in the tree;
        /// each change recomputes SelectedText.
        /// </summary>
        public static readonly DependencyProperty SelectedValueProperty =
            DependencyProperty.Register("SelectedValue", typeof(object), typeof(LabelComboBoxTree),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((LabelComboBoxTree)d).OnSelectedValueChanged()));

        public static readonly DependencyProperty SelectedTextProperty =
            DependencyProperty.Register("SelectedText", typeof(string), typeof(LabelComboBoxTree), new PropertyMetadata(null));

        /// <summary>
        /// Set in OnApplyTemplate; stays null until a template containing PART_Tree has been
        /// applied.
        /// </summary>
        private TreeView tree;

        public LabelComboBoxTree()
        {
            RelativeSource parent = RelativeSource.TemplatedParent;
            FrameworkElementFactory shown = new FrameworkElementFactory(typeof(TextBlock));
            shown.SetBinding(TextBlock.TextProperty, new Binding("SelectedText") { RelativeSource = parent });

            // Each node shows its ToString() text through the empty-path binding and takes its
            // children from a property named Children. Nodes without that property appear as
            // leaves.
            HierarchicalDataTemplate itemTemplate = new HierarchicalDataTemplate();
            itemTemplate.ItemsSource = new Binding("Children");
            FrameworkElementFactory itemText = new FrameworkElementFactory(typeof(TextBlock));
            itemText.SetBinding(TextBlock.TextProperty, new Binding());
            itemTemplate.VisualTree = itemText;
            FrameworkElementFactory treeFactory = new FrameworkElementFactory(typeof(TreeView), "PART_Tree");
            treeFactory.SetValue(ItemsControl.ItemTemplateProperty, itemTemplate);
            treeFactory.SetValue(FrameworkElement.MinHeightProperty, 120.0);
            // The drop-down body shows SelectedText on the toggle and puts the tree, named
            // PART_Tree, in the popup.
            this.Template = LabelTemplate.Create(typeof(LabelComboBoxTree), LabelTemplate.DropDown("IsDropDownOpen", shown, treeFactory));
        }

        public string Label
        {
            get { return (string)GetValue(LabelProperty); }
            set { SetValue(LabelProperty, value); }
        }

        public bool IsNeed
        {
            get { return (bool)GetValue(IsNeedProperty); }
            set { SetValue(IsNeedProperty, value); }
        }

        public bool IsDropDownOpen
        {
            get { return (bool)GetValue(IsDropDownOpenProperty); }
            set { SetValue(IsDropDownOpenProperty, value); }
        }

        /// <summary>
        /// 节点；未设置时为 DataSourceCache.Areas
        /// </summary>
        public IEnumerable ItemsSource { get; set; }

        public object SelectedValue
        {
            get { return GetValue(SelectedValueProperty); }
            set { SetValue(SelectedValueProperty, value); }
        }

        /// <summary>
        /// 选中节点的显示文字
        /// </summary>
        public string SelectedText
        {
            get { return (string)GetValue(SelectedTextProperty); }
            private set { SetValue(SelectedTextProperty, value); }
        }

        /// <summary>
        /// 节点的值所在的属性名
        /// </summary>
        public string ValuePath { get; set; }

        /// <summary>
        /// SelectedValue 找不到节点时选中的节点的值
        /// </summary>
        public string DefaultRootValue { get; set; }

        /// <summary>
        /// Falls back to DataSourceCache.Areas whenever ItemsSource is null, both when loading the
        /// tree and when searching for text.
        /// </summary>
        private IEnumerable Items
        {
            get { return ItemsSource ?? DataSourceCache.Areas; }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            tree = GetTemplateChild("PART_Tree") as TreeView;
            if (tree != null)
            {
                tree.ItemsSource = Items;
                // Only a non-null new item is acted on, so clearing the tree's selection, for
                // instance during a reload, leaves SelectedValue unchanged.
                tree.SelectedItemChanged += (sender, e) =>
                {
                    if (e.NewValue != null)
                    {
                        SelectedValue = ValueOf(e.NewValue);
                        // Picking a node closes the popup; the two-way binding also unchecks the
                        // toggle.
                        IsDropDownOpen = false;
                    }
                };
            }
            // Recomputes the text once the template exists, so a SelectedValue set earlier (say
            // from XAML) still shows its node's text.
            OnSelectedValueChanged();
        }

        private void OnDropDownChanged()
        {
            // 节点列表可能在绑定后被改动（如插入“全部”），打开时刷新
            if (IsDropDownOpen && tree != null)
            {
                // Assigning the same collection again would not count as a change, so clearing it
                // first forces the TreeView to regenerate its nodes.
                tree.ItemsSource = null;
                tree.ItemsSource = Items;
            }
        }

        private void OnSelectedValueChanged()
        {
            // Falling back to DefaultRootValue changes only the displayed text: if SelectedValue
            // "X" matches no node but DefaultRootValue does, the root's text is shown while
            // SelectedValue stays "X". If neither matches, the text is empty.
            object item = Find(Items, SelectedValue) ?? Find(Items, DefaultRootValue);
            SelectedText = item == null ? string.Empty : item.ToString();
        }

        private object ValueOf(object item)
        {
            // Without a ValuePath the node itself is the value, so the comparison in Find uses the
            // node's ToString() text.
            if (string.IsNullOrEmpty(ValuePath))
            {
                return item;
            }
            System.Reflection.PropertyInfo property = item.GetType().GetProperty(ValuePath);
            // A ValuePath naming no property on this node's type gives null, and Find then never
            // matches that node.
            return property == null ? null : property.GetValue(item, null);
        }

        /// <summary>
        /// Searches depth-first, checking each node before its Children, and returns the first
        /// match, so on duplicate values the earliest node in that order wins. Values are compared
        /// by ToString(), so an int 5 matches the string "5".
        /// </summary>
        private object Find(IEnumerable items, object value)
        {
            if (items == null || value == null)
            {
                return null;
            }
            foreach (object item in items)
            {
                object itemValue = ValueOf(item);
                if (itemValue != null && itemValue.ToString() == value.ToString())
                {
                    return item;
                }
                System.Reflection.PropertyInfo children = item.GetType().GetProperty("Children");
                // A Children property whose value is not an IEnumerable, or is null, yields null
                // here and is treated as having no children.
                object found = children == null ? null : Find(children.GetValue(item, null) as IEnumerable, value);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// 标题文字：有 Title 时显示 Title，否则显示 Label
    /// </summary>
    public class LabelTitle : TextBlock
    {
        public static readonly DependencyProperty LabelProperty =
            DependencyProperty.Register("Label", typeof(string), typeof(LabelTitle), new PropertyMetadata(null, (d, e) => ((LabelTitle)d).Refresh()));

        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof(string), typeof(LabelTitle), new PropertyMetadata(null, (d, e) => ((LabelTitle)d).Refresh()));

        public LabelTitle()
        {
            this.VerticalAlignment = VerticalAlignment.Center;
            this.Margin = new Thickness(5, 0, 5, 0);
        }

        public string Label
        {
            get { return (string)GetValue(LabelProperty); }
            set { SetValue(LabelProperty, value); }
        }

        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }

        private void Refresh()
        {
            // A null or empty Title falls back to Label: Label "Speed" with Title "" shows
            // "Speed".
            this.Text = string.IsNullOrEmpty(Title) ? Label : Title;
        }
    }

    /// <summary>
    /// 文本框加下拉框（如数值与单位），下拉框默认选中第一项
    /// </summary>
    public class TextComboBox : UserControl
    {
        public static readonly DependencyProperty TextWidthProperty =
            DependencyProperty.Register("TextWidth", typeof(double), typeof(TextComboBox), new PropertyMetadata(double.NaN));

        public static readonly DependencyProperty ComboBoxItemsSourceProperty =
            DependencyProperty.Register("ComboBoxItemsSource", typeof(IEnumerable), typeof(TextComboBox), new PropertyMetadata(null));

        public TextComboBox()
        {
            TextBox text = new TextBox();
            // Source = this binds to the control itself, so these bindings ignore whatever
            // DataContext the host supplies.
            text.SetBinding(FrameworkElement.WidthProperty, new Binding("TextWidth") { Source = this });
            DockPanel.SetDock(text, Dock.Left);

            ComboBox combo = new ComboBox();
            combo.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("ComboBoxItemsSource") { Source = this });
            // Index 0 is requested at construction, before any ComboBoxItemsSource has been bound.
            combo.SelectedIndex = 0;

            DockPanel dock = new DockPanel();
            dock.Children.Add(text);
            // Added after the left-docked text box, the combo box is the DockPanel's last child
            // and fills the remaining width.
            dock.Children.Add(combo);
            this.Content = dock;
        }

        public double TextWidth
        {
            get { return (double)GetValue(TextWidthProperty); }
            set { SetValue(TextWidthProperty, value); }
        }

        public IEnumerable ComboBoxItemsSource
        {
            get { return (IEnumerable)GetValue(ComboBoxItemsSourceProperty); }
            set { SetValue(ComboBoxItemsSourceProperty, value); }
        }
    }
}
