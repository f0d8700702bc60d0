/*
 * Builds a base window whose template is made in code rather than taken from a style. The window's
 * content fills the area, and the elements in BottomPanel form a right-aligned horizontal row
 * along the bottom edge. ShowBottomPanel hides or shows that row. Because BottomPanel is an
 * ObservableCollection and the row's ItemsControl binds to it, buttons added after construction
 * appear without rebuilding anything.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;

namespace SolteVan.Ctrl
{
    /// <summary>
    /// 各模块窗口的基类：内容在上，BottomPanel 的按钮在下方靠右排成一行
    /// </summary>
    public class IsFitWindow : Window
    {
        public static readonly DependencyProperty ShowBottomPanelProperty =
            DependencyProperty.Register("ShowBottomPanel", typeof(bool), typeof(IsFitWindow), new PropertyMetadata(true));

        public IsFitWindow()
        {
            // The collection must exist before the template is applied, because the bottom row
            // binds to this instance and never to a later replacement; the property has no setter.
            this.BottomPanel = new ObservableCollection<UIElement>();
            // Assigning Template directly replaces the default Window template for every instance,
            // so this template must also provide the adorner layer and content host.
            this.Template = CreateTemplate();
        }

        /// <summary>
        /// 是否显示底部按钮栏
        /// </summary>
        public bool ShowBottomPanel
        {
            get { return (bool)GetValue(ShowBottomPanelProperty); }
            set { SetValue(ShowBottomPanelProperty, value); }
        }

        /// <summary>
        /// 底部按钮栏的元素
        /// </summary>
        public ObservableCollection<UIElement> BottomPanel { get; }

        private static ControlTemplate CreateTemplate()
        {
            RelativeSource parent = RelativeSource.TemplatedParent;

            FrameworkElementFactory buttons = new FrameworkElementFactory(typeof(StackPanel));
            buttons.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);

            FrameworkElementFactory bar = new FrameworkElementFactory(typeof(ItemsControl));
            bar.SetValue(DockPanel.DockProperty, Dock.Bottom);
            bar.SetValue(FrameworkElement.HorizontalAlignmentProperty, HorizontalAlignment.Right);
            bar.SetValue(ItemsControl.ItemsPanelProperty, new ItemsPanelTemplate(buttons));
            // UIElements placed in an ItemsControl are their own item containers, so the buttons
            // are shown as they are and not wrapped in a data template.
            bar.SetBinding(ItemsControl.ItemsSourceProperty, new Binding("BottomPanel") { RelativeSource = parent });
            // BooleanToVisibilityConverter maps false to Collapsed, so a hidden bar gives its
            // height back to the content.
            bar.SetBinding(UIElement.VisibilityProperty,
                new Binding("ShowBottomPanel") { RelativeSource = parent, Converter = new BooleanToVisibilityConverter() });

            // The bar is appended before the ContentPresenter so that it is docked first; the
            // DockPanel's last child then fills whatever space is left.
            FrameworkElementFactory dock = new FrameworkElementFactory(typeof(DockPanel));
            dock.AppendChild(bar);
            // A ContentPresenter in a template whose target type is Window picks up the window's
            // Content without any explicit binding.
            dock.AppendChild(new FrameworkElementFactory(typeof(ContentPresenter)));

            // The AdornerDecorator supplies the adorner layer that the standard Window template
            // normally provides, which adorners such as validation error markers need.
            FrameworkElementFactory adorner = new FrameworkElementFactory(typeof(AdornerDecorator));
            adorner.AppendChild(dock);

            FrameworkElementFactory border = new FrameworkElementFactory(typeof(Border));
            // The outer border forwards the window's own Background, BorderBrush and
            // BorderThickness, so these can still be set on derived windows.
            border.SetValue(Border.BackgroundProperty, new TemplateBindingExtension(Control.BackgroundProperty));
            border.SetValue(Border.BorderBrushProperty, new TemplateBindingExtension(Control.BorderBrushProperty));
            border.SetValue(Border.BorderThicknessProperty, new TemplateBindingExtension(Control.BorderThicknessProperty));
            border.AppendChild(adorner);

            return new ControlTemplate(typeof(IsFitWindow)) { VisualTree = border };
        }
    }
}
