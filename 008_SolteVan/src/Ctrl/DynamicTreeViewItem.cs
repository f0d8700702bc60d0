/*
 * Represents one row of a DynamicTreeView as a ListBoxItem; the row expands and collapses its node
 * by asking the owning view to expand or collapse it. On Loaded, LoadItem reads the
 * DynamicTreeNodeBase from DataContext and copies its level. If the view reports the node as
 * expanded, LoadItem asks for its children. It then registers the row in the view's
 * ItemExpandCache and locates the ToggleButton in the row's visual tree. Clicking that button, or
 * double-clicking the row when the view allows it, routes through ExpandNode to the view's
 * ExpandNode or CollapseNode. DataView must be set before the row loads or is double-clicked,
 * since these paths dereference it without a null check.
 */
using TelsaFen.Common;
using IsFitDomain.Interface;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;

namespace SolteVan.Ctrl
{
    public class DynamicTreeViewItem: ListBoxItem, INotifyPropertyChanged
    {
        /// <summary>
        /// 标记当前是否已经呈现中
        /// </summary>
        public bool IsPrepareContainerForItem { get; set; }

        /// <summary>
        /// 相关树形容器
        /// </summary>
        public ExpanderLevel ExpanderLevel { get; set; }

        /// <summary>
        /// 相关数据呈现控件
        /// </summary>
        public DynamicTreeView DataView { get; set; }

        /// <summary>
        /// 节点结构
        /// </summary>
        public ToggleButton ExpandBtn { get; set; }

        /// <summary>
        /// Starts true, so the expander shows until LoadItem finds that the node has no children.
        /// LoadItem only ever sets it to false.
        /// </summary>
        private bool hasChildren = true;
        public bool HasChildren
        {
            get { return hasChildren; }
            set
            {
                hasChildren = value;
                OnPropertyChanged("HasChildren");
            }
        }
        /// <summary>
        /// Holds -1 until LoadItem copies the node's level.
        /// </summary>
        private int level = -1;
        public int Level
        {
            get { return level; }
            set
            {
                level = value;
                OnPropertyChanged("Level");
            }
        }
        private bool hasLoaded = false;
        private bool isExpanded = false;
        /// <summary>
        /// The getter prefers the toggle button's checked state once the button has been found.
        /// Before that, it falls back to the view's record for the node in DataContext.
        /// </summary>
        public bool IsExpanded
        {
            get
            {
                if (ExpandBtn != null && ExpandBtn.IsChecked != null) return ExpandBtn.IsChecked.Value;

                return DataView.IsLoadExpanded(DataContext as DynamicTreeNodeBase);
            }
            set
            {
                isExpanded = value;
            }
        }
        private DynamicTreeNodeBase treeNodeBase;

        public DynamicTreeViewItem()
        {
            Loaded += DynamicTreeViewItem_Loaded;
            MouseDoubleClick += DynamicTreeViewItem_MouseDoubleClick;
        }

        /// <summary>
        /// Finds and wires the toggle button here if it has not been found yet. It then flips the
        /// button's state and applies it, because setting IsChecked in code does not raise Click.
        /// </summary>
        void DynamicTreeViewItem_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (DataView.DoubleClickExpand)
            {
                if (ExpandBtn == null)
                {
                    ExpandBtn = VisualDependency.FindVisualChildren<ToggleButton>(this);
                    if (ExpandBtn != null) ExpandBtn.Click += toggleButton_Click;
                }
                if (ExpandBtn != null)
                {
                    SetExpandState(!ExpandBtn.IsChecked.Value);
                    ExpandNode(ExpandBtn);
                }
            }
        }

        void DynamicTreeViewItem_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            LoadItem();
        }

        void toggleButton_Click(object sender, RoutedEventArgs e)
        {
            ToggleButton toggleButton = sender as ToggleButton;
            if (toggleButton != null) ExpandNode(toggleButton);
        }

        /// <summary>
        /// hasLoaded limits the automatic child creation to the first run, even if Loaded fires
        /// again when the row is re-attached. The cache registration and the button lookup still
        /// run on every call.
        /// </summary>
        public void LoadItem()
        {
            treeNodeBase = DataContext as DynamicTreeNodeBase;
            if (treeNodeBase != null)
            {
                Level = treeNodeBase.Level;
                if (!treeNodeBase.HasChildren) HasChildren = false;
                else
                {
                    if (!hasLoaded)
                    {
                        bool? isExpanded = DataView.IsNodeHadExpand(treeNodeBase);

                        // A null answer from the view is treated like true, so a node the view has
                        // no record of also gets its children created.
                        if (isExpanded == true || isExpanded == null)
                        {
                            CreateChildren(treeNodeBase);
                            IsExpanded = true;
                        }
                        hasLoaded = true;
                    }
                }
                // Registers this row under its node in the view's cache.
                DataView.ItemExpandCache[treeNodeBase] = this;
                if (ExpandBtn == null)
                {
                    InitExpandButton();
                }
            }
        }

        /// <summary>
        /// Makes the button visible when expanding a node with children, but never hides it here.
        /// Setting IsChecked does not raise Click, so this only updates the button. Callers must
        /// expand or collapse through the view themselves, as the double-click handler does.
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
                    if (isExpanded && ExpandBtn.Visibility != Visibility.Visible) ExpandBtn.Visibility = Visibility.Visible;
                }

                ExpandBtn.IsChecked = isExpanded;

            }
        }

        private void InitExpandButton()
        {
            DynamicTreeNodeBase itemModel = DataContext as DynamicTreeNodeBase;
            if (itemModel != null)
            {

                bool? isExpanded = DataView.IsNodeHadExpand(itemModel);
                ToggleButton expandBtn = VisualDependency.FindVisualChildren<ToggleButton>(this);
                if (expandBtn != null)
                {
                    expandBtn.Click += toggleButton_Click;
                    ExpandBtn = expandBtn;
                    if (isExpanded == true)
                    {
                        // For example, a level-0 node recorded as expanded that is not
                        // CurrentExpandTopNode starts collapsed, while the current top node opens.
                        if (itemModel.Level == 0 && itemModel != DataView.CurrentExpandTopNode) SetExpandState(false);//头结点不在视口中则折叠
                        else SetExpandState(true);

                    }
                    else SetExpandState(false);
                }
            }
        }

        /// <summary>
        /// Expands only when the view says the node loads expanded, the node has children, and its
        /// top ancestor is the view's current expanded top node. The -1 and 0 are passed through to
        /// the view's ExpandNode unchanged.
        /// </summary>
        private void CreateChildren(DynamicTreeNodeBase itemContext)
        {
            bool isExpanded = DataView.IsLoadExpanded(itemContext);
            if (isExpanded && itemContext.HasChildren && DataView.GetTopParent(itemContext) == DataView.CurrentExpandTopNode)
                DataView.ExpandNode(itemContext, -1, 0);
        }

        private void ExpandNode(ToggleButton toggleButton)
        {
            DynamicTreeNodeBase itemModel = DataContext as DynamicTreeNodeBase;
            if (itemModel != null)
            {
                // IsChecked already holds the new state when Click fires, so checked means expand
                // and unchecked means collapse.
                if (toggleButton.IsChecked.Value) ExpandNode(itemModel);
                else CollapseNode(itemModel);
            }
        }

        private void ExpandNode(DynamicTreeNodeBase nodeItem)
        {
            if (nodeItem != null)
            {
                DataView.ExpandNode(nodeItem);
            }
        }

        private void CollapseNode(DynamicTreeNodeBase nodeItem)
        {
            DataView.CollapseNode(nodeItem);
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged for the named property only when a handler is attached. The
        /// HasChildren and Level setters call it even if the value has not changed.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
