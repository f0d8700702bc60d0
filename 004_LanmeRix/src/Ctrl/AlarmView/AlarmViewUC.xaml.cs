/*
 * Code-behind for an alarm view control that shows alarms in three data grids inside a tab
 * control, with per-row and batch actions to confirm, close or read alarms. Confirm and close open
 * dialogs on a list of AlarmVM items, and the batch buttons are enabled only through the first
 * grid's check event. Filtering is set on the default collection view of all three grids at once,
 * either from a caller's predicate or from a stored alarm-view id that FilterByCondition resolves
 * through AlarmViewManager on every item. Export walks the filtered view of the selected tab,
 * flattens each alarm into an ActiveAlarm row and writes the rows to an .xls file through
 * ExcelHelperEx.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Microsoft.Win32;
using LanmeRix.ObjM.JsObj;
using LanmeRix.ObjM.Manager;
using LanmeRix.Windows;
using FenroRen.Alarm.Extend;
using FenroRen.Alarm.JsObj;
using FenroRen.Alarm.VM;
using FenroRen.ObjM.Manager;
using FenroRen.ObjM.Model;
using FenroRen.ObjM.VM;
using SolteVan.Windows;
using TelsaFen.Common;
using GARNOVIA.Common;
namespace LanmeRix.Ctrl.AlarmView
{
    /// <summary>
    /// AlarmViewUC.xaml 的交互逻辑
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class AlarmViewUC : UserControl
    {
        public AlarmViewUC()
        {
            // The button widths are set after InitializeComponent because the named elements exist
            // only once the XAML has been loaded; Chinese text gets 90 and any other language 140.
            InitializeComponent();
            if (IsFitLanguageService.IsChinese)
            {
                itemExpanderBtn.Width = itemCloseBtn.Width = itemConfirmBtn.Width = 90;
            }
            else
            {
                itemExpanderBtn.Width = itemCloseBtn.Width = itemConfirmBtn.Width = 140;
            }
            InitDataPager();

        }
        /// <summary>
        /// 初始化分页显示的数据
        /// </summary>
        private void InitDataPager()
        {
            // Only the first grid is subscribed, so the batch confirm and close buttons follow
            // checkbox state in alarmviewdg1 alone, matching the batch handlers below, which also
            // read only that grid.
            alarmviewdg1.checkEvent += new DataGridAlarmView.CheckEventHandle(Alarmviewdg1_checkEvent);
        }

        /// <summary>
        /// Enables or disables both batch buttons together from the flag raised by the grid.
        /// </summary>
        private void Alarmviewdg1_checkEvent(bool isEnabled)
        {
            if (isEnabled == true)
            {
                itemConfirmBtn.IsEnabled = true;
                itemCloseBtn.IsEnabled = true;
            }
            else
            {
                itemConfirmBtn.IsEnabled = false;
                itemCloseBtn.IsEnabled = false;
            }
        }

        /// <summary>
        /// 确认
        /// </summary>
        private void OnAlarmCheck(object sender, RoutedEventArgs e)
        {
            // The row's AlarmVM comes from the clicked button's DataContext; wrapping it in a
            // one-item list lets the single-row action reuse the same dialog as the batch confirm.
            // The dialog result is not acted on here.
            Button btn = sender as Button;
            AlarmVM alarmVM = btn.DataContext as AlarmVM;
            if (alarmVM != null)
            {
                List<AlarmVM> lstAlarmVM = new List<AlarmVM>();
                lstAlarmVM.Add(alarmVM);
                ConfirmAlarmWindow dlg = new ConfirmAlarmWindow(lstAlarmVM);
                var check = dlg.ShowDialogExt(true);
                if (check == true)
                {

                }
            }
        }
        /// <summary>
        /// 发送消息
        /// </summary>
        private void OnSendInfo(object sender, RoutedEventArgs e)
        {
        }
        /// <summary>
        /// 关闭
        /// </summary>
        private void OnAlarmClose(object sender, RoutedEventArgs e)
        {
            // Same pattern as the row confirm, but opens the close dialog for the single alarm
            // bound to the button.
            Button btn = sender as Button;
            AlarmVM alarmVM = btn.DataContext as AlarmVM;
            if (alarmVM != null)
            {
                List<AlarmVM> lstAlarmVM = new List<AlarmVM>();
                lstAlarmVM.Add(alarmVM);
                CloseAlarmWindow dlg = new CloseAlarmWindow(lstAlarmVM);
                var check = dlg.ShowDialogExt(true);
                if (check == true)
                {

                }

            }
        }
        /// <summary>
        /// 阅读
        /// </summary>
        private void OnRead(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            AlarmVM alarmVM = btn.DataContext as AlarmVM;
            if (alarmVM != null)
            {
                // Reading is handed to AlarmReader with the row's view model; nothing happens if
                // the DataContext is not an AlarmVM.
                AlarmReader.Read(alarmVM);
            }
        }

        #region 过滤接口

        /// <summary>
        /// 过滤
        /// </summary>
        /// <param name="FilterCondition"></param>
        public void SetAlarmDataGridFilter(Predicate<object> FilterCondition)
        {
            // Each grid must already have an ItemsSource, since the three views are used without a
            // null check. Because the filter goes on the default view, it affects every control
            // bound to the same source collection.
            CollectionView cv1 = CollectionViewSource.GetDefaultView(alarmviewdg1.ItemsSource) as CollectionView;
            CollectionView cv2 = CollectionViewSource.GetDefaultView(alarmviewdg2.ItemsSource) as CollectionView;
            CollectionView cv3 = CollectionViewSource.GetDefaultView(alarmviewdg3.ItemsSource) as CollectionView;
            // FilterCondition.Invoke is passed as a method group so the caller's predicate becomes
            // the view's filter for all three grids.
            cv1.Filter = FilterCondition.Invoke;
            cv2.Filter = FilterCondition.Invoke;
            cv3.Filter = FilterCondition.Invoke;
        }

        public void SetAlarmDataGridFilter(string id)
        {
            CollectionView cv1 = CollectionViewSource.GetDefaultView(alarmviewdg1.ItemsSource) as CollectionView;
            CollectionView cv2 = CollectionViewSource.GetDefaultView(alarmviewdg2.ItemsSource) as CollectionView;
            CollectionView cv3 = CollectionViewSource.GetDefaultView(alarmviewdg3.ItemsSource) as CollectionView;
            // The id is stored before the filters are assigned because assigning Filter refreshes
            // the view, which immediately calls FilterByCondition and reads FilterWayId.
            FilterWayId = id;
            cv1.Filter = FilterByCondition;
            cv2.Filter = FilterByCondition;
            cv3.Filter = FilterByCondition;
        }

        /// <summary>
        /// Alarm-view id read by FilterByCondition for every item of all three grids; it changes
        /// only through the string overload of SetAlarmDataGridFilter.
        /// </summary>
        private string FilterWayId = "";

        /// <summary>
        /// Runs once per item on each refresh. It scans all views in AlarmViewManager for the
        /// stored id (when several match, the last one wins); if none matches, every item is shown.
        /// Otherwise the item must pass each criterion whose collection is non-null and non-empty,
        /// and a null or empty criterion does not restrict anything.
        /// </summary>
        private bool FilterByCondition(object item)
        {
            AlarmVM alarm = item as AlarmVM;
            JsAlarmView jsAlarmView = null;
            foreach (var kv in AlarmViewManager.Instance.dictJsAlarmView)
            {
                if (kv.Value.id == FilterWayId)
                {
                    jsAlarmView = kv.Value;
                }
            }

            bool isShow = true;

            if (jsAlarmView != null)
            {
                #region 按设备名称或工参名称过滤

                if (jsAlarmView.treeType == TREETYPE.Device)
                {
                    if (jsAlarmView.dictIdAlarmDevice != null && jsAlarmView.dictIdAlarmDevice.Count > 0)
                    {
                        bool bflag = false;
                        // DeviceId is parsed as an integer and looked up as a key; for example, an
                        // alarm with DeviceId "12" is kept only when key 12 is present. A
                        // non-numeric id makes int.Parse throw.
                        if (jsAlarmView.dictIdAlarmDevice.ContainsKey(int.Parse(alarm.Model.DeviceId)))
                        {
                            bflag = true;
                        }
                        if (bflag == false)
                        {
                            return false;
                        }
                    }
                }
                else
                {
                    if (jsAlarmView.dictIdStation != null && jsAlarmView.dictIdStation.Count > 0)
                    {
                        bool bflag = false;
                        // Station trees match on ancestors rather than the device itself: the
                        // device object is looked up, its parent ids are collected, and the alarm
                        // is kept if any ancestor is a key in dictIdStation. For example, device
                        // 30 under 20 under 10 passes when dictIdStation holds 10. An unknown
                        // device yields no parents and is hidden.
                        ObjMonitoredVM objVM = ObjCfgManager.Instance.FindWorthObj(alarm.Model.DeviceId);
                        List<string> listparentid = new List<string>();

                        if (objVM != null)
                        {
                            GetAllParentId(objVM.Model, listparentid);
                        }

                        foreach (string s in listparentid)
                        {
                            if (jsAlarmView.dictIdStation.ContainsKey(int.Parse(s)))
                            {
                                bflag = true;
                                break;
                            }
                        }
                        if (bflag == false)
                        {
                            return false;
                        }
                    }
                }

                #endregion
                #region 按告警类型过滤

                if (jsAlarmView.AlarmType != null && jsAlarmView.AlarmType.Count > 0)
                {
                    bool bflag = false;
                    // Alarm types are compared as strings against the alarm model's numeric Id
                    // converted with ToString.
                    foreach (string te in jsAlarmView.AlarmType)
                    {
                        if (te == alarm.Model.Id.ToString())
                        {
                            bflag = true;
                            break;
                        }
                    }
                    if (bflag == false)
                    {
                        return false;
                    }
                }

                #endregion
                #region 按告警级别过滤

                if (jsAlarmView.AlarmLevel != null && jsAlarmView.AlarmLevel.Count > 0)
                {
                    bool bflag = false;
                    // Numeric levels 1 to 4 map to ALARMLEVEL.One to Four. Any other level value
                    // never matches, so such an alarm is hidden whenever the level list is
                    // non-empty.
                    foreach (ALARMLEVEL LEVEL in jsAlarmView.AlarmLevel)
                    {
                        if (alarm.Model.AlarmLevel == 1 && LEVEL == ALARMLEVEL.One)
                        {
                            bflag = true;
                            break;
                        }
                        if (alarm.Model.AlarmLevel == 2 && LEVEL == ALARMLEVEL.Two)
                        {
                            bflag = true;
                            break;
                        }
                        if (alarm.Model.AlarmLevel == 3 && LEVEL == ALARMLEVEL.Three)
                        {
                            bflag = true;
                            break;
                        }
                        if (alarm.Model.AlarmLevel == 4 && LEVEL == ALARMLEVEL.Four)
                        {
                            bflag = true;
                            break;
                        }
                    }
                    if (bflag == false)
                    {
                        return false;
                    }
                }
            }
            #endregion


            // isShow is never changed, so reaching this line means either no view was found or
            // every active criterion passed.
            return isShow;
        }


        /// <summary>
        /// 递归获取父节点ID
        /// </summary>
        /// <param name="objVM"></param>
        /// <param name="listparentid"></param>
        private void GetAllParentId(ObjMonitored objVM, List<string> listparentid)
        {
            // Walks up the Parent chain, nearest parent first, adding each ParentId. A ParentId is
            // still added when its Parent object is null, and the walk stops there.
            if (objVM.ParentId != null)
            {
                listparentid.Add(objVM.ParentId);
                if (objVM.Parent != null)
                {
                    GetAllParentId(objVM.Parent, listparentid);
                }
            }
        }

        #endregion

        /// <summary>
        /// 确认选中的告警
        /// </summary>
        private void itemConfirmBtn_Click(object sender, RoutedEventArgs e)
        {
            // Batch confirm reads only the first grid's view. Enumerating the view yields only
            // items that pass the current filter, so hidden checked alarms are skipped, as are
            // ones whose state is already "confirmed".
            var dg = alarmviewdg1;

            CollectionView cv = CollectionViewSource.GetDefaultView(dg.ItemsSource) as CollectionView;
            if (cv != null)
            {
                List<AlarmVM> lstAlarmVM = new List<AlarmVM>();
                foreach (AlarmVM alarmVM in cv)
                {
                    if (alarmVM.IsChecked == true && alarmVM.State.Model.currentState != "confirmed") //被勾选确认，并且状态是未确认的
                    {
                        lstAlarmVM.Add(alarmVM);
                    }
                }
                // The dialog opens even when no alarm qualified, so it receives an empty list in
                // that case.
                ConfirmAlarmWindow cawwin = new ConfirmAlarmWindow(lstAlarmVM);
                var bval = cawwin.ShowDialogExt(true);
                if (bval == true)
                {
                }
            }
        }
        /// <summary>
        /// 关闭选中的告警
        /// </summary>
        private void itemCloseBtn_Click(object sender, RoutedEventArgs e)
        {
            var dg = alarmviewdg1;
            CollectionView cv = CollectionViewSource.GetDefaultView(dg.ItemsSource) as CollectionView;
            if (cv != null)
            {
                List<AlarmVM> lstAlarmVM = new List<AlarmVM>();
                // Checked alarms whose model Id is 0 are left out of the close list and instead
                // trigger a single warning, however many there are.
                bool isDisconnectAlarm = false;
                foreach (AlarmVM alarmVM in cv)
                {
                    if (alarmVM.IsChecked == true)  //被勾选擦除
                    {
                        if (alarmVM.Model.Id != 0)
                        {
                            lstAlarmVM.Add(alarmVM);
                        }
                        else
                        {
                            isDisconnectAlarm = true;
                        }

                    }
                }
                if (isDisconnectAlarm == true)
                {
                    MsgBox.Warning(IsFitLanguageService.GetString("LNG_DisconnectionAlarmTip"));
                }
                // The remaining checked alarms go to the close dialog, which is shown even if the
                // list ended up empty.
                CloseAlarmWindow closeawin = new CloseAlarmWindow(lstAlarmVM);
                var bval = closeawin.ShowDialogExt(true);
                if (bval == true)
                {
                }
            }
        }
        private void itemExpanderBtn_Click(object sender, RoutedEventArgs e)
        {
            // The exported grid follows the selected tab, and any index other than 0, 1 or 2 falls
            // back to the first grid.
            CollectionView cv = null;
            if (tabControl.SelectedIndex == 0)
            {
                cv = CollectionViewSource.GetDefaultView(alarmviewdg1.ItemsSource) as CollectionView;
            }
            else if (tabControl.SelectedIndex == 1)
            {
                cv = CollectionViewSource.GetDefaultView(alarmviewdg2.ItemsSource) as CollectionView;
            }
            else if (tabControl.SelectedIndex == 2)
            {
                cv = CollectionViewSource.GetDefaultView(alarmviewdg3.ItemsSource) as CollectionView;
            }
            else
            {
                cv = CollectionViewSource.GetDefaultView(alarmviewdg1.ItemsSource) as CollectionView;
            }

            if (cv != null)
            {
                List<ActiveAlarm> lstAlarms = new List<ActiveAlarm>();
                foreach (AlarmVM alarmVM in cv)
                {
                    // Each alarm is flattened into display strings; the state, station and
                    // measurement names come from the alarm's nested view models.
                    ActiveAlarm palarm = new ActiveAlarm();
                    palarm.CurrentState = alarmVM.State.Model.currentState;
                    palarm.StationName = alarmVM.MeteVM.Model.StationName;
                    {
                        // The gateway and device ids are replaced by the names of their monitored
                        // objects; if the lookup fails, the field stays null. The braces scope
                        // each objVM so the name can be reused.
                        ObjMonitoredVM objVM = ObjCfgManager.Instance.FindWorthObj(alarmVM.Model.GatewayId.ToString());
                        if (objVM != null)
                            palarm.GatewayId = objVM.Name;
                    }

                    {
                        ObjMonitoredVM objVM = ObjCfgManager.Instance.FindWorthObj(alarmVM.Model.DeviceId);
                        if (objVM != null)
                            palarm.DeviceId = objVM.Name;
                    }
                    palarm.MeteName = alarmVM.MeteVM.Model.Name;
                    palarm.MeteValue = alarmVM.MeteVM.Model.Value;
                    palarm.AlarmTime = alarmVM.Model.AlarmTime;
                    palarm.ClearTime = alarmVM.Model.ClearTime;
                    palarm.AlarmDesc = alarmVM.Model.AlarmDesc;
                    // The numeric level is exported as its plain number text, not the ALARMLEVEL
                    // name.
                    palarm.AlarmLevel = alarmVM.Model.AlarmLevel.ToString();
                    lstAlarms.Add(palarm);
                }
                ExportExcel(lstAlarms);
            }
        }

        private void ExportExcel(List<ActiveAlarm> lstAlarms)
        {
            // With no rows the method returns without showing the save dialog, so exporting an
            // empty or fully filtered view does nothing.
            if (lstAlarms != null && lstAlarms.Count > 0)
            {
                SaveFileDialog dlg = new SaveFileDialog();
                dlg.Filter = IsFitLanguageService.GetString("LNG_ExcelFIleSuffix");
                // The default file name is the localized view title, an underscore, a timestamp to
                // the second, and the .xls extension.
                dlg.FileName = IsFitLanguageService.GetString("LNG_ActiveAlarmView") + "_" + DateTime.Now.ToString("yyyyMMddHHmmss") + ".xls";
                if (dlg.ShowDialog() == true)
                {
                    try
                    {
                        // A false return from Export shows no message; only a thrown exception is
                        // reported, through MsgBox.Error.
                        var bSuccess = ExcelHelperEx.Export(dlg.FileName, lstAlarms);
                        if (bSuccess)
                        {
                            MsgBox.Information(IsFitLanguageService.GetString("LNG_CustomKey1417"));
                        }
                    }
                    catch (Exception ex)
                    {
                        MsgBox.Error(IsFitLanguageService.GetString("LNG_CustomKey1418"), ex);
                    }
                }
            }
        }



        /// <summary>
        /// Flat row type handed to ExcelHelperEx; each ExcelColumn attribute holds the
        /// language-resource key for its column header, and every value is a string.
        /// </summary>
        public class ActiveAlarm
        {
            //状态,厂站,网关,设备,测点,内容,告警时间,恢复时间,告警描述,告警等级,
            [ExcelColumn("LNG_Status")]
            public string CurrentState
            {
                get;
                set;
            }
            [ExcelColumn("LNG_Area")]
            public string StationName
            {
                get;
                set;
            }
            [ExcelColumn("LNG_ServerAndGateway")]
            public string GatewayId
            {
                get;
                set;
            }
            [ExcelColumn("LNG_AlarmEquipment")]
            public string DeviceId
            {
                get;
                set;
            }
            [ExcelColumn("LNG_AlarmMete")]
            public string MeteName
            {
                get;
                set;
            }
            [ExcelColumn("LNG_AlarmContent")]
            public string MeteValue
            {
                get;
                set;
            }
            [ExcelColumn("LNG_AlarmTime")]
            public string AlarmTime
            {
                get;
                set;
            }
            [ExcelColumn("LNG_EliminateTime")]
            public string ClearTime
            {
                get;
                set;
            }
            [ExcelColumn("LNG_AlarmDes")]
            public string AlarmDesc
            {
                get;
                set;
            }

            [ExcelColumn("LNG_AlarmLevelN")]
            public string AlarmLevel
            {
                get;
                set;
            }
        }
    }
}
