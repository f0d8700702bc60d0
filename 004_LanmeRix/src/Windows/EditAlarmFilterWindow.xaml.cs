/*
 * Dialog code-behind for creating or editing one alarm filter rule, the view model set as
 * DataContext. Choosing a filter condition refills the target combobox with one of three lists:
 * five localized alarm levels, cached stations, or cached devices. Choosing a device target loads
 * its metes into a second combobox. OK checks the selection for the current condition and writes
 * objId, meteId or level into the rule model. For a new rule it then rejects a duplicate name
 * before adding; otherwise it saves. In both cases it closes the dialog with DialogResult true.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Text;
using System.Windows;
using System.Windows.Controls;

using GARNOVIA.Common;
using FenroRen.Alarm.JsObj;
using FenroRen.Alarm.Manager;
using FenroRen.Alarm.VM;
using FenroRen.ObjM.Model;
using SolteVan.Ctrl;
using TelsaFen.Common;
using SolteVan.Windows;
using FenroRen.ObjM.VM;
using FenroRen.Template.Model;
using FenroRen.Cache;

namespace LanmeRix.Windows
{
    /// <summary>
    /// EditAlarmFilterWindow.xaml 的交互逻辑
    /// </summary>
    public partial class EditAlarmFilterWindow : IsFitWindow
    {

        #region        <---   getter/setter  --->

        /// <summary>
        /// Every handler reads the rule through this property; it is null when DataContext is unset
        /// or holds another type.
        /// </summary>
        public JsAlarmFilterRuleVM filterRuleVM
        {
            get
            {
                return base.DataContext as JsAlarmFilterRuleVM;
            }
        }
        private IEnumerable _ItemsSource;

        public IEnumerable ItemsSource
        {
            get { return _ItemsSource; }
            // The setter copies the value into the target combobox, so assigning this property is
            // how the handlers swap the target list.
            set
            {
                _ItemsSource = value;
                AreaConditionCombobox_id.ItemsSource = value;
            }
        }


        /// <summary>
        /// On OK this picks between adding and saving, and whether the duplicate-name check runs.
        /// </summary>
        public bool IsUpdate { get; set; }

        #endregion

        public EditAlarmFilterWindow(bool isupdate)
        {
            InitializeComponent();
            // An existing rule keeps its name, so the name box is editable only when creating.
            if (!isupdate)
            {
                tbFilterName.IsEnabled = true;//允许修改过滤器名称
            }
            else 
            {
                tbFilterName.IsEnabled = false;//不允许修改过滤器名称
            }
            this.IsUpdate = isupdate;
        }


        #region

        private void AreaCombobox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Reads the condition from the model rather than from the event args, so the model
            // must already hold the new condition when this runs.
            if (filterRuleVM == null) { this.ItemsSource = null; return; }

            switch (filterRuleVM.Model.filterCondition)
            {
                case ALARM_FILTER_CONDITION.LEVEL:
                    // Level targets are plain ObjMonitored items with Ids "1" to "5", each named
                    // by a localized string.
                    ObservableCollection<ObjMonitored> collection = new ObservableCollection<ObjMonitored>();
                    ObjMonitored first = new ObjMonitored();
                    first.Id = "1";
                    first.Name = IsFitLanguageService.GetString("LNG_PrimaryAlarm").ToString();
                    collection.Add(first);
                    ObjMonitored second = new ObjMonitored();
                    second.Id = "2";
                    second.Name = IsFitLanguageService.GetString("LNG_SecondLevelAlarm").ToString();
                    collection.Add(second);
                    ObjMonitored three = new ObjMonitored();
                    three.Id = "3";
                    three.Name = IsFitLanguageService.GetString("LNG_ThreeLevelAlarm").ToString();
                    collection.Add(three);
                    ObjMonitored four = new ObjMonitored();
                    four.Id = "4";
                    four.Name = IsFitLanguageService.GetString("LNG_FourLevelAlarm").ToString();
                    collection.Add(four);
                    ObjMonitored five = new ObjMonitored();
                    five.Id = "5";
                    five.Name = IsFitLanguageService.GetString("LNG_FiveLevelAlarm").ToString();
                    collection.Add(five);
                    this.ItemsSource = collection;
                    break;
                case ALARM_FILTER_CONDITION.AREA:
                    // AREA offers the cached station list, while DEVICE and METE share the cached
                    // device list.
                    this.ItemsSource = DataSourceCache.Stations;
                    break;
                case ALARM_FILTER_CONDITION.DEVICE:
                case ALARM_FILTER_CONDITION.METE:
                    this.ItemsSource = DataSourceCache.Devices;
                    break;
                // Any other condition leaves the previous target list in place.
                default:
                    break;
            }
        }

        private void OnStackLoaded(object sender, RoutedEventArgs e)
        {
            // Fills the condition combobox with the custom names of the ALARM_FILTER_CONDITION
            // values.
            AreaCombobox.ItemsSource = ReflexHelper.GetEnumCustomNames(typeof(ALARM_FILTER_CONDITION));
        }
        private void OK_Click(object sender, RoutedEventArgs e)
        {
            // For tree-based conditions the selection is a DataTreeItem wrapping an
            // ObjMonitoredVM, and ob becomes that view model's model.
            DataTreeItem dataTreeItem_obj = AreaConditionCombobox_id.SelectedItem as DataTreeItem;
            ObjMonitoredVM obm = null;
            ObjMonitored ob = null;
            if (dataTreeItem_obj != null)
            {
                obm = dataTreeItem_obj.ObjSource as ObjMonitoredVM;
                if (obm != null)
                    ob = obm.Model;
            }
            if (filterRuleVM.Model.filterCondition == ALARM_FILTER_CONDITION.LEVEL)
            {
                // For LEVEL the selection is one of the plain ObjMonitored level items, so it
                // replaces whatever the tree lookup found.
                ob = AreaConditionCombobox_id.SelectedItem as ObjMonitored;
            }

            if (ob == null)
            {
                // The dialog stays open, because DialogResult is left unset on every early return.
                MsgBox.Warning(IsFitLanguageService.GetString("LNG_ConditionNotSelected").ToString());//请选择过滤条件
                return;
            }
            switch (filterRuleVM.Model.filterCondition)
            {
                case ALARM_FILTER_CONDITION.LEVEL:
                    // LEVEL stores the model's current objId as the level value.
                    filterRuleVM.Model.level = filterRuleVM.Model.objId;
                    break;
                case ALARM_FILTER_CONDITION.AREA:
                    if (ob == null)
                    {
                        SolteVan.Windows.MsgBox.Warning(TelsaFen.Common.IsFitLanguageService.GetString("LNG_AreaNotSelected").ToString());//请选择报警区域
                        return;
                    }
                    // The selected object can sit below an area, so the nearest ancestor with an
                    // AREA template is used; selecting a node whose parent is an area stores the
                    // parent's Id.
                    String areaId = SearchArea(ob);
                    if (String.IsNullOrEmpty(areaId))
                    {
                        SolteVan.Windows.MsgBox.Warning(TelsaFen.Common.IsFitLanguageService.GetString("LNG_AreaNotSelected").ToString());//未选择报警区域
                        return;
                    }
                    filterRuleVM.Model.objId = areaId;

                    break;
                case ALARM_FILTER_CONDITION.DEVICE:
                    // Only smart-device templates count as devices; anything else is rejected.
                    if (ob.Template.Type == TEMPLATETYPE.SMART_DEV)
                    {

                        filterRuleVM.Model.objId = ob.Id;
                    }
                    else
                    {
                        SolteVan.Windows.MsgBox.Warning(TelsaFen.Common.IsFitLanguageService.GetString("LNG_DeviceNotSelected").ToString());//请选择设备
                        return;
                    }
                    break;
                case ALARM_FILTER_CONDITION.METE:
                    // objId is written before the mete check, so a missing mete returns with objId
                    // already changed in the model.
                    filterRuleVM.Model.objId = ob.Id;
                    VMObjBase<MeteInstance> meteData = meteCombobox.SelectedItem as VMObjBase<MeteInstance>;
                    if (meteData != null)
                    {
                        filterRuleVM.Model.meteId = meteData.Model.Id;
                    }
                    else
                    {
                        SolteVan.Windows.MsgBox.Warning(TelsaFen.Common.IsFitLanguageService.GetString("LNG_MeteNotSelected").ToString());//请选择设备元素
                        return;
                    }
                    break;
                default:
                    break;
            }
            if (!IsUpdate)
            {
                // Only new rules are compared by name against the client rules already held by the
                // manager; a match warns and aborts.
                foreach (JsAlarmFilterRuleVM ruleVM in AlarmFilterManager.Instance.ClientFilterRules)
                {
                    if (ruleVM.Model.name == filterRuleVM.Model.name)
                    {
                        SolteVan.Windows.MsgBox.Warning(TelsaFen.Common.IsFitLanguageService.GetString("LNG_NameAlreadyeExists").ToString());
                        return;
                    }
                }
                AlarmFilterManager.Instance.AddFilterRuleSvr(filterRuleVM);  //添加过滤器
            }
            else
            {
                AlarmFilterManager.Instance.SaveFilterRuleSvr(filterRuleVM);  //保存过滤器
            }
            // Setting DialogResult closes the dialog, and this happens only after the add or save
            // call returns.
            this.DialogResult = true;
            
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            // Closes the dialog without touching the manager; edits already bound into the model
            // are not undone here.
            this.DialogResult = false;

        }

        #endregion

        /// <summary>
        /// 当monitor改变后
        /// </summary>
        private void AreaConditionCombobox_id_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // For LEVEL this copies objId into level and skips the mete list; for other conditions
            // it loads the selected device's LogicMeteView into the mete combobox.
            if (filterRuleVM.Model.filterCondition == ALARM_FILTER_CONDITION.LEVEL)
            {
                filterRuleVM.Model.level = filterRuleVM.Model.objId;
                return;
            }
            DataTreeItem dataTreeItem_obj = AreaConditionCombobox_id.SelectedItem as DataTreeItem;

            if (dataTreeItem_obj!= null)
            {
                ObjMonitoredVM x = dataTreeItem_obj.ObjSource as ObjMonitoredVM;
                meteCombobox.ItemsSource = x.LogicMeteView;
            }
        }


        //递归查找区域
        private String SearchArea(ObjMonitored obj)
        {
            // Returns the Id of obj, or else of its nearest ancestor with an AREA template,
            // climbing one Parent per call; it returns null when a root is reached without an
            // area.
            if (obj.Template.Type == TEMPLATETYPE.AREA)
            {
                return obj.Id;
            }
            else if (obj.Parent != null)
            {
                return SearchArea(obj.Parent);
            }

            return null;
        }

    }
}
