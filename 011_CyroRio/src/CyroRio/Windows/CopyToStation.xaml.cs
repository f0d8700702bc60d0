/*
 * Dialog that shows a checkable tree of stations built from DataSourceCache.Stations, where ticks
 * cascade. Ticking or clearing a node sets every descendant the same way. Clearing also clears
 * each ancestor. Ticking marks a parent only once all of that parent's children are ticked, and
 * then repeats one level up. On OK, the Ids of ticked leaf nodes go into listObjSelect and the
 * dialog closes with a true result. The ItemsSource getter builds the tree on first use and caches
 * it, so the tree bound in the constructor and the one walked on OK are the same node objects.
 */
using FenroRen.Cache;
using SolteVan.Ctrl;
using IsFitDomain.Interface;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using CyroRio.Model;

namespace CyroRio.Windows
{
    /// <summary>
    /// CopyToStation.xaml 的交互逻辑
    /// </summary>
    public partial class CopyToStation : IsFitWindow
    {
     
        /// <summary>
        /// Cached tree roots. This stays null until ItemsSource finds at least one station, so an
        /// empty cache is checked again on each read.
        /// </summary>
        private IEnumerable<object> itemsSource;
        /// <summary>
        /// 最终获取到被选中的结果存储值
        /// </summary>
        public List<string> listObjSelect = new List<string>();
        public CopyToStation()
        {
            InitializeComponent();
            // Reading ItemsSource here builds and caches the tree; it is null when there are no
            // stations.
            this.tvObjs.ItemsSource = this.ItemsSource;
        }
        private void OnOK(object sender, RoutedEventArgs e)
        {
            // Ids are gathered before DialogResult is set, so they are in listObjSelect once the
            // dialog returns.
            StatisticsSelectObj();
            this.DialogResult = true;
        }
        void Select_Click(object sender, RoutedEventArgs e)
        {
            CheckBox chkbox = sender as CheckBox;
            StationTreeModel nodeModel = chkbox.DataContext as StationTreeModel;
            // Descendants are set first and ancestors second, both using the node's IsChecked as
            // it stands when the click is handled.
            SetChildren(nodeModel, nodeModel.IsChecked);
            SetParent(nodeModel, nodeModel.IsChecked);
        }
        /// <summary>
        /// 遍历父节点
        /// </summary>
        /// <param name="NodeModel"></param>
        /// <param name="state"></param>
        private void SetParent(StationTreeModel NodeModel, bool state)
        {
            if (NodeModel.Parent != null)
            {
                //记录是否可以向上冒泡
                if (!state)
                {
                    // A parent cannot stay ticked once any child is cleared, so clearing always
                    // goes all the way to the root.
                    NodeModel.Parent.IsChecked = state;
                    SetParent(NodeModel.Parent, state);
                }
                else
                {
                    // All children of the parent are checked, including this node. For example,
                    // with siblings A ticked and B clear, ticking C leaves the parent as it is and
                    // stops the walk upward.
                    bool IsBubbling = true;
                    foreach (StationTreeModel model in NodeModel.Parent.Children)
                    {
                        if (!model.IsChecked)
                        {
                            IsBubbling = false;
                            break;
                        }
                    }
                    if (IsBubbling)
                    {
                        NodeModel.Parent.IsChecked = state;
                        SetParent(NodeModel.Parent, state);
                    }
                }
            }
        }
        /// <summary>
        /// 遍历子节点
        /// </summary>
        /// <param name="NodeModel"></param>
        /// <param name="state"></param>
        private void SetChildren(StationTreeModel NodeModel, bool state)
        {
            // A null Children list marks a leaf, because MakeTree only creates the list for nodes
            // that have source children.
            if (NodeModel.Children != null)
            {
                foreach (StationTreeModel model in NodeModel.Children)
                {
                    model.IsChecked = state;
                    if (model.Children != null && model.Children.Count > 0)
                    {
                        SetChildren(model, state);
                    }
                }
            }
        }
        #region  第三步  统计选中叶子节点的数据
        /// <summary>
        ///  第三步
        ///  完善冒泡和迭代，提供统计方法，获取选中情况
        /// </summary>
        private void StatisticsSelectObj()
        {
            // Nothing is collected when there are no stations.
            if (ItemsSource == null) return;
            foreach (StationTreeModel nodeModel in ItemsSource)
            {
                GetChildren(nodeModel);
            }
        }
        private void GetChildren(StationTreeModel obj)
        {
            // Only leaves add Ids. A ticked branch adds nothing itself; its ticked leaves are
            // added when the recursion reaches them.
            if (obj.Children == null)
            {
                if (obj.IsChecked == true)
                {
                    listObjSelect.Add(obj.Id);
                }
            }
            else
            {
                foreach (StationTreeModel child in obj.Children)
                {
                    GetChildren(child);
                }
            }
        }
        #endregion

        #region 第一步  构建数据源
        /// <summary>
        /// 第一步，构造数据源
        /// </summary>
        public IEnumerable<object> ItemsSource
        {
            get
            {
                if (itemsSource == null)
                {
                    if (DataSourceCache.Stations.Count > 0)
                    {
                        List<StationTreeModel> listItems = new List<StationTreeModel>();
                        foreach (var item in DataSourceCache.Stations)
                        {
                            // Each station becomes a root with a null Parent, which is where
                            // SetParent stops.
                            listItems.Add(MakeTree(item, null));
                        }
                        itemsSource = listItems;
                        return listItems;
                    }
                    else return null;
                }
                else return this.itemsSource;
            }
        }
        private StationTreeModel MakeTree(DataTreeItem objvm, StationTreeModel parent)
        {
            if (objvm != null)
            {
                StationTreeModel nodeModel = new StationTreeModel();
                // obj holds the source as an ObjMonitoredVM, or null if it is another type.
                nodeModel.obj = objvm.ObjSource as FenroRen.ObjM.VM.ObjMonitoredVM;
                nodeModel.Name = objvm.Name;
                nodeModel.Id = objvm.Id;
                nodeModel.Parent = parent;
                // Children is left null for childless sources, keeping the leaf marker that
                // SetChildren and GetChildren test.
                if (objvm.Children != null && objvm.Children.Count > 0)
                {
                    nodeModel.Children = new List<StationTreeModel>();
                    foreach (var item in objvm.Children)
                    {
                        // Each child gets this node as Parent, which is the link SetParent follows
                        // upward.
                        nodeModel.Children.Add(MakeTree(item, nodeModel));
                    }
                }
                return nodeModel;
            }
            else return null;
        }
        #endregion
    }
}
