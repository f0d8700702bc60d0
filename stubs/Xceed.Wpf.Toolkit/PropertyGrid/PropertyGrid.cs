// Stand-in for the property grid of the Xceed WPF Toolkit (namespace
// Xceed.Wpf.Toolkit.PropertyGrid), a control library no registry serves: lists the selected
// object's browsable properties, one row each with the display name and an editor: the ITypeEditor
// named by the property's EditorAttribute, else a text box bound to the property.
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Xceed.Wpf.Toolkit.PropertyGrid.Editors;

namespace Xceed.Wpf.Toolkit.PropertyGrid
{
    public class PropertyGrid : Control
    {
        public static readonly DependencyProperty SelectedObjectProperty = DependencyProperty.Register(
            nameof(SelectedObject), typeof(object), typeof(PropertyGrid),
            new PropertyMetadata(null, (d, e) => ((PropertyGrid)d).ShowProperties()));

        private readonly ScrollViewer scrollViewer = new ScrollViewer
        {
            VerticalScrollBarVisibility = ScrollBarVisibility.Auto,
            HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled
        };

        public PropertyGrid()
        {
            AddVisualChild(scrollViewer);
        }

        /// <summary>
        /// 要编辑属性的对象
        /// </summary>
        public object SelectedObject
        {
            get { return GetValue(SelectedObjectProperty); }
            set { SetValue(SelectedObjectProperty, value); }
        }

        /// <summary>
        /// 是否为对象的属性自动生成行
        /// </summary>
        public bool AutoGenerateProperties { get; set; } = true;

        /// <summary>
        /// 是否显示搜索框（替身没有搜索框）
        /// </summary>
        public bool ShowSearchBox { get; set; } = true;

        /// <summary>
        /// 文本框按回车时写回属性（失去焦点时总会写回）
        /// </summary>
        public bool UpdateTextBoxSourceOnEnterKey { get; set; } = true;

        protected override int VisualChildrenCount => 1;

        protected override Visual GetVisualChild(int index)
        {
            return scrollViewer;
        }

        /// <summary>
        /// Rows appear in TypeDescriptor order with no category headers, whereas the toolkit's grid
        /// groups properties by category by default.
        /// </summary>
        private void ShowProperties()
        {
            Grid rows = new Grid();
            rows.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            rows.ColumnDefinitions.Add(new ColumnDefinition());
            object instance = SelectedObject;
            if (instance != null && AutoGenerateProperties)
            {
                foreach (PropertyDescriptor descriptor in TypeDescriptor.GetProperties(instance))
                {
                    if (!descriptor.IsBrowsable)
                    {
                        continue;
                    }
                    TextBlock name = new TextBlock
                    {
                        Text = descriptor.DisplayName,
                        ToolTip = string.IsNullOrEmpty(descriptor.Description) ? null : descriptor.Description,
                        Margin = new Thickness(2),
                        VerticalAlignment = VerticalAlignment.Center
                    };
                    FrameworkElement editor = CreateEditor(new PropertyItem(instance, descriptor));
                    Grid.SetRow(name, rows.RowDefinitions.Count);
                    Grid.SetRow(editor, rows.RowDefinitions.Count);
                    Grid.SetColumn(editor, 1);
                    rows.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
                    rows.Children.Add(name);
                    rows.Children.Add(editor);
                }
            }
            scrollViewer.Content = rows;
        }

        /// <summary>
        /// Every property without an ITypeEditor gets a plain text box here, whereas the toolkit
        /// picks editors by type, such as a check box for bool and a combo box for enums.
        /// </summary>
        private FrameworkElement CreateEditor(PropertyItem item)
        {
            foreach (Attribute attribute in item.PropertyDescriptor.Attributes)
            {
                Type editorType = attribute is EditorAttribute editor ? Type.GetType(editor.EditorTypeName) : null;
                if (editorType != null && typeof(ITypeEditor).IsAssignableFrom(editorType))
                {
                    return ((ITypeEditor)Activator.CreateInstance(editorType)).ResolveEditor(item);
                }
            }
            bool readOnly = item.PropertyDescriptor.IsReadOnly;
            TextBox box = new TextBox { IsReadOnly = readOnly, Margin = new Thickness(2) };
            box.SetBinding(TextBox.TextProperty, new Binding(item.PropertyName)
            {
                Source = item.Instance,
                Mode = readOnly ? BindingMode.OneWay : BindingMode.TwoWay,
                ValidatesOnExceptions = true
            });
            box.KeyDown += (sender, e) =>
            {
                if (e.Key == Key.Enter && UpdateTextBoxSourceOnEnterKey && !readOnly)
                {
                    box.GetBindingExpression(TextBox.TextProperty).UpdateSource();
                }
            };
            return box;
        }
    }
}
