/*
 * Shows a tree built from ITreeModel items as a flat ListView of visible rows. BindData links each
 * item to its parent by ID under a hidden root and shows the top level. After that, changing a
 * TreeNode's IsExpanded calls OnExpandedChanged. That method inserts or removes the node's visible
 * descendants directly after its row, so rows stay in depth-first order. Containers are
 * TreeListItem instances that receive their TreeNode while displaying its data. A node set as
 * PendingFocusNode gets focus when its row is first generated.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using GARNOVIA.Common;
using IsFitDomain.Interface;

namespace SolteVan.Ctrl
{
    /// <summary>
    /// 树形列表：由 NodeID/NodeParentID 组成树，行为可见的节点（展开节点的子节点紧随其后）
    /// </summary>
    public class TreeList : ListView
    {
        private readonly ObservableCollection<TreeNode> rows = new ObservableCollection<TreeNode>();
        private readonly List<TreeNode> nodes = new List<TreeNode>();

        public TreeList()
        {
            this.ItemsSource = rows;
        }

        /// <summary>
        /// 绑定的数据
        /// </summary>
        public object DataSource { get; private set; }

        /// <summary>
        /// 行尚未生成时待获得焦点的节点
        /// </summary>
        public TreeNode PendingFocusNode { get; set; }

        /// <summary>
        /// 绑定数据：父节点 ID 找不到的数据作为顶层节点
        /// </summary>
        public void BindData(IEnumerable<ITreeModel> datas)
        {
            this.DataSource = datas;
            rows.Clear();
            nodes.Clear();
            // The hidden root has no parent and no data. It is never added to rows or nodes, and
            // ancestor walks stop when they reach it.
            TreeNode root = new TreeNode(this, null, null);
            Dictionary<string, TreeNode> byId = new Dictionary<string, TreeNode>();
            foreach (ITreeModel data in datas)
            {
                TreeNode node = new TreeNode(this, null, data);
                nodes.Add(node);
                // Null IDs are not indexed. For a duplicate ID the first item wins, so every child
                // naming that ID attaches to the first item.
                if (data.NodeID != null && !byId.ContainsKey(data.NodeID))
                {
                    byId.Add(data.NodeID, node);
                }
            }
            foreach (TreeNode node in nodes)
            {
                TreeNode parent;
                string parentId = node.Tag.NodeParentID;
                // Null, unknown and self-referencing parent IDs all fall back to the root. For
                // example, A (parent null) and B (parent "A") make A a top-level row and B its
                // child.
                if (parentId == null || !byId.TryGetValue(parentId, out parent) || parent == node)
                {
                    parent = root;
                }
                node.Parent = parent;
                parent.Children.Add(node);
            }
            // Only top-level nodes start as rows, because every node starts collapsed.
            foreach (TreeNode node in root.Children)
            {
                rows.Add(node);
            }
        }

        /// <summary>
        /// 展开全部节点
        /// </summary>
        public void ExpandAll()
        {
            // Each setter raises OnExpandedChanged, so rows change one node at a time. A node
            // without a row yet only keeps its flag, and its children are added later when an
            // ancestor's expansion collects them.
            foreach (TreeNode node in nodes)
            {
                node.IsExpanded = true;
            }
        }

        /// <summary>
        /// 折叠全部节点
        /// </summary>
        public void CollapseAll()
        {
            foreach (TreeNode node in nodes)
            {
                node.IsExpanded = false;
            }
        }

        /// <summary>
        /// 展开数据所在节点的上级并选中它
        /// </summary>
        public void SetItemSelected(ITreeModel data)
        {
            // Lookup is by reference, so an equal but different object is not found and nothing is
            // selected.
            TreeNode node = nodes.Find(n => n.Tag == data);
            if (node != null)
            {
                // Expands real ancestors from the nearest upward and stops at the hidden root. A
                // nested ancestor with no row yet only sets its flag. The outermost ancestor then
                // inserts the whole visible chain in one step.
                for (TreeNode parent = node.Parent; parent.Parent != null; parent = parent.Parent)
                {
                    parent.IsExpanded = true;
                }
                this.SelectedItem = node;
                this.ScrollIntoView(node);
            }
        }

        /// <summary>
        /// 节点展开/折叠后增删其下可见的行
        /// </summary>
        internal void OnExpandedChanged(TreeNode node)
        {
            // A node hidden under a collapsed ancestor has no row and only keeps its flag. Its
            // descendants appear when that ancestor expands.
            int index = rows.IndexOf(node);
            if (index < 0)
            {
                return;
            }
            if (node.IsExpanded)
            {
                List<TreeNode> visible = new List<TreeNode>();
                AddVisibleChildren(node, visible);
                for (int i = 0; i < visible.Count; i++)
                {
                    // Inserting right after the node keeps depth-first order. For example, rows
                    // [A, B] with A expanding to A1 and A2 become [A, A1, A2, B].
                    rows.Insert(index + 1 + i, visible[i]);
                }
            }
            else
            {
                // Descendants sit together right after the node, so removal stops at the first row
                // that is not one. Expanded grandchildren lose their rows but keep their
                // IsExpanded flag for the next expansion.
                while (index + 1 < rows.Count && IsDescendant(rows[index + 1], node))
                {
                    rows.RemoveAt(index + 1);
                }
            }
        }

        private static void AddVisibleChildren(TreeNode node, List<TreeNode> visible)
        {
            foreach (TreeNode child in node.Children)
            {
                visible.Add(child);
                if (child.IsExpanded)
                {
                    AddVisibleChildren(child, visible);
                }
            }
        }

        private static bool IsDescendant(TreeNode node, TreeNode ancestor)
        {
            // The root's Parent is null, which ends the walk.
            for (TreeNode parent = node.Parent; parent != null; parent = parent.Parent)
            {
                if (parent == ancestor)
                {
                    return true;
                }
            }
            return false;
        }

        protected override DependencyObject GetContainerForItemOverride()
        {
            return new TreeListItem();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is TreeListItem;
        }

        protected override void PrepareContainerForItemOverride(DependencyObject element, object item)
        {
            TreeListItem treeItem = element as TreeListItem;
            TreeNode node = item as TreeNode;
            if (treeItem != null && node != null)
            {
                treeItem.Node = node;
                // 行显示节点的数据
                base.PrepareContainerForItemOverride(element, node.Tag);
                // The pending node is cleared first so it is focused only once. Focus is queued on
                // the dispatcher so it runs after the container has been prepared.
                if (node == PendingFocusNode)
                {
                    PendingFocusNode = null;
                    treeItem.Dispatcher.BeginInvoke(new System.Action(() => treeItem.Focus()));
                }
            }
            else
            {
                base.PrepareContainerForItemOverride(element, item);
            }
        }
    }

    /// <summary>
    /// 树形列表的节点
    /// </summary>
    public class TreeNode : CanNotifyPropertyChanged
    {
        private bool isExpanded;

        internal TreeNode(TreeList tree, TreeNode parent, ITreeModel tag)
        {
            this.Tree = tree;
            this.Parent = parent;
            this.Tag = tag;
            this.Children = new List<TreeNode>();
        }

        /// <summary>
        /// 所属树
        /// </summary>
        public TreeList Tree { get; private set; }

        /// <summary>
        /// 父节点
        /// </summary>
        public TreeNode Parent { get; internal set; }

        /// <summary>
        /// 节点数据
        /// </summary>
        public ITreeModel Tag { get; private set; }

        /// <summary>
        /// 子节点
        /// </summary>
        public List<TreeNode> Children { get; private set; }

        /// <summary>
        /// 是否有子节点可展开
        /// </summary>
        public bool IsExpandable
        {
            get { return Children.Count > 0; }
        }

        /// <summary>
        /// 是否展开
        /// </summary>
        public bool IsExpanded
        {
            get { return isExpanded; }
            set
            {
                // Without this check, setting true twice would insert the children a second time.
                if (isExpanded != value)
                {
                    isExpanded = value;
                    // Rows are updated before the change notification goes out.
                    Tree.OnExpandedChanged(this);
                    Notify("IsExpanded");
                }
            }
        }
    }
}
