/*
 * Property-grid editor that lets a user pick a device for a DeviceBaseOpt or MeteBaseOpt. Its list
 * is the children of the current object's node in the cached device tree. ResolveEditor stores the
 * edited instance in Source and preselects its device. The selection handler then writes the
 * picked device's Id and view model back to that instance, so ResolveEditor must run before any
 * selection is handled.
 */
using FenroRen.Cache;
using FenroRen.ObjM.JsObj;
using FenroRen.ObjM.Manager;
using FenroRen.ObjM.VM;
using SolteVan.Ctrl;
using ElvaDor.Ctrls;
using ElvaDor.Model;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.ComponentModel;
using Xceed.Wpf.Toolkit.PropertyGrid.Editors;
using Xceed.Wpf.Toolkit.PropertyGrid;
using DynamicDraw.ComponentsInterface;

namespace ElvaDor.ObjMUI
{
    /// <summary>
    /// DeviceCombobox.xaml 的交互逻辑
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class DeviceCombobox : UserControl, ITypeEditor
    {
        public DeviceCombobox()
        {
            InitializeComponent();

            // The list is read once, at construction, so it reflects the CurrentObjId at that
            // moment; it is null when there is no current object or its node is not in the cache.
            DeviceComboboxId.ItemsSource = ItemsSource;
        }

        /// <summary>
        /// The instance being edited; it is set by ResolveEditor and read by the selection handler.
        /// </summary>
        private object Source
        {
            get;
            set;
        }

        private void DeviceComboboxId_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e )
        {
            if (Source is DeviceBaseOpt)
            {
                DeviceBaseOpt opt = Source as DeviceBaseOpt;
                DataTreeItem item = DeviceComboboxId.SelectedItem as DataTreeItem;
                if (item != null)
                {
                    ObjMonitoredVM obj = item.ObjSource as ObjMonitoredVM;
                    if (opt != null && obj != null)
                    {
                        // The option is written only when the device actually changes, so
                        // reselecting the same device leaves it untouched.
                        if (opt.DevId != obj.Id)
                        {
                            opt.DevId = obj.Id;
                            opt.Obj = obj;
                            DeviceComboboxId.SelectedValue = null;
                        }
                    }
                }
            }
            else
            {
                // If Source is neither option type, opt is null and the null check below skips the
                // update.
                MeteBaseOpt opt = Source as MeteBaseOpt;
                DataTreeItem item = DeviceComboboxId.SelectedItem as DataTreeItem;
                if (item != null)
                {
                    ObjMonitoredVM obj = item.ObjSource as ObjMonitoredVM;
                    if (opt != null && obj != null)
                    {
                        if (opt.DevId != obj.Id)
                        {
                            opt.DevId = obj.Id;
                            opt.Obj = obj;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Called by the property grid for each edited property; it returns this same control after
        /// preparing the selection for the instance.
        /// </summary>
        public FrameworkElement ResolveEditor(PropertyItem propertyItem)
        {
            this.Source = propertyItem.Instance;
            if (Source is DeviceBaseOpt)
            {
                DeviceBaseOpt opt = Source as DeviceBaseOpt;
                SetData(opt);
               return this;
            }
            else
            {
                MeteBaseOpt opt = Source as MeteBaseOpt;
                if (opt != null)
                {
                    // When only the saved device Id is present, the view model is looked up so the
                    // matching entry can be preselected.
                    if (opt.Obj == null && !string.IsNullOrWhiteSpace(opt.DevId))
                    {
                        opt.Obj = ObjCfgManager.Instance.FindWorthObj(opt.DevId);
                    }
                    if (opt.Obj != null)
                    {
                        DeviceComboboxId.SelectedValue = opt.Obj.Id;
                    }

                    // A MeteBaseOpt can lock the device choice, which disables the whole combo
                    // box.
                    if (opt.IsDisableObj)
                    {
                        this.DeviceComboboxId.IsEnabled = false;
                    }
                }

                return this;
            }
        }

        /// <summary>
        /// Resolves the view model through the option's own FindObj when only the Id is known, then
        /// preselects it.
        /// </summary>
        private void SetData(DeviceBaseOpt opt)
        {
            if (opt != null)
            {
                if (opt.Obj == null && !string.IsNullOrEmpty(opt.DevId))
                {
                    opt.FindObj();
                }

                if (opt.Obj != null)
                {
                    DeviceComboboxId.SelectedValue = opt.Obj.Id;
                }
            }
        }

        /// <summary>
        /// Searches depth-first and returns the first node whose Id matches. For example, if the id
        /// sits under the second root, the first root's subtree returns null, the loop continues,
        /// and the recursion into the second root returns the node and stops the loop. It returns
        /// null for a null or empty list.
        /// </summary>
        private DataTreeItem GetTreeItemById(List<DataTreeItem> items, string id)
        {
            DataTreeItem dtItem = null;
            if (items == null || items.Count == 0)
            {
                return null;
            }

            foreach (var item in items)
            {
                if (item.Id == id)
                {
                    dtItem = item;
                }
                else if (item.Children != null && item.Children.Count > 0)
                {
                    dtItem = GetTreeItemById(item.Children, id);
                }

                if (dtItem != null)
                {
                    break;
                }
            }

            return dtItem;
        }

        /// <summary>
        /// Returns the children of the current object's device node, so the choices are that
        /// object's sub-devices rather than the whole tree.
        /// </summary>
        public IEnumerable<object> ItemsSource
        {
            get
            {
                string objId = DynamicDraw.ComponentsInterface.CtrlDrawManager.Instance.CurrentObjId;
                if (!string.IsNullOrEmpty(objId))
                {
                    DataTreeItem devItem = GetTreeItemById(DataSourceCache.Devices, objId);
                    if (devItem != null)
                    {
                        return devItem.Children;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Copies a view-model subtree into ObjTreeModel nodes recursively; leaves keep Children
        /// null rather than an empty list.
        /// </summary>
        private ObjTreeModel MakeTree(ObjMonitoredVM objvm)
        {
            ObjTreeModel objTreeModel = new ObjTreeModel();
            objTreeModel.obj = objvm;
            objTreeModel.Name = objvm.Name;
            objTreeModel.Id = objvm.Id;
            if (objvm.Children != null && objvm.Children.Count > 0)
            {
                objTreeModel.Children = new List<ObjTreeModel>();
                foreach (ObjMonitoredVM child in objvm.Children)
                {
                    objTreeModel.Children.Add(MakeTree(child));
                }
            }

            return objTreeModel;
        }
    }
}
