/*
 * Shows a tree as a flat ListBox. Root nodes from DataSource are loaded into a VirtualTreeData,
 * and its Items list becomes ItemsSource. Nodes under collapsed parents are therefore not rows.
 * Expanding and collapsing go through treeData, driven by ExpanderLevel after a data source change
 * or by the public expand, collapse, select and scroll methods. Each generated VirtualTreeViewItem
 * is handed the same treeData and the current ExpanderLevel once. Bulk operations run between
 * ShowWaiting and HideWaiting, which overlay a WaitingBox and disable the control, and they end by
 * raising DataLoadCompleted on the UI thread.
 */
using TelsaFen.Common;
using SolteVan.Helper;
using IsFitDomain.Interface;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Windows.Media.Animation;

namespace SolteVan.Ctrl
{
    public class VirtualTreeView : ListBox
    {
        #region 静态成员声明

        /// <summary>
        /// Changing DataSource, through binding or the setter, runs DataSourcePropertyChanged and
        /// so rebuilds all rows from the new roots.
        /// </summary>
        public static readonly DependencyProperty DataSourceProperty =
            DependencyProperty.Register("DataSource", typeof(IEnumerable),
            typeof(VirtualTreeView),
            new FrameworkPropertyMetadata(null, DataSourcePropertyChanged));

        /// <summary>
        /// Defaults to First and binds two-way by default. Each change runs ExpandNodes with the
        /// new value, and the value is also copied into treeData on reload and into each container
        /// when it is first prepared.
        /// </summary>
        public static readonly DependencyProperty ExpanderLevelProperty =
            DependencyProperty.Register("ExpanderLevel", typeof(ExpanderLevel),
            typeof(VirtualTreeView),
            new FrameworkPropertyMetadata(ExpanderLevel.First, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,ExpanderLevelPropertyChanged));

        /// <summary>
        /// Read only in RegisterScrollEvent during OnApplyTemplate, so it must be true before the
        /// template is applied for ScrollItemChanged to ever fire.
        /// </summary>
        public static readonly DependencyProperty IsOnlyRefreshVisualItemProperty =
           DependencyProperty.Register("IsOnlyRefreshVisualItem", typeof(bool),
           typeof(VirtualTreeView), new PropertyMetadata(false));

        #endregion

        #region 成员属性

        public IEnumerable DataSource
        {
            get { return (IEnumerable)GetValue(DataSourceProperty); }
            set { SetValue(DataSourceProperty, value); }
        }

        public ExpanderLevel ExpanderLevel
        {
            get { return (ExpanderLevel)GetValue(ExpanderLevelProperty); }
            set { SetValue(ExpanderLevelProperty, value); }
        }

        /// <summary>
        /// 是否只刷新可视区域的节点（TreeView的优化功能）
        /// </summary>
        public bool IsOnlyRefreshVisualItem
        {
            set { SetValue(IsOnlyRefreshVisualItemProperty, value); }
            get { return (bool)GetValue(IsOnlyRefreshVisualItemProperty); }
        }

        private bool doubleClickExpand = true;
        public bool DoubleClickExpand
        {
            get
            {
                return doubleClickExpand;
            }
            set
            {
                doubleClickExpand = value;
            }
        }
        #endregion

        #region 成员事件

        /// <summary>
        /// 数据加载完成事件
        /// </summary>
        public event RoutedEventHandler DataLoadCompleted;

        /// <summary>
        /// Raised only when IsOnlyRefreshVisualItem was true at template time; it forwards
        /// ViewScrollEventRegister events with their original sender.
        /// </summary>
        public event ScrollItemChangedEventHandler ScrollItemChanged;

        #endregion

        /// <summary>
        /// 数据源
        /// </summary>
        private VirtualTreeData treeData;
        private WaitingBox waitingBox;
        /// <summary>
        /// Created only when IsOnlyRefreshVisualItem is true at template time; otherwise it stays
        /// null.
        /// </summary>
        private ViewScrollEventRegister viewScrollEventRegister;
        /// <summary>
        /// 是否用户手动打开
        /// </summary>
        public bool IsHandExpand
        {
            get;
            set;
        }

        /// <summary>
        /// Created empty in the constructor; the private setter lets callers change entries but not
        /// replace the dictionary.
        /// </summary>
        public Dictionary<VirtualTreeNodeBase, VirtualTreeViewItem> ItemExpandCache { get; private set; }

        #region 构造函数

        public VirtualTreeView()
        {
            // This single VirtualTreeData instance is shared by the view and every prepared
            // container.
            treeData = new VirtualTreeData(this);
            // The box is not in the visual tree yet; ShowWaiting adds it to PART_GRID on first
            // use.
            waitingBox = new WaitingBox();
            ItemExpandCache = new Dictionary<VirtualTreeNodeBase, VirtualTreeViewItem>();
            // The style is a dynamic resource reference, so it is looked up by key at run time and
            // follows changes to that resource.
            this.SetResourceReference(VirtualTreeView.StyleProperty, "VirtualTreeViewStyle");
        }

        #endregion

        #region 重写控件方法

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            RegisterScrollEvent();
        }
        /// <summary>
        /// 注册获取可视的节点项
        /// </summary>
        private void RegisterScrollEvent()
        {
            // The null check keeps a re-applied template from creating and subscribing a second
            // register.
            if (IsOnlyRefreshVisualItem && viewScrollEventRegister == null)
            {
                viewScrollEventRegister = new ViewScrollEventRegister(this);
                viewScrollEventRegister.ScrollItemChanged += (sender,e) =>
                {
                    if (ScrollItemChanged != null)
                    {
                        ScrollItemChanged(sender, e);
                    }
                };
            }
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            // Each row container is a VirtualTreeViewItem, which PrepareContainerForItemOverride
            // then wires to treeData.
            return new VirtualTreeViewItem();
        }

        /// <summary>
        /// 判断是否本身是Item
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            // Items that already are VirtualTreeViewItem are shown directly; anything else, such
            // as a VirtualTreeNodeBase, is wrapped in a new container.
            return item is VirtualTreeViewItem;
        }

        /// <summary>
        /// Item加载时的方法
        /// </summary>
        /// <param name="element"></param>
        /// <param name="item"></param>
        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            VirtualTreeViewItem treeViewItem = element as VirtualTreeViewItem;
            VirtualTreeNodeBase treeNode = item as VirtualTreeNodeBase;
            // Preparation happens once per container. After the flag is set, later calls for the
            // same container, even with another item, skip these assignments and the base
            // preparation. Items that are not VirtualTreeNodeBase get no preparation at all.
            if (treeViewItem != null && treeNode != null && !treeViewItem.IsPrepareContainerForItem)
            {
                treeViewItem.IsPrepareContainerForItem = true;
                // The level is copied only here, so a later ExpanderLevel change does not reach
                // containers already prepared.
                treeViewItem.ExpanderLevel = this.ExpanderLevel;
                treeViewItem.TreeData = treeData;
                base.PrepareContainerForItemOverride(element, item);
            }
        }

        #endregion

        #region 公共操作方法

        /// <summary>
        /// 数据源改变时的操作
        /// </summary>
        public void OnDataSourceChanged()
        {
            LogHelper.Debug(this,"Binding data on data source changed.");
            if (DataSource != null)
            {
                treeData.ExpanderLevel = this.ExpanderLevel;
                // Non-node items in DataSource are dropped here, so only VirtualTreeNodeBase roots
                // become rows.
                IList<VirtualTreeNodeBase> listNode = EnumerableToList(DataSource);

                treeData.ClearItems();
                treeData.AddRootItems(listNode);

                // Clearing ItemsSource first forces the ListBox to rebind even when treeData.Items
                // is the same collection instance as before.
                this.ItemsSource = null;
                this.ItemsSource = treeData.Items;

                // The current level decides which branches open. With No this runs CollapsedAll
                // instead, and both paths raise DataLoadCompleted.
                ExpandNodes(this.ExpanderLevel);
            }
            else
            {
                // With a null source the rows are cleared, but ItemsSource keeps pointing at
                // treeData.Items, now empty.
                treeData.ClearItems();
            }
        }
        /// <summary>
        /// 添加新节点动态加载
        /// </summary>
        /// <param name="treeNode"></param>
        public void AddNode(VirtualTreeNodeBase treeNode)
        {
            if (treeData != null)
            {
                // When no node in the tree has the parent ID, the node goes to treeData with a null
                // parent and is not added to any NodeChildren.
                var parentNode = GetByUniqueId(treeNode.NodeParentID);
                // The child is added to the parent's NodeChildren through the non-generic IList,
                // so NodeChildren must implement IList or the cast throws. treeData is then told
                // about the node with the found parent or with null.
                if (parentNode != null)
                {
                    ((System.Collections.IList)parentNode.NodeChildren).Add(treeNode);
                }
                treeData.AddNode(parentNode, treeNode);
            }
        }
        /// <summary>
        /// 删除节点动态加载
        /// </summary>
        /// <param name="treeNode"></param>
        public void DeleteNode(VirtualTreeNodeBase treeNode)
        {
            if (treeData != null)
            {
                // The node is taken out of its parent's NodeChildren before treeData removes it;
                // with no parent found, treeData receives null as the parent.
                var parentNode = GetByUniqueId(treeNode.NodeParentID);
                if (parentNode != null)
                {
                    ((System.Collections.IList)parentNode.NodeChildren).Remove(treeNode);
                }
                treeData.RemoveNode(parentNode, treeNode);
            }
        }
        /// <summary>
        /// 展开所有节点
        /// </summary>
        public void ExpandAll()
        {
            // Only rows currently in Items are visited, and only level 0 ones. The root containers
            // are marked expanded before ExpandNodes(All) opens every branch in treeData.
            foreach (var item in this.Items)
            {
                VirtualTreeNodeBase treeNode = item as VirtualTreeNodeBase;
                if (treeNode.Level == 0)
                {
                    SetNodeExpandState(treeNode, true);
                }
            }
            ExpandNodes(ExpanderLevel.All);
        }
        /// <summary>
        /// 折叠所有节点
        /// </summary>
        public void CollapsedAll()
        {
            // The roots are read again from DataSource, not from the current rows.
            IList<VirtualTreeNodeBase> listNode = EnumerableToList(DataSource);
            if (listNode != null)
            {
                ShowWaiting(OperaterMsg.CollapseNodeMsg);
                // Nodes are collapsed in treeData only when a ScrollViewer is found in the
                // template. Without one, only the realized root containers are set to collapsed
                // below.
                ScrollViewer scrollViewer = VisualDependency.FindVisualChildren<ScrollViewer>(this);
                if (scrollViewer != null)
                {
                    // The view is scrolled to the end, then the roots are collapsed from last to
                    // first, and then CollapsedNode scrolls back to the top.
                    scrollViewer.ScrollToEnd();
                    CollapsedNode(listNode, scrollViewer);
                }

                if (listNode.Count > 0)
                {
                    foreach (var item in listNode)
                    {
                        SetNodeExpandState(item, false);
                    }
                }
                // Raised before HideWaiting, so handlers run while the control is still disabled.
                RaiseDataLoadCompletedEvent();
                HideWaiting();
            }
        }
        /// <summary>
        /// 滚动查看当前节点
        /// </summary>
        /// <param name="treeNode"></param>
        public void ScrollItemIntoView(VirtualTreeNodeBase treeNode)
        {
            VirtualTreeNodeBase node = null;
            // Only current rows are searched, so a node under a collapsed parent is not found here
            // and nothing happens. When found, node is the row instance with the same UniqueID,
            // not necessarily the argument.
            GetTreeNode(treeNode, ref node);
            if (node != null)
            {
                // Ancestors are opened and the row is scrolled into view, then the node itself is
                // expanded through treeData.SetNodeExpand.
                ExpandParentNode(node);
                ScrollIntoView(node);
                treeData.SetNodeExpand(node, false);
            }
        }

        /// <summary>
        /// 选中指定的树节点.
        /// </summary>
        public void SelectNode(VirtualTreeNodeBase treeNode)
        {
            if (treeNode == null || this.ItemsSource == null)
                return;

            // Parents are expanded first so the node's row is in ItemsSource when its index is
            // searched.
            ExpandParentNode(treeNode);

            // If no row matches, treeNodeRowIndex stays 0 and the first row is selected. With
            // duplicate IDs the last match wins, because the loop does not break. Example: rows
            // with IDs 5, 9, 7 and a target of 9 give index 1.
            int index = 0;
            int treeNodeRowIndex = 0;
            foreach (VirtualTreeNodeBase item in this.ItemsSource)
            {
                if (item.UniqueID == treeNode.UniqueID)
                {
                    treeNodeRowIndex = index;
                }
                index++;
            }
            // Off the UI thread, the parent expansion and index search above have already run on
            // the calling thread. Only selecting and scrolling are marshalled, and Invoke blocks
            // until they finish.
            if (!this.Dispatcher.CheckAccess())
            {
                this.Dispatcher.Invoke((Action)(() =>
                    {
                        this.SelectedIndex = treeNodeRowIndex;
                        ScrollItemIntoView(treeNode);
                    }));
                return;
            }
            else
            {
                this.SelectedIndex = treeNodeRowIndex;
            }
            ScrollItemIntoView(treeNode);
        }

        /// <summary>
        /// 获取指定的树节点.
        /// </summary>
        public void GetTreeNode(VirtualTreeNodeBase treeNode, ref VirtualTreeNodeBase refTreeNode)
        {
            // Stops at the first match and leaves refTreeNode untouched when nothing matches, so
            // callers start it at null to detect a miss.
            foreach (VirtualTreeNodeBase item in this.ItemsSource)
            {
                if (item.UniqueID == treeNode.UniqueID)
                {
                    refTreeNode = item;
                    break;
                }
            }
        }
        /// <summary>
        /// 获取指定的树节点
        /// </summary>
        /// <param name="uniqueID"></param>
        /// <returns></returns>
        public VirtualTreeNodeBase GetByUniqueId(long uniqueID)
        {
            // Rows in ItemsSource are searched first, then the whole DataSource tree, so nodes
            // under collapsed parents are found too.
            foreach (VirtualTreeNodeBase item in this.ItemsSource)
            {
                if (item.UniqueID == uniqueID)
                {
                    return item;
                }
            }
            // A match among rows returns that row instance. Otherwise the DataSource search may
            // return a node that currently has no row.
            return DataSource == null ? null : GetByUniqueId(DataSource, uniqueID);
        }

        private VirtualTreeNodeBase GetByUniqueId(IEnumerable nodes, long uniqueID)
        {
            // Searches depth-first in pre-order: a node is checked before its children, and the
            // first match anywhere is returned. For root A with children A1 and A2, followed by
            // root B, the order is A, A1, A2, B. Non-node items are skipped.
            foreach (VirtualTreeNodeBase item in EnumerableToList(nodes))
            {
                if (item.UniqueID == uniqueID)
                {
                    return item;
                }
                var node = item.NodeChildren == null ? null : GetByUniqueId(item.NodeChildren, uniqueID);
                if (node != null)
                {
                    return node;
                }
            }
            return null;
        }
        /// <summary>
        /// 展开当前节点
        /// </summary>
        /// <param name="treeNode"></param>
        public void ExpandNode(VirtualTreeNodeBase treeNode)
        {
            // Unlike the level-driven expansion, this passes false as the second argument to
            // treeData.SetNodeExpand and raises no DataLoadCompleted.
            ShowWaiting(OperaterMsg.ExpandNodeMsg);
            treeData.SetNodeExpand(treeNode, false);
            HideWaiting();
        }
        /// <summary>
        /// 折叠当前节点
        /// </summary>
        /// <param name="treeNode"></param>
        public void CollapsedNode(VirtualTreeNodeBase treeNode)
        {
            // Collapses a single node inside the waiting overlay, without raising
            // DataLoadCompleted.
            ShowWaiting(OperaterMsg.CollapseNodeMsg);
            treeData.SetNodeCollapse(treeNode);
            HideWaiting();
        }

        /// <summary>
        /// 展开节点
        /// </summary>
        /// <param name="expanderLevel"></param>
        public void ExpandNodes(ExpanderLevel expanderLevel)
        {
            if (DataSource != null)
            {
                ShowWaiting(OperaterMsg.ExpandNodeMsg);
                var source = DataSource;
                if (expanderLevel == ExpanderLevel.No)
                {
                    // CollapsedAll shows and hides the overlay itself, so its HideWaiting
                    // re-enables the control before this method's own HideWaiting runs.
                    CollapsedAll();
                }
                else
                {
                    // Roots with children are expanded whatever the level. ExpandNodeChildrens
                    // then visits the roots again and applies the level check only to their
                    // descendants.
                    ExpandFirstNode(source);
                    // Nodes opened before are never collapsed by a lower level; only No collapses.
                    ExpandNodeChildrens(expanderLevel, source);
                    RaiseDataLoadCompletedEvent();
                }
                HideWaiting();
            }
        }
        /// <summary>
        /// 等待
        /// </summary>
        public void ShowWaiting(string msg)
        {
            // Tag marks that the box has been added to PART_GRID. If the grid is not found, as
            // before the template is applied, Tag stays null and the next call tries again. The
            // control is still disabled and the box still asked to show.
            if (waitingBox.Tag == null)
            {
                var grid = VisualDependency.FindControlByName<Grid>(this, "PART_GRID");
                if (grid != null)
                {
                    waitingBox.Tag = "true";
                    grid.Children.Add(waitingBox);
                }
            }
            // Disabling the whole control blocks user input until HideWaiting.
            this.IsEnabled = false;
            waitingBox.ShowWaiting(msg);
        }
        /// <summary>
        /// 隐藏
        /// </summary>
        public void HideWaiting()
        {
            // Nested ShowWaiting calls are not counted; a single HideWaiting re-enables the
            // control.
            this.IsEnabled = true;
            waitingBox.HideWaiting();
        }

        #endregion

        #region 私有操作

        /// <summary>
        /// 展开树父节点
        /// </summary>
        /// <param name="treeNode"></param>
        private void ExpandParentNode(VirtualTreeNodeBase treeNode)
        {
            // A root has no parent, so nothing is expanded for it.
            if (treeNode.Parent != null)
            {
                List<VirtualTreeNodeBase> lstParents = new List<VirtualTreeNodeBase>();
                // lstParents is filled nearest parent first, and walking it backwards expands from
                // the outermost ancestor down. Example: for C under B under A the list is [B, A],
                // and A is expanded before B.
                GetParentNode(treeNode, lstParents);
                for (int i = lstParents.Count - 1; i >= 0; i--)
                {
                    treeData.SetNodeExpand(lstParents[i], false);
                }
            }
        }

        private void SetNodeExpandState(VirtualTreeNodeBase treeNode, bool isExpanded)
        {
            // ContainerFromItem returns null for rows whose containers are not generated, such as
            // virtualized rows out of view, and those rows are skipped.
            VirtualTreeViewItem treeViewItem = this.ItemContainerGenerator.ContainerFromItem(treeNode) as VirtualTreeViewItem;
            if (treeViewItem != null)
            {
                treeViewItem.SetExpandState(isExpanded);
            }
        }
        /// <summary>
        /// 获取树父节点
        /// </summary>
        /// <param name="treeNode"></param>
        /// <param name="lstParents"></param>
        private void GetParentNode(VirtualTreeNodeBase treeNode, List<VirtualTreeNodeBase> lstParents)
        {
            // Follows Parent links up to a root, adding the nearest ancestor first.
            for (VirtualTreeNodeBase parent = treeNode.Parent; parent != null; parent = parent.Parent)
            {
                lstParents.Add(parent);
            }
        }
        /// <summary>
        /// 展开第一级节点
        /// </summary>
        /// <param name="dataSource"></param>
        private void ExpandFirstNode(IEnumerable dataSource)
        {
            foreach (VirtualTreeNodeBase node in dataSource)
            {
                SetNodeExpand(node, true);
            }
        }

        /// <summary>
        /// 展开当前节点的子节点
        /// </summary>
        /// <param name="dataSource"></param>
        private void ExpandNodeChildrens(ExpanderLevel expanderLevel, IEnumerable dataSource)
        {
            foreach (VirtualTreeNodeBase node in dataSource)
            {
                SetNodeExpand(node, true);
                ExpandNodes(node.NodeChildren, expanderLevel);
            }
        }

        private void SetNodeExpand(VirtualTreeNodeBase treeNode, bool isExpander)
        {
            // Nodes without children are ignored in both directions, so expanding or collapsing
            // them never reaches treeData.
            if (treeNode.HasChildren)
            {
                if (isExpander)
                {
                    treeData.SetNodeExpand(treeNode, true);
                }
                else
                {
                    treeData.SetNodeCollapse(treeNode);
                }
            }
        }

        /// <summary>
        /// 设置节点展开或折叠
        /// </summary>
        /// <param name="treeNodes"></param>
        /// <param name="isExpander"></param>
        private void SetNodesExpander(IEnumerable treeNodes, bool isExpander, bool isBackground)
        {
            // Looks for any node with children; when none has one, nothing is run or dispatched.
            bool isExistsChildren = false;
            foreach (VirtualTreeNodeBase node in treeNodes)
            {
                if (node.HasChildren)
                {
                    isExistsChildren = true;
                    break;
                }
            }
            if (isExistsChildren)
            {
                try
                {
                    if (isBackground)
                    {
                        // Dispatcher.Invoke at Background priority waits until higher-priority
                        // work such as layout and input is processed. It then runs the loop on the
                        // UI thread, blocking the caller until it completes.
                        Dispatcher.Invoke(DispatcherPriority.Background, (Action)(() =>
                        {
                            SetNodesExpander(treeNodes, isExpander);

                        }));
                    }
                    else
                    {
                        SetNodesExpander(treeNodes, isExpander);
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
        }

        /// <summary>
        /// Applies the expand or collapse to each node with children at this one level only,
        /// without recursing.
        /// </summary>
        private void SetNodesExpander(IEnumerable treeNodes, bool isExpander)
        {
            foreach (VirtualTreeNodeBase node in treeNodes)
            {
                if (node.HasChildren)
                {
                    if (isExpander)
                    {
                        treeData.SetNodeExpand(node, true);
                    }
                    else
                    {
                        treeData.SetNodeCollapse(node);
                    }
                }
            }
        }

        private void CollapsedNode(IList<VirtualTreeNodeBase> nodes, ScrollViewer scrollViewer)
        {
            // The lambda is built and invoked at once, so collapsing completes before ScrollToTop
            // runs.
            Action action = () =>
            {
                for (int i = nodes.Count - 1; i >= 0; i--)
                {
                    SetNodeExpand(nodes[i], false);
                }
            };
            action();
            scrollViewer.ScrollToTop();
        }

        private void ExpandNodes(IEnumerable nodes, ExpanderLevel expanderLevel)
        {
            foreach (VirtualTreeNodeBase node in nodes)
            {
                if (node.HasChildren)
                {
                    // With All, every branch is opened. Otherwise a node opens only when Level + 1
                    // is at most the enum's numeric value. Example: if the value casts to 2, nodes
                    // at Level 0 and 1 open, a node at Level 2 stays closed, and its children are
                    // not visited.
                    if (expanderLevel == ExpanderLevel.All || (node.Level + 1 <= (short)expanderLevel))
                    {
                        SetNodeExpand(node, true);

                        if (node.HasChildren)
                        {
                            ExpandNodes(node.NodeChildren, expanderLevel);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 可枚举的转为节点列表
        /// </summary>
        /// <param name="enumer"></param>
        /// <returns></returns>
        private IList<VirtualTreeNodeBase> EnumerableToList(IEnumerable enumer)
        {
            // Copies only items that are VirtualTreeNodeBase, in order. The result is never null
            // and is empty when no item matches.
            IList<VirtualTreeNodeBase> lstDatCmp = new List<VirtualTreeNodeBase>();
            IEnumerator nodeEnum = enumer.GetEnumerator();
            while (nodeEnum.MoveNext())
            {
                VirtualTreeNodeBase node = nodeEnum.Current as VirtualTreeNodeBase;
                if (node != null)
                {
                    lstDatCmp.Add(node);
                }
            }
            return lstDatCmp;
        }
        /// <summary>
        /// 加载完成事件
        /// </summary>
        private void RaiseDataLoadCompletedEvent()
        {
            // IsLoading is reset even when nobody listens to DataLoadCompleted.
            treeData.IsLoading = false;
            if (DataLoadCompleted != null)
            {
                Action action = () =>
                {
                    DataLoadCompleted(this, new RoutedEventArgs());
                };
                // Off the UI thread the event is raised through Dispatcher.Invoke, which blocks
                // until handlers finish; on it, handlers run directly.
                if (!this.Dispatcher.CheckAccess())
                {
                    this.Dispatcher.Invoke(action);
                }
                else
                {
                    DataLoadCompleted(this, new RoutedEventArgs());
                }
            }
        }

        #endregion

        #region 事件操作
        /// <summary>
        /// 数据源属性改变时的操作
        /// </summary>
        /// <param name="dobj"></param>
        /// <param name="e"></param>
        private static void DataSourcePropertyChanged(DependencyObject dobj, DependencyPropertyChangedEventArgs e)
        {
            VirtualTreeView treeView = dobj as VirtualTreeView;
            if (treeView != null)
            {
                treeView.OnDataSourceChanged();
            }
        }
        /// <summary>
        /// 展开条件属性改变时的操作
        /// </summary>
        /// <param name="dobj"></param>
        /// <param name="e"></param>
        private static void ExpanderLevelPropertyChanged(DependencyObject dobj, DependencyPropertyChangedEventArgs e)
        {
            VirtualTreeView treeView = dobj as VirtualTreeView;
            if (treeView != null && e.NewValue != e.OldValue)
            {
                // The boxed new value is turned back into ExpanderLevel by parsing its name.
                // ExpandNodes then applies it, which does nothing while DataSource is null.
                ExpanderLevel expanderLevel = (ExpanderLevel)Enum.Parse(typeof(ExpanderLevel), e.NewValue.ToString());
                treeView.ExpandNodes(expanderLevel);
            }
        }

        #endregion
    }

   
}
