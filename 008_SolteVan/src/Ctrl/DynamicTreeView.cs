/*
 * Shows a tree of DynamicTreeNodeBase models as a flat ListBox. Nodes holds the visible rows in
 * display order: expanding a node inserts its child rows right after it, and collapsing removes
 * the deeper rows that follow it. DataSource supplies the root models. Setting it rebuilds Nodes
 * from the roots and subscribes to the source's collection changes, which become AddNode and
 * RemoveNode calls. Each row model gets OnTreeNodeOperate as its OperateAction, so models can ask
 * the view to add, remove, select or expand them. Expansion state is read from ItemExpandCache,
 * and each row's Level is what the row scans use to find where a subtree ends.
 */
using TelsaFen.Common;
using SolteVan.Helper;
using IsFitDomain.Interface;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace SolteVan.Ctrl
{
    /// <summary>
    /// 树形控件
    /// </summary>

    public class DynamicTreeView : ListBox
    {
        /// <summary>
        /// Backing delegate for ScrollItemChanged. The accessors below replace it with
        /// compare-and-swap, and the scroll register's forwarding lambda reads it at each event, so
        /// handlers added after registration are still called.
        /// </summary>
        private ScrollItemChangedEventHandler _scrollItemChangedHandler;
        /// <summary>
        /// Created once by RegisterScrollEvent, and only when IsOnlyRefreshVisualItem is true at
        /// that moment.
        /// </summary>
        private ViewScrollEventRegister viewScrollEventRegister;
        private static ThreadStart exitThread;

        /// <summary>
        /// 树结构绑定数据
        /// </summary>
        public static readonly DependencyProperty DataSourceProperty = DependencyProperty.Register("DataSource", typeof(IEnumerable),
            typeof(DynamicTreeView),
            new FrameworkPropertyMetadata(
                     null, new PropertyChangedCallback(DataSourcePropertyChanged)));
        /// <summary>
        /// Root models of the tree. Changing it calls DataSourcePropertyChanged, which moves the
        /// CollectionChanged subscription to the new value and rebuilds the rows. Changes to a
        /// source without INotifyCollectionChanged are not tracked.
        /// </summary>
        public IEnumerable DataSource
        {
            get { return (IEnumerable)GetValue(DataSourceProperty); }
            set { SetValue(DataSourceProperty, value); }
        }

        /// <summary>
        /// Description：展开树结构层级
        /// CreateDate：2017-02-07
        /// </summary>
        public static readonly DependencyProperty ExpanderLevelProperty = DependencyProperty.Register("ExpanderLevel", typeof(ExpanderLevel),
           typeof(DynamicTreeView), new FrameworkPropertyMetadata(ExpanderLevel.First, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, ExpanderLevelPropertyChangedCallback));

        /// <summary>
        /// Defaults to ExpanderLevel.First and binds two-way. Changing it triggers
        /// ExpanderLevelPropertyChangedCallback, which rebuilds the tree through ExpandByLevel. The
        /// current value is copied into each container the first time it is prepared.
        /// </summary>
        public ExpanderLevel ExpanderLevel
        {
            get { return (ExpanderLevel)GetValue(ExpanderLevelProperty); }
            set { SetValue(ExpanderLevelProperty, value); }
        }

        /// <summary>
        /// 可见项看属性
        /// </summary>
        public static readonly DependencyProperty IsOnlyRefreshVisualItemProperty = DependencyProperty.Register("IsOnlyRefreshVisualItem", typeof(bool), typeof(DynamicTreeView), new PropertyMetadata(false, null));
        /// <summary>
        /// Read only by RegisterScrollEvent, which runs from OnApplyTemplate, and it has no change
        /// callback. It must therefore be true before the template is applied for scroll
        /// notifications to be wired.
        /// </summary>
        public bool IsOnlyRefreshVisualItem
        {
            get { return (bool)GetValue(IsOnlyRefreshVisualItemProperty); }
            set { SetValue(IsOnlyRefreshVisualItemProperty, value); }
        }

        /// <summary>
        /// 树结构视图主表：绑定ListBox的ItemSource
        /// </summary>
        public ObservableCollection<DynamicTreeNodeBase> Nodes { get; private set; }

        /// <summary>
        /// 记录节点展开状态
        /// </summary>
        public Dictionary<DynamicTreeNodeBase, DynamicTreeViewItem> ItemExpandCache { get; private set; }

        /// <summary>
        /// Description：默认双击节点项展开或收缩
        /// CreateDate：2017-02-07
        /// </summary>
        private bool doubleClickExpand = true;
        public bool DoubleClickExpand
        {
            get { return doubleClickExpand; }
            set { doubleClickExpand = value; }
        }

        /// <summary>
        /// 当前展开按钮项
        /// </summary>
        internal DynamicTreeNodeBase CurrentExpandTopNode { get; set; }
        /// <summary>
        /// 构造函数
        /// </summary>
        public DynamicTreeView()
        {
            // SetResourceReference looks the style key up the way a dynamic resource does, so the
            // control gets the style once the resource is found and follows later changes to it.
            this.SetResourceReference(DynamicTreeView.StyleProperty, "VirtualTreeViewStyle");
            // Both start empty. Nodes is replaced rather than cleared on each rebuild (see
            // ClearNodes), so anything holding the old instance keeps stale rows.
            this.Nodes = new ObservableCollection<DynamicTreeNodeBase>();
            this.ItemExpandCache = new Dictionary<DynamicTreeNodeBase, DynamicTreeViewItem>();
        }
        /// <summary>
        /// 加载模板
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // RegisterScrollEvent is called only here, so scroll forwarding is decided when the
            // template is applied.
            RegisterScrollEvent();
        }

        /// <summary>
        /// Description：重写：指定绑定项“集合ID”
        /// CreateDate：2017-02-07 
        /// </summary>
        protected override DependencyObject GetContainerForItemOverride()
        {
            // Every generated row container gets a back reference to this view through DataView.
            DynamicTreeViewItem dynamicTreeViewItem = new DynamicTreeViewItem();
            dynamicTreeViewItem.DataView = this;
            return dynamicTreeViewItem;
        }

        /// <summary>
        /// Description：重写：判断是否是集合绑定项
        /// CreateDate：2017-02-07 
        /// </summary>
        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            // Items that are already DynamicTreeViewItem instances are shown as they are; node
            // models get a new container from GetContainerForItemOverride.
            return item is DynamicTreeViewItem;
        }
        /// <summary>
        /// Description：重写：绑定项时，冗余处理
        /// CreateDate：2017-02-07 
        /// </summary>
        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            DynamicTreeViewItem treeItemContainer = element as DynamicTreeViewItem;
            DynamicTreeNodeBase viewItemModel = item as DynamicTreeNodeBase;
            // Base preparation runs only when the container is a DynamicTreeViewItem and the item
            // is a DynamicTreeNodeBase; other pairs are left unprepared.
            if (treeItemContainer != null && viewItemModel != null)
            {
                // The flag makes preparation a one-time step per container. A second call for the
                // same container, with any item, skips both the level copy and base preparation.
                if (treeItemContainer.IsPrepareContainerForItem == false)
                {
                    treeItemContainer.IsPrepareContainerForItem = true;
                    treeItemContainer.ExpanderLevel = this.ExpanderLevel;//默认第一级展开
                    base.PrepareContainerForItemOverride(element, item);
                }
            }
        }
        /// <summary>
        /// 注册滚动条滚动
        /// </summary>
        private void RegisterScrollEvent()
        {
            // Nothing is registered when IsOnlyRefreshVisualItem is false. The null check keeps
            // repeated template applications from creating a second register.
            if (this.IsOnlyRefreshVisualItem)
            {
                if (viewScrollEventRegister == null)
                {
                    viewScrollEventRegister = new ViewScrollEventRegister(this);
                    // The lambda reads _scrollItemChangedHandler when the event is raised and
                    // skips the call when no handler is attached.
                    viewScrollEventRegister.ScrollItemChanged += (sender, e) =>
                    {
                        if (_scrollItemChangedHandler != null) this._scrollItemChangedHandler(sender, e);
                    };
                }
            }
        }
        /// <summary>
        /// 滚动条滚动事件handler
        /// </summary>
        public event ScrollItemChangedEventHandler ScrollItemChanged
        {
            // Delegates are immutable, so adding builds a new combined delegate from a snapshot.
            // It stores that delegate only if the field still holds the snapshot; if another
            // thread changed the field in between, the loop retries with the new value, so no
            // concurrent add or remove is lost.
            add
            {
                ScrollItemChangedEventHandler handle;
                do
                {
                    handle = _scrollItemChangedHandler;
                }
                while (Interlocked.CompareExchange<ScrollItemChangedEventHandler>(ref _scrollItemChangedHandler, handle + value, handle) != handle);
            }
            // Same retry loop as add. Removing a handler that is not attached leaves the delegate
            // unchanged, and removing the last one leaves null.
            remove
            {
                ScrollItemChangedEventHandler handle;
                do
                {
                    handle = _scrollItemChangedHandler;
                }
                while (Interlocked.CompareExchange<ScrollItemChangedEventHandler>(ref _scrollItemChangedHandler, handle - value, handle) != handle);
            }
        }
        #region 重载方法




        /// <summary>
        /// Description：重载：新增节点
        /// CreateDate：2017-02-09 
        /// </summary>
        public void AddNode(DynamicTreeNodeBase childModel)
        {
            // Adding without a parent appends the model as a row at the end of Nodes and hooks its
            // OperateAction. It does not add the model to DataSource, and a null model is ignored.
            this.AddRootNode(childModel);
        }
        /// <summary>
        /// Description：重载：新增节点
        /// CreateDate：2017-02-09 
        /// </summary>
        public void AddNode(long parentId, DynamicTreeNodeBase childModel)
        {
            // Searches the whole DataSource tree by UniqueID, and nothing is added when no node
            // matches. The found node becomes the child's Parent, which AddNodeChildren later
            // needs.
            var parentNode = FindNodeItem(parentId);
            if (parentNode != null)
            {
                childModel.Parent = parentNode;
                this.AddNode(parentNode, childModel);
            }
        }
        /// <summary>
        /// Description：重载：在父节点下新增节点
        /// </summary>
        public void AddNode(DynamicTreeNodeBase parentModel, DynamicTreeNodeBase childModel)
        {
            // A null parent is ignored.
            if (parentModel != null)
            {
                // Null (no cached container) and false both lead to expanding the parent first, so
                // its existing children are on screen before the new row is placed after them.
                bool? isHadExpand = this.IsNodeHadExpand(parentModel);
                if (!isHadExpand.HasValue || !isHadExpand.Value)
                {
                    this.ExpandNode(parentModel);
                }
                // Expands each node returned by GetNodeParents that is not yet expanded, outermost
                // first. The call returns false only when the child is not at level 0 and has no
                // Parent; in that case the child gets no row and is not added to the parent's
                // list.
                if (this.ExpandParentNodes(childModel))
                {
                    // The new row goes after the parent and all of its currently visible
                    // descendants, so it becomes the last visible child. Example: a parent at row
                    // 4 with 3 visible descendant rows gives insertion at row 4 + 3 + 1 = 8.
                    int parentRowIndex = this.GetNodeRowIndex(parentModel, 0);
                    int childCount = this.GetVisualChildrenCount(parentModel, parentRowIndex + 1);
                    this.InsertChildren(childModel, parentRowIndex + childCount + 1);
                    // The model joins the parent's Childrens only after its row exists. The
                    // expansions above build rows from Childrens, so they did not already produce
                    // a row for a child that was not yet in that list.
                    this.AddNodeChildren(childModel);
                    // Without a cached container for the parent, its expand button state is not
                    // updated here.
                    if (this.ItemExpandCache.ContainsKey(parentModel))
                    {
                        this.ItemExpandCache[parentModel].SetExpandState(true);
                    }
                }
            }
        }
        #endregion
        #region 删除一个树节点：子节点也同时删除
        /// <summary>
        /// Description：删除一个树节点：子节点也同时删除
        /// CreateDate：2017-02-09 
        /// </summary>
        public bool RemoveNode(DynamicTreeNodeBase nodeModel)
        {
            // A model without a row is left alone and false is returned, even if the model is
            // still in the data.
            if (this.Nodes.Contains(nodeModel))
            {
                // The row index is taken before removal so the selection can move to the row above
                // afterwards.
                int removeRowIndex = this.Nodes.IndexOf(nodeModel);
                // Descendant rows are removed first, while the node's own row still marks where
                // its subtree starts.
                this.RemoveItems(nodeModel);
                if (this.Nodes.Contains(nodeModel))
                    this.Nodes.Remove(nodeModel);
                // Also removes the model from its parent's Childrens, or from DataSource when it
                // is a root. If that list raises CollectionChanged, the re-entrant RemoveNode
                // finds no row and returns false.
                DeleteNodeChildren(nodeModel);//更新集合数据

                // HasChildren is checked after the data removal, so it reflects whether this was
                // the parent's last child.
                if (nodeModel.Parent != null
                    && !nodeModel.Parent.HasChildren
                    && this.ItemExpandCache.ContainsKey(nodeModel.Parent))//父节点无子节点
                {
                    //做此操作的目的是解决Item折叠过程中的重新绑定问题(必要)
                    this.ItemExpandCache[nodeModel.Parent].ExpandBtn.Visibility = Visibility.Hidden;
                }
                // Selects the row above the removed one. Removing row 0 gives -1, which leaves no
                // row selected in a ListBox.
                this.SelectedIndex = removeRowIndex - 1;

                return true;
            }
            return false;
        }
        #endregion
        #region 定位视图到某节点位置：(ScrollIntoView方法在虚拟化的无效)
        /// <summary>
        /// Description：定位视图到某节点位置：(ScrollIntoView方法在虚拟化的无效)
        /// CreateDate：2017-02-09 
        /// </summary>
        public void ScrollIntoView(DynamicTreeNodeBase nodeModel)
        {
            var topParent = GetTopParent(nodeModel);
            // Opens all ancestors and collapses unrelated branches under the same top node, so the
            // model has a row in Nodes before it is selected and scrolled to.
            this.ExpandRelateNode(nodeModel);
            // Selection is set before scrolling. UpdateLayout then forces a synchronous layout
            // pass so the scroll takes effect before InvalidateMeasure marks the control for
            // another one.
            this.SelectedItem = nodeModel;
            base.ScrollIntoView(nodeModel);
            this.UpdateLayout();
            this.InvalidateMeasure();
        }


        /// <summary>
        /// 临时替代滚动条定位方法（只支持垂直滚动条）
        /// </summary>
        private void ScrollToVertical(DynamicTreeNodeBase nodeModel)
        {
            ScrollViewer listBox_scrollViewer = VisualDependency.FindVisualChildren<ScrollViewer>(this);
            int nodeIndex = this.Nodes.IndexOf(nodeModel);
            // Without a ScrollViewer found in the visual tree, or without a row for the model,
            // only the base ScrollIntoView is called.
            if (listBox_scrollViewer != null && nodeIndex >= 0)
            {
                int topLevelCount = this.Nodes.Count;
                // The offset is proportional to the row's position among all rows. Example: row 25
                // of 100 with ExtentHeight 2000 gives 500, and the scroll goes to Ceiling(500) - 1
                // = 499.
                double scroolStep = (double)(nodeIndex) / (double)(topLevelCount) * listBox_scrollViewer.ExtentHeight;

                listBox_scrollViewer.ScrollToVerticalOffset(Math.Ceiling(scroolStep) - 1);
                listBox_scrollViewer.InvalidateScrollInfo();
                base.ScrollIntoView(nodeModel);
            }
            else
            {
                base.ScrollIntoView(nodeModel);
            }
        }
        #endregion
        #region 选择定位视图到当前选定节点
        /// <summary>
        /// Description：选择定位视图到当前选定节点
        /// 此方法固定：第一层数据：树节点为偶数：长滚动条始终在开始时定位错误,解决见：ScrollIntoView方法
        /// CreateDate：2017-02-09 
        /// </summary>
        public void SelectedNode(DynamicTreeNodeBase nodeModel)
        {
            // Same as ScrollIntoView: expands the path to the node, selects it and scrolls to it.
            ScrollIntoView(nodeModel);
        }
        #endregion
        #region 数据源变化事件
        /// <summary>
        /// Description：绑定数据源时重新初始化树数据结果
        /// CreateDate：2017-02-09 
        /// </summary>
        public void OnDataSourceChanged()
        {
            var dataSouce = this.DataSource;
            // BindViewData refills Nodes with the root models and clears the expansion cache, then
            // the first row is selected.
            this.BindViewData();
            this.SelectedIndex = 0;
        }
        #endregion
        #region 展开与折叠
        /// <summary>
        /// Description：按指定等级展开与折叠
        /// CreateDate：2017-02-09 
        /// </summary>
        public void ExpandByLevel(ExpanderLevel expanderLevel)
        {
            // Does nothing without DataSource. Setting ExpanderLevel to a new value fires
            // ExpanderLevelPropertyChangedCallback, which calls this method again with the same
            // level. That inner call finds the value unchanged, rebuilds and returns, and this
            // outer call then rebuilds once more.
            if (this.DataSource != null)
            {
                this.ExpanderLevel = expanderLevel;
                this.OnDataSourceChanged();
            }
        }
        /// <summary>
        /// Description：全部展开
        /// CreateDate：2017-02-09 
        /// </summary>
        public void ExpandAll()
        {
            if (this.DataSource != null)
            {
                // When the level was different, setting All already rebuilds through the change
                // callback; BindViewData below then rebuilds once more with the level in place.
                this.ExpanderLevel = ExpanderLevel.All;
                //重新生成树结构
                this.BindViewData();

                // Keeps an existing selection and selects the first row only when none is
                // selected.
                if (this.SelectedIndex < 0) this.SelectedIndex = 0;
            }
        }
        /// <summary>
        /// Description：节点展开
        /// CreateDate：2017-02-09 
        /// </summary>
        public void ExpandNode(DynamicTreeNodeBase nodeModel)
        {
            // Models without children are ignored, so no expand state is set for them.
            if (nodeModel.HasChildren)
            {
                //默认展开：后台记录展开状态（注意：真正展开时从此节点向下进行完全展开（此过程有递归嵌套））
                this.ExpandNode(nodeModel, 0, 2);
                // Once the rows exist, the container is marked expanded if one has been generated.
                this.SetExpandState(nodeModel, true);
                // A top-level node also goes through ScrollIntoView, which runs ExpandRelateNode,
                // selects the node and scrolls to it.
                if (nodeModel.Level == 0)
                {
                    //此操作必需否则虚拟化后的展开不会滚动一级节点定位
                    ScrollIntoView(nodeModel);
                }
            }
        }
        /// <summary>
        /// Description：节点折叠
        /// CreateDate：2017-02-09 
        /// </summary>
        public void CollapseNode(DynamicTreeNodeBase nodeModel)
        {
            // Only rows are removed. The model and its Childrens stay unchanged, and the container
            // is marked collapsed if it exists.
            if (nodeModel.HasChildren)
            {
                //删除冗余子节点
                this.RemoveItems(nodeModel);
                this.SetExpandState(nodeModel, false);
            }
        }
        /// <summary>
        /// Description：全部折叠
        /// CreateDate：2017-02-09 
        /// </summary>
        public void CollapseAll()
        {
            // Does nothing without DataSource. Only level-0 items whose cached container reports
            // expanded are collapsed; a root without a cached container keeps its rows.
            if (this.DataSource != null)
            {
                var enumerator = this.DataSource.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    var treeNode = enumerator.Current as DynamicTreeNodeBase;
                    if (treeNode.Level == 0)
                    {
                        bool? isHadExpand = this.IsNodeHadExpand(treeNode);
                        if (isHadExpand.HasValue && isHadExpand.Value)
                        {
                            CollapseNode(treeNode);
                        }
                    }
                }
                // Selects the first row only when nothing is selected.
                if (this.SelectedIndex < 0) this.SelectedIndex = 0;
            }
        }
        #endregion
        #region 根据父子节ID关系查找节点，找到返回节点对象，找不到返回NULL
        /// <summary>
        /// Description：根据父子节ID关系查找节点，找到返回节点对象，找不到返回NULL
        /// CreateDate：2017-02-10 
        /// </summary>
        public DynamicTreeNodeBase FindNodeItem(long nodeId)
        {
            // Returns null without DataSource. Otherwise the recursive overload searches
            // depth-first by UniqueID and returns the first match, checking a node before its
            // descendants and earlier siblings before later ones.
            DynamicTreeNodeBase nodeModel = null;
            if (this.DataSource != null)
            {
                //根据父子节ID关系查找节点，找到返回节点对象，找不到返回NULL
                nodeModel = FindNodeItem(this.DataSource, nodeId);
            }
            return nodeModel;
        }

        #endregion
        #region 节点扩展方法：自动加载子节点
        /// <summary>
        /// Description：节点扩展方法：自动加载子节点
        /// CreateDate：2017-02-09 
        /// </summary>
        internal void ExpandNode(DynamicTreeNodeBase parentModel, int startRowIndex, int expandFlag)
        {
            // Records the top-level node being expanded. This is one of three places that set
            // CurrentExpandTopNode.
            if (parentModel.Level == 0) this.CurrentExpandTopNode = parentModel;
            int childRowIndex = 0;
            // startRowIndex is only where the search starts; a negative value searches backward
            // from the last row.
            int parentRowIndex = this.GetNodeRowIndex(parentModel, startRowIndex);
            int childCount = parentModel.Childrens.Count;

            // Children are inserted only when the next row is not deeper than the parent, meaning
            // the parent's children are not shown yet. This keeps a second expand from duplicating
            // rows. A parent that has no row gets none.
            if (parentRowIndex >= 0 && (parentRowIndex == this.Nodes.Count - 1 ||//刚好在末行进行装载
                this.Nodes[parentRowIndex + 1].Level <= parentModel.Level))//确保一级节点的子项先插入在进行子节点展开操作
            {
                //展开方式1：先插入1级子节点
                var childItems = parentModel.Childrens;
                // Children are inserted in list order at consecutive rows right after the parent.
                // Example: a parent at row 2 with three children puts them at rows 3, 4 and 5.
                int i_row = 0;
                foreach (DynamicTreeNodeBase m in childItems)
                {
                    childRowIndex = parentRowIndex + (i_row++) + 1;
                    this.InsertChildren(m, childRowIndex);
                }
                //展开方式2：子节点也进行此展开操作
                i_row = 0;
                // This second pass runs after every direct child has a row, so each child's row
                // can be found. Flag 1 recurses into children that IsLoadExpanded accepts, and
                // flag 2 into children whose cached container is expanded. Any other value, such
                // as the 0 used by ExpandRelateNode, stops after the direct children.
                foreach (DynamicTreeNodeBase m in childItems)
                {
                    if (m.HasChildren)//如果子节点还有下一级，则下一级继续重新插入元素
                    {
                        if (expandFlag == 1)
                        {
                            //展开方式1：仅“首次全部”时首先收缩已经存在的子项状态
                            if (this.IsLoadExpanded(m))
                            {
                                // The start index passed down never lies past the child's real
                                // row. i_row counts only earlier children that were recursed into,
                                // while the child's row is pushed down by all of its earlier
                                // siblings and their inserted descendants.
                                ExpandNode(m, parentRowIndex + i_row + 1, expandFlag);
                                i_row++;
                            }
                        }
                        else if (expandFlag == 2)
                        {
                            //展开方式2：从节点按需向下进行展开：（点击按钮时仅仅展开此节点下的已经展开的子节点）
                            bool? isHadExpand = this.IsNodeHadExpand(m);
                            if (isHadExpand.HasValue && isHadExpand.Value)
                            {
                                ExpandNode(m, parentRowIndex + i_row + 1, expandFlag);
                                i_row++;
                            }
                        }
                    }
                }
            }
        }
        #endregion
        #region 移除当前节点下的所有子节点
        /// <summary>
        /// Description：移除当前节点下的所有子节点
        /// CreateDate：2017-02-09 
        /// </summary>
        internal void RemoveItems(DynamicTreeNodeBase nodeModel)
        {
            // A model with no row does nothing. Rows are removed without touching the model's
            // data.
            int nodeRowIndex = this.Nodes.IndexOf(nodeModel);
            if (nodeRowIndex >= 0)
            {
                int childRowIndex = nodeRowIndex + 1;
                int deleteCount = 0;

                // For a root, every following row that is deeper belongs to it. Rows are removed
                // at the same index until a row at the root's level or the end is reached, because
                // each removal shifts the next row into that index.
                if (nodeModel.Parent == null)
                {
                    while (childRowIndex < this.Nodes.Count)
                    {
                        if (this.Nodes[childRowIndex].Level > nodeModel.Level)
                        {
                            deleteCount++;
                            this.RemoveItem(this.Nodes[childRowIndex], childRowIndex);
                        }
                        else
                        {
                            break;
                        }
                    }
                }
                else
                {
                    // For other nodes, the end of the visible subtree is found first, then rows
                    // are removed bottom-up until a row at the node's own level is met. Example: a
                    // node at row 3, level 1, with level-2 rows 4 and 5 and a sibling at row 6
                    // gives a count of 2, so removal takes row 5, then row 4, and stops at row 3.
                    // With no visible children the scan starts on the node's own row and stops at
                    // once.
                    int count = this.GetVisualChildrenCount(nodeModel, nodeRowIndex + 1);
                    childRowIndex = nodeRowIndex + count;
                    while (childRowIndex < this.Nodes.Count)
                    {
                        if (this.Nodes[childRowIndex].Level != nodeModel.Level)
                        {
                            deleteCount++;
                            this.RemoveItem(this.Nodes[childRowIndex], childRowIndex);
                            childRowIndex -= 1;
                        }
                        else
                        {
                            break;
                        }
                    }
                }

            }
        }
        #endregion
        #region 移除单个节点
        /// <summary>
        /// Description：移除单个节点：同时移除缓存中的节点缓存状态：注意：此方法包含算法：因此：子类此方法的第二个参数位置必需正确：否则后果自负
        /// CreateDate：2017-02-09 
        /// </summary>
        internal void RemoveItem(DynamicTreeNodeBase nodeModel, int index)
        {
            // index must be the row of nodeModel. The row is removed by position but the cache
            // entry by model, so a mismatched pair removes one model's row and another model's
            // cache entry.
            this.Nodes.RemoveAt(index);
            if (this.ItemExpandCache.ContainsKey(nodeModel))
                this.ItemExpandCache.Remove(nodeModel);
        }
        #endregion
        #region 获取节点行序号
        /// <summary>
        /// Description：获取节点行序号
        /// CreateDate：2017-02-09 
        /// </summary>
        internal int GetNodeRowIndex(DynamicTreeNodeBase nodeModel, int startIndex)
        {
            // Rows are matched by UniqueID, not by reference, so another instance with the same id
            // is also found. A negative start scans from the last row backward; otherwise the scan
            // runs forward from startIndex. Returns -1 when no row matches.
            if (startIndex < 0 && this.Nodes.Count > 0)//表示从后往前索性
            {
                for (int i_node = this.Nodes.Count - 1; i_node >= 0; i_node--)
                {
                    var node = this.Nodes[i_node];
                    if (node.UniqueID == nodeModel.UniqueID)
                        return i_node;
                }
            }
            else
            {
                for (int i_node = startIndex; i_node < this.Nodes.Count; i_node++)
                {
                    var node = this.Nodes[i_node];
                    if (node.UniqueID == nodeModel.UniqueID)
                        return i_node;
                }
            }
            return -1;
        }
        #endregion
        #region 判断某节点是否展开过：从展开状态缓存记录中查找
        /// <summary>
        /// Description：判断某节点是否展开过：从展开状态缓存记录中查找
        /// CreateDate：2017-02-09 
        /// </summary>
        internal bool? IsNodeHadExpand(DynamicTreeNodeBase nodeModel)
        {
            // Returns the cached container's IsExpanded, or null when no container is cached.
            // Callers that expand (AddNode, ExpandParentNodes, ExpandRelateNode) treat null like
            // false. Callers that collapse or restore (CollapseAll, CollapseOtherTopNode,
            // ExpandNode with flag 2) act only on true.
            if (this.ItemExpandCache.ContainsKey(nodeModel))
            {
                return this.ItemExpandCache[nodeModel].IsExpanded;
            }
            return null;//注意：为空目的是：区别还没生成的子节点：因为在绑定子节点的层级过程也发生赋值操作。咱避免冲突，这里作区分！
        }
        #endregion
        #region 判断当前节点是否“已加载”过状态为展开
        /// <summary>
        /// Description：判断当前节点是否“已加载”过状态为展开
        /// CreateDate：2017-02-09 
        /// </summary>
        internal bool IsLoadExpanded(DynamicTreeNodeBase nodeModel)
        {
            // Null gives false. With a level other than All, a node passes when Level + 1 is at
            // most the level's numeric value. For example, if that value is 2, nodes at levels 0
            // and 1 pass and level 2 does not.
            if (nodeModel != null)
            {
                if (this.ExpanderLevel == ExpanderLevel.All ||
                            nodeModel.Level + 1 <= (short)this.ExpanderLevel)
                {
                    return true;
                }
            }
            return false;
        }
        #endregion
        #region 收缩一级节点下的其他已经展开的节点
        /// <summary>
        /// Description：收缩一级节点下的其他已经展开的节点
        /// CreateDate：2017-02-09 
        /// </summary>
        internal void CollapseOtherTopNode(DynamicTreeNodeBase nodeModel)
        {
            // Acts only for a non-null level-0 node, and then requires DataSource to be set. Each
            // other DataSource item whose cached container is expanded is marked collapsed and its
            // rows are removed; items without a cached container are skipped.
            if (nodeModel != null && nodeModel.Level == 0)//此操作目的：收缩一级展开节点
            {
                CurrentExpandTopNode = nodeModel;

                var enumerator = this.DataSource.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    var treeNode = enumerator.Current as DynamicTreeNodeBase;
                    if (treeNode != nodeModel)
                    {
                        bool? isHadExpand = this.IsNodeHadExpand(treeNode);
                        if (isHadExpand.HasValue && isHadExpand.Value)
                        {
                            SetExpandState(treeNode, false);
                            CollapseNode(treeNode);
                        }
                    }
                }
            }
        }
        #endregion
        #region 获取节点的最顶层父节点（使用递归算法）
        /// <summary>
        /// Description：获取节点的最顶层父节点（使用递归算法）
        /// CreateDate：2017-02-09 
        /// </summary>
        internal DynamicTreeNodeBase GetTopParent(DynamicTreeNodeBase nodeModel)
        {
            // Follows Parent links up to the first node at level 0. Each node on that path whose
            // Level is above 0 must have a Parent.
            if (nodeModel.Level == 0)
            {
                return nodeModel;
            }
            else
            {
                return GetTopParent(nodeModel.Parent);
            }
        }
        #endregion
        #region DataSource集合变化事件
        /// <summary>
        /// Description：DataSource集合变化事件
        /// CreateDate：2017-02-09 
        /// </summary>
        private void DataSource_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only Add and Remove are handled. Added items are appended as root rows at the end of
            // Nodes, whatever their position in the source. Replace, Move and Reset leave the rows
            // as they are.
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                if (e.NewItems != null)
                {
                    foreach (DynamicTreeNodeBase item in e.NewItems)
                    {
                        this.AddNode(item);
                    }
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                if (e.OldItems != null)
                {
                    foreach (DynamicTreeNodeBase item in e.OldItems)
                    {
                        // Removed items go through RemoveNode, which also removes descendant rows
                        // and returns false for items without a row.
                        this.RemoveNode(item);
                    }
                }
            }
        }
        #endregion
        #region 绑定数据源
        /// <summary>
        /// Description：绑定数据源
        /// CreateDate：2017-02-09 
        /// </summary>
        private void BindViewData()
        {
            // Without DataSource the rows are cleared instead.
            if (this.DataSource != null)
            {
                //为避免线程冲突：将数据集合绑定树结构
                //添加根节点
                this.AddRootNodes(this.DataSource);
                // AddRootNodes starts with ClearNodes, which replaces Nodes with a new collection,
                // so ItemsSource must be assigned afterwards to show the new rows.
                this.ItemsSource = this.Nodes;

                //展开树型
                ExpandDefaultNode();
            }
            else
            {
                //清除节点
                this.ClearNodes();
            }
        }
        #endregion
        #region 设置展开状态
        /// <summary>
        /// Description：展开或折叠
        /// CreateDate：2017-02-09 
        /// </summary>
        private void SetExpandState(DynamicTreeNodeBase nodeModel, bool isExpanded)
        {
            // ContainerFromItem returns null when no container exists for the model, for example a
            // row not realized under virtualization. In that case nothing is changed.
            var treeItemContainer = this.ItemContainerGenerator.ContainerFromItem(nodeModel) as DynamicTreeViewItem;
            if (treeItemContainer != null)
            {
                treeItemContainer.SetExpandState(isExpanded);
            }
        }
        #endregion
        #region
        /// <summary>
        /// Description：添加节点时数据的同步（增加）
        /// CreateDate：2017-02-09 
        /// </summary>
        private void AddNodeChildren(DynamicTreeNodeBase nodeModel)
        {
            // Expects nodeModel.Parent to be set. The model is added to the parent's Childrens
            // only if it is not already there, so repeated adds do not duplicate it.
            var parentChilds = nodeModel.Parent.Childrens;
            if (parentChilds != null && !parentChilds.Contains(nodeModel))
            {
                parentChilds.Add(nodeModel);
            }
        }
        #endregion
        #region 删除节点时数据的同步（移除）
        /// <summary>
        /// Description：删除节点时数据的同步（移除）
        /// CreateDate：2017-02-09 
        /// </summary>
        private void DeleteNodeChildren(DynamicTreeNodeBase nodeModel)
        {
            if (nodeModel.Parent != null)//注意不考虑根节点
            {
                var parentChilds = nodeModel.Parent.Childrens;
                if (parentChilds != null && parentChilds.Contains(nodeModel))
                {
                    parentChilds.Remove(nodeModel);
                }
            }
            else
            {
                // Roots are removed from DataSource only when it implements IList; other sources
                // keep the item.
                if (this.DataSource is IList)
                {
                    var lstModel = this.DataSource as IList;
                    if (lstModel.Contains(nodeModel))
                        lstModel.Remove(nodeModel);
                }
            }
        }
        #endregion
        #region 展开所有父节点
        /// <summary>
        /// Description：展开所有父节点
        /// CreateDate：2017-02-09 
        /// </summary>
        private bool ExpandParentNodes(DynamicTreeNodeBase childModel)
        {
            // The stack holds the ancestors with the outermost on top; see GetNodeParents for the
            // exact order.
            var parentNodeStack = GetNodeParents(childModel);

            if (parentNodeStack != null && parentNodeStack.Count > 0)
            {
                DynamicTreeNodeBase nodeModel = null;
                while (parentNodeStack.Count > 0)
                {
                    nodeModel = parentNodeStack.Pop();
                    if (nodeModel != null)
                    {
                        bool? isHadExpand = this.IsNodeHadExpand(nodeModel);
                        // Only nodes not yet expanded are touched. The expand state is set before
                        // the rows are inserted with flag 2, which also restores their expanded
                        // children.
                        if (!isHadExpand.HasValue || !isHadExpand.Value)
                        {
                            //以防补偿不够：优化性能
                            SetExpandState(nodeModel, true);
                            //展开父节点
                            ExpandNode(nodeModel, 0, 2);
                        }
                    }
                }
                // True means at least one node was on the stack, even if all of them were already
                // expanded.
                return true;
            }
            return false;
        }
        /// <summary>
        /// Description：默认展开：只展开第一级
        /// CreateDate：2017-02-09 
        /// </summary>
        private void ExpandDefaultNode()
        {
            if (this.DataSource != null)
            {
                // Records only the first root as CurrentExpandTopNode; no rows are inserted here.
                var enumerator = this.DataSource.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    //记录当前打开节点
                    this.CurrentExpandTopNode = enumerator.Current as DynamicTreeNodeBase;
                    break;
                }
            }
        }
        #endregion
        #region 插入节点：在指定行索引
        /// <summary>
        /// Description：插入节点：在指定行索引
        /// CreateDate：2017-02-09 
        /// </summary>
        private void InsertChildren(DynamicTreeNodeBase nodeModel, int rowIndex)
        {
            // rowIndex may equal Count, which appends. A larger index inserts nothing and leaves
            // OperateAction unset.
            if (rowIndex <= this.Nodes.Count)
            {
                this.Nodes.Insert(rowIndex, nodeModel);
                // Hooking OperateAction lets the model request adds, removes, selection and
                // expansion through OnTreeNodeOperate.
                nodeModel.OperateAction = this.OnTreeNodeOperate;
            }
        }
        #endregion

        #region 添加根目录数据集（仅仅用于初始化阶段）
        /// <summary>
        /// Description：添加根目录数据集（仅仅用于初始化阶段）
        /// CreateDate：2017-02-09 
        /// </summary>
        private void AddRootNodes(IEnumerable dataSource)
        {
            // A null source does nothing, not even clearing. Items that are not
            // DynamicTreeNodeBase become null and are skipped by AddRootNode.
            if (dataSource != null)
            {
                this.ClearNodes();
                var enumerator = dataSource.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    AddRootNode(enumerator.Current as DynamicTreeNodeBase);
                }
            }
        }
        #endregion
        #region
        /// <summary>
        /// Description：添加根节点
        /// CreateDate：2017-02-09 
        /// </summary>
        private void AddRootNode(DynamicTreeNodeBase nodeModel)
        {
            if (nodeModel != null)
            {
                this.Nodes.Add(nodeModel);
                nodeModel.OperateAction = this.OnTreeNodeOperate;
            }
        }
        #endregion
        #region 节点操作定义：新增节点；删除节点；选择状态设置
        /// <summary>
        /// Description：节点操作定义：新增节点；删除节点；选择状态设置
        /// CreateDate：2017-02-09 
        /// </summary>
        private bool OnTreeNodeOperate(DynamicTreeNodeBase.TreeNodeOperater treeNodeOperater)
        {
            // Dispatches a model's request. The result matters only for IsSelected, which returns
            // the cached container's IsSelected. Every other case returns true, including
            // IsSelected for a model without a cached container.
            if (treeNodeOperater.Type == DynamicTreeNodeBase.TreeNodeOperateType.Add)
            {
                // The model's own Parent is used as the parent.
                this.AddNode(treeNodeOperater.TreeNode.Parent, treeNodeOperater.TreeNode);
            }
            else if (treeNodeOperater.Type == DynamicTreeNodeBase.TreeNodeOperateType.Remove)
            {
                this.RemoveNode(treeNodeOperater.TreeNode);
            }
            else if (treeNodeOperater.Type == DynamicTreeNodeBase.TreeNodeOperateType.Selected)
            {
                this.SelectedNode(treeNodeOperater.TreeNode);
            }
            else if (treeNodeOperater.Type == DynamicTreeNodeBase.TreeNodeOperateType.Expanded)
            {
                if (treeNodeOperater.Param != null)
                {
                    // Param must be a boxed bool for Expanded. Null means nothing is done.
                    if ((bool)treeNodeOperater.Param)
                    {
                        this.ExpandNode(treeNodeOperater.TreeNode);
                    }
                    else
                    {
                        this.CollapseNode(treeNodeOperater.TreeNode);
                    }
                }
            }
            else if (treeNodeOperater.Type == DynamicTreeNodeBase.TreeNodeOperateType.IsSelected)
            {
                if (this.ItemExpandCache.ContainsKey(treeNodeOperater.TreeNode))
                {
                    return this.ItemExpandCache[treeNodeOperater.TreeNode].IsSelected;
                }
            }
            return true;
        }
        #endregion
        #region 清除节点
        /// <summary>
        /// Description：清除节点
        /// CreateDate：2017-02-09 
        /// </summary>
        private void ClearNodes()
        {
            // Replaces Nodes with a new collection rather than emptying the old one. ItemsSource
            // keeps the previous instance until it is assigned again, as BindViewData does after
            // adding the roots.
            this.Nodes = new ObservableCollection<DynamicTreeNodeBase>();
            this.ItemExpandCache.Clear();
        }
        #endregion
        #region 一并展开节点（祖先节点同时打开）扩展方法
        /// <summary>
        /// Description：一并展开节点（祖先节点同时打开）扩展方法
        /// CreateDate：2017-02-09 
        /// </summary>
        private void ExpandRelateNode(DynamicTreeNodeBase nodeModel)
        {
            // Expands each unexpanded ancestor, outermost first, with flag 0. Only direct children
            // are inserted, so every level on the path to the node gets its rows but no other
            // subtree is restored.
            var parentNodeStack = GetNodeParents(nodeModel);
            if (parentNodeStack != null && parentNodeStack.Count > 0)
            {
                DynamicTreeNodeBase node = null;
                while (parentNodeStack.Count > 0)
                {
                    node = parentNodeStack.Pop();
                    if (node != null)
                    {
                        bool? isHadExpand = this.IsNodeHadExpand(node);
                        if (!isHadExpand.HasValue || !isHadExpand.Value)
                        {
                            ExpandNode(node, 0, 0);//此过程也会设置展开缓存状态
                        }
                    }
                }
            }
            //折叠兄弟节点
            CollapseNoRelateNodes(nodeModel);
        }
        /// <summary>
        /// Description：折叠兄弟节点
        /// CreateDate：2017-02-09 
        /// </summary>
        private void CollapseNoRelateNodes(DynamicTreeNodeBase nodeModel)
        {
            // Top-level nodes skip this step. Below the top node, every node on the path to
            // nodeModel keeps its rows, while their siblings and nodeModel's siblings are
            // collapsed. Example: root R has A and B, and A has A1 and A2; for A2, A is kept and
            // recursed into, A1 is collapsed, then B is collapsed.
            if (nodeModel.Level > 0)
            {
                var topParent = GetTopParent(nodeModel);
                if (topParent != null)
                {
                    Action<IEnumerable> collapseNodeAction = null;

                    collapseNodeAction = (items) =>
                    {
                        DynamicTreeNodeBase itemParent = null;
                        DynamicTreeNodeBase itemModel = null;

                        foreach (var item in items)
                        {
                            itemModel = item as DynamicTreeNodeBase;

                            // The path node for this child list is looked up once, from the first
                            // item, since all items of one Childrens list share a level.
                            if (itemParent == null)
                            {
                                itemParent = GetParentNodeByLevel(nodeModel, itemModel.Level);
                            }

                            // Items deeper than nodeModel are never visited. At nodeModel's own
                            // level the path node is nodeModel itself, so it is not collapsed.
                            if (itemParent != null && itemModel != null && itemModel.Level <= nodeModel.Level)
                            {
                                if (itemModel != itemParent)
                                {
                                    CollapseNode(itemModel);
                                }
                                else
                                {
                                    if (itemModel.HasChildren && itemModel.Level < nodeModel.Level)
                                    {
                                        collapseNodeAction(itemModel.Childrens);
                                    }
                                }
                            }
                        }

                    };
                    collapseNodeAction(topParent.Childrens);
                }
            }
        }
        /// <summary>
        /// Description：根据节点节点获取指定层级父节点
        /// CreateDate：2017-02-09 
        /// </summary>
        private DynamicTreeNodeBase GetParentNodeByLevel(DynamicTreeNodeBase nodeModel, int level)
        {
            // Walks up from nodeModel itself, so a level equal to its own returns nodeModel.
            // Returns null when no node on the chain has that level.
            DynamicTreeNodeBase pNode = null;
            DynamicTreeNodeBase pModel = nodeModel;
            while (pModel != null)
            {
                if (pModel.Level == level)
                {
                    pNode = pModel;
                    break;
                }
                pModel = pModel.Parent;
            }
            return pNode;
        }
        #endregion

        #region 获取可见元素总数
        /// <summary>
        /// Description：获取可见元素总数
        /// CreateDate：2017-02-09 
        /// </summary>
        private int GetVisualChildrenCount(DynamicTreeNodeBase parentModel, int startIndex)
        {
            // Counts rows from startIndex while they are deeper than parentModel, stopping at the
            // first row that is not. A deeper row counts when some ancestor of it has the same
            // Parent as parentModel, which parentModel itself satisfies. For rows right after an
            // expanded node, this counts its whole visible subtree.
            int childCount = 0;
            for (int i_node = startIndex; i_node < this.Nodes.Count; i_node++)
            {
                var node = this.Nodes[i_node];
                var rootNode = node.Parent;

                if (node.Level > parentModel.Level)
                {
                    while (rootNode != null)
                    {
                        if (rootNode.Parent == parentModel.Parent)
                        {
                            childCount++;
                            break;
                        }
                        else
                        {
                            rootNode = rootNode.Parent;
                        }
                    }
                }
                else
                {
                    break;
                }
            }
            return childCount;
        }
        #endregion

        #region 根据父子节ID关系查找节点，找到返回节点对象，找不到返回NULL
        /// <summary>
        /// Description：根据父子节ID关系查找节点，找到返回节点对象，找不到返回NULL
        /// CreateDate：2017-02-10 
        /// </summary>
        private DynamicTreeNodeBase FindNodeItem(IEnumerable lstData, long nodeId)
        {
            // Recursive depth-first search. A node's own id is checked before its children, and
            // children are searched only when HasChildren is true.
            DynamicTreeNodeBase nodeModel = null;
            DynamicTreeNodeBase childModel;
            if (lstData != null)
            {
                foreach (var item in lstData)
                {
                    var itemModel = item as DynamicTreeNodeBase;
                    if (itemModel.UniqueID == nodeId)
                    {
                        nodeModel = itemModel;
                        break;
                    }
                    else if (itemModel.HasChildren)
                    {
                        childModel = FindNodeItem(itemModel.Childrens, nodeId);
                        if (childModel != null)
                        {
                            nodeModel = childModel;
                            break;
                        }
                    }
                }
            }
            return nodeModel;
        }
        #endregion

        #region 获取树节点的父节点集合
        /// <summary>
        /// Description：获取树节点的父节点集合
        /// CreateDate：2017-02-09 
        /// </summary>
        private Stack<DynamicTreeNodeBase> GetNodeParents(DynamicTreeNodeBase nodeModel)
        {
            // Walks up the Parent chain, pushing each step's parent, and pushing the node itself
            // when it is at level 0. Example: A2 at level 2 under A under root R pushes A, R, then
            // R again, so pops give R, R, A. A level-0 node yields a stack holding only itself.
            var nodeStack = new Stack<DynamicTreeNodeBase>();
            var tmpNode = nodeModel;
            while (tmpNode != null)
            {
                if (tmpNode.Level == 0)//表示根节点以上的节点不要
                {
                    nodeStack.Push(tmpNode);
                }
                else if (tmpNode.Parent != null)
                {
                    nodeStack.Push(tmpNode.Parent);
                }
                //继续查找
                tmpNode = tmpNode.Parent;
            }
            return nodeStack;
        }
        #endregion


        #region 获取直接下级节点总数
        /// <summary>
        /// Description：获取直接下级节点总数
        /// CreateDate：2017-02-10 
        /// </summary>
        private int GetNodeChildrenCount(DynamicTreeNodeBase parentModel)
        {
            // Counts by enumerating Childrens; returns 0 for null or for a model whose HasChildren
            // is false.
            int count = 0;
            if (parentModel != null && parentModel.HasChildren)//表示根节点以上的节点不要
            {
                var enumerator = parentModel.Childrens.GetEnumerator();
                while (enumerator.MoveNext())
                {
                    count++;
                }
            }
            return count;
        }
        #endregion
        private void RefreshUI()
        {
            // Invoke is synchronous, so this returns only after the dispatcher reaches Background
            // priority. That lets queued higher-priority work, such as layout and rendering, run
            // first.
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, new ThreadStart(delegate { }));
        }
        #region ExpanderLevel属性绑定事件
        /// <summary>
        /// Description：ExpanderLevel属性绑定事件
        /// CreateDate：2017-02-27 
        /// </summary>
        private static void ExpanderLevelPropertyChangedCallback(DependencyObject dObj, DependencyPropertyChangedEventArgs e)
        {
            DynamicTreeView dynamicTreeView = dObj as DynamicTreeView;

            if (dynamicTreeView != null)
            {
                if (e.NewValue != e.OldValue)
                {
                    // Converts the new value back into ExpanderLevel through its name text and
                    // applies it with ExpandByLevel, which rebuilds the tree only when DataSource
                    // is set.
                    ExpanderLevel expanderLevel = (ExpanderLevel)Enum.Parse(typeof(ExpanderLevel), e.NewValue.ToString());
                    dynamicTreeView.ExpandByLevel(expanderLevel);
                }
            }
        }
        #endregion

        #region 当属性DataSource改变时绑定
        /// <summary>
        /// Description：当属性DataSource改变时绑定
        /// CreateDate：2017-02-09 
        /// </summary>
        private static void DataSourcePropertyChanged(DependencyObject dObj, DependencyPropertyChangedEventArgs e)
        {
            DynamicTreeView dynamicTreeView = dObj as DynamicTreeView;
            if (dynamicTreeView != null)
            {
                // The handler moves from the old collection to the new one before rebuilding, so
                // changes to a replaced source no longer reach this view.
                INotifyCollectionChanged oldCollection = e.OldValue as INotifyCollectionChanged;
                if (oldCollection != null)
                    oldCollection.CollectionChanged -= dynamicTreeView.DataSource_CollectionChanged;
                INotifyCollectionChanged newCollection = e.NewValue as INotifyCollectionChanged;
                if (newCollection != null)
                    newCollection.CollectionChanged += dynamicTreeView.DataSource_CollectionChanged;
                // Rebuilds and selects the first row for any new value. A null value clears Nodes.
                dynamicTreeView.OnDataSourceChanged();
            }
        }
        #endregion
    }
}
