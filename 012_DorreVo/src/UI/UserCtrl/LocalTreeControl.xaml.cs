/*
 * Shows a searchable device tree and lets the user pick one video-capable monitored object. The
 * search box calls back into OnSearchTreeItem, which looks up matches in Devices, and confirming a
 * match selects that node in objTree. The select button resolves the tree's selected DataTreeItem
 * to an ObjMonitoredVM. It checks that the object has a stream and then raises SendSelectObjEvent
 * followed by btnCancelSelectEvent. The visibility of the operate buttons and of the node check
 * boxes is set through public methods, and the check-box visibility is exposed as a notifying
 * property.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using SolteVan.Ctrl;
using System.Collections;
using FenroRen.Cache;
using IsFitDomain.Interface;
using FenroRen.ObjM.VM;
using DorreVo.Manager;



namespace DorreVo.UI.UserCtrl
{
    /// <summary>
    /// LocalTreeControl.xaml 的交互逻辑
    /// </summary>
    public partial class LocalTreeControl : UserControl, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged for the given name only when at least one handler is attached.
        /// </summary>
        public virtual void Notify(string propName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
        }
        private Visibility treeNodeCheckBoxVis = Visibility.Visible;//默认显示

        public LocalTreeControl()
        {
            // InitializeComponent must run first, because the next two calls use Grid_BtnOperate
            // and searchBox, which it creates. The operate button grid starts collapsed.
            InitializeComponent();
            SetGrid_BtnOperateVisable();
            Init();
        }

        private void Init()
        {
            // The search box calls OnSearchTreeItem to find matches and raises ConfirmSelected
            // when the user picks one.
            this.searchBox.SearchHanlder = OnSearchTreeItem;
            this.searchBox.ConfirmSelected += new System.EventHandler(this.searchBox_ConfirmSelected);

        }

        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
        }

        private List<DataTreeItem> devices;

        /// <summary>
        /// Never returns null, because the backing list is created on the first read. The setter
        /// raises the Devices change even when the same list is assigned again.
        /// </summary>
        public List<DataTreeItem> Devices
        {
            get
            {
                if (devices == null)
                {
                    devices = new List<DataTreeItem>();
                }

                return devices;
            }
            set
            {
                if (!ReferenceEquals(devices, value))
                    devices = value;

                this.Notify("Devices");

            }
        }

        /// <summary>
        /// Returns null for null, empty or whitespace-only text. Otherwise
        /// DataSourceCache.FindItems searches Devices with the trimmed text; for example, "  cam1 "
        /// is searched as "cam1".
        /// </summary>
        private IList OnSearchTreeItem(string codeOrName)
        {
            if (string.IsNullOrEmpty(codeOrName))
            {
                return null;
            }
            codeOrName = codeOrName.Trim();

            if (string.IsNullOrEmpty(codeOrName))
            {
                return null;
            }
            codeOrName = codeOrName.Trim();
            return DataSourceCache.FindItems(this.Devices, codeOrName);
        }

        private void searchBox_ConfirmSelected(object sender, System.EventArgs e)
        {


            #region

            var sBox = sender as SearchBox;
            if (sBox != null)
            {
                // Only a DataTreeItem selection is forwarded, and the tree is asked to select that
                // node.
                var item = sBox.SelectItem as DataTreeItem;
                if (item != null)
                {


                    this.objTree.SelectNode(item);



                }

            }
            #endregion
        }

        //按钮隐藏
        public void SetGrid_BtnOperateVisable(bool isVisable = false)
        {
            // Any value other than true, including the default false, collapses the grid so it
            // takes no layout space.
            if (isVisable == true)
            {
                Grid_BtnOperate.Visibility = Visibility.Visible;
            }
            else
            {
                Grid_BtnOperate.Visibility = Visibility.Collapsed;
            }
        }

        public Visibility TreeNodeCheckBoxVis
        {
            get { return treeNodeCheckBoxVis; }
            set
            {
                // Notifies on every assignment, even when the value is unchanged.
                treeNodeCheckBoxVis = value;
                this.Notify("TreeNodeCheckBoxVis");
            }
        }

        //checkBox隐藏
        public void SettreeNodeCheckBox_Visable(bool isVisable = true)
        {
            // The default argument true shows the node check boxes, and false collapses them.
            if (isVisable == true)
            {
                TreeNodeCheckBoxVis = Visibility.Visible;
            }
            else
            {
                TreeNodeCheckBoxVis = Visibility.Collapsed;
            }
        }

        private ObjMonitoredVM GetSelectVideoObj()
        {
            // Returns null when nothing is selected, when the selection is not a DataTreeItem, or
            // when its ObjSource is not an ObjMonitoredVM.
            DataTreeItem treeItem = objTree.SelectedItem as DataTreeItem;
            if (treeItem == null)
            {
                return null;
            }
            return treeItem.ObjSource as ObjMonitoredVM;
        }

        // 发送选中对象;
        public delegate void SendSelectObjDelegate(object sender, ObjMonitoredVM objVm);
        public event SendSelectObjDelegate SendSelectObjEvent;

        // 发送选中对象关闭;
        public event EventHandler btnCancelSelectEvent;

        private void btnSelect_click(object sender, RoutedEventArgs e)
        {
            // A tip is shown and neither event fires when no monitored object is selected or when
            // HasStreamMete is false.
            ObjMonitoredVM objVm = GetSelectVideoObj();//获取选择对象，并判断是否是视频设备
            if (objVm == null)
            {
                SolteVan.Ctrl.UIExtend.Tips("请选择设备    ");
                return;
            }

            if (!objVm.HasStreamMete)
            {
                SolteVan.Ctrl.UIExtend.Tips("请选择视频设备  ");
                return;
            }

            // Subscribers get the chosen object first, then btnCancelSelectEvent, the same event
            // the cancel button raises. A host can therefore handle both the select and cancel
            // endings with one handler.
            if (SendSelectObjEvent != null)
            {
                SendSelectObjEvent(sender, objVm);
            }
            if (btnCancelSelectEvent != null)
            {
                btnCancelSelectEvent(sender, e);
            }
        }

        /// <summary>
        /// 取消按钮事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnCancelSelect_click(object sender, RoutedEventArgs e)
        {
            if (btnCancelSelectEvent != null)
            {
                btnCancelSelectEvent(sender, e);
            }
        }

        private void treeNode_click(object sender, RoutedEventArgs e)
        {
            // Only check box senders are handled. The node, which is null when the DataContext is
            // not a DataTreeItem, is passed to DataSourceCache.SetAssociatedCheckState with true.
            CheckBox cb = sender as CheckBox;
            if (cb != null)
            {
                DataTreeItem obj = cb.DataContext as DataTreeItem;
                DataSourceCache.SetAssociatedCheckState(obj, true);
            }
        }
    }
}
