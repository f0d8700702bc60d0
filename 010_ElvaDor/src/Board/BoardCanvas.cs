/*
 * Hosts a grid-snapped layout of equipment panels on a designer canvas, where a cell is
 * MinCellSize square and each panel covers 1x1, 2x2, 4x2, 2x4 or 4x4 cells. Rows dropped from
 * registered DataGrids arrive through DropBoardHelper: the canvas switches to edit mode,
 * AddMeteBoard builds a sized panel with serialized binding options at the mouse point, and
 * AutoAlignment snaps it to the cell grid. Thumb drags record the start point in dragStartPoint,
 * dim the other panels while moving, then snap the panel and shift any panels in the target area
 * back toward the start cell. Switching edit mode saves the layout to XML and reopens it, so each
 * item's Loaded handler re-applies thumb visibility and the size context menu for the new mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DynamicDraw;
using DynamicDraw.Controls;
using System.Xml.Serialization;
using Xceed.Wpf.Toolkit;
using System.Windows;
using DynamicDraw.ComponentsInterface;
using System.Windows.Controls;
using System.Xml.Linq;
using System.Data;
using System.Windows.Controls.Primitives;
using System.IO;
using System.Windows.Input;
using System.ComponentModel;
using ElvaDor.ConstDef;
using FenroRen.ObjM.Manager;
using FenroRen.ObjM.Model;
using ElvaDor.Model;
using SolteVan.Windows;
using FenroRen.Template.Extend;
using TelsaFen.Common;
using FenroRen.Template.Model;
using IsFitDomain.Interface;
using ElvaDor.Board.Ctrls;
using System.Windows.Interop;

namespace ElvaDor.Board
{
    /// <summary>
    /// 设备量面板构造区canvas
    /// </summary>
    [DesignTimeVisible(false)]
    public class BoardCanvas : DesignerCanvas
    {
        // 面板控件设计模板Id
        private const string TEMPLATE_ID = "BoardCtrlTemplate";

        /// <summary>
        /// Added to each panel's width and height in SetElementSize and used as the item padding on
        /// every side.
        /// </summary>
        private const int PADDING_THICKNESS = 3;

        /// <summary>
        /// 格子最小尺寸大小
        /// </summary>
        public double MinCellSize
        {
            get { return (double)GetValue(MinCellSizeProperty); }
            set { SetValue(MinCellSizeProperty, value); }
        }
        /// <summary>
        /// Side length in canvas units of one grid cell, 68 by default; every size, snap and range
        /// calculation below scales from it.
        /// </summary>
        public static readonly DependencyProperty MinCellSizeProperty =
            DependencyProperty.Register("MinCellSize", typeof(double), typeof(BoardCanvas), new PropertyMetadata(68D));


        /// <summary>
        /// 打开布局后事件
        /// </summary>
        public event EventHandler AfterOpened;

        /// <summary>
        /// 记录放开拖动控件的区域坐标点
        /// </summary>
        private Point dragStartPoint = default(Point);

        /// <summary>
        /// 监听拖拽控件到当前容器处理对象
        /// </summary>
        private DropBoardHelper dropBoardHelper = new DropBoardHelper();

        /// <summary>
        /// Hooking AfterSerializedItem before Init means items rebuilt by the base class's load
        /// path get the same padding and Loaded wiring as panels added by dropping.
        /// </summary>
        public BoardCanvas()
        {
            this.AfterSerializedItem += BoardCanvas_AfterSerializedItem;
            this.Init();
        }

        /// <summary>
        /// 注册拖放处理
        /// </summary>
        private void Init()
        {
            // Makes this canvas the drop target of the helper, whose DropBoardEvent then creates
            // the panel instead of the base canvas drop logic.
            this.dropBoardHelper.RegisterDropObject(this);
            this.dropBoardHelper.DropBoardEvent += DropBoardHelper_DropBoardEvent;
        }

        /// <summary>
        /// Forwards to the base handling unchanged.
        /// </summary>
        protected override void OnDrop(DragEventArgs e)
        {
            base.OnDrop(e);
        }

        /// <summary>
        /// The empty override keeps the base class's drop-object behaviour from running, leaving
        /// drops to dropBoardHelper.
        /// </summary>
        protected override void OnDropObject(DragEventArgs e)
        {
        }

        /// <summary>
        /// Template parts such as the drag thumb and the item grid exist only once the item is
        /// loaded, so wiring and menu setup wait for this event; Loaded can fire more than once,
        /// which is why both helpers guard against duplicate handlers and menu entries.
        /// </summary>
        private void DesignerItem_Loaded(object sender, RoutedEventArgs e)
        {
            DesignerItem designerItem = sender as DesignerItem;
            if (designerItem != null)
            {
                this.SetDragThumbVisible(designerItem);
                this.CreateChangSizeMenu(designerItem);
            }
        }

        /// <summary>
        /// 对设计布局图设计器子元素的后处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void BoardCanvas_AfterSerializedItem(object sender, EventArgs e)
        {
            // Raised for items built by the base class when a layout is opened; these get the same
            // padding as new panels and the Loaded hook that applies edit-mode wiring.
            DesignerItem designerItem = sender as DesignerItem;
            if (designerItem != null)
            {
                designerItem.Padding = new Thickness(PADDING_THICKNESS);
                designerItem.Loaded += DesignerItem_Loaded;
            }
        }

        /// <summary>
        /// 控件拖拽开始处理，获取起始坐标
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Thumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            // Records the panel's canvas position before the move so SwapItemPlace can later send
            // displaced panels toward the cell this panel left.
            this.BringCurrentToFront();
            DragThumb thumb = sender as DragThumb;
            // 拖拽中的控件对象
            DesignerItem designerItem = VisualDependency.FindVisualParent<DesignerItem>(thumb);
            if (designerItem != null)
            {
                this.dragStartPoint = default(Point);
                dragStartPoint.X = Canvas.GetLeft(designerItem);
                dragStartPoint.Y = Canvas.GetTop(designerItem);
            }
            else
            {
                // With no owning DesignerItem the start is (0,0), which SwapItemPlace treats as no
                // drag, so no neighbours will be moved.
                this.dragStartPoint = new Point() { X = 0, Y = 0 };
            }
        }

        /// <summary>
        /// 控件拖拽中处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Thumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            // Runs on each movement step and dims every other panel to 0.7 opacity while this one
            // is being dragged.
            DragThumb thumb = sender as DragThumb;
            // 拖拽中的控件对象
            DesignerItem designerItem = VisualDependency.FindVisualParent<DesignerItem>(thumb);
            if (designerItem != null)
            {
                this.SetItemOnMoveMode(designerItem, true);
            }
        }

        /// <summary>
        /// 控件拖拽释放处理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Thumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            // A release with under 0.001 movement on both axes is a click, not a move, so
            // alignment is skipped and the event is left unhandled.
            if (Math.Abs(e.HorizontalChange) >= 0.001 || Math.Abs(e.VerticalChange) >= 0.001)
            {
                DragThumb thumb = sender as DragThumb;
                // 拖拽中的控件对象
                DesignerItem designerItem = VisualDependency.FindVisualParent<DesignerItem>(thumb);
                if (designerItem != null)
                {
                    this.AutoAlignment(designerItem);
                    this.SetItemOnMoveMode(designerItem, false);
                }
                e.Handled = true;
            }
            // Cleared after every release, including clicks, so alignment triggered later from the
            // size menu does not swap neighbours using a stale start point.
            this.dragStartPoint = default(Point);
        }

        /// <summary>
        /// Applies the chosen size from the clicked entry's Tag to only the first selected item,
        /// then re-snaps it; the loop exits after its first pass whether or not that item was
        /// resized.
        /// </summary>
        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            MenuItem menuItem = sender as MenuItem;

            // 调整第一个被选中面板的大小
            foreach (ISelectable itemElement in SelectionService.CurrentSelection)
            {
                DesignerItem designerItem = itemElement as DesignerItem;
                if (menuItem.Tag != null && designerItem != null)
                {
                    // 调整容器的大小
                    BoardSizeEnm sizeEnm = (BoardSizeEnm)menuItem.Tag;
                    designerItem.SizeMode = (byte)sizeEnm;
                    this.SetElementSize(designerItem, designerItem.Content as FrameworkElement, sizeEnm);
                    this.AutoAlignment(designerItem);
                }
                // Unconditional break: at most one selected element is ever considered.
                break;
            }
        }

        /// <summary>
        /// 拖拽创建item面板
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="args"></param>
        private void DropBoardHelper_DropBoardEvent(object sender, DropBoardEventArgs args)
        {
            // Rows without an instance are ignored, so nothing changes mode or layout.
            if (args.MeteInstance != null)
            {
                // Entering edit mode may rebuild all items via ReOpenXml, so this runs before the
                // new panel is added and reads the mouse position afterwards.
                this.LoadEditMode(true);
                Point mousePoint = Mouse.GetPosition(this);
                this.AddMeteBoard(args.MeteInstance.Model, mousePoint);
            }
        }

        /// <summary>
        /// 加载布局XML
        /// </summary>
        /// <param name="root"></param>
        public void OpenXml(XElement root)
        {
            // Existing panels are closed first so their resources are released before Open
            // replaces the canvas children from the XML.
            this.ExistRefreshData();
            this.Open(root);
            if (this.AfterOpened != null)
            {
                // Raised only after Open returns, so subscribers see the fully rebuilt layout.
                this.AfterOpened(this, new EventArgs());
            }
        }

        /// <summary>
        /// 重新打开布局XML，刷新元素配置
        /// </summary>
        private void ReOpenXml()
        {
            // Round-trips the current layout through XML so every item is recreated and its Loaded
            // handler re-applies the settings for the current IsEditMode.
            XElement root = this.SaveToXML();
            this.OpenXml(root);
        }

        /// <summary>
        /// 拖拽设备注册
        /// </summary>
        /// <param name="dataGrids"></param>
        public void RegisterDragObject(params DataGrid[] dataGrids)
        {
            // Rows of these grids become drag sources whose drops reach
            // DropBoardHelper_DropBoardEvent.
            this.dropBoardHelper.RegisterDragObject(dataGrids);
        }

        /// <summary>
        /// Sets CtrlDrawManager.Instance.CurrentObjId to the nearest station ancestor of the given
        /// object; if the object is unknown nothing changes, and if no ancestor is a station the
        /// value stays "0".
        /// </summary>
        public void SetCurrentStationId(String objId)
        {
            var objNodeVM = ObjCfgManager.Instance.FindWorthObj(objId);
            if (objNodeVM != null)
            {
                // Reset first so a previous station id never survives when the new object has no
                // station above it.
                CtrlDrawManager.Instance.CurrentObjId = "0";
                ObjMonitored curObj = objNodeVM.Model;
                if (null != curObj)
                {
                        // The search starts at the parent, so the object itself is not tested for
                        // being a station.
                        ObjMonitored parent = curObj.Parent;
                        while (null != parent)
                        {
                            if (ObjTemplateEx.IsStation(parent.Template))
                            {
                                CtrlDrawManager.Instance.CurrentObjId = parent.Id;
                                break;
                            }

                            parent = parent.Parent;
                        }
                    }
            }
        }

        /// <summary>
        /// Turns edit mode on and updates the surrounding container's edit style; OpenEdit and
        /// CloseEdit differ only in the flag passed.
        /// </summary>
        public void OpenEdit()
        {
            this.ChangedEditMode(true);
        }

        public void CloseEdit()
        {
            this.ChangedEditMode(false);
        }

        /// <summary>
        /// 加载编辑模式
        /// </summary>
        /// <param name="isEdit"></param>
        private void LoadEditMode(bool isEdit)
        {
            // The layout is rebuilt only when the mode actually changes, so repeated calls with
            // the same value do nothing and drops into an already editable canvas keep the current
            // items.
            if (isEdit)
            {
                // 开启编辑模式
                if (!this.IsEditMode)
                {
                    this.IsEditMode = true;
                    this.ReOpenXml();
                }
            }
            else
            {
                if (this.IsEditMode)
                {
                    this.IsEditMode = false;
                    this.ReOpenXml();
                }
            }
        }

        /// <summary>
        /// 增加设备面板
        /// </summary>
        /// <param name="meteInstance"></param>
        /// <param name="mousePoint"></param>
        private void AddMeteBoard(MeteInstance meteInstance, Point mousePoint)
        {
            try
            {
                // New panels start at Middle size, i.e. 2x2 cells, and are snapped right after
                // being placed at the raw mouse point.
                DesignerItem item = this.AddMeteBoard(meteInstance, mousePoint, BoardSizeEnm.Middle);
                if (item != null)
                {
                    // 对容器根据坐标做对齐处理
                    this.AutoAlignment(item);
                }
            }
            catch (Exception ex)
            {
                // Any failure while building or binding the panel is reported to the user with
                // message and stack trace and not rethrown, leaving the canvas as far as it got.
                MsgBox.Error("添加设备量面板异常。\r\n" + ex.Message + "\r\n" + ex.StackTrace);
            }
        }

        /// <summary>
        /// 重新加载布局前，关闭已有面板
        /// </summary>
        private void ExistRefreshData()
        {
            // Only children whose content is a MeteBoardPanel are closed; other content is left as
            // is, and the children themselves are removed later by Open.
            List<DesignerItem> designerList = this.Children.OfType<DesignerItem>().ToList<DesignerItem>();
            if (designerList.Count > 0)
            {
                foreach (DesignerItem designerItem in designerList)
                {
                    if (designerItem.Content is MeteBoardPanel)
                    {
                        MeteBoardPanel letBoard = (MeteBoardPanel)designerItem.Content;
                        letBoard.Close();
                    }
                }
            }
        }

        /// <summary>
        /// 根据设备实例创建控件
        /// </summary>
        /// <param name="meteInstance"></param>
        /// <param name="mousePoint"></param>
        private DesignerItem AddMeteBoard(MeteInstance meteInstance, Point mousePoint, BoardSizeEnm sizeEnm)
        {
            DesignerItem designerItem = null;
            FrameworkElement element = null;
            // A registered BoardCtrlTemplate supplies a cloned control; without one a plain
            // MeteBoardPanel is used, yet TemplateId is still set to the same id below.
            CtrlTemplate template = CtrlDrawManager.Instance.Find(TEMPLATE_ID);
            if (template == null)
            {
                element = new MeteBoardPanel();
            }
            else
            {
                element = template.Ctrl.CloneCtrl();
            }

            designerItem = new DesignerItem();
            designerItem.Loaded += DesignerItem_Loaded;
            designerItem.TemplateId = TEMPLATE_ID;
            designerItem.Content = element;
            designerItem.SizeMode = (byte)sizeEnm;
            // The size depends on MinCellSize, e.g. Middle with the default 68 gives a 136 by 136
            // element inside a 139 by 139 item.
            this.SetElementSize(designerItem, element, sizeEnm);
            // 绑定设备信息
            this.SetBindingOpt(template, designerItem, element, meteInstance);

            if (element != null)
            {
                // Disabling hit testing on the content lets mouse input reach the designer item
                // and its drag thumb rather than the panel's own controls.
                element.IsHitTestVisible = false;
            }

            // The top-left corner is placed at the raw mouse position; the caller snaps it to the
            // grid afterwards.
            Canvas.SetLeft(designerItem, mousePoint.X);
            Canvas.SetTop(designerItem, mousePoint.Y);
            // Using the child count before the add gives the new item a Z-index above all current
            // items when their indexes are their insertion order.
            Panel.SetZIndex(designerItem, this.Children.Count);
            this.Children.Add(designerItem);
            designerItem.Focus();

            // 保存temp临时文件
            CtrlDrawManager.Instance.SaveToTmpFile();
            return designerItem;
        }

        /// <summary>
        /// 设置设备常量绑定信息
        /// </summary>
        /// <param name="template"></param>
        /// <param name="designerItem"></param>
        /// <param name="element"></param>
        /// <param name="meteInstance"></param>
        private void SetBindingOpt(CtrlTemplate template, DesignerItem designerItem, FrameworkElement element, MeteInstance meteInstance)
        {
            // Builds the binding options for a new panel and stores them twice: as the object in
            // BindingOpt and as XML in OptXML, the latter under a BindingOpt root wrapping the
            // serialized object.
            SetCurrentStationId(meteInstance.Obj.Id);
            BindingOpt bindingOpt = new BoardCtrlOpt();
            ((BoardCtrlOpt)bindingOpt).DevId = meteInstance.Obj.Id;
            ((BoardCtrlOpt)bindingOpt).MeteId = meteInstance.Id;
            ((BoardCtrlOpt)bindingOpt).IsDisableObj = true;
            ((BoardCtrlOpt)bindingOpt).BoardClassName = typeof(Ctrls.GeneralBoard).FullName;
            ((BoardCtrlOpt)bindingOpt).CtrlName = BoardCtrlDef.GENERAL;
            // 设置用户选项
            if (template != null)
            {
                // Passed by ref so the template can replace the options object as well as edit it;
                // everything below uses whatever object comes back.
                template.Ctrl.SetBindingData(element, ref bindingOpt, null);
            }
            // 设置控件的绑定选项
            designerItem.BindingOpt = bindingOpt;

            // 生成选项字符串
            using (MemoryStream ms = new MemoryStream())
            {
                using (TextWriter writer = new StreamWriter(ms))
                {
                    // The serializer is built for the runtime type, so a subclass returned by the
                    // template is written with all its own fields.
                    XmlSerializer mySerializer = new XmlSerializer(designerItem.BindingOpt.GetType());
                    mySerializer.Serialize(writer, designerItem.BindingOpt);
                    XElement xmlRoot = XElement.Parse(Encoding.UTF8.GetString(ms.ToArray()));
                    XElement xml = new XElement("BindingOpt", xmlRoot);
                    designerItem.OptXML = xml;
                }
            }
        }

        /// <summary>
        /// 设置常量面板移动状态
        /// </summary>
        /// <param name="designerItem"></param>
        /// <param name="isMove"></param>
        private void SetItemOnMoveMode(DesignerItem designerItem, bool isMove)
        {
            // With isMove true every other panel is dimmed to 0.7; with false all are restored to
            // 1, and the moved panel always stays opaque.
            designerItem.Opacity = 1;
            DesignerItem tmpDesignerItem = null;
            foreach (var item in this.Children)
            {
                tmpDesignerItem = item as DesignerItem;
                if (tmpDesignerItem != null)
                {
                    if (tmpDesignerItem != designerItem)
                    {
                        if (isMove)
                        {
                            // 其他面板设置移动模式
                            tmpDesignerItem.Opacity = 0.7;
                        }
                        else
                        {
                            tmpDesignerItem.Opacity = 1;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 自动吸附控件
        /// 1. 按照边框格子大小调整控件大小，对齐移动控件到指定坐标
        /// </summary>
        /// <param name="designerItem"></param>
        private void AutoAlignment(DesignerItem designerItem)
        {
            // 1.取得要移低的范围
            ItemRangeModel itemRange = this.GetDesignerRange(designerItem);
            // 2.获取当前范围内被包含的控件
            List<DesignerItem> lstRanageItems = this.GetItemOnRange(itemRange, designerItem);
            // AutoAlignment snaps the panel to the cell at or left-above its corner, moves any
            // panels whose corners fall in the covered area (only while a drag start is recorded),
            // then places the panel at the snapped corner.
            if (lstRanageItems.Count > 0)
            {
                // 3.周边元素交换位置
                this.SwapItemPlace(itemRange, lstRanageItems);
            }
            // Placement happens even when no neighbours were found, so every call ends with the
            // panel on a cell boundary.
            Canvas.SetLeft(designerItem, itemRange.StartX);
            Canvas.SetTop(designerItem, itemRange.StartY);
        }

        /// <summary>
        /// 交换位置
        /// </summary>
        /// <param name="itemRange"></param>
        /// <param name="lstRanageItems"></param>
        private void SwapItemPlace(ItemRangeModel itemRange, List<DesignerItem> lstRanageItems)
        {
            // A start point of exactly (0,0) stands for no drag in progress, so drops and menu
            // resizes never move neighbours; a panel dragged from the canvas origin is treated the
            // same way.
            if (this.dragStartPoint.X != 0 || this.dragStartPoint.Y != 0)
            {
                if (lstRanageItems.Count > 0)
                {
                    // 获取偏移的坐标
                    Point point = this.GetRangeStartPoint(this.dragStartPoint.X, this.dragStartPoint.Y);
                    double olditemLeft = 0;
                    double olditemTop = 0;
                    double itemLeft = 0;
                    double itemTop = 0;
                    foreach (DesignerItem item in lstRanageItems)
                    {
                        // Each displaced panel shifts by the vector from the new cell to the old
                        // one. Example with cell 68: a panel dragged from (0,136) snaps to
                        // (136,68); a neighbour at (136,68) moves to 136+0-136=0 and
                        // 68+136-68=136, taking the dragged panel's former place.
                        olditemLeft = Canvas.GetLeft(item);
                        olditemTop = Canvas.GetTop(item);
                        // 重新计算范围内添加的其他控件对象的位置
                        itemLeft = olditemLeft + point.X - itemRange.StartX;
                        itemTop = olditemTop + point.Y - itemRange.StartY;
                        Canvas.SetLeft(item, itemLeft);
                        Canvas.SetTop(item, itemTop);
                    }
                }
            }
        }

        /// <summary>
        /// 根据大小设置元素宽高
        /// </summary>
        /// <param name="designerItem"></param>
        /// <param name="element"></param>
        /// <param name="sizeEnm"></param>
        private void SetElementSize(DesignerItem designerItem, FrameworkElement element, BoardSizeEnm sizeEnm)
        {
            // 宽度
            double width = 100;
            // 高度
            double height = 100;
            // Values not listed keep the 100 by 100 fallback; the multipliers match those in
            // GetDesignerRange, so the drawn size and the area used for snapping agree.
            switch (sizeEnm)
            {
                case BoardSizeEnm.Large:
                    width = MinCellSize * 4;
                    height = MinCellSize * 4;
                    break;
                case BoardSizeEnm.Wide:
                    width = MinCellSize * 4;
                    height = MinCellSize * 2;
                    break;
                case BoardSizeEnm.High:
                    width = MinCellSize * 2;
                    height = MinCellSize * 4;
                    break;
                case BoardSizeEnm.Middle:
                    width = MinCellSize * 2;
                    height = MinCellSize * 2;
                    break;
                case BoardSizeEnm.Small:
                    width = MinCellSize;
                    height = MinCellSize;
                    break;
            }
            // 设计器宽高
            element.Width = width;
            element.Height = height;
            // The item is the element size plus PADDING_THICKNESS, e.g. Small with cell 68 gives a
            // 68 element in a 71 by 71 item.
            designerItem.Height = element.Height + PADDING_THICKNESS;
            designerItem.Width = element.Width + PADDING_THICKNESS;
            designerItem.Padding = new Thickness(PADDING_THICKNESS);
        }

        /// <summary>
        /// 修改编辑模式，由于编辑的时候，要跟随容器的编辑区做调整
        /// </summary>
        /// <param name="isEdit"></param>
        private void ChangedEditMode(bool isEdit)
        {
            // Mode switching goes through LoadEditMode, which may rebuild the layout, and then the
            // enclosing BoardContainer, if there is one, restyles itself for the same mode.
            if (isEdit)
            {
                this.LoadEditMode(true);
            }
            else
            {
                this.LoadEditMode(false);
            }

            BoardContainer container = VisualDependency.FindVisualParent<BoardContainer>(this);
            if (container != null)
            {
                container.SetEditStyle(isEdit);
            }
        }

        /// <summary>
        /// 设置控件拖拽是否可见
        /// </summary>
        /// <param name="designerItem"></param>
        private void SetDragThumbVisible(DesignerItem designerItem)
        {
            // The part names must exist in the DesignerItem template; any part not found is
            // skipped. Resize and connector decorators are hidden in both modes, while the drag
            // thumb is shown only in edit mode.
            DragThumb dragThumb = designerItem.Template.FindName("PART_DragThumb", designerItem) as DragThumb;
            Control resizeDecorator = designerItem.Template.FindName("PART_ResizeDecorator", designerItem) as Control;
            Control connectorDecorator = designerItem.Template.FindName("PART_ConnectorDecorator", designerItem) as Control;
            // 拖拽范围的大小
            if (dragThumb != null)
            {
                dragThumb.Visibility = Visibility.Visible;
                // Removing before adding keeps each handler attached once, since this runs on
                // every Loaded of the same item.
                dragThumb.DragStarted -= Thumb_DragStarted;
                dragThumb.DragDelta -= Thumb_DragDelta;
                dragThumb.DragCompleted -= Thumb_DragCompleted;
                dragThumb.DragStarted += Thumb_DragStarted;
                dragThumb.DragDelta += Thumb_DragDelta;
                dragThumb.DragCompleted += Thumb_DragCompleted;
            }

            if (this.IsEditMode)
            {
                if (resizeDecorator != null) resizeDecorator.Visibility = System.Windows.Visibility.Hidden;
                if (connectorDecorator != null) connectorDecorator.Visibility = System.Windows.Visibility.Hidden;
            }
            else
            {
                if (dragThumb != null) dragThumb.Visibility = System.Windows.Visibility.Hidden;
                // 非编辑模式下禁用大小手柄
                if (resizeDecorator != null) resizeDecorator.Visibility = System.Windows.Visibility.Hidden;
                if (connectorDecorator != null) connectorDecorator.Visibility = System.Windows.Visibility.Hidden;
            }
        }

        /// <summary>
        /// 创建改变大小的菜单
        /// </summary>
        /// <param name="item"></param>
        private void CreateChangSizeMenu(DesignerItem item)
        {
            // Without the ItemGrd part there is no menu to adjust. Outside edit mode the menu is
            // collapsed and left unchanged; in edit mode cut, copy and paste are removed and a
            // size submenu is added once.
            Grid grid = item.Template.FindName("ItemGrd", item) as Grid;
            if (grid == null) return;
            ContextMenu menuItems = grid.ContextMenu;
            string optItem = "";
            bool isHaveResize = false;
            if (menuItems != null)
            {
                if (this.IsEditMode)
                {
                    menuItems.Visibility = Visibility.Visible;
                }
                else
                {
                    menuItems.Visibility = Visibility.Collapsed;
                    return;
                }

                // 移除 剪切，复制，粘贴
                for (int i = menuItems.Items.Count - 1; i >= 0; i--)
                {
                    // The loop walks from the end so RemoveAt does not shift entries that have not
                    // been checked yet.
                    object headerItem = menuItems.Items[i];
                    if (headerItem is MenuItem)
                    {
                        MenuItem item2Begin = (MenuItem)headerItem;
                        if (item2Begin.Name != null)
                        {
                            optItem = item2Begin.Name.ToString();
                            if ("menuCut".Equals(optItem, StringComparison.OrdinalIgnoreCase) ||
                                "menuCopy".Equals(optItem, StringComparison.OrdinalIgnoreCase) ||
                                "menuPaste".Equals(optItem, StringComparison.OrdinalIgnoreCase))
                            {
                                menuItems.Items.RemoveAt(i); //移掉剪切，复制，粘贴
                            }

                            // An existing size entry means this item was set up on an earlier
                            // Loaded, so the submenu is not added twice.
                            if ("menuSize".Equals(optItem, StringComparison.OrdinalIgnoreCase))
                            {
                                isHaveResize = true;
                            }
                        }
                    }
                }

                if (!isHaveResize)
                {
                    MenuItem menuItemSize = new MenuItem();
                    menuItemSize.Header = "调整大小";
                    menuItemSize.Name = "menuSize";
                    menuItemSize.Items.Add(CreateMenuItem("小", BoardSizeEnm.Small));
                    menuItemSize.Items.Add(CreateMenuItem("中", BoardSizeEnm.Middle));
                    menuItemSize.Items.Add(CreateMenuItem("宽", BoardSizeEnm.Wide));
                    menuItemSize.Items.Add(CreateMenuItem("高", BoardSizeEnm.High));
                    menuItemSize.Items.Add(CreateMenuItem("大", BoardSizeEnm.Large));
                    menuItems.Items.Add(menuItemSize);
                }
            }
        }

        /// <summary>
        /// 创建菜单
        /// </summary>
        /// <param name="text"></param>
        /// <param name="sizeEnm"></param>
        /// <returns></returns>
        private MenuItem CreateMenuItem(String text, BoardSizeEnm sizeEnm)
        {
            MenuItem item = new MenuItem();
            item.Header = text;
            item.Name = sizeEnm.ToString();
            // MenuItem_Click reads the size from Tag; an entry without a Tag is ignored there.
            item.Tag = sizeEnm;
            item.Click += this.MenuItem_Click;
            return item;
        }

        /// <summary>
        /// 根据鼠标拖动释放的区域计算控件摆放的范围
        /// 1.按照控件的大小，如何格子被包含一半，则纳入范围
        /// </summary>
        /// <param name="designerItem">放置的控件</param>
        /// <returns></returns>
        private ItemRangeModel GetDesignerRange(DesignerItem designerItem)
        {
            // Despite the half-cell wording above, the start cell is found by flooring: it is the
            // cell whose corner is at or left-above the item's corner. Width and height come from
            // SizeMode, one cell each for unknown values.
            ItemRangeModel itemRange = new ItemRangeModel();
            itemRange.Left = Canvas.GetLeft(designerItem);
            itemRange.Top = Canvas.GetTop(designerItem);
            // 获取放置位置的开始位置的格子坐标
            Point gridStart = this.GetRangeStartPoint(itemRange.Left, itemRange.Top);
            // Example with cell 68 and the item at (150,70): the start becomes (136,68), while
            // Left and Top keep 150 and 70.
            itemRange.StartX = gridStart.X;
            itemRange.StartY = gridStart.Y;
            double width = MinCellSize;
            double height = MinCellSize;
            switch ((BoardSizeEnm)designerItem.SizeMode)
            {
                case BoardSizeEnm.Small:
                    width = MinCellSize;
                    height = MinCellSize;
                    break;
                case BoardSizeEnm.Middle:
                    width = MinCellSize * 2;
                    height = MinCellSize * 2;
                    break;
                case BoardSizeEnm.High:
                    width = MinCellSize * 2;
                    height = MinCellSize * 4;
                    break;
                case BoardSizeEnm.Wide:
                    width = MinCellSize * 4;
                    height = MinCellSize * 2;
                    break;
                case BoardSizeEnm.Large:
                    width = MinCellSize * 4;
                    height = MinCellSize * 4;
                    break;
            }
            itemRange.Width = width;
            itemRange.Height = height;
            return itemRange;
        }

        /// <summary>
        /// 获取范围内的设计器集合
        /// </summary>
        /// <param name="itemRange"></param>
        private List<DesignerItem> GetItemOnRange(ItemRangeModel itemRange, DesignerItem designerItem)
        {
            // Collects other panels whose top-left corner lies from the snapped start up to the
            // item's unsnapped corner plus its size; only corners are tested, so a panel
            // overlapping the area from above or the left is not included.
            List<DesignerItem> lstRanageItems = new List<DesignerItem>();
            DesignerItem tmpDesignerItem = null;
            double left = 0;
            double top = 0;
            foreach (var item in this.Children)
            {
                tmpDesignerItem = item as DesignerItem;
                if (tmpDesignerItem != null && tmpDesignerItem != designerItem)
                {
                    // Example with start (136,68), item at (150,70) and Middle size 136: corners
                    // with x in 136..286 and y in 68..206 match.
                    left = Canvas.GetLeft(tmpDesignerItem);
                    top = Canvas.GetTop(tmpDesignerItem);
                    // 获取起始区域范围内的集合
                    if (left >= itemRange.StartX && top >= itemRange.StartY && left <= (itemRange.Left + itemRange.Width) && top <= (itemRange.Top + itemRange.Height))
                    {
                        lstRanageItems.Add(tmpDesignerItem);
                    }
                }
            }

            return lstRanageItems;
        }

        /// <summary>
        /// 取得格子范围的开始坐标
        /// </summary>
        /// <param name="left"></param>
        /// <param name="top"></param>
        /// <returns></returns>
        private Point GetRangeStartPoint(double left, double top)
        {
            // Rounds each coordinate down to a multiple of MinCellSize by stepping one cell at a
            // time, so 150 with cell 68 gives 136 and an exact 136 stays 136; negative inputs give
            // 0.
            Point point = new Point();
            double x = 0;
            double y = 0;
            // Uses <= so a coordinate already on a cell boundary maps to that same boundary rather
            // than the previous one.
            while (x + MinCellSize <= left)
            {
                x = x + MinCellSize;
            }

            while (y + MinCellSize <= top)
            {
                y = y + MinCellSize;
            }
            point.X = x;
            point.Y = y;
            return point;
        }
    }
}
