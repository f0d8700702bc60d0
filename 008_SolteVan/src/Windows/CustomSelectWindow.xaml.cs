/*
 * A checkbox tree dialog for choosing nodes. The constructor hands the data source to objTree.
 * Clicking a node's checkbox pushes its state down to every descendant and then up through its
 * ancestors. The cascade works on the row elements of the tree's stack panel, matching each row to
 * its node data by UniqueID, NodeParentID and Level. Confirming reads the checked rows back into
 * SelectItems and SelectItemNames and sets the dialog result.
 */
using TelsaFen.Common;
using SolteVan.Ctrl;
using IsFitDomain.Interface;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace SolteVan.Windows
{
    /// <summary>
    /// CustomSelectWindow.xaml 的交互逻辑
    /// </summary>
    public partial class CustomSelectWindow : IsFitWindow
    {
        /// <summary>
        /// Filled by btnConfirm_Click with the node data of every checked row, and exposed through
        /// SelectItems.
        /// </summary>
        private List<object> selectItems = new List<object>();
        /// <summary>
        /// Registered with a null default and no change callback; the constructor copies the value
        /// to objTree once.
        /// </summary>
        public static readonly DependencyProperty DataSourceProperty = DependencyProperty.Register("DataSource", typeof(IEnumerable), typeof(CustomSelectWindow), new FrameworkPropertyMetadata(null, null));
        public IEnumerable DataSource
        {
            get { return (IEnumerable)GetValue(DataSourceProperty); }
            set { SetValue(DataSourceProperty, value); }
        }
        /// <summary>
        /// 选择的节点名称
        /// </summary>
        public string SelectItemNames{get;set;}
        /// <summary>
        /// 已选中的节点名称
        /// </summary>
        public List<object> SelectItems
        {
            get { return selectItems; }
            set { selectItems = value; }
        }

        /// <param name="dataSource">数据源</param>
        public CustomSelectWindow(IEnumerable dataSource)
        {
            InitializeComponent();
            this.DataSource = dataSource;
            // The tree shows the same enumerable that is stored in DataSource.
            objTree.DataSource = this.DataSource;
        }

        private void btnConfirm_Click(object sender, RoutedEventArgs e)
        {
            // The tree is not virtualized, so the panel holds a row for every shown node, on
            // screen or not.
            var panelObj = TelsaFen.Common.VisualDependency.FindVisualChildren<VirtualizingStackPanel>(objTree);
            // Collects the checkbox captions of checked rows, in panel order, for SelectItemNames.
            var list = new List<string>();
            if (panelObj != null)
            {
                CheckBox checkBox = null;
                VirtualTreeViewItem item = null;
                VirtualTreeNodeBase nodeData = null;
                // Each panel child is one tree row; rows whose DataContext is not a
                // VirtualTreeNodeBase are skipped.
                foreach (var child in panelObj.Children)
                {
                    item = child as VirtualTreeViewItem;
                    nodeData = item.DataContext as VirtualTreeNodeBase;
                    if(item != null && nodeData != null)
                    {
                        checkBox = TelsaFen.Common.VisualDependency.FindVisualChildren<CheckBox>(item);
                        if(checkBox != null)
                        {
                            if(checkBox.IsChecked.Value)
                            {
                                // The node data object itself is stored, not the caption, so
                                // callers get the selected nodes.
                                this.SelectItems.Add(nodeData);
                                list.Add(checkBox.Content.ToString());
                            }
                        }
                    }
                }
            }
            // Captions are joined with a full-width semicolon, so checked rows "A" and "B" give
            // "A；B"; no checked rows give an empty string.
            SelectItemNames = string.Join("；", list);
            // Setting DialogResult to true ends a ShowDialog call with a positive result after the
            // selection has been stored.
            this.DialogResult = true;
        }

        private void chkSelectItem_Click(object sender, RoutedEventArgs e)
        {
            var treeCtrl = sender as CheckBox;
            if(treeCtrl != null)
            {
                // The clicked checkbox sits inside a row, so its nearest VirtualizingStackPanel
                // ancestor holds all rows that the cascade searches.
                var viewPanel = TelsaFen.Common.VisualDependency.FindVisualParent<VirtualizingStackPanel>(treeCtrl);
                var treeNode = treeCtrl.DataContext as VirtualTreeNodeBase;
                if (viewPanel != null && treeNode != null)
                {
                    // The new checkbox value is read after the click has already toggled it, so
                    // the cascade uses the state the user just set.
                    this.SetObjTreeChecked(treeNode, viewPanel.Children, treeCtrl.IsChecked.Value);
                }
            }
        }

        /// <summary>
        /// 勾选改变时，设置要显示任务视图的对象树
        /// </summary>
        private void SetObjTreeChecked(VirtualTreeNodeBase treeNode, UIElementCollection uiCols, bool isChecked)
        {
            // The node's position in objTree.Items is also used as the first row index searched in
            // the panel, so descendant lookups start at the clicked node's row; a node not found
            // in Items (-1) changes nothing.
            var itemIndex = this.objTree.Items.IndexOf(treeNode);
            if (itemIndex >= 0)
            {
                //向下勾选
                SetDownwardCheck(treeNode, uiCols, itemIndex, isChecked);
                //向上勾选
                SetUpwardCheck(treeNode, uiCols, itemIndex, isChecked);
            }
        }

        /// <summary>
        /// 向下递归勾选包含子节点的所有父节点
        /// </summary>
        private void SetDownwardCheck(VirtualTreeNodeBase treeNode, UIElementCollection uiCols, int itemIndex, bool isChecked)
        {
            // Every descendant is visited depth first, and each one found among the rows gets the
            // same value. The starting index stays the clicked node's index at every depth,
            // because all its descendants come after it.
            if (treeNode.HasChildren)
            {
                foreach (VirtualTreeNodeBase childNode in treeNode.NodeChildren)
                {
                    // A child with no row in the panel is skipped by SetItemChecked and its own
                    // children are still visited.
                    SetItemChecked(childNode, uiCols, itemIndex, isChecked);
                    if (childNode.HasChildren)
                    {
                        SetDownwardCheck(childNode, uiCols, itemIndex, isChecked);
                    }
                }
            }
        }

        /// <summary>
        /// 向上递归勾选父节点
        /// </summary>
        private void SetUpwardCheck(VirtualTreeNodeBase treeNode, UIElementCollection uiCols, int itemIndex, bool isChecked)
        {
            // A NodeParentID of 0 marks a top-level node, which ends the upward walk.
            if (treeNode.NodeParentID != 0)
            {
                bool isAllChecked = true;
                bool isAllUnchecked = true;
                // The parent's row is searched from the start of the panel, because a parent comes
                // before its children.
                var parentItem = FindTreeItem(treeNode, uiCols);
                if (parentItem != null)
                {
                    // GetTreeChildrenItem collects rows whose parent is the parent of treeNode, so
                    // treeNode and its siblings are examined here.
                    var parentNode = parentItem.DataContext as VirtualTreeNodeBase;
                    var parentIndex = uiCols.IndexOf(parentItem);
                    var childItems = GetTreeChildrenItem(parentNode, uiCols, parentIndex);
                    CheckBox checkBox = null;
                    foreach (var childItem in childItems)
                    {
                        checkBox = TelsaFen.Common.VisualDependency.FindVisualChildren<CheckBox>(childItem);
                        if (checkBox != null)
                        {
                            // A checked or indeterminate (null) sibling counts as not unchecked;
                            // only a false value counts against isAllChecked.
                            if (checkBox.IsChecked == true || !checkBox.IsChecked.HasValue)
                            {
                                isAllUnchecked = false;
                            }
                            else
                            {
                                isAllChecked = false;
                            }

                            // Once both a checked and an unchecked sibling have been seen, the
                            // result cannot change, so the scan stops.
                            if (!isAllUnchecked && !isAllChecked)
                            {
                                break;
                            }
                        }
                    }
                    // Checking always reaches the parent. Unchecking reaches it only when every
                    // sibling is unchecked. Example: two checked children, one is unchecked; the
                    // other is still checked, so isAllUnchecked is false, isChecked is false, and
                    // the parent stays checked.
                    if ((!isAllUnchecked && isChecked != false) || isAllUnchecked)
                    {
                        checkBox = TelsaFen.Common.VisualDependency.FindVisualChildren<CheckBox>(parentItem);
                        // The parent is updated, and the same check then continues up the tree.
                        checkBox.IsChecked = isChecked;
                        SetUpwardCheck(parentNode, uiCols, parentIndex, isChecked);
                    }
                }
            }
        }

        /// <summary>
        /// 查找父级TreeViewItem对象
        /// </summary>
        private VirtualTreeViewItem FindTreeItem(VirtualTreeNodeBase treeNode, UIElementCollection uiCols)
        {
            // Linear scan over all rows; the first row whose UniqueID equals the node's
            // NodeParentID is returned, or null if the parent has no row.
            for (int i = 0; i < uiCols.Count; i++)
            {
                var uiElement = uiCols[i] as VirtualTreeViewItem;
                if (uiElement != null)
                {
                    var nodeData = uiElement.DataContext as VirtualTreeNodeBase;
                    if (nodeData.UniqueID == treeNode.NodeParentID)
                    {
                        return uiElement;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// 查找父级的子节点的TreeViewItem对象
        /// </summary>
        private List<VirtualTreeViewItem> GetTreeChildrenItem(VirtualTreeNodeBase treeNode, UIElementCollection uiCols, int itemIndex)
        {
            var result = new List<VirtualTreeViewItem>();
            // Scans forward from the parent's row and relies on rows appearing in tree order, each
            // subtree right after its root. The first later row at the parent's Level or higher
            // ends the subtree. Only rows whose NodeParentID is the parent's UniqueID are kept, so
            // grandchildren are passed over.
            for (int i = itemIndex; i < uiCols.Count; i++)
            {
                var uiElement = uiCols[i] as VirtualTreeViewItem;
                if (uiElement != null)
                {
                    var nodeData = uiElement.DataContext as VirtualTreeNodeBase;
                    if ((nodeData.UniqueID != treeNode.UniqueID) && nodeData.Level <= treeNode.Level)
                    {
                        break;
                    }
                    if (nodeData != null && nodeData.NodeParentID == treeNode.UniqueID)
                    {
                        result.Add(uiElement);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 批量（包括所有子节点）设置子节点的勾选状态
        /// </summary>
        private void SetItemChecked(VirtualTreeNodeBase treeNode, UIElementCollection uiCols, int itemIndex, bool isChecked)
        {
            // Only the found checkbox is changed; the node data is not touched.
            var iControl = FindItemCheckBox(treeNode, uiCols, itemIndex);
            if (iControl != null)
            {
                iControl.IsChecked = isChecked;
            }
        }
        /// <summary>
        /// 查找CheckBox对象
        /// </summary>
        private CheckBox FindItemCheckBox(VirtualTreeNodeBase treeNode, UIElementCollection uiCols, int itemIndex)
        {
            CheckBox result = null;
            // Searches forward from itemIndex and stops at the first row bound to a node with the
            // same UniqueID; null if no such row follows.
            for (int i = itemIndex; i < uiCols.Count; i++)
            {
                var uiElement = uiCols[i] as VirtualTreeViewItem;
                if (uiElement != null)
                {
                    var nodeData = uiElement.DataContext as VirtualTreeNodeBase;
                    if (nodeData != null && nodeData.UniqueID == treeNode.UniqueID)
                    {
                        result = TelsaFen.Common.VisualDependency.FindVisualChildren<CheckBox>(uiElement);
                        break;
                    }
                }
            }
            return result;
        }
        /// <summary>
        /// 根据唯一标识查找树节点
        /// </summary>
        private VirtualTreeNodeBase FindTreeNode(long nodeId)
        {
            // Compares UniqueID against each data item of objTree in order and returns the first
            // match, or null.
            foreach (VirtualTreeNodeBase item in this.objTree.Items)
            {
                if (item.UniqueID == nodeId)
                {
                    return item;
                }
            }
            return null;
        }
    }
}
