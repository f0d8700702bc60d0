/*
 * Acts as one row of a virtual tree shown in a list box, tying the row's expander toggle to expand
 * and collapse calls on the shared VirtualTreeData. When the row loads, it finds the ToggleButton
 * in its visual tree, sets the first checked state from the node data and the tree view's
 * settings, and records itself in the tree view's ItemExpandCache under its node. A toggle click,
 * or a double click when the tree view allows it, goes through ExpandNode, which asks TreeData to
 * add or remove child rows while a waiting message is shown. A selected row also checks the
 * toggles of any of its ancestors that have a container.
 */
using System.Collections.Generic;
using System.Text;
using System.Windows.Controls;
using System.Windows.Input;
using IsFitDomain.Interface;
using System.Windows;
using System.Windows.Controls.Primitives;
using TelsaFen.Common;

namespace SolteVan.Ctrl
{
    public class OperaterMsg
    {
        /// <summary>
        /// These two texts are read from the language service once, when the class is first used,
        /// and are then shared by every row.
        /// </summary>
        public static string ExpandNodeMsg = IsFitLanguageService.GetString("LNG_Expanding");
        public static string CollapseNodeMsg = IsFitLanguageService.GetString("LNG_Collapsing");
    }

    public class VirtualTreeViewItem : ListBoxItem
    {
        public bool IsPrepareContainerForItem { get; set; }

        public VirtualTreeData TreeData { get; set; }

        public ToggleButton ToggleBtn { get; set; }

        /// <summary>
        /// Set at the start of InitToggleButton, so a later Loaded event runs the setup again only
        /// if no toggle button was found the first time.
        /// </summary>
        private bool hasLoaded = false;

        /// <summary>
        /// Taken from DataContext during InitToggleButton and used by SetExpandState; ExpandNode
        /// reads DataContext again instead of using this field.
        /// </summary>
        private IsFitDomain.Interface.VirtualTreeNodeBase treeNodeBase;

        /// <summary>
        /// Depth limit compared with Level + 1 of the node; All removes the limit.
        /// </summary>
        public ExpanderLevel ExpanderLevel { get; set; }

        /// <summary>
        /// Updated only in ExpandNode, from the toggle's checked state after a user action.
        /// </summary>
        public bool IsExpanded { get; set; }

        public VirtualTreeViewItem()
        {
            this.MouseDoubleClick += new MouseButtonEventHandler(VirtualTreeViewItem_MouseDoubleClick);
            this.Loaded += new RoutedEventHandler(VirtualTreeViewItem_Loaded);
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
        }

        void VirtualTreeViewItem_Loaded(object sender, RoutedEventArgs e)
        {
            if (!this.hasLoaded || ToggleBtn == null)
            {
                InitToggleButton();
            }

            // Runs on every Loaded event, so a selected row that is loaded again checks its
            // ancestors' toggles again.
            SetParentExpandState();
        }

        void VirtualTreeViewItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (this.TreeData.TreeView.DoubleClickExpand)
            {
                if (ToggleBtn == null)
                {
                    ToggleBtn = TelsaFen.Common.VisualDependency.FindVisualChildren<ToggleButton>(this);
                }

                if (ToggleBtn != null)
                {
                    // The toggle is flipped before ExpandNode runs, because ExpandNode reads
                    // IsChecked to choose between expanding and collapsing.
                    SetExpandState(!ToggleBtn.IsChecked.Value);
                    ExpandNode(ToggleBtn);
                }
            }
        }

        private void InitToggleButton()
        {
            this.hasLoaded = true;
            ToggleButton toggleButton = TelsaFen.Common.VisualDependency.FindVisualChildren<ToggleButton>(this);
            if (toggleButton != null)
            {
                toggleButton.Click += new RoutedEventHandler(toggleButton_Click);
                this.ToggleBtn = toggleButton;

                treeNodeBase = this.DataContext as IsFitDomain.Interface.VirtualTreeNodeBase;
                if (treeNodeBase != null)
                {
                    // Three cases. While the user has not yet expanded anything by hand and the
                    // node is within the depth limit, the row is checked only if the node has
                    // children. A node that was expanded before is checked only if its children
                    // already appear as rows. Any other node is unchecked.
                    if (!this.TreeData.TreeView.IsHandExpand && this.IsLoadExpanded(treeNodeBase))
                    {
                        if (treeNodeBase.HasChildren)
                        {
                            SetExpandState(true);
                        }
                        else
                        {
                            SetExpandState(false);
                        }
                    }
                    else if (treeNodeBase.HasExpanded)
                    {
                        if (this.IsItemsContainsChildren(treeNodeBase))
                        {
                            SetExpandState(true);
                        }
                        else
                        {
                            SetExpandState(false);
                        }
                    }
                    else
                    {
                        SetExpandState(false);
                    }
                }

                //缓存项对应节点信息
                this.TreeData.TreeView.ItemExpandCache[treeNodeBase] = this;
            }
        }

        /// <summary>
        /// 判断节点是否包含子节点
        /// </summary>
        /// <param name="treeItem"></param>
        /// <returns></returns>
        private bool IsItemsContainsChildren(IsFitDomain.Interface.VirtualTreeNodeBase treeItem)
        {
            if (treeItem.HasChildren)
            {
                // Only the first child is looked up; a positive row index for it is taken to mean
                // that the node's children are already shown.
                System.Collections.IList items = treeItem.NodeChildren as System.Collections.IList;

                int index = this.TreeData.GetNodeRowIndex(items[0] as IsFitDomain.Interface.VirtualTreeNodeBase, -1);
                if (index > 0)
                {
                    return true;
                }
            }

            return false;
        }

        private void SetParentExpandState()
        {
            // Only a selected row does this. The walk goes up the Parent chain, and an ancestor
            // with no generated container yields null from ContainerFromItem and is skipped.
            if (this.IsSelected)
            {
                VirtualTreeNodeBase treeItem = this.DataContext as VirtualTreeNodeBase;
                if (treeItem != null)
                {
                    for (VirtualTreeNodeBase parentNode = treeItem.Parent; parentNode != null; parentNode = parentNode.Parent)
                    {
                        VirtualTreeViewItem vItem = this.TreeData.TreeView.ItemContainerGenerator.ContainerFromItem(parentNode)
                                                        as VirtualTreeViewItem;
                        if (vItem != null)
                        {
                            vItem.SetExpandState(true);
                        }
                    }
                }
            }
        }

        public void SetExpandState(bool isExpanded)
        {
            // Lets this be called before the row's Loaded event, for example by a selected child
            // checking its ancestors.
            if (ToggleBtn == null)
            {
                InitToggleButton();
            }

            if (ToggleBtn != null)
            {
                // The toggle is made visible only when a node with children is being expanded;
                // collapsing never hides it.
                if (treeNodeBase != null && treeNodeBase.HasChildren)
                {
                    if (isExpanded)
                    {
                        if (ToggleBtn.Visibility != Visibility.Visible)
                        {
                            ToggleBtn.Visibility = Visibility.Visible;
                        }
                    }
                }

                // Setting IsChecked in code does not raise Click, so this changes only the
                // toggle's look; rows are added or removed only through ExpandNode.
                ToggleBtn.IsChecked = isExpanded;
            }
        }

        private void toggleButton_Click(object sender, RoutedEventArgs e)
        {
            ToggleButton toggleButton = sender as ToggleButton;
            if (toggleButton != null)
            {
                ExpandNode(toggleButton);
            }
        }

        /// <summary>
        /// 展开节点
        /// </summary>
        /// <param name="toggleButton"></param>
        private void ExpandNode(ToggleButton toggleButton)
        {
            IsFitDomain.Interface.VirtualTreeNodeBase treeNodeBase = this.DataContext as IsFitDomain.Interface.VirtualTreeNodeBase;
            if (treeNodeBase != null)
            {
                // Any expand or collapse by the user sets this flag, and from then on rows set up
                // by InitToggleButton no longer follow the depth limit.
                this.TreeData.TreeView.IsHandExpand = true;

                this.IsExpanded = toggleButton.IsChecked.Value;
                if (this.IsExpanded)
                {
                    // The waiting message surrounds a direct call to TreeData, so it is hidden as
                    // soon as that call returns.
                    this.TreeData.TreeView.ShowWaiting(OperaterMsg.ExpandNodeMsg);

                    this.TreeData.SetNodeExpand(treeNodeBase, false);

                    this.TreeData.TreeView.HideWaiting();
                }
                else
                {
                    this.TreeData.TreeView.ShowWaiting(OperaterMsg.CollapseNodeMsg);

                    this.TreeData.SetNodeCollapse(treeNodeBase);

                    this.TreeData.TreeView.HideWaiting();
                }
            }
        }

        private void SetExpandNodeButton()
        {
            IsFitDomain.Interface.VirtualTreeNodeBase treeNodeBase = this.DataContext as IsFitDomain.Interface.VirtualTreeNodeBase;
            // A node deeper than the limit is unchecked and collapsed; for example, a node at
            // Level 2 with a limit of 2 gives 3 > 2, so it collapses.
            if (treeNodeBase != null && this.ExpanderLevel != ExpanderLevel.All
                && (treeNodeBase.Level + 1) > (short)this.ExpanderLevel)
            {
                ToggleBtn.IsChecked = false;
                this.TreeData.SetNodeCollapse(treeNodeBase);
            }
        }

        /// <summary>
        /// 加载后是否展开节点
        /// </summary>
        /// <param name="treeNode"></param>
        /// <returns></returns>
        private bool IsLoadExpanded(IsFitDomain.Interface.VirtualTreeNodeBase treeNode)
        {
            // A node at Level L opens on load when L + 1 is at most the limit. With a limit of 2,
            // Level 0 and Level 1 open and Level 2 does not. All opens every depth.
            if (this.ExpanderLevel == ExpanderLevel.All
                || (treeNode.Level + 1) <= (short)this.ExpanderLevel)
            {
                return true;
            }

            return false;
        }
    }
}
