/*
 * Canvas for the layout designer. It turns controls dropped from the control library into
 * DesignerItems, manages selection through its SelectionService, reorders z-indexes, and converts
 * the layout to and from XML. Drops are handled only while IsEditMode is true. Open rebuilds each
 * item by looking its TemplateId up in CtrlDrawManager; that template's control creates the
 * content and restores the binding options from the item's XML. SaveToXML writes the live options
 * back, or the XML the item was opened with when it has none. Saving to the temporary file or to a
 * chosen file both go through SaveToXML.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using DynamicDraw.ComponentsInterface;
using IsFitDomain.Interface;

namespace DynamicDraw
{
    /// <summary>
    /// 设计器画布：放置、选中、移动元素，布局与XML互转
    /// </summary>
    [DesignTimeVisible(false)]
    public class DesignerCanvas : Canvas
    {
        /// <summary>
        /// 背景图片文件名
        /// </summary>
        public string _BKFileName;

        public DesignerCanvas()
        {
            // SelectionService keeps this canvas and reads its Children to resolve groups.
            this.SelectionService = new SelectionService(this);
            // Without AllowDrop, WPF never raises OnDrop for this canvas.
            this.AllowDrop = true;
        }

        /// <summary>
        /// 打开布局时每个元素建好后触发，sender 为该 DesignerItem
        /// </summary>
        public event EventHandler AfterSerializedItem;

        /// <summary>
        /// 选中管理
        /// </summary>
        public SelectionService SelectionService { get; private set; }

        /// <summary>
        /// 编辑模式：可选中、拖入元素
        /// </summary>
        public bool IsEditMode { get; set; }

        /// <summary>
        /// 当前编辑的站点Id
        /// </summary>
        public string StationId { get; set; }

        /// <summary>
        /// 打开布局时，在生成绑定选项前对每个元素的选项XML做处理
        /// </summary>
        public Action<XElement> SetOptionXMLObj { get; set; }

        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            base.OnMouseDown(e);
            // A click on the empty canvas clears the selection.
            if (e.Source == this)
            {
                this.SelectionService.ClearSelection();
                this.Focus();
            }
        }

        protected override void OnDrop(DragEventArgs e)
        {
            base.OnDrop(e);
            // Outside edit mode, a drop is ignored after the base handling has run.
            if (this.IsEditMode)
            {
                this.OnDropObject(e);
            }
        }

        /// <summary>
        /// 拖入控件库中的控件：按其XAML生成元素，放在鼠标处
        /// </summary>
        protected virtual void OnDropObject(DragEventArgs e)
        {
            // Only data stored under the DragObject type is accepted. Anything else, or a
            // DragObject without XAML, is ignored.
            DragObject dragObject = e.Data.GetData(typeof(DragObject)) as DragObject;
            if (dragObject == null || string.IsNullOrEmpty(dragObject.Xaml))
            {
                return;
            }
            // The XAML text is parsed into a new element tree, so each drop gets its own control
            // instance. A root that is not a FrameworkElement is discarded.
            FrameworkElement content = XamlReader.Load(XmlReader.Create(new StringReader(dragObject.Xaml))) as FrameworkElement;
            if (content == null)
            {
                return;
            }
            DesignerItem item = new DesignerItem();
            item.TemplateId = dragObject.TemplateId;
            item.Content = content;
            Point position = e.GetPosition(this);
            // Without DesiredSize, the item keeps automatic size and its top-left corner is placed
            // at the mouse.
            if (dragObject.DesiredSize.HasValue)
            {
                item.Width = dragObject.DesiredSize.Value.Width;
                item.Height = dragObject.DesiredSize.Value.Height;
                // The item is centred on the mouse.
                position.X = Math.Max(0, position.X - item.Width / 2);
                // For example, a 100 by 60 item dropped at (30, 200) lands at (0, 170). X would be
                // -20 and is clamped to 0, so the item never starts left of or above the canvas.
                position.Y = Math.Max(0, position.Y - item.Height / 2);
            }
            Canvas.SetLeft(item, position.X);
            Canvas.SetTop(item, position.Y);
            // The ZIndex is the child count before adding, which puts the item on top while
            // existing z-indexes are below that count.
            Panel.SetZIndex(item, this.Children.Count);
            this.Children.Add(item);
            this.SelectionService.SelectItem(item);
            item.Focus();
            // Each successful drop saves the whole layout to the temporary file through
            // CtrlDrawManager.
            CtrlDrawManager.Instance.SaveToTmpFile();
            // Marking the drop handled stops it from routing further.
            e.Handled = true;
        }

        /// <summary>
        /// 选中的元素移到最前
        /// </summary>
        public void BringCurrentToFront()
        {
            // Only selected entries that are UIElements take part.
            var selected = this.SelectionService.CurrentSelection.OfType<UIElement>().ToList();
            if (selected.Count == 0)
            {
                return;
            }
            // All children are renumbered. Unselected ones keep their relative order from 0 up,
            // and the selected ones follow, also in their old order. For example, A=0, B=5, C=2
            // with B selected become A=0, C=1, B=2.
            var others = this.Children.OfType<UIElement>().Where(el => !selected.Contains(el)).OrderBy(el => Panel.GetZIndex(el)).ToList();
            int z = 0;
            foreach (UIElement el in others)
            {
                Panel.SetZIndex(el, z++);
            }
            foreach (UIElement el in selected.OrderBy(el => Panel.GetZIndex(el)))
            {
                Panel.SetZIndex(el, z++);
            }
        }

        #region 布局XML

        /// <summary>
        /// 打开布局：清空画布后按XML重建背景和元素
        /// </summary>
        public void Open(XElement root)
        {
            // Selection is cleared before the children are removed, so no removed item stays
            // marked in the SelectionService.
            this.SelectionService.ClearSelection();
            this.Children.Clear();
            if (root == null)
            {
                // A null root leaves an empty canvas while Background and _BKFileName stay
                // unchanged.
                return;
            }
            // A missing attribute gives null. The name is kept even when the file is absent, so
            // SaveToXML writes it again, but the Background is then left as it was.
            this._BKFileName = (string)root.Attribute("BKFileName");
            if (!string.IsNullOrEmpty(this._BKFileName) && File.Exists(this._BKFileName))
            {
                // GetFullPath resolves a relative name against the current directory, because the
                // absolute Uri needs a full path.
                this.Background = new ImageBrush(new BitmapImage(new Uri(Path.GetFullPath(this._BKFileName), UriKind.Absolute)));
            }
            XElement items = root.Element("DesignerItems");
            if (items == null)
            {
                return;
            }
            // Items are added in document order. AfterSerializedItem fires for each item after it
            // is already a child, with that item as sender.
            foreach (XElement xItem in items.Elements("DesignerItem"))
            {
                DesignerItem item = this.CreateItem(xItem);
                this.Children.Add(item);
                if (this.AfterSerializedItem != null)
                {
                    this.AfterSerializedItem(item, EventArgs.Empty);
                }
            }
        }

        private DesignerItem CreateItem(XElement xItem)
        {
            // Explicit XElement casts throw on a missing element for non-nullable types, and
            // Guid.Parse throws on a missing or malformed ID. One bad item therefore stops Open
            // after the earlier items were already added.
            DesignerItem item = new DesignerItem(Guid.Parse((string)xItem.Element("ID")));
            item.ParentID = Guid.Parse((string)xItem.Element("ParentID"));
            item.IsGroup = (bool)xItem.Element("IsGroup");
            item.TemplateId = (string)xItem.Element("TemplateId");
            // The value is stored as an int and narrowed back to byte, which matches the (int)
            // that SaveToXML writes.
            item.SizeMode = (byte)(int)xItem.Element("SizeMode");
            item.Width = (double)xItem.Element("Width");
            item.Height = (double)xItem.Element("Height");
            Canvas.SetLeft(item, (double)xItem.Element("Left"));
            Canvas.SetTop(item, (double)xItem.Element("Top"));
            Panel.SetZIndex(item, (int)xItem.Element("zIndex"));

            XElement optXML = xItem.Element("BindingOpt");
            if (optXML != null)
            {
                // The XML is copied so that SetOptionXMLObj can edit it without changing the
                // loaded document.
                optXML = new XElement(optXML);
                if (this.SetOptionXMLObj != null)
                {
                    this.SetOptionXMLObj(optXML);
                }
            }
            // OptXML is kept even when no template is found, so SaveToXML can write the options
            // back unchanged.
            item.OptXML = optXML;

            // The content is made by the item's template, which also rebuilds the options from the XML.
            CtrlTemplate template = string.IsNullOrEmpty(item.TemplateId) ? null : CtrlDrawManager.Instance.Find(item.TemplateId);
            // With no TemplateId or an unknown one, the item has no content and no BindingOpt.
            if (template != null)
            {
                FrameworkElement element = template.Ctrl.CloneCtrl();
                if (optXML != null)
                {
                    BindingOpt opt = null;
                    // SetBindingData fills opt through ref. If it stays null, GetOptXML falls back
                    // to OptXML when saving.
                    template.Ctrl.SetBindingData(element, ref opt, optXML);
                    item.BindingOpt = opt;
                }
                item.Content = element;
            }
            return item;
        }

        /// <summary>
        /// 布局保存为XML
        /// </summary>
        public XElement SaveToXML()
        {
            // Only DesignerItem children are written, with the fields CreateItem reads. XElement
            // formats Guid and number values culture-invariantly, so the casts in CreateItem read
            // them back. An item never positioned or sized writes NaN, which reads back as NaN.
            // When GetOptXML returns null, no BindingOpt element is written, and a later Open
            // leaves OptXML null.
            XElement items = new XElement("DesignerItems",
                from item in this.Children.OfType<DesignerItem>()
                select new XElement("DesignerItem",
                    new XElement("ID", item.ID),
                    new XElement("ParentID", item.ParentID),
                    new XElement("IsGroup", item.IsGroup),
                    new XElement("TemplateId", item.TemplateId),
                    new XElement("SizeMode", (int)item.SizeMode),
                    new XElement("Left", Canvas.GetLeft(item)),
                    new XElement("Top", Canvas.GetTop(item)),
                    new XElement("Width", item.Width),
                    new XElement("Height", item.Height),
                    new XElement("zIndex", Panel.GetZIndex(item)),
                    GetOptXML(item)));
            XElement root = new XElement("DesignerCanvas", items);
            if (!string.IsNullOrEmpty(this._BKFileName))
            {
                // The background name is written only when it is non-empty, so Open reads null for
                // layouts without one.
                root.SetAttributeValue("BKFileName", this._BKFileName);
            }
            return root;
        }

        /// <summary>
        /// The options as they are now, or the XML the item was opened with when it has none.
        /// </summary>
        private static XElement GetOptXML(DesignerItem item)
        {
            if (item.BindingOpt == null)
            {
                // The stored XML is copied so the saved layout does not share the element with the
                // item.
                return item.OptXML == null ? null : new XElement(item.OptXML);
            }
            // A new serializer is created for the runtime type on each call, so derived option
            // types keep their own fields.
            XmlSerializer serializer = new XmlSerializer(item.BindingOpt.GetType());
            StringBuilder builder = new StringBuilder();
            using (XmlWriter writer = XmlWriter.Create(builder, new XmlWriterSettings { OmitXmlDeclaration = true }))
            {
                serializer.Serialize(writer, item.BindingOpt);
            }
            // The serialized options become the only child of a BindingOpt wrapper, which is the
            // shape CreateItem reads back.
            return new XElement("BindingOpt", XElement.Parse(builder.ToString()));
        }

        /// <summary>
        /// 从临时文件打开布局
        /// </summary>
        public void LoadFromTmpFile(string fileName)
        {
            // XElement.Load runs before Open, so a missing or malformed file throws before the
            // current layout is cleared.
            this.Open(XElement.Load(fileName));
        }

        /// <summary>
        /// 布局写入临时文件
        /// </summary>
        public void SaveToTmpFile(string fileName)
        {
            // Saving overwrites any existing file with that name.
            this.SaveToXML().Save(fileName);
        }

        /// <summary>
        /// 布局保存到用户选择的本地文件
        /// </summary>
        public void SaveToLocalFile()
        {
            Microsoft.Win32.SaveFileDialog dialog = new Microsoft.Win32.SaveFileDialog();
            dialog.Filter = "Designer Files (*.xml)|*.xml|All Files (*.*)|*.*";
            // ShowDialog returns a nullable bool, and only true leads to a save.
            if (dialog.ShowDialog() == true)
            {
                this.SaveToXML().Save(dialog.FileName);
            }
        }

        #endregion
    }
}
