/*
 * Shows a tree of DynamicTreeNodeBase nodes as a flat ListView. Rows holds the visible nodes in
 * display order and is the ItemsSource, so a node's shown descendants are the consecutive rows
 * after it with a greater Level. Setting DataSource rebuilds Rows from the root nodes alone and
 * gives each node TreeNodeOperate as a callback, through which the node model asks the view to
 * add, remove, select, expand or collapse it. Expanding inserts a node's children right below it
 * and can reopen branches whose cached containers in ItemExpandCache report IsExpanded; collapsing
 * deletes the deeper rows beneath it. Expanding or scrolling to a root first collapses the other
 * roots whose cached rows report being expanded.
 */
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
using TelsaFen.Common;
using SolteVan.Helper;
using IsFitDomain.Interface;

namespace SolteVan.Ctrl
{
    /// <summary>
    /// The index arithmetic in AddRow, ExpandNodeRow, RemoveItems and GetVisualChildrenCount relies
    /// on one rule for Rows: a node's shown descendants follow it directly, and they end at the
    /// first later row whose Level is not greater than the node's.
    /// </summary>
    public class DynamicTreeListView : ListView
    {
        /// <summary>
        /// Defaults to true.
        /// </summary>
        private bool doubleClickExpand = true;
        /// <summary>
        /// Created at most once, in RegisterScrollEvent.
        /// </summary>
        private ViewScrollEventRegister viewScrollEventRegister;
        /// <summary>
        /// Set when a Level 0 node is expanded or becomes the only open root, and set to the first
        /// DataSource item on each rebind.
        /// </summary>
        internal DynamicTreeNodeBase CurrentExpandTopNode { get; set; }
        /// <summary>
        /// Raised only by forwarding from viewScrollEventRegister, so it never fires unless
        /// IsOnlyRefreshVisualItem was true when the template was applied.
        /// </summary>
        public event ScrollItemChangedEventHandler ScrollItemChanged;


        /// <summary>数据源</summary>
        public static readonly DependencyProperty DataSourceProperty =
            DependencyProperty.Register("DataSource", typeof(IEnumerable), typeof(DynamicTreeListView),
                                         new FrameworkPropertyMetadata(null, DataSourcePropertyChanged));
        /// <summary>
        /// Elements are read as DynamicTreeNodeBase roots. Any change, including to null, rebuilds
        /// Rows through DataSourcePropertyChanged.
        /// </summary>
        public IEnumerable DataSource
        {
            get { return (IEnumerable)GetValue(DataSourceProperty); }
            set { SetValue(DataSourceProperty, value); }
        }
     
        /// <summary>树节点展开层级枚举</summary>
        public static readonly DependencyProperty ExpanderLevelProperty =
                 DependencyProperty.Register("ExpanderLevel",
                     typeof(ExpanderLevel),
                     typeof(DynamicTreeListView),
                     new FrameworkPropertyMetadata(ExpanderLevel.First, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, ExpanderLevelPropertyChangedCallback));
        /// <summary>
        /// Binds two-way by default. A change rebinds the rows through ExpandByLevel, and each
        /// container copies this value when it is first prepared.
        /// </summary>
        public ExpanderLevel ExpanderLevel
        {
            get { return (ExpanderLevel)GetValue(ExpanderLevelProperty); }
            set { SetValue(ExpanderLevelProperty, value); }
        }

        /// <summary>仅刷新可见的数据项</summary>
        public static readonly DependencyProperty IsOnlyRefreshVisualItemProperty =
               DependencyProperty.Register("IsOnlyRefreshVisualItem", typeof(bool), typeof(DynamicTreeListView), new PropertyMetadata(false));
        /// <summary>
        /// 仅刷新可见的数据项
        /// </summary>
        public bool IsOnlyRefreshVisualItem
        {
            // Read only in RegisterScrollEvent during OnApplyTemplate, so changing it after the
            // template is applied neither attaches nor detaches the scroll hook.
            get { return (bool)GetValue(IsOnlyRefreshVisualItemProperty); }
            set { SetValue(IsOnlyRefreshVisualItemProperty, value); }
        }


      
        /// <summary>数据列表是否是双击展开节点</summary>
        public bool DoubleClickExpand
        {
            // A plain CLR property over a field rather than a dependency property, so it cannot be
            // bound or set from a style.
            get { return doubleClickExpand; }
            set { doubleClickExpand = value; }
        }
      
        /// <summary>TreeListView数据源</summary>
        public ObservableCollection<DynamicTreeNodeBase> Rows { get;private set; }
        /// <summary>树节点相应的项是否展开缓存</summary>
        public Dictionary<DynamicTreeNodeBase, DynamicTreeListViewItem> ItemExpandCache { get; private set; }

        /// <summary>
        /// Points the default style key at this type, so the control takes the theme style keyed by
        /// DynamicTreeListView instead of the one for ListView.
        /// </summary>
        static DynamicTreeListView()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(DynamicTreeListView), new FrameworkPropertyMetadata(typeof(DynamicTreeListView)));
        }

        public DynamicTreeListView()
        {
            // ClearRows replaces this collection rather than clearing it, so a reference to Rows
            // taken before a rebind points to the old rows.
            this.Rows = new ObservableCollection<DynamicTreeNodeBase>();
            // Maps a node to its row container. RemoveItem drops an entry and ClearRows empties
            // the cache. A missing entry makes IsNodeRowHadExpand return null and skips container
            // updates such as the expand button.
            this.ItemExpandCache = new Dictionary<DynamicTreeNodeBase, DynamicTreeListViewItem>();
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // Attaches the scroll hook only after the base template is applied; see
            // RegisterScrollEvent.
            RegisterScrollEvent();

        }
      
        private void RegisterScrollEvent()
        {
            // The null check keeps a single registration even if the template is applied again.
            if (this.IsOnlyRefreshVisualItem && viewScrollEventRegister == null)
            {
                viewScrollEventRegister = new ViewScrollEventRegister(this);
                // Forwards the register's sender and args unchanged; with no subscribers the event
                // is dropped.
                viewScrollEventRegister.ScrollItemChanged += (sender, e) =>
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
            // Each generated row container gets DataView pointing back to this view.
            return new DynamicTreeListViewItem() { DataView = this };
        }
      
        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            // An item that is already a DynamicTreeListViewItem is shown as it is, without a
            // wrapping container.
            return item is DynamicTreeListViewItem;
        }
      
        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            DynamicTreeListViewItem treeListViewItem = element as DynamicTreeListViewItem;
            DynamicTreeNodeBase nodeModel = item as DynamicTreeNodeBase;
            // A container is prepared once: after IsPreparedContainerForItem is set, later calls
            // skip both the ExpanderLevel copy and base preparation. An item that is not a
            // DynamicTreeNodeBase never reaches base preparation.
            if (treeListViewItem != null && nodeModel != null && !treeListViewItem.IsPreparedContainerForItem)
            {
                treeListViewItem.IsPreparedContainerForItem = true;
                treeListViewItem.ExpanderLevel = this.ExpanderLevel;
                base.PrepareContainerForItemOverride(element, item);
            }
        }
      
        public void AddRow(DynamicTreeNodeBase childModel)
        {
            // Appends the node as a root row at the end of Rows, after any expanded child rows.
            // DataSource and Childrens are left unchanged.
            AddRootRow(childModel);
        }

        public void AddRow(long parentId, DynamicTreeNodeBase childModel)
        {
            // Depth-first search over DataSource by UniqueID. For an unknown id nothing happens
            // and child.Parent is left as it was.
            DynamicTreeNodeBase pNode =  FindNodeItem(parentId);
            if (pNode != null)
            {
                // Parent must be set before the call, because ExpandParentNodes and
                // AddNodeChildren walk child.Parent.
                childModel.Parent = pNode;
                AddRow(pNode, childModel);
            }
        }

        public void AddRow(DynamicTreeNodeBase parentModel, DynamicTreeNodeBase childModel)
        {
            if (parentModel != null)
            {
                // Opens every collapsed ancestor first, so the parent's row and its visible
                // children are in Rows before the index is computed. It returns false, and nothing
                // is added, when the child has a Level other than 0 and no Parent.
                if (ExpandParentNodes(childModel))
                {
                    // Example: for Rows [P(L1) at 3, C1(L2), G(L3), C2(L2), Q(L1)], parentIndex is
                    // 3 and childrenCount is 3, so the child is inserted at 7, just before Q.
                    int parentIndex = GetNodeRowIndex(parentModel, 0);
                    int childrenCount = GetVisualChildrenCount(parentModel, parentIndex + 1);
                    this.InsertChildren(childModel, parentIndex + childrenCount + 1);
                    // The model is updated after the row is inserted. A child already in Childrens
                    // is not added a second time.
                    this.AddNodeChildren(childModel);// 把新增数据项 增加到父节点的孩子节点后面
                    if (ItemExpandCache.ContainsKey(parentModel))
                    {
                        // Shows the parent's container as expanded, since it now has a visible
                        // child.
                        ItemExpandCache[parentModel].SetExpandState(true);
                    }
                }
            }
        }
     
        /// <summary>
        /// Acts only on a node that is currently in Rows. A node hidden inside a collapsed branch
        /// returns false, and its model is left untouched.
        /// </summary>
        public  bool  RemoveRow(DynamicTreeNodeBase nodeModel)
        {
            bool result = false;
            if (this.Rows.Contains(nodeModel))
            {
                int nodeIndex = this.Rows.IndexOf(nodeModel);
                // Visible descendants are removed first. They all lie after the node, so nodeIndex
                // still points at the node afterwards.
                this.RemoveItems(nodeModel);
                if (this.Rows.Contains(nodeModel))
                {
                    this.Rows.Remove(nodeModel);
                }
                // Detaches the node from its parent's Childrens, or from DataSource when it is a
                // root and DataSource is an IList.
                this.DeleteNodeChildren(nodeModel);
                
                // If the parent has no children left, its expand button is hidden. Hidden keeps
                // the button's layout space.
                if (nodeModel.Parent != null && !nodeModel.Parent.HasChildren && ItemExpandCache.ContainsKey(nodeModel.Parent))
                {
                    ItemExpandCache[nodeModel.Parent].ExpandBtn.Visibility = Visibility.Hidden;
                }
                // Selects the row above the removed one. Removing row 0 gives -1, which leaves no
                // selection.
                this.SelectedIndex = nodeIndex - 1;
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Reveals a node: it closes the other roots, opens only the path down to the node, selects
        /// it, then scrolls and forces a layout pass.
        /// </summary>
        public void ScrollIntoView(DynamicTreeNodeBase nodeModel)
        {
            // The Parent chain must reach a Level 0 node, because GetTopParent reads Level on each
            // step.
            DynamicTreeNodeBase topNode = GetTopParent(nodeModel);
            if (topNode != null)
            {
                // topNode is always Level 0, so CollapseOtherTopNode acts here and records it as
                // CurrentExpandTopNode.
                CollapseOtherTopNode(topNode);
                ExpandRelateNode(nodeModel);
                this.SelectedItem = nodeModel;
                base.ScrollIntoView(nodeModel);
                this.UpdateLayout();
                this.InvalidateMeasure();
            }
        }
      
        /// <summary>
        /// Scrolls to an offset proportional to the node's row index before calling the base
        /// ScrollIntoView. Without a ScrollViewer, or for a node not in Rows, it only calls the
        /// base method.
        /// </summary>
        private void ScrollToVertical(DynamicTreeNodeBase nodeModel)
        {
            ScrollViewer sv = VisualDependency.FindVisualChildren<ScrollViewer>(this); //获取控件的ScrollViewer
            int nodeIndex = Rows.IndexOf(nodeModel);  //每个节点在在数据集中的顺序
            if (sv != null && nodeIndex >= 0)
            {
                int dataCount = Rows.Count;               //总行数
                // Example: index 50 of 200 rows with ExtentHeight 1000 gives Ceiling(0.25 × 1000)
                // − 1 = 249.
                double moveV = Math.Ceiling(((double)(nodeIndex)/dataCount)*sv.ExtentHeight)-1; //滚动坐标
                sv.ScrollToVerticalOffset(moveV);    //移动到节点
                sv.InvalidateScrollInfo();
                base.ScrollIntoView(nodeModel);
            }
            else
            {
                base.ScrollIntoView(nodeModel);
            }
        }
        /// <summary>
        /// Same as ScrollIntoView. This is what the Selected request from a node runs.
        /// </summary>
        public void SeletedRow(DynamicTreeNodeBase nodeModel)
        {
            this.ScrollIntoView(nodeModel);
        }
      
        /// <summary>
        /// Rebuilds the rows and selects the first row. With an empty source, index 0 has no row.
        /// </summary>
        public void OnDataSourceChanged()
        {
            BindViewData();
            this.SelectedIndex = 0;
        }
        /// <summary>
        /// Does nothing while DataSource is null. When it runs from the ExpanderLevel change
        /// callback, the value set here is already current, so no second callback follows.
        /// </summary>
        public void ExpandByLevel(ExpanderLevel expanderLevel)
        {
            if (this.DataSource != null)
            {
                this.ExpanderLevel = expanderLevel;
                OnDataSourceChanged();
            }
        }
        /// <summary>
        /// Resets Rows to the root nodes through BindViewData, then selects the first row only if
        /// nothing is selected.
        /// </summary>
        public void ExpandAll()
        {
            if (this.DataSource != null)
            {
                this.BindViewData();
                if (this.SelectedIndex < 0)
                {
                    this.SelectedIndex = 0;
                }
            }
        }
        /// <summary>
        /// A node without children is ignored. For a root, the other open roots are collapsed
        /// first.
        /// </summary>
        public void ExpandRow(DynamicTreeNodeBase nodeModel)
        {
            if (nodeModel.HasChildren)
            {
                 CollapseOtherTopNode(nodeModel);
                 // Flag 2 inserts the children and reopens the grandchildren whose cached
                 // containers still report being expanded.
                 ExpandNodeRow(nodeModel, 0, 2);
                 SetExpandState(nodeModel, true);
               
                // For a root, ScrollIntoView repeats the collapse of the other roots, then selects
                // and scrolls to it.
                if(nodeModel.Level==0)
                {
                    ScrollIntoView(nodeModel);
                }

            }
        }
        /// <summary>
        /// Removes all visible descendant rows, then marks the container as collapsed. A node
        /// without children is ignored.
        /// </summary>
        public void CollapseRow(DynamicTreeNodeBase nodeModel)
        {
            if (nodeModel.HasChildren )
            {
                this.RemoveItems(nodeModel);
                SetExpandState(nodeModel, false);
            }
        }
        /// <summary>
        /// Collapses only the Level 0 DataSource items whose cached container reports IsExpanded.
        /// Deeper open rows go with their root's descendants.
        /// </summary>
        public void CollapseAll()
        {
            if (this.DataSource != null)
            {
                IEnumerator DataEnumerator = this.DataSource.GetEnumerator();
                while (DataEnumerator.MoveNext())
                {
                    DynamicTreeNodeBase nodeItem = DataEnumerator.Current as DynamicTreeNodeBase;
                    if (nodeItem.Level == 0)
                    {
                        bool? isExpande = IsNodeRowHadExpand(nodeItem);
                        if (isExpande != null && isExpande == true)
                        {
                            this.CollapseRow(nodeItem);
                        }
                    }
                }
                if (this.SelectedIndex < 0)
                {
                    this.SelectedIndex = 0;
                }
            }
        }
        /// <summary>
        /// Returns the first node with this UniqueID in a depth-first, pre-order walk, or null when
        /// DataSource is null or no node matches.
        /// </summary>
        public DynamicTreeNodeBase FindNodeItem(Int64 nodeId)
        {
            DynamicTreeNodeBase modelResult = null;
            if (this.DataSource != null)
            {
                modelResult = FindNodeItem(this.DataSource, nodeId);
            }
            return modelResult;
        }
        /// <summary>
        /// Inserts parentModel's children below its row. startRowIndex is where the forward
        /// UniqueID search begins, and expandFlag decides which children are opened recursively.
        /// </summary>
        internal void ExpandNodeRow(DynamicTreeNodeBase parentModel, int startRowIndex, int expandFlag)
        {
            if (parentModel.Level == 0)
            {
                this.CurrentExpandTopNode = parentModel;
            }
            int tmpRowIndex = 0;
            // Returns -1 when the parent is not found at or after startRowIndex; the guard below
            // then inserts nothing.
            int parentIndex = GetNodeRowIndex(parentModel, startRowIndex);
            int childrenCount = parentModel.Childrens.Count;
            // Guard against inserting the same children twice: if the row after the parent is
            // deeper, the branch is already open. A parent that is not in Rows gets no rows.
            if (parentIndex >= 0 && (parentIndex == this.Rows.Count - 1 || this.Rows[parentIndex + 1].Level <= parentModel.Level))
            {
                // Children are inserted in Childrens order at consecutive rows: with the parent at
                // 4, three children go to 5, 6 and 7.
                IEnumerable childData = parentModel.Childrens;
                int childrenIndex = 0;
                foreach (DynamicTreeNodeBase child in childData)
                {
                    tmpRowIndex = parentIndex + childrenIndex + 1;
                    this.InsertChildren(child, tmpRowIndex);
                    childrenIndex++;
                }
                // From here childrenIndex counts only the recursive expansions. After k of them,
                // child j (j ≥ k) still sits at or beyond parentIndex + k + 1, so that hint never
                // skips past its row.
                childrenIndex = 0;
                foreach (DynamicTreeNodeBase child in childData)
                {
                    if (child.HasChildren)
                    {
                        // Flag 1 recurses into a child only when IsLoadExpanded returns false for
                        // it.
                        if (expandFlag == 1)
                        {
                            if (!this.IsLoadExpanded(child))
                            {
                                ExpandNodeRow(child, parentIndex + childrenIndex + 1, expandFlag);
                                childrenIndex = childrenIndex + 1;
                            }
                        }
                        else if (expandFlag == 2)
                        {
                            // Flag 2 reopens a child only when its cached container reports
                            // IsExpanded; a child without a container gets null and stays closed.
                            // Any other flag, such as 0, inserts just one level.
                            bool? isExpand = IsNodeRowHadExpand(child);
                            if (isExpand != null && isExpand == true)
                            {
                                ExpandNodeRow(child, parentIndex + childrenIndex + 1, expandFlag);
                                childrenIndex = childrenIndex + 1;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Removes the rows of the node's visible descendants but keeps the node's own row.
        /// </summary>
        internal void RemoveItems(DynamicTreeNodeBase nodeModel)
        {
            int nodeIndex = this.Rows.IndexOf(nodeModel);
            if (nodeIndex >= 0)
            {
                int startIndex = nodeIndex + 1;
                int removeCount = 0;
                // Root case: it deletes forward while rows are deeper. For [R(L0), A(L1), B(L2),
                // S(L0)], it removes A and B and stops at S.
                if (nodeModel.Parent == null)
                {
                    while (startIndex < this.Rows.Count && this.Rows[startIndex].Level > nodeModel.Level)
                    {
                        removeCount++;
                        // RemoveAt shifts the next row into startIndex, so the index is not
                        // advanced.
                        RemoveItem(this.Rows[startIndex], startIndex);
                    }
                }
                else
                {
                    // Non-root case: startIndex becomes the last descendant row. For P at 3 with
                    // three deeper rows, it is 6, and deletion runs 6, 5, 4 up to P's own row.
                    // With no descendants, startIndex is P itself and nothing is removed.
                    int childrenCount = GetVisualChildrenCount(nodeModel, nodeIndex + 1);
                    startIndex = nodeIndex + childrenCount;
                    while (startIndex < this.Rows.Count && this.Rows[startIndex].Level != nodeModel.Level)
                    {
                        removeCount++;
                        RemoveItem(this.Rows[startIndex], startIndex);
                        startIndex--;
                    }
                   
                }
            }
        }
        /// <summary>
        /// Removes the row and forgets its container, so later expand-state lookups for this node
        /// return null.
        /// </summary>
        internal void RemoveItem(DynamicTreeNodeBase nodeModel,int index)
        {
          
            this.Rows.RemoveAt(index);
            if (ItemExpandCache.ContainsKey(nodeModel))
            {
                ItemExpandCache.Remove(nodeModel);
            }
        }
        /// <summary>
        /// Matches by UniqueID, not by reference. A negative startIndex searches backward from the
        /// last row; otherwise the search runs forward from startIndex only. Returns -1 when not
        /// found.
        /// </summary>
        internal int GetNodeRowIndex(DynamicTreeNodeBase nodeModel, int startIndex)
        {
            if (startIndex < 0)
            {
                for (int index = this.Rows.Count - 1; index >= 0; index--)
                {
                    DynamicTreeNodeBase rowModel = this.Rows[index];
                    if (rowModel.UniqueID == nodeModel.UniqueID)
                    {
                        return index;
                    }
                }
            }
            else
            {
                for (int index = startIndex; index < this.Rows.Count; index++)
                {
                    DynamicTreeNodeBase rowModel = this.Rows[index];
                    if (rowModel.UniqueID == nodeModel.UniqueID)
                    {
                        return index;
                    }
                }
            }
            return -1;
        }
        /// <summary>
        /// Returns null when the node has no cached container, otherwise that container's
        /// IsExpanded.
        /// </summary>
        internal bool? IsNodeRowHadExpand(DynamicTreeNodeBase nodeModel)
        {
            if (ItemExpandCache.ContainsKey(nodeModel))
            {
                return ItemExpandCache[nodeModel].IsExpanded;
            }
            return null;
        }
        /// <summary>
        /// True for ExpanderLevel.All, or when Level + 1 is at most the level's numeric value. With
        /// a value of 2, a Level 1 node passes (2 ≤ 2) and a Level 2 node does not.
        /// </summary>
        internal bool IsLoadExpanded(DynamicTreeNodeBase nodeModel)
        {
            if (nodeModel != null)
            {
                if (this.ExpanderLevel == ExpanderLevel.All ||
                    nodeModel.Level + 1 <= (int)this.ExpanderLevel)
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Acts only for a Level 0 node. It records the node as the current top and collapses every
        /// other DataSource item whose cached container reports being expanded.
        /// </summary>
        internal void CollapseOtherTopNode(DynamicTreeNodeBase nodeModel)
        {
            if (nodeModel != null && nodeModel.Level == 0)
            {
                this.CurrentExpandTopNode = nodeModel;
                
                IEnumerator dataEnumerater = DataSource.GetEnumerator();
                while (dataEnumerater.MoveNext())
                {
                    DynamicTreeNodeBase nodeItem = dataEnumerater.Current as DynamicTreeNodeBase;
                    // Compared by reference, unlike GetNodeRowIndex, which compares UniqueID.
                    if(nodeItem != nodeModel)
                    {
                        bool? isExpande = IsNodeRowHadExpand(nodeItem);
                        if (isExpande != null && isExpande == true)
                        {
                            this.SetExpandState(nodeItem, false);
                            this.CollapseRow(nodeItem);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Recursion up the Parent chain until it reaches a node with Level 0.
        /// </summary>
        internal DynamicTreeNodeBase GetTopParent(DynamicTreeNodeBase nodeModel)
        {
            if (nodeModel.Level == 0)
            {
                return nodeModel;
            }
            else
            {
                return GetTopParent(nodeModel.Parent);
            }
        }
      
      
        /// <summary>
        /// Added items become root rows appended at the end of Rows.
        /// </summary>
        void DataSource_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                if (e.NewItems != null)
                {
                    foreach (var item in e.NewItems)
                    {
                        AddRow((DynamicTreeNodeBase)item);
                    }
                }
            }
            else if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                if (e.NewItems != null)
                {
                    foreach (var item in e.NewItems)
                    {
                        RemoveRow((DynamicTreeNodeBase)item);
                    }
                }
            }
        }
      
        #region - - - - -  Private Methods - - - - - - - 
        /// <summary>
        /// With a source, it rebuilds Rows from the roots only, rebinds ItemsSource and records the
        /// first root. With null, it only clears the rows and the cache.
        /// </summary>
        private void BindViewData()
        {
            if (this.DataSource != null)
            {
                AddRootRows(this.DataSource);
                // Reassigned because AddRootRows replaced Rows with a new collection.
                this.ItemsSource = this.Rows;
                ExpandDefaultNode();
            }
            else
            {
                ClearRows();
            }
        }
        /// <summary>
        /// Uses the realized container for the node. When none has been generated, nothing happens.
        /// </summary>
        private void SetExpandState(DynamicTreeNodeBase nodeModel, bool isExpanded)
        {
            DynamicTreeListViewItem item = this.ItemContainerGenerator.ContainerFromItem(nodeModel) as DynamicTreeListViewItem;
            if (item != null)
            {
                item.SetExpandState(isExpanded);
            }
        }
        /// <summary>
        /// nodeModel.Parent must be non-null. The node is added to Childrens only if it is not
        /// already there.
        /// </summary>
        private void AddNodeChildren(DynamicTreeNodeBase nodeModel)
        {
            IList childrenlst = nodeModel.Parent.Childrens;
            if (childrenlst != null && !childrenlst.Contains(nodeModel))
            {
                childrenlst.Add(nodeModel);
            }
        }
        /// <summary>
        /// A root is removed from DataSource only when DataSource is an IList.
        /// </summary>
        private void DeleteNodeChildren(DynamicTreeNodeBase nodeModel)
        {
            if (nodeModel.Parent != null)
            {
                IList childrenlst = nodeModel.Parent.Childrens;
                if (childrenlst != null && childrenlst.Contains(nodeModel))
                {
                    childrenlst.Remove(nodeModel);
                }
            }
            else
            {
                IList childrenlst = this.DataSource as IList;
                if (childrenlst != null && childrenlst.Contains(nodeModel))
                {
                    childrenlst.Remove(nodeModel);
                }
            }
        }
        /// <summary>
        /// Opens, from the top down, each ancestor the cache does not report as expanded, marking
        /// it expanded and restoring its open sub-branches. It returns false only when the stack is
        /// empty.
        /// </summary>
        private bool ExpandParentNodes(DynamicTreeNodeBase childModel)
        {
            // Example: for X(L2) under P(L1) under R(L0), the stack pops R, R, P. R appears twice,
            // and the guard in ExpandNodeRow stops a second insert.
            Stack<DynamicTreeNodeBase> needExapndNodeStack = GetNodeParents(childModel);
            if (needExapndNodeStack != null && needExapndNodeStack.Count > 0)
            {
                DynamicTreeNodeBase parent = null;
                while (needExapndNodeStack.Count > 0)
                {
                    parent = needExapndNodeStack.Pop();
                    if (parent != null)
                    {
                        bool? isExpanded = IsNodeRowHadExpand(parent);
                        if (isExpanded == null || isExpanded == false)
                        {
                            SetExpandState(parent, true);
                            ExpandNodeRow(parent, 0, 2);
                        }
                    }
                }
                return true;
            }
            return false;
        }
        /// <summary>
        /// Records the first DataSource item as CurrentExpandTopNode (null if it is not a node).
        /// Nothing is expanded here.
        /// </summary>
        private void ExpandDefaultNode()
        {
            if (this.DataSource != null)
            {
                IEnumerator dataEnumerater = DataSource.GetEnumerator();
                while (dataEnumerater.MoveNext())
                {
                    CurrentExpandTopNode = dataEnumerater.Current as DynamicTreeNodeBase;
                    break;
                }
            }
        }
        /// <summary>
        /// An index equal to Count appends; a larger index is ignored. The node gets
        /// TreeNodeOperate so it can call back into this view.
        /// </summary>
        private void InsertChildren(DynamicTreeNodeBase nodeModel, int rowIndex)
        {
            if (rowIndex <= this.Rows.Count)
            {
                this.Rows.Insert(rowIndex, nodeModel);
                nodeModel.OperateAction = TreeNodeOperate;
            }
        }
        /// <summary>
        /// Clears first, so the result holds only the current roots, in enumeration order.
        /// </summary>
        private void AddRootRows(IEnumerable dataSource)
        {
            if (dataSource != null)
            {
                ClearRows();
                IEnumerator enumerater = dataSource.GetEnumerator();
                while (enumerater.MoveNext())
                {
                    AddRootRow(enumerater.Current as DynamicTreeNodeBase);
                }
            }
        }
        /// <summary>
        /// Null or non-node elements are skipped.
        /// </summary>
        private void AddRootRow(DynamicTreeNodeBase nodeModel)
        {
            if (nodeModel != null)
            {
                this.Rows.Add(nodeModel);
                nodeModel.OperateAction = TreeNodeOperate;
            }
        }
        /// <summary>
        /// For IsSelected, this returns the container's IsSelected value. Every other request, and
        /// a node with no cached container, returns true.
        /// </summary>
        private bool TreeNodeOperate(DynamicTreeNodeBase.TreeNodeOperater treeNodeOperater)
        {
            if (treeNodeOperater.Type == DynamicTreeNodeBase.TreeNodeOperateType.Add)
            {
                // Uses the node's own Parent; when that is null, AddRow(parent, child) does
                // nothing.
                this.AddRow(treeNodeOperater.TreeNode.Parent, treeNodeOperater.TreeNode);
            }
            else if (treeNodeOperater.Type == DynamicTreeNodeBase.TreeNodeOperateType.Remove)
            {
                this.RemoveRow(treeNodeOperater.TreeNode);
            }
            else if (treeNodeOperater.Type == DynamicTreeNodeBase.TreeNodeOperateType.Selected)
            {
                this.SeletedRow(treeNodeOperater.TreeNode);
            }
            else if (treeNodeOperater.Type == DynamicTreeNodeBase.TreeNodeOperateType.Expanded)
            {
                // Param must hold a boxed bool: true expands and false collapses. Null is ignored.
                if (treeNodeOperater.Param != null)
                {
                    if ((bool)treeNodeOperater.Param == true)
                    {
                        this.ExpandRow(treeNodeOperater.TreeNode);
                    }
                    else
                    {
                        this.CollapseRow(treeNodeOperater.TreeNode);
                    }
                }
            }
            else if (treeNodeOperater.Type == DynamicTreeNodeBase.TreeNodeOperateType.IsSelected)
            {
                if (ItemExpandCache.ContainsKey(treeNodeOperater.TreeNode))
                {
                    return ItemExpandCache[treeNodeOperater.TreeNode].IsSelected;
                }
            }
            return true;
        }
        /// <summary>
        /// Replaces Rows instead of clearing it; callers that bind must assign ItemsSource again,
        /// as BindViewData does.
        /// </summary>
        private void ClearRows()
        {
            this.Rows = new ObservableCollection<DynamicTreeNodeBase>();
            this.ItemExpandCache.Clear();
        }
        /// <summary>
        /// Counts the rows from startIndex until the first row whose Level is not greater than the
        /// parent's. For [C1(L2), G(L3), C2(L2), Q(L1)] under P(L1), it returns 3.
        /// </summary>
        private int GetVisualChildrenCount(DynamicTreeNodeBase parentModel, int startIndex)
        {
            int childrenCount = 0;
            for (int index = startIndex; index < this.Rows.Count; index++)
            {
                DynamicTreeNodeBase child = this.Rows[index];
                DynamicTreeNodeBase pNode = child.Parent;
                if (child.Level <= parentModel.Level)
                {
                    break;
                }
                // A row is counted once some ancestor on its Parent chain is a sibling of
                // parentModel, or parentModel itself.
                while (pNode != null)
                {
                    if (pNode.Parent == parentModel.Parent)
                    {
                        childrenCount++;
                        break;
                    }
                    else
                    {
                        pNode = pNode.Parent;
                    }
                }
            }
            return childrenCount;
        }
        /// <summary>
        /// Pre-order recursion: a node is tested before its Childrens. The foreach casts every
        /// element to DynamicTreeNodeBase.
        /// </summary>
        private DynamicTreeNodeBase FindNodeItem(IEnumerable lstData, Int64 nodeId)
        {
            if (lstData != null)
            {
                foreach (DynamicTreeNodeBase item in lstData)
                {
                    if (item.UniqueID == nodeId)
                    {
                        return item;
                    }
                    else if (item.HasChildren)
                    {
                        DynamicTreeNodeBase tmpModel = FindNodeItem(item.Childrens, nodeId);
                        if (tmpModel != null)
                        {
                            return tmpModel;
                        }
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Opens one level under each collapsed ancestor, root first, without changing container
        /// state, then collapses the branches off the path to the node.
        /// </summary>
        private void ExpandRelateNode(DynamicTreeNodeBase nodeModel)
        {
            Stack<DynamicTreeNodeBase> needExapndNodeStack = GetNodeParents(nodeModel);
            if (needExapndNodeStack != null && needExapndNodeStack.Count > 0)
            {
                DynamicTreeNodeBase parent = null;
                while (needExapndNodeStack.Count > 0)
                {
                    parent = needExapndNodeStack.Pop();
                    if (parent != null)
                    {
                        bool? isExpanded = IsNodeRowHadExpand(parent);
                        if (isExpanded == null || isExpanded == false)
                        {
                            // Flag 0 inserts only direct children; it opens no deeper rows.
                            ExpandNodeRow(parent, 0, 0);
                        }
                    }
                }
            }
            CollapseNoRelateNodes(nodeModel);
        }
        /// <summary>
        /// Keeps only the chain from the root to nodeModel open. At each level down, every sibling
        /// of that chain's node is collapsed. For R with children A and B and target X under A, B
        /// is collapsed, X's siblings are collapsed, and X itself is left as it is.
        /// </summary>
        private void CollapseNoRelateNodes(DynamicTreeNodeBase nodeModel)
        {
            if (nodeModel.Level <= 0)
            {
                return;
            }
            DynamicTreeNodeBase topNode = GetTopParent(nodeModel);
            if (topNode != null)
            {
                Action<IEnumerable> collapseNodeAction = null;
                collapseNodeAction = (items) =>
                {
                    DynamicTreeNodeBase collapseNode = null;
                    DynamicTreeNodeBase tmpNode;
                    foreach (object item in items)
                    {
                        tmpNode = item as DynamicTreeNodeBase;
                        if (collapseNode == null)
                        {
                            // Siblings share a Level, so the ancestor on the path is looked up
                            // once, from the first item.
                            collapseNode = GetParentNodeByLevel(nodeModel, tmpNode.Level);
                        }
                        // Only items at or above nodeModel's depth are handled; the recursion
                        // stops at nodeModel's own level.
                        if (collapseNode != null && tmpNode != null && tmpNode.Level <= nodeModel.Level)
                        {
                            if (tmpNode != collapseNode)
                            {
                                CollapseRow(tmpNode);
                            }
                            else
                            {
                                if (tmpNode.HasChildren && tmpNode.Level < nodeModel.Level)
                                {
                                    collapseNodeAction(tmpNode.Childrens);
                                }
                            }
                        }
                    }
                };
                collapseNodeAction(topNode.Childrens);
            }
        }
        /// <summary>
        /// Each step pushes the current node's Parent, or the node itself once it is at Level 0.
        /// The root ends up on top, so popping goes from the top down. A non-root node with no
        /// Parent yields an empty stack.
        /// </summary>
        private Stack<DynamicTreeNodeBase> GetNodeParents(DynamicTreeNodeBase nodeModel)
        {
            Stack<DynamicTreeNodeBase> parentStack = new Stack<DynamicTreeNodeBase>();
            for (DynamicTreeNodeBase pNode = nodeModel; pNode != null; pNode = pNode.Parent)
            {
                if (pNode.Level == 0)
                {
                    parentStack.Push(pNode);
                }
                else if (pNode.Parent != null)
                {
                    parentStack.Push(pNode.Parent);
                }
            }
            return parentStack;
        }
        /// <summary>
        /// Includes nodeModel itself. Returns null when no node on its Parent chain has that Level.
        /// </summary>
        private DynamicTreeNodeBase GetParentNodeByLevel(DynamicTreeNodeBase nodeModel, int level)
        {
            DynamicTreeNodeBase parent = null;
            for (DynamicTreeNodeBase pNode = nodeModel; pNode != null; pNode = pNode.Parent)
            {
                if (pNode.Level == level)
                {
                    parent = pNode;
                    break;
                }
            }
            return parent;
        }
        /// <summary>
        /// Counts by enumerating Childrens; returns 0 for null or for a node without children.
        /// </summary>
        private int GetNodeChildrenCount(DynamicTreeNodeBase parentModel)
        {
            int childrenCount = 0;
            if(parentModel!=null && parentModel.HasChildren)
            {
                IEnumerator children = parentModel.Childrens.GetEnumerator();
                while (children.MoveNext())
                {
                    childrenCount++;
                }
            }
            return childrenCount;
        }
        #endregion

       

        /// <summary>
        /// A blocking Invoke of an empty delegate at Background priority lets queued dispatcher
        /// work of higher priority, such as layout and render, run first.
        /// </summary>
        private void RefreshUI()
        {
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, new ThreadStart(delegate { }));
           
        }
      
        private static void ExpanderLevelPropertyChangedCallback(DependencyObject dObj, DependencyPropertyChangedEventArgs e)
        {
            DynamicTreeListView treeView = dObj as DynamicTreeListView;
            if (treeView != null && e.NewValue != e.OldValue)
            {
                // Converts the new value to the enum through its name, then rebinds through
                // ExpandByLevel.
                ExpanderLevel expanderLevel = (ExpanderLevel)Enum.Parse(typeof(ExpanderLevel), e.NewValue.ToString());
                treeView.ExpandByLevel(expanderLevel);
            }
        }
        /// <summary>
        /// Runs on every DataSource change, null included, and rebuilds the rows and selects the
        /// first one.
        /// </summary>
        private static void DataSourcePropertyChanged(DependencyObject dObj, DependencyPropertyChangedEventArgs e)
        {
            DynamicTreeListView listView = dObj as DynamicTreeListView;
            if (listView != null)
            {
                listView.OnDataSourceChanged();
            }
        }
    }
}
