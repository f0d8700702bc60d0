/*
 * A modal dialog for choosing a linkage device. The constructor hands the tree control the cached
 * device list and fills the combo box with configured objects whose template catalog is DOMECAMERA
 * or CHANNEL, followed by one null entry. updateDeviceIsSelected clears every check in the tree
 * and then checks the ids in a comma-separated string, using the recursive helpers that share
 * Ltree.Devices. OnOK checks the combo box choice against a configurable maximum and raises
 * SenddevsEvent with the chosen device. Only then does it close with DialogResult true.
 */
using SolteVan.Ctrl;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using DorreVo.jsObj;
using DorreVo.Model.ParamType;
using FenroRen.ObjM.VM;
using FenroRen.Cache;
using FenroRen.ObjM.Manager;
using ICSharpCode.Core;
namespace DorreVo.UI.UserCtrl
{
    /// <summary>
    /// ParamsEditCtrlNew.xaml 的交互逻辑
    /// </summary>
    public partial class WParamsEditCtrlNew : IsFitWindow, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// PropertyChanged is raised for the given name. With no subscribers, nothing happens.
        /// </summary>
        public virtual void Notify(string propName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
        }
        /// <summary>
        /// Ltree.Devices is the list that updateDeviceIsSelected walks, so replacing the control
        /// through Ltree changes which items get checked.
        /// </summary>
        private LocalTreeControl _ltree = new LocalTreeControl();
        /// <summary>
        /// AddList only ever adds to this list, so repeated calls keep the earlier entries.
        /// </summary>
        private List<ObjMonitoredVM> _SelectDevices = new List<ObjMonitoredVM>();
        public delegate void SendSelectDevices(object sender, List<ObjMonitoredVM> lstObjvm);
        /// <summary>
        /// OnOK raises this with the list of chosen devices before the window closes.
        /// </summary>
        public event SendSelectDevices SenddevsEvent =null;

        public WParamsEditCtrlNew()
        {
            InitializeComponent();
            // OnOK and OnCancel ignore their sender and event arguments, so passing null is
            // enough.
            funcBar.F1_Action = () => { OnOK(null, null); };
            funcBar.F2_Action = () => { OnCancel(null, null); };
            Ltree.Devices = DataSourceCache.WorthDevices;
            ObservableCollection<ObjMonitoredVM> devices = new ObservableCollection<ObjMonitoredVM>();
            foreach (ObjMonitoredVM objm in ObjCfgManager.Instance.ObjWorthViews)
            {
                if (objm != null)
                {
                    // Upper-casing makes the match case-insensitive, so "DomeCamera" and "channel"
                    // are both accepted.
                    string catalog = objm.Model.Template.Catalog.ToUpper();
                    if (catalog == "DOMECAMERA" || catalog == "CHANNEL")
                        devices.Add(objm);
                }
            }
            // Choosing this trailing null entry leaves SelectedItem null, which OnOK treats the
            // same as no selection.
            devices.Add(null);
            cbxDeviceList.ItemsSource = devices;
        }

        public void updateDeviceIsSelected(string lstdeviceid)
        {
            // Every item is unchecked first, so ids checked by an earlier call do not stay checked
            // when the new list omits them.
            ChangeDeviceIsChecked(Ltree.Devices, false);
            if (string.IsNullOrEmpty(lstdeviceid)) return;

            // For "a,b", items a and b are checked. A string without a comma takes the else branch
            // and checks just that one id.
            if (lstdeviceid.Contains(","))
            {
                List<string> lstids = lstdeviceid.Split(',').ToList();
                foreach(var item in lstids)
                {
                    var deviceId = item;
                    UpdateDeviceIsChecked(Ltree.Devices,deviceId,true);
                }
            }
            else
            {
                var deviceId = lstdeviceid;
                UpdateDeviceIsChecked(Ltree.Devices, deviceId, true);
            }
        }

        public LocalTreeControl Ltree
        {
            get
            {
                return _ltree;
            }
            set
            {
                _ltree = value;
            }
        }

        public List<ObjMonitoredVM> SelectDevices
        {
            get
            {
                return _SelectDevices;
            }
            set
            {
                _SelectDevices = value;
            }
        }

        /// <summary>
        /// Collects checked devices that have streams into SelectDevices, without duplicates.
        /// It walks the whole tree, skipping only the children of items whose Children is null.
        /// </summary>
        void AddList(List<DataTreeItem> treeItems)
        {
            foreach (DataTreeItem treeItem in treeItems)
            {
                ObjMonitoredVM objm = treeItem.ObjSource as ObjMonitoredVM;
                // An item is collected only if it is a monitored object, reports HasStreamMete and
                // is checked. Failing any one of these skips it, but its children are still
                // visited.
                if (objm != null && objm.HasStreamMete && treeItem.IsChecked)
                {
                    // The same object can sit under several tree nodes, and this check keeps it
                    // from being added twice.
                    if (!SelectDevices.Contains(objm))
                    {
                        SelectDevices.Add(objm);
                    }
                }
                if (treeItem.Children == null)
                    continue;

                // Children is copied with ToList to match the parameter type. The recursion then
                // covers every depth.
                AddList(treeItem.Children.ToList());
            }
        }

        /// <summary>
        /// Walks the whole tree, skipping only the children of items whose Children is null.
        /// </summary>
        private void ChangeDeviceIsChecked(List<DataTreeItem> treeItems,bool ischeck=false)
        {
            foreach (DataTreeItem treeItem in treeItems)
            {
                ObjMonitoredVM objm = treeItem.ObjSource as ObjMonitoredVM;
                if (objm != null)
                {
                    // Only items backed by an ObjMonitoredVM change state. Grouping nodes keep
                    // whatever check they had.
                    treeItem.IsChecked =ischeck;
                }
                if (treeItem.Children == null)
                    continue;

                ChangeDeviceIsChecked(treeItem.Children.ToList(),ischeck);
            }
        }

        /// <summary>
        /// Checks the item whose Id equals deviceId. It walks the whole tree, so a match placed
        /// after a leaf sibling is reached.
        /// </summary>
        private void UpdateDeviceIsChecked(List<DataTreeItem> treeItems, string deviceId,bool ischeck = false)
        {
            foreach (DataTreeItem treeItem in treeItems)
            {
                ObjMonitoredVM objm = treeItem.ObjSource as ObjMonitoredVM;
                if (objm != null)
                {
                    // The Id comparison is an exact, case-sensitive match. Every item with that Id
                    // is set, not just the first one.
                    if(treeItem.Id== deviceId)
                    treeItem.IsChecked = ischeck;
                }
                if (treeItem.Children == null)
                    continue;

                UpdateDeviceIsChecked(treeItem.Children.ToList(), deviceId, ischeck);
            }
        }

        public void UpdateComboboxDevice(string deviceId )
        {
            var obj = ObjCfgManager.Instance.FindWorthObj(deviceId);
            // The combo box selection becomes whatever FindWorthObj returns for the id.
            cbxDeviceList.SelectedItem = obj;
        }

        private void OnOK(object sender, RoutedEventArgs e)
        {
            // The limit is stored as a string setting. A missing or empty value falls back to "3".
            var deviceMaxCnt = PropertyService.Get<string>("LocalClient_LinkageLinkDeviceMaxCnt", "");
            if (deviceMaxCnt == null || string.IsNullOrEmpty(deviceMaxCnt))
                deviceMaxCnt = "3";
            List<ObjMonitoredVM> objcombobox = new List<ObjMonitoredVM>();
            if ((cbxDeviceList.SelectedItem as ObjMonitoredVM) != null)
                objcombobox.Add(cbxDeviceList.SelectedItem as ObjMonitoredVM);
            // The list holds at most one device, so the limit check fails only when the setting
            // parses to 0 or less. int.Parse throws on a non-numeric setting.
            if (objcombobox != null && objcombobox.Count == 0)
            {
                // The tip asks the user to select a linkage device, and the dialog stays open.
                SolteVan.Ctrl.UIExtend.Tips("请选择联动设备");
                return;
            }
            else if (objcombobox != null && objcombobox.Count > int.Parse(deviceMaxCnt))
            {
                // The tip shows the maximum allowed device count, and the dialog stays open.
                SolteVan.Ctrl.UIExtend.Tips("联动设备数最大不可超过:" + deviceMaxCnt);
                return;
            }
            // Subscribers receive the devices while the window is still open. Setting DialogResult
            // afterwards is what closes it.
            if (SenddevsEvent != null)
                SenddevsEvent(this, objcombobox);
            DialogResult = true;
        }

       
        private void OnCancel(object sender, RoutedEventArgs e)
        {
            DialogResult = false;
        }

        private void OnSelectFilePath(object sender, RoutedEventArgs e)
        {
            Button button = sender as Button;
            FilePath filePath = button.DataContext as FilePath;

            System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog();
            openFileDialog.Filter = "(*.mp3, *.MP3, *.wav, *.WAV) | *.mp3; *.MP3; *.wav; *.WAV";
            System.Windows.Forms.DialogResult result = openFileDialog.ShowDialog();
            // FileName is assigned only when the user confirms; cancelling keeps the previous path.
            if (result == System.Windows.Forms.DialogResult.OK)
                filePath.value = openFileDialog.FileName;
        }
    }
}
