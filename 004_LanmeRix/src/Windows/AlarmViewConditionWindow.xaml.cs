/*
 * A dialog that sets the conditions of an alarm view, using the AlarmViewVM in its DataContext.
 * The area combo picks whether the station or the device tree from DataSourceCache is shown, while
 * alarm types and levels come from AlarmViewManager. On OK with no validation error, a checked
 * addGroup only sets IsGroup. Otherwise the selected tree is walked for checked nodes, checked
 * type ids and levels are gathered, and all four collections are written into the model. The
 * constructor clears check state in both cached trees, and UPDATE mode locks the group and view
 * choices on load.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using TelsaFen.Common;
using SolteVan.Windows;
using System.Resources;
using LanmeRix.ObjM.VM;
using LanmeRix.ObjM.Manager;
using LanmeRix.ObjM.Model;
using LanmeRix.ObjM.JsObj;
using FenroRen.ObjM.VM;
using FenroRen.Template.Extend;
using SolteVan.Ctrl;
using FenroRen.Cache;
using System.ComponentModel;
using GARNOVIA.Common;
using System.Windows.Controls;

namespace LanmeRix.Windows
{
    /// <summary>
    /// AlarmViewConditionWindow.xaml 的交互逻辑
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class AlarmViewConditionWindow : IsFitWindow
    {
        /// <summary>
        /// 增加或修改
        /// </summary>
        public enum UPDATE_MODE
        {
            NEW,
            UPDATE
        }
        /// <summary>
        /// Set once in the constructor and read only in Window_Loaded.
        /// </summary>
        private UPDATE_MODE _Mode;

        /// <summary>
        /// Keys are the tree item ids parsed as integers, and values are the same ids as text, so
        /// id "12" is stored as 12 → "12". These are filled during OK and then handed to the model.
        /// </summary>
        private Dictionary<int, string> dictStation = new Dictionary<int, string>();
        private Dictionary<int, string> dictDevice = new Dictionary<int, string>();
        /// <summary>
        /// Alarm type ids are collected as strings, while levels keep their ALARMLEVEL values.
        /// </summary>
        private List<string> listAlarmType = new List<string>();
        private List<ALARMLEVEL> listAlarmLevel = new List<ALARMLEVEL>();
    

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="mode">New 新增 Update 修改</param>
        public AlarmViewConditionWindow(UPDATE_MODE mode)
        {
            this._Mode = mode;
            InitializeComponent();
            // Both shared trees are reset before the window loads, so ticks left over from an
            // earlier use do not show up as chosen here.
            DataSourceCache.ClearCheckState( DataSourceCache.Stations );
            DataSourceCache.ClearCheckState( DataSourceCache.Devices );
        }

        /// <summary>
        /// Backing field for IsGroup. OK sets it to true when addGroup is checked, and nothing in
        /// this window sets it back to false.
        /// </summary>
        bool isGroup;
        public bool IsGroup { 
            get { return isGroup; }
            set { isGroup = value; }
        }

        #region UI事件

        /// <summary>
        /// 保存按钮
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void OK_Click(object sender, RoutedEventArgs e)
        {
            // Any non-blank Error from the view model blocks saving, and the text is shown with
            // MsgBox.Error while the window stays open.
            string err = peav.Error;
            if (string.IsNullOrWhiteSpace(err))
            {
                

                // In group mode nothing is collected, so the model's station, device, type and
                // level collections keep their current values.
                if (addGroup.IsChecked == true)
                {
                    IsGroup = true;
                }
                else
                {
                    // treeType, set by ComboBox_SelectionChanged, picks which cached tree is
                    // walked, so only one of the two dictionaries is filled.
                    if (peav.Model.treeType == TREETYPE.Station)
                    {
                        foreach (DataTreeItem obj in DataSourceCache.Stations)
                        {
                            AddListStation(obj);
                        };
                    }
                    else
                    {
                        foreach (DataTreeItem obj in DataSourceCache.Devices)
                        {
                            AddListDevice(obj);
                        };
                    }
                    foreach (AlarmTypeTree obj in AlarmViewManager.Instance.PEAlarmTypes)
                    {
                        if (obj.IsChecked)
                        {
                            listAlarmType.Add(obj.mete.typeid.ToString());
                        }
                    }
                    foreach (AlarmLevelVM obj in AlarmViewManager.Instance.PEAlarmLevels)
                    {
                        if (obj.Model.IsChecked)
                        {
                            listAlarmLevel.Add(obj.Model.Level);
                        }
                    }
                 
                    // The model receives the window's own collection objects, not copies of them.
                    peav.Model.dictIdStation = dictStation;
                    peav.Model.dictIdAlarmDevice = dictDevice;
                    peav.Model.AlarmType = listAlarmType;
                    peav.Model.AlarmLevel = listAlarmLevel;
                }
                this.DialogResult = true;
            }
            else
            {
                MsgBox.Error(err);
            }
        }

        /// <summary>
        /// Depth-first walk that keeps a checked node only when its template is a station. Children
        /// are visited whether or not the parent is checked, so a ticked station under an unticked
        /// parent is still found. Ids must be numeric text for int.Parse.
        /// </summary>
        private void AddListStation(DataTreeItem obj)
        {
            if( obj.IsChecked)
            {
               ObjMonitoredVM station = obj.ObjSource as ObjMonitoredVM;
               if (station.Model.Template.IsStation())
               {
                 dictStation.Add(int.Parse(obj.Id), obj.Id);
               }
            }
            if (obj.Children.Count > 0)
            {
                foreach (DataTreeItem childObj in obj.Children)
                {
                    AddListStation(childObj);
                }
            }
        }
        /// <summary>
        /// Same walk as AddListStation but with the test reversed: a checked node is kept only when
        /// its template is not a station.
        /// </summary>
        private void AddListDevice(DataTreeItem obj)
        {
            if ( obj.IsChecked)
            {
                ObjMonitoredVM station = obj.ObjSource as ObjMonitoredVM;
                if (!station.Model.Template.IsStation())
                {
                    dictDevice.Add(int.Parse(obj.Id), obj.Id);
                }
            }
            if (obj.Children.Count > 0)
            {
                foreach (DataTreeItem childObj in obj.Children)
                {
                    AddListDevice(childObj);
                }
            }
        }
      
      
        private void AddTreeCheckByStation(ObjMonitoredVM obj)
        {
            if (obj.Model.IsChecked)
            {
                if (obj.Model.Template.IsStation())
                {
                }
            }

            if (obj.Children.Count > 0)
            {
                foreach (ObjMonitoredVM childObj in obj.Children)
                {
                    AddTreeCheckByStation(childObj);
                }
            }

        }

        private void AddTreeCheckByDevice()
        {
        }
        /// <summary>
        /// 取消
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = false;
        }


        /// <summary>
        /// A tree check box click passes the node bound to that box to
        /// DataSourceCache.SetAssociatedCheckState with true.
        /// </summary>
        private void treeNode_click(object sender, RoutedEventArgs e)
        {
            CheckBox obj = (sender as CheckBox);
            DataTreeItem node = obj.DataContext as DataTreeItem;
            DataSourceCache.SetAssociatedCheckState(node, true);
        }

        #endregion

        /// <summary>
        /// Climbs visual parents until one whose exact runtime type is T, so subclasses of T do not
        /// match. It returns null when the top of the tree is reached with no match.
        /// </summary>
        private static DependencyObject VisualUpwardSearch<T>(DependencyObject source)
        {
            while (source != null && source.GetType() != typeof(T))
                source = VisualTreeHelper.GetParent(source);
            return source;
        }

        /// <summary>
        /// Sets IsChecked through TrySetPropertyByName on each node and recurses into its children,
        /// so the whole subtree ends up in one state.
        /// </summary>
        private void RefreshTreeCheck(CollectionVMBase<ObjMonitoredVM> obj, bool state)
        {
            foreach (ObjMonitoredVM node in obj)
            {
                node.TrySetPropertyByName("IsChecked", state);
                // A node with no Children collection has no subtree to walk, and the loop goes on
                // to its later siblings.
                if (node.Children == null)
                {
                    continue;
                }
                else
                {
                    RefreshTreeCheck(node.Children, state);
                }
            }
        }

        /// <summary>
        /// Unchecking clears every ancestor up to the root. Checking marks the parent only when all
        /// its children are checked, but the climb continues either way. For example, with children
        /// A and B, checking A while B is unchecked leaves the parent unchecked, and the parent
        /// becomes checked once both are.
        /// </summary>
        private void RefreshTreeParentCheck(FenroRen.ObjM.Model.ObjMonitored obj, bool state)
        {
            if (!state )
            {
                if (obj.Parent != null)
                {
                    obj.Parent.IsChecked = state;
                    RefreshTreeParentCheck(obj.Parent, state);
                }
            }
            else
            {
                if (obj.Parent != null)
                {
                    Boolean IsTrue = true;
                    foreach(FenroRen.ObjM.Model.ObjMonitored model in obj.Parent.Children)
                    {
                        if(!model.IsChecked)
                        {
                            IsTrue = false;
                            break;
                        }
                    }
                    if (IsTrue) {
                        obj.Parent.IsChecked = state;
                    }
                    RefreshTreeParentCheck(obj.Parent, state);
                }
            }
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // With no selected item, the tree type and the shown tree are left unchanged.
            if (AreaCombo.SelectedItem != null)
            {
                // The picked item's value is the tree type; stations and devices each show their own tree.
                peav.Model.treeType = (TREETYPE)((NameValueDisplay<string, object, string>)AreaCombo.SelectedItem).Value;
                objTree.DataSource = peav.Model.treeType == TREETYPE.Station ? DataSourceCache.Stations : DataSourceCache.Devices;
            }
        }

        /// <summary>
        /// Reads DataContext on every access and yields null whenever it is not an AlarmViewVM.
        /// </summary>
        private AlarmViewVM peav { get { return this.DataContext as AlarmViewVM; } }
      
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The items are TREETYPE's custom names from ReflexHelper, and the Value of each item
            // is cast back to TREETYPE in ComboBox_SelectionChanged.
            AreaCombo.ItemsSource = ReflexHelper.GetEnumCustomNames(typeof(TREETYPE));
            if (_Mode == UPDATE_MODE.UPDATE)
            {
                // In UPDATE mode both addGroup and addView are disabled, so the existing group or
                // view choice cannot be changed.
                addGroup.IsEnabled = false;
                addView.IsEnabled = false;
            }
        }

        private void treeAlarmTypeNode_click(object sender, RoutedEventArgs e)
        {
            // The click may come from an element inside the item, so the search climbs to the
            // enclosing TreeViewItem. That node's own IsChecked is then pushed down to all its
            // descendants.
            TreeViewItem obj = VisualUpwardSearch<TreeViewItem>(e.OriginalSource as DependencyObject) as TreeViewItem;
            if (obj != null)
            {
   
                ObjMonitoredVM node = obj.DataContext as ObjMonitoredVM;

                obj.Focus();
                if (node != null)
                {
                    if (node.Children != null)
                    {
                        RefreshTreeCheck(node.Children, node.Model.IsChecked);
                    }
                }
                // Marking the routed event handled stops it from bubbling past this item.
                e.Handled = true;
            }
        }
        private void treeAlarmLevelNode_click(object sender, RoutedEventArgs e)
        {
        }

        private void objTree_SelectedItemChanged(object sender, SelectionChangedEventArgs e)
        {
        }
    }
}
