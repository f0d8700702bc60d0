/*
 * Presents a tree of VirtualTreeNodeBase nodes as one flat ObservableCollection for a virtualized
 * tree view, where each row's Level gives its depth and a node's visible descendants sit in the
 * rows right after it. Expanding a node inserts its children after its row, and collapsing removes
 * the deeper rows that follow it; NodeExpandedChanaged is raised after either. Nodes put into the
 * list are subscribed so that their HasExpanded, HasSelected, "Add" and "Delete" notifications
 * drive expansion, selection in the owning VirtualTreeView, insertion and removal. Work arriving
 * on another thread is handed synchronously to the tree view's dispatcher, and long insert or
 * remove loops yield to the dispatcher now and then so the UI can redraw.
 */
using IsFitDomain.Interface;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Threading;

namespace SolteVan.Ctrl
{
    /// <summary>
    /// Carries the node whose expansion state was just applied to the flat list. ExpandedNode
    /// raises it after children have been inserted or removed.
    /// </summary>
    public class NodeExpandedChanagedEventArgs : EventArgs
    {
        VirtualTreeNodeBase _treeNode;
        public NodeExpandedChanagedEventArgs(VirtualTreeNodeBase treeNode)
        {
            _treeNode = treeNode;
        }

        public VirtualTreeNodeBase TreeNode
        {
            get
            {
                return _treeNode;
            }
        }
    }

    public class VirtualTreeData : INotifyPropertyChanged
    {
        /// <summary>
        /// The visible rows in display order. Descendant rows must follow their ancestor with a
        /// greater Level, because insertion and clearing both find a subtree's end by comparing
        /// Level values.
        /// </summary>
        private ObservableCollection<VirtualTreeNodeBase> items = new ObservableCollection<VirtualTreeNodeBase>();

        public delegate void NodeExpandedChanagedEventHandler(Object sender,NodeExpandedChanagedEventArgs e);
        public event NodeExpandedChanagedEventHandler NodeExpandedChanaged;
        public VirtualTreeData(VirtualTreeView tree)
        {
            TreeView = tree;
            IsLoading = true;
        }

        public ObservableCollection<VirtualTreeNodeBase> Items
        {
            get
            {
                return items;
            }
        }

        internal bool IsLoading { get; set; }

        internal ExpanderLevel ExpanderLevel { get; set; }
        
        public VirtualTreeView TreeView { get; set; }

        internal void AddRootItems(IEnumerable<VirtualTreeNodeBase> treeNodes)
        {
            foreach (VirtualTreeNodeBase item in treeNodes)
            {
                AddRootItem(item);
            }
        }

        /// <summary>
        /// ClearChildren runs first because it locates the subtree by the node's own row index.
        /// Once the row is gone, the descendant rows could no longer be found.
        /// </summary>
        public void RemoveNode(VirtualTreeNodeBase treeNode)
        {
            ClearChildren(treeNode);
            if (items.Contains(treeNode))
            {
                items.Remove(treeNode);
            }
        }

        /// <summary>
        /// Keeps only rows whose NodeParentID is 0, marks them collapsed and rebuilds the list from
        /// them. ClearItems resets HasCreated on every row, so CreateChildren inserts nothing for
        /// these roots until HasCreated is true again.
        /// </summary>
        public void CollapsedAll()
        {
            List<VirtualTreeNodeBase> toolSetRootNodeList = new List<VirtualTreeNodeBase>();
            foreach (var node in Items.ToList())
            {
                if (node.NodeParentID == 0)
                {
                    node.HasExpanded = false;
                    toolSetRootNodeList.Add(node);
                }
            }
            ClearItems();
            AddRootItems(toolSetRootNodeList);
        }

   
        /// <summary>
        /// Sums the descendants of every row by walking NodeChildren wherever HasChildren is set,
        /// ignoring HasExpanded. The rows themselves are not counted, so one row whose two children
        /// each have one child gives 4.
        /// </summary>
        public int GetActualItemsCount()
        { 
            int count = 0;
            if (items != null)
            {
                foreach (VirtualTreeNodeBase treeNode in items)
                {
                    count += GetActualChildrenCount(treeNode);
                }
            }
            return count;
        }
        public void ClearItems()
        {
            foreach (var node in items)
            {
                node.HasCreated = false;
            }
            items.Clear();
        }

        public void SetNodeExpand(VirtualTreeNodeBase treeNode, bool isLoading)
        {
            SetNodeExpander(treeNode, true);
            ExpandedNode(treeNode, isLoading);
        }

        /// <summary>
        /// HasExpanded is now false, so ExpandedNode takes its clearing branch; isLoading has no
        /// effect there.
        /// </summary>
        public void SetNodeCollapse(VirtualTreeNodeBase treeNode)
        {
            SetNodeExpander(treeNode, false);
            ExpandedNode(treeNode, false);
        }

        /// <summary>
        /// IsExpanding is true only while HasExpanded is written, and it is reset before the list
        /// is changed.
        /// </summary>
        private void SetNodeExpander(VirtualTreeNodeBase treeNode, bool isExpander)
        {
            treeNode.IsExpanding = true;
            treeNode.HasExpanded = isExpander;
            treeNode.IsExpanding = false;
        }

        /// <summary>
        /// Passing -1 makes CreateChildren search for the node's row from the end of the list. The
        /// event is raised whether children were added or removed.
        /// </summary>
        private void ExpandedNode(VirtualTreeNodeBase treeNode, bool isLoading)
        {
            if (treeNode != null)
            {
                if (treeNode.HasExpanded)
                {
                    CreateChildren(treeNode, -1,isLoading);
                }
                else
                {
                    ClearChildren(treeNode);
                }
                if (NodeExpandedChanaged != null)
                {
                    NodeExpandedChanaged(this,new NodeExpandedChanagedEventArgs(treeNode));
                }
            }
        }

        /// <summary>
        /// The root is appended at the end. If it is already marked expanded, its children are
        /// inserted at once in loading mode, which yields every 20 rows and does not descend into
        /// grandchildren.
        /// </summary>
        private void AddRootItem(VirtualTreeNodeBase treeNode)
        {
            treeNode.Level = 0;
            treeNode.PropertyChanged += TreeNode_PropertyChanged;
            items.Add(treeNode);
            if (treeNode.HasExpanded)
            {
                CreateChildren(treeNode,-1,true);
            }
        }

        /// <summary>
        /// Inserts a node's children only when HasCreated is set, the node has a row, and the row
        /// after it is not deeper. That last check stops children that are already shown from being
        /// inserted a second time.
        /// </summary>
        private void CreateChildren(VirtualTreeNodeBase treeNode, int startRowIndex, bool isLoading)
        {
            int addCount = 0;
            if (treeNode.HasCreated)
            {
                int rowIndex = GetNodeRowIndex(treeNode, startRowIndex);
                if (rowIndex < 0)
                {
                    return;
                }
                // The cast throws if NodeChildren is not an IList. The count decides whether large
                // child sets yield to the UI while they are inserted.
                int totalCount = ((IList)treeNode.NodeChildren).Count;
                if (rowIndex == items.Count - 1 || items[rowIndex + 1].Level <= treeNode.Level)
                {
                    var nodeChildren = treeNode.NodeChildren;
                    int index = 0;
                    foreach (VirtualTreeNodeBase childrenNode in nodeChildren)
                    {
                        // Child k goes to the row right after the parent plus k. With the parent
                        // at row 3, three children land at rows 4, 5 and 6.
                        addCount = rowIndex + index + 1;
                        childrenNode.PropertyChanged += TreeNode_PropertyChanged;
                        childrenNode.Level = treeNode.Level + 1;
                        childrenNode.NodeParentID = treeNode.UniqueID;
                        InsertChildren(childrenNode, addCount);
                        // Every 20th insertion yields to the dispatcher, either in loading mode or
                        // when there are more than 100 children.
                        if (isLoading || totalCount > 100)
                        {
                            if ((index + 1) % 20 == 0)
                            {
                                RefreshUI();
                            }
                        }
                        index++;
                    }
                    index = 0;
                    // Outside loading mode, children that were already expanded are filled in too.
                    // The start index passed down is a lower bound on that child's row, since
                    // grandchildren inserted earlier only push it further down, and
                    // GetNodeRowIndex scans forward from it.
                    if (!isLoading)
                    {
                        foreach (VirtualTreeNodeBase childrenNode in nodeChildren)
                        {
                            if (childrenNode.HasExpanded)
                            {
                                if (childrenNode.HasChildren)
                                {
                                    CreateChildren(childrenNode, rowIndex + index + 1, isLoading);
                                    index++;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// With a null parent, the child is appended as a root at Level 0 with NodeParentID 0.
        /// Otherwise a collapsed parent is expanded first so its existing children are shown.
        /// </summary>
        private void InsertChildren(VirtualTreeNodeBase parentNode, VirtualTreeNodeBase childNode)
        {
            int rowIndex;
            if (parentNode == null)
            {
                rowIndex = items.Count;
                childNode.PropertyChanged += TreeNode_PropertyChanged;
                childNode.Level = 0;
                childNode.NodeParentID = 0;
                InsertChildren(childNode, rowIndex);
                return;
            }

            if (!parentNode.HasExpanded)
            {
                parentNode.IsExpanding = true;
                parentNode.HasExpanded = true;
                ExpandedNode(parentNode,false);
                parentNode.IsExpanding = false;
            }

            var parentRowIndex = GetNodeRowIndex(parentNode, -1);
            var childRowIndex = GetNodeRowIndex(childNode, parentRowIndex);
            // If expanding the parent already showed the child, childRowIndex is found and nothing
            // more is inserted. Otherwise the child goes after the parent's whole visible subtree.
            if (parentRowIndex >= 0 && childRowIndex < 0)
            {
                int childrenCount = GetNodeChildrenCount(parentNode);
                // GetNodeChildrenCount counts every NodeChildren entry plus the descendants of
                // expanded children. A parent at row 5 with three unexpanded entries gives row 8.
                rowIndex = parentRowIndex + childrenCount;
                childNode.PropertyChanged += TreeNode_PropertyChanged;
                childNode.Level = parentNode.Level + 1;
                childNode.NodeParentID = parentNode.UniqueID;
                InsertChildren(childNode, rowIndex);
            }
        }

        /// <summary>
        /// An index up to Count is accepted, and Count itself appends. A larger index is ignored
        /// without error.
        /// </summary>
        private void InsertChildren(VirtualTreeNodeBase treeNode, int rowIndex)
        {
            if (rowIndex <= items.Count)
            {
                items.Insert(rowIndex, treeNode);
            }
        }

        /// <summary>
        /// Invoke blocks until an empty Background-priority item is run. Dispatcher work of higher
        /// priority, such as rendering and input, is processed first, so long loops show progress.
        /// </summary>
        private void RefreshUI()
        {
            //请求UI线程执行，异步加载大数据时使用
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, new ThreadStart(delegate
            {
            }));
        }

        static object lockObj = new object();
        /// <summary>
        /// Rows are matched by UniqueID, not by reference. A negative start scans backward from the
        /// last row, so with duplicate IDs the last match wins. A non-negative start scans forward,
        /// and -1 means no match.
        /// </summary>
        public int GetNodeRowIndex(VirtualTreeNodeBase treeNode,int startIndex)
        {
            if (startIndex < 0)
            {
                for (int i = items.Count - 1; i >= 0; i--)
                {
                    VirtualTreeNodeBase node = items[i];
                    if (node.UniqueID == treeNode.UniqueID)
                    {
                        return i;
                    }
                }
            }
            else
            {
                for (int i = startIndex; i < items.Count; i++)
                {
                    VirtualTreeNodeBase node = items[i];
                    if (node.UniqueID == treeNode.UniqueID)
                    {
                        return i;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// Property names double as commands. "Add" and "Delete" act only when the sender is a
        /// TreeNodeParentChildren.
        /// </summary>
        void TreeNode_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "HasExpanded")
            {
                ExpandedSafety(sender);
            }
            else if (e.PropertyName == "HasSelected")
            {
                SetNodeSelect(sender);
            }
            else if (e.PropertyName == "Add")
            {
                AddNode(sender);
            }
            else if (e.PropertyName == "Delete")
            {
                // Since sender is typed object, this binds to the private RemoveNode(object)
                // overload, not the public one taking a node.
                RemoveNode(sender);
            }
        }

        //将其他线程的操作传递到UI线程中
        private void ExpandedSafety(object sender)
        {
            //请求UI线程执行，将其他线程的操作传递到UI线程中
            if (!Application.Current.Dispatcher.CheckAccess())
            {
                // The call is synchronous, so the raising thread waits until the list has been
                // updated on the tree view's dispatcher.
                TreeView.Dispatcher.Invoke(DispatcherPriority.Background, new System.Action(() =>
              {
                  ExpandedNode(sender, false);
              }));
            }
            else
            {
                ExpandedNode(sender, false);
            }
        }

        /// <summary>
        /// Only a change to selected is forwarded; a node becoming unselected does nothing here.
        /// </summary>
        private void SetNodeSelect(object sender)
        {
            VirtualTreeNodeBase childrenNode = (VirtualTreeNodeBase)sender;
            if (childrenNode.HasSelected)
            {
                TreeView.SelectNode(childrenNode);
            }
        }

        /// <summary>
        /// A null Parent means Child is removed as a top-level row along with its descendants.
        /// Otherwise Child is removed from within the parent's subtree. When the parent has no
        /// children left, its cached row container's toggle button is hidden.
        /// </summary>
        private void RemoveNode(object sender)
        {
            if (sender is TreeNodeParentChildren)
            {
                TreeNodeParentChildren treeNode = sender as TreeNodeParentChildren;
                if (treeNode != null)
                {
                    Action action = () =>
                    {
                        if (treeNode.Parent == null)
                        {
                            RemoveNode(treeNode.Child);
                        }
                        else
                        {
                            RemoveNode(treeNode.Parent, treeNode.Child);
                        }
                        if (treeNode.Parent != null && !treeNode.Parent.HasChildren)
                        {
                            if (TreeView.ItemExpandCache.ContainsKey(treeNode.Parent))
                            {
                                TreeView.ItemExpandCache[treeNode.Parent].ToggleBtn.Visibility = Visibility.Hidden;
                            }
                        }
                    };
                    if (!Application.Current.Dispatcher.CheckAccess())
                    {
                        TreeView.Dispatcher.Invoke(action);
                    }
                    else
                    {
                        action();
                    }
                }
            }
        }

        /// <summary>
        /// Scans the rows after the parent and stops at the first row not deeper than the parent,
        /// which ends its subtree. The first row matching the child's UniqueID is removed. Each of
        /// the child's NodeChildren is then removed the same way, and every such call rescans from
        /// the parent's row; children that are not shown are simply not found.
        /// </summary>
        public void RemoveNode(VirtualTreeNodeBase parent, VirtualTreeNodeBase children)
        {
            var parentLevel = parent.Level;
            var startRowIndex = GetNodeRowIndex(parent, -1) + 1;
            for (var index = startRowIndex; index <= items.Count; index++)
            {
                if (index < items.Count)
                {
                    if (items[index].Level <= parentLevel)
                    {
                        return;
                    }

                    if (items[index].UniqueID == children.UniqueID)
                    {
                        //请求UI线程执行，将其他线程的操作传递到UI线程中
                        if (!Application.Current.Dispatcher.CheckAccess())
                        {
                            TreeView.Dispatcher.Invoke(new System.Action(() =>
                            {
                                RemoveItem(items[index], index);
                            }));
                        }
                        else
                        {
                            RemoveItem(items[index], index);
                        }

                        if (children.HasChildren)
                        {
                            foreach (VirtualTreeNodeBase childrenNode in children.NodeChildren)
                            {
                                RemoveNode(parent, childrenNode);
                            }
                        }
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Removes by position and also drops the row's entry from the view's ItemExpandCache.
        /// </summary>
        private void RemoveItem(VirtualTreeNodeBase  treeNode,int index)
        {
            items.RemoveAt(index);
            if (TreeView.ItemExpandCache.ContainsKey(treeNode))
            {
                TreeView.ItemExpandCache.Remove(treeNode);
            }
        }

        private void AddNode(object sender)
        {
            TreeNodeParentChildren treeNode = sender as TreeNodeParentChildren;
            if (treeNode != null)
            {
                AddNode(treeNode.Parent, treeNode.Child);
            }
        }

        /// <summary>
        /// After insertion, a cached row container for the parent is set to expanded so its toggle
        /// matches the list.
        /// </summary>
        public void AddNode(VirtualTreeNodeBase parent, VirtualTreeNodeBase children)
        {
            //请求UI线程执行，将其他线程的操作传递到UI线程中
            if (!Application.Current.Dispatcher.CheckAccess())
            {
                TreeView.Dispatcher.Invoke(new System.Action(() =>
                {
                    InsertChildren(parent, children);
                    //自动触发加载
                    if (TreeView.ItemExpandCache.ContainsKey(parent))
                    {
                        TreeView.ItemExpandCache[parent].SetExpandState(true);
                    }
                }));
            }
            else
            {
                InsertChildren(parent, children);
                //自动触发加载
                if (TreeView.ItemExpandCache.ContainsKey(parent))
                {
                    TreeView.ItemExpandCache[parent].SetExpandState(true);
                }
            }
        }


        /// <summary>
        /// A sender that is not a VirtualTreeNodeBase makes the cast throw. A null sender passes
        /// the cast and is skipped.
        /// </summary>
        private void ExpandedNode(object sender,bool isLoading)
        {
            VirtualTreeNodeBase treeNode = (VirtualTreeNodeBase)sender;
            if (treeNode != null)
            {
                ExpandedNode(treeNode,isLoading);
            }
        }

        /// <summary>
        /// Descendant rows are unsubscribed before removal, and the node's own row is kept.
        /// </summary>
        private void ClearChildren(VirtualTreeNodeBase treeNode)
        {
            var index = items.IndexOf(treeNode);
            if (index >= 0)
            {
                var rowIndex = index + 1;
                var childCount = 0;
                // In this branch, rows are removed backward from index + count. A node at row 4
                // with count 3 loses rows 7, 6 and 5, then meets its own row, whose equal Level
                // stops the loop. A row at the node's Level inside that range also stops it early.
                if (IsNodeHasParent(treeNode))
                {
                    var count = GetVisualChildrenCount(treeNode, index + 1);
                    rowIndex = index + count;
                    while (rowIndex < items.Count)
                    {
                        if (items[rowIndex].Level == treeNode.Level)
                        {
                            break;
                        }

                        childCount++;
                        items[rowIndex].PropertyChanged -= TreeNode_PropertyChanged;
                        items.RemoveAt(rowIndex);
                        rowIndex--;

                        if (count > 100)
                        {
                            if (childCount % 100 == 0)
                            {
                                RefreshUI();
                            }
                        }
                    }
                }
                else
                {
                    // In this branch, the rows after the node are removed for as long as they are
                    // deeper. A Level 1 node at row 2, followed by Level 2 rows 3 and 4 and a
                    // Level 1 row 5, loses two rows. Every 100th removal yields to the UI.
                    while (rowIndex < items.Count)
                    {
                        if (items[rowIndex].Level <= treeNode.Level)
                        {
                            break;
                        }

                        childCount++;
                        items[rowIndex].PropertyChanged -= TreeNode_PropertyChanged;
                        items.RemoveAt(rowIndex);
                        if (childCount % 100 == 0)
                        {
                            RefreshUI();
                        }
                    }
                }
            }
        }
   
     
        /// <summary>
        /// Scans forward until a row is not deeper than parentNode. A deeper row is counted when
        /// any node in its Parent chain has a NodeParentID equal to parentNode's NodeParentID. Rows
        /// with a null Parent are never counted.
        /// </summary>
        private int GetVisualChildrenCount(VirtualTreeNodeBase parentNode, int startIndex)
        {
            var childrenCount = 0;
            for (var index = startIndex; index < items.Count; index++)
            {
                var childrenNode = items[index];
                var checkNode = childrenNode.Parent;
                if (childrenNode.Level <= parentNode.Level)
                {
                    return childrenCount;
                }

                while (checkNode != null)
                {
                    if (checkNode.NodeParentID == parentNode.NodeParentID)
                    {
                        ++childrenCount;
                        break;
                    }

                    checkNode = checkNode.Parent;
                }
            }

            return childrenCount;
        }

        /// <summary>
        /// Decides which clearing strategy ClearChildren uses. A node without children gives false.
        /// Otherwise the result is true if the node's Parent is set, or if its Parent is null but
        /// its first child's Parent is set.
        /// </summary>
        private bool IsNodeHasParent(VirtualTreeNodeBase treeNode)
        {
            if (treeNode.HasChildren)
            {
                if (treeNode.Parent != null)
                {
                    return true;
                }
                else
                {
                    var enumerator = treeNode.NodeChildren.GetEnumerator();
                    if (enumerator.MoveNext())
                    {
                        VirtualTreeNodeBase childNode = enumerator.Current as VirtualTreeNodeBase;
                        if (childNode.Parent != null)
                        {
                            return true;
                        }
                        return false;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Counts the rows the node's subtree occupies when shown. Two children, the first expanded
        /// with three children of its own, give 5.
        /// </summary>
        private int GetNodeChildrenCount(VirtualTreeNodeBase treeNode)
        {
            int count = 0;
            GetChildrenCount(treeNode.NodeChildren, ref count);
            return count;
        }

        private void GetChildrenCount(IEnumerable treeNodes, ref int count)
        {
            foreach (VirtualTreeNodeBase item in treeNodes)
            {
                count++;
                if (item.HasChildren && item.HasExpanded)
                {
                    GetChildrenCount(item.NodeChildren, ref count);
                }
            }
        }

        /// <summary>
        /// Unlike GetNodeChildrenCount, this ignores HasExpanded and counts every descendant
        /// reachable through NodeChildren.
        /// </summary>
        private int GetActualChildrenCount(VirtualTreeNodeBase treeNode)
        {
            int count = 0;
            GetActualChildrenCount(treeNode.NodeChildren, ref count);
            return count;
        }

        private void GetActualChildrenCount(IEnumerable treeNodes, ref int count)
        {
            foreach (VirtualTreeNodeBase item in treeNodes)
            {
                count++;
                if (item.HasChildren)
                {
                    GetActualChildrenCount(item.NodeChildren, ref count);
                 }
            }
        }


        /// <summary>
        /// Recursively visits every descendant that has children, changing nothing on them.
        /// </summary>
        private void SetChildrenNoVisible(IEnumerable treeNodes)
        {
            foreach (VirtualTreeNodeBase item in treeNodes)
            {
                if (item.HasChildren)
                {   
                    SetChildrenNoVisible(item.NodeChildren);
                 }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged for the given name only when there are subscribers.
        /// </summary>
        private void OnPropertyChanged(String propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
