/*
 * A list row that acts as a tree node for a DynamicTreeListView. When loaded, it reads the
 * DynamicTreeNodeBase in its DataContext, copies the node's level and asks the view whether the
 * node's children should already be expanded. It finds the ToggleButton in its visual tree lazily,
 * hooks its Click, and sets its checked state from the view's cached expansion. Clicking or
 * double-clicking then calls the view's ExpandRow or CollapseRow. DataView must be set before the
 * row loads or is double-clicked, because those paths use it without a null check.
 */
using TelsaFen.Common;
using IsFitDomain.Interface;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace SolteVan.Ctrl
{
    /// <summary>
    /// 动态树结构集合项
    /// </summary>
    public class DynamicTreeListViewItem : ListViewItem, INotifyPropertyChanged
    {
        public DynamicTreeListViewItem()
        {
            // Setup waits for Loaded because the ToggleButton can only be found once the row's
            // visual children exist.
            Loaded += VirtualTreeListViewItem_Loaded;
            MouseDoubleClick += DynamicTreeListViewItem_MouseDoubleClick;
        }



        private void DynamicTreeListViewItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Double-click only acts when the view enables DoubleClickExpand. If the button has
            // not been found yet, it is searched for and hooked here, so later button clicks also
            // expand or collapse.
            if (DataView.DoubleClickExpand)
            {
                if (ExpandBtn == null)
                {
                    ExpandBtn = VisualDependency.FindVisualChildren<ToggleButton>(this);
                    if (ExpandBtn != null)
                    {
                        ExpandBtn.Click += toggleButton_Click;
                    }
                }
                if (ExpandBtn != null)
                {
                    SetExpandState(!ExpandBtn.IsChecked.Value);
                    // Setting IsChecked in code does not raise Click, so the expand or collapse is
                    // requested explicitly after flipping the state.
                    ExpandNodeRow(ExpandBtn);
                }
            }
        }

        private void VirtualTreeListViewItem_Loaded(object sender, RoutedEventArgs e)
        {
            LoadItem();
        }

        /// <summary>
        /// 是否准备就绪
        /// </summary>
        public bool IsPreparedContainerForItem { get; set; }

        /// <summary>
        /// 设置节点层级
        /// </summary>
        public ExpanderLevel ExpanderLevel { get; set; }
        /// <summary>
        /// 数据上下文
        /// </summary>
        public DynamicTreeListView DataView { get; set; }

        /// <summary>
        /// 绑定的折叠按钮
        /// </summary>
        public ToggleButton ExpandBtn { get; set; }

        /// <summary>
        /// 是否包含子项
        /// </summary>
        public bool HasChildren { get { return hasChildren; } set { hasChildren = value; OnPropertyChanged("HasChildren"); } }
        /// <summary>
        /// Starts true; LoadItem only ever changes it to false, for nodes without children.
        /// </summary>
        private bool hasChildren = true;

        /// <summary>
        /// 当前节点层级数
        /// </summary>
        public int Level { get { return level; } set { level = value; OnPropertyChanged("Level"); } }
        private int level;
        public bool IsExpanded
        {
            get
            {
                // The toggle's checked state wins; without a button or with a null state, the
                // view's IsLoadExpanded answer for the node is used.
                if (this.ExpandBtn != null && ExpandBtn.IsChecked != null)
                {
                    return ExpandBtn.IsChecked.Value;
                }
                return DataView.IsLoadExpanded(this.DataContext as DynamicTreeNodeBase);
            }
            set
            {
                isExpanded = value;
            }
        }
        /// <summary>
        /// Makes the child-expansion check in LoadItem run once per container, even if Loaded fires
        /// again.
        /// </summary>
        private bool hasLoaded = false;
        private bool isExpanded = false;

        private DynamicTreeNodeBase treeNodeBase;
        public void LoadItem()
        {
            treeNodeBase = this.DataContext as DynamicTreeNodeBase;
            if (treeNodeBase != null)
            {
                Level = treeNodeBase.Level;
                if (!treeNodeBase.HasChildren)
                {
                    HasChildren = false;
                }
                else if (!hasLoaded)
                {
                    // A null result counts as expanded here, so only an explicit false skips
                    // CreateChildren. For example, null and true both create children, while false
                    // does not.
                    var isExpandedCache = DataView.IsNodeRowHadExpand(treeNodeBase);

                    if (isExpandedCache ?? true)
                    {
                        IsExpanded = true;
                        CreateChildren(treeNodeBase);
                    }

                    hasLoaded = true;
                }
                // Maps the node to this container, replacing any container stored earlier for the
                // same node.
                DataView.ItemExpandCache[treeNodeBase] = this;

                // The button lookup repeats on each load until it succeeds.
                if (ExpandBtn == null)
                {
                    InitExpandButton();
                }
            }
        }



        private void toggleButton_Click(object sender, RoutedEventArgs e)
        {
            var toggle = sender as ToggleButton;
            if (toggle != null)
            {
                ExpandNodeRow(toggle);
            }
        }


        /// <summary>
        /// Expanding a node that has children also makes a hidden button visible; collapsing leaves
        /// visibility unchanged. No expand or collapse request is made here, because setting
        /// IsChecked does not raise Click.
        /// </summary>
        public void SetExpandState(bool isExpanded)
        {
            if (ExpandBtn == null)
            {
                InitExpandButton();
            }

            if (ExpandBtn != null)
            {
                if (treeNodeBase != null && treeNodeBase.HasChildren)
                {
                    if (isExpanded && ExpandBtn.Visibility != Visibility.Visible)
                    {
                        ExpandBtn.Visibility = Visibility.Visible;
                    }
                }
                ExpandBtn.IsChecked = isExpanded;
            }
        }

        /// <summary>
        /// 初始化折叠状态
        /// </summary>
        private void InitExpandButton()
        {
            var taItem = this.DataContext as DynamicTreeNodeBase;
            if (taItem != null)
            {
                var isExpandedCache = DataView.IsNodeRowHadExpand(taItem);

                var toggleButton = VisualDependency.FindVisualChildren<ToggleButton>(this);
                if (toggleButton != null)
                {
                    toggleButton.Click += toggleButton_Click;
                    this.ExpandBtn = toggleButton;
                    // A cached true expands the row, unless it is a level-0 node other than the
                    // view's CurrentExpandTopNode, which stays collapsed. A null or false value
                    // collapses it, unlike LoadItem, where null counts as expanded.
                    if (isExpandedCache != null && isExpandedCache.Value)
                    {
                        if (taItem.Level == 0 && taItem != DataView.CurrentExpandTopNode)
                        {
                            SetExpandState(false);
                        }
                        else
                            SetExpandState(true);
                    }
                    else
                    {
                        SetExpandState(false);
                    }
                }
            }
        }

        /// <summary>
        /// 创建子节点
        /// </summary>
        /// <param name="itemContext"></param>
        private void CreateChildren(DynamicTreeNodeBase itemContext)
        {
            // Children are expanded only when the view reports the node as loaded-expanded, the
            // node has children, and the node's top ancestor is the view's current expanded top
            // node.
            var isExpanded = DataView.IsLoadExpanded(itemContext);
            if (isExpanded && itemContext.HasChildren)
            {
                //这里需要判断是否属于当前展开的顶级节点
                if (DataView.GetTopParent(itemContext) == DataView.CurrentExpandTopNode)
                {
                    DataView.ExpandNodeRow(itemContext, -1, 0);
                }
            }
        }
        private void ExpandNodeRow(ToggleButton toggleButton)
        {
            var taItem = this.DataContext as DynamicTreeNodeBase;
            if (taItem != null)
            {
                // This runs after the toggle has flipped, so a checked state means the user asked
                // to expand.
                if (toggleButton.IsChecked.Value)
                {
                    ExpandNodeRow(taItem);
                }
                else
                {
                    CollapseNodeRow(taItem);
                }
            }
        }

        private void ExpandNodeRow(DynamicTreeNodeBase nodeItem)
        {
            DataView.ExpandRow(nodeItem);
        }
        private void CollapseNodeRow(DynamicTreeNodeBase nodeItem)
        {
            DataView.CollapseRow(nodeItem);
        }




        /// <summary>
        /// The event's add and remove accessors store handlers in this delegate; OnPropertyChanged
        /// invokes it with this row as the sender.
        /// </summary>
        private PropertyChangedEventHandler PropertyChangedEventHandler;

        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                PropertyChangedEventHandler += value;
            }
            remove
            {
                PropertyChangedEventHandler -= value;
            }
        }

        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChangedEventHandler != null)
                PropertyChangedEventHandler(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
