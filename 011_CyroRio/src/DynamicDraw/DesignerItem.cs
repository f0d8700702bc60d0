/*
 * Wrapper placed on the designer canvas around one control. It carries a Guid identity and a
 * parent-group id that SelectionService uses, the template id and size mode written to the layout
 * XML, and both the live binding options and the XML they were loaded from. Its look comes from
 * the default style keyed to this type.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml.Linq;
using IsFitDomain.Interface;

namespace DynamicDraw
{
    /// <summary>
    /// 设计器中的一个元素：包住控件，记录模板Id、绑定选项和大小模式
    /// </summary>
    [DesignTimeVisible(false)]
    public class DesignerItem : ContentControl, ISelectable, IGroupable
    {
        public static readonly DependencyProperty IsSelectedProperty =
            DependencyProperty.Register("IsSelected", typeof(bool), typeof(DesignerItem), new FrameworkPropertyMetadata(false));

        static DesignerItem()
        {
            // The template with PART_DragThumb and ItemGrd is in Themes/Generic.xaml.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(DesignerItem), new FrameworkPropertyMetadata(typeof(DesignerItem)));
        }

        /// <summary>
        /// A new item gets a fresh Guid. The Guid overload lets a saved layout restore an item's
        /// ID.
        /// </summary>
        public DesignerItem()
            : this(Guid.NewGuid())
        {
        }

        public DesignerItem(Guid id)
        {
            this.ID = id;
        }

        public bool IsSelected
        {
            get { return (bool)GetValue(IsSelectedProperty); }
            set { SetValue(IsSelectedProperty, value); }
        }

        /// <summary>
        /// ID is fixed after construction. ParentID defaults to Guid.Empty, which SelectionService
        /// treats as having no group.
        /// </summary>
        public Guid ID { get; private set; }

        public Guid ParentID { get; set; }

        public bool IsGroup { get; set; }

        /// <summary>
        /// 控件模板Id
        /// </summary>
        public string TemplateId { get; set; }

        /// <summary>
        /// 大小模式
        /// </summary>
        public byte SizeMode { get; set; }

        /// <summary>
        /// 绑定选项
        /// </summary>
        public BindingOpt BindingOpt { get; set; }

        /// <summary>
        /// 绑定选项的XML（&lt;BindingOpt&gt;下是序列化的选项）
        /// </summary>
        public XElement OptXML { get; set; }

        protected override void OnPreviewMouseDown(MouseButtonEventArgs e)
        {
            // The preview (tunnelling) event lets the item select itself before its content
            // handles the click.
            base.OnPreviewMouseDown(e);
            // Items are selected only while the canvas is being edited.
            DesignerCanvas designer = VisualTreeHelper.GetParent(this) as DesignerCanvas;
            // GetParent returns only the direct visual parent, so this works only while the item
            // sits directly in a DesignerCanvas. Clicking an item that is already selected leaves
            // the current selection, including its group, as it is.
            if (designer != null && designer.IsEditMode && !this.IsSelected)
            {
                designer.SelectionService.SelectItem(this);
                this.Focus();
            }
        }
    }
}
