/*
 * Hosts an alarm data grid that sorts by alarm level once loaded, gives each row buttons to
 * confirm, close or read its alarm and to show its related measurement in a popup, and tracks row
 * check boxes. Checking the select-all box or a single row ends in checkEvent, which tells
 * subscribers whether any row in the grid's default collection view is checked. ShowPopup fills
 * the popup by resolving the device and source measurement through ObjCfgManager. When a source
 * exists, it refreshes that source on a background task and posts the value back through the
 * Dispatcher. Double-clicking a row navigates through UINavigater with the alarm's device id, but
 * only while the static AlarmToMonitorClassName is not blank.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Controls.Primitives;
using GARNOVIA.Common;
using TelsaFen.Common;
using SolteVan.Helper;
using SolteVan.Windows;
using FenroRen.Alarm.VM;
using SolteVan.Ctrl;
using FenroRen.ObjM.VM;
using FenroRen.ObjM.Manager;
using FenroRen.Alarm.Extend;
using FenroRen.Alarm;
using FenroRen.Alarm.JsObj;
using LanmeRix.Windows;

namespace LanmeRix.Ctrl.AlarmView
{
    /// <summary>
    /// DataGridAlarmView.xaml 的交互逻辑
    /// </summary>
    public partial class DataGridAlarmView : UserControl
    {
        /// <summary>
        /// Shared by every instance because it is static; while it is null, empty or whitespace,
        /// row double-clicks do nothing.
        /// </summary>
        public static string AlarmToMonitorClassName = string.Empty;
        public delegate void CheckEventHandle(bool isEnabled);
        /// <summary>
        /// Raised with true when at least one row is checked, and with false when none is or when
        /// the grid has no default view.
        /// </summary>
        public event CheckEventHandle checkEvent;

        public DataGridAlarmView()
        {
            InitializeComponent();
            Loaded += DataGridAlarmView_Loaded;
        }

        private void DataGridAlarmView_Loaded(object sender, RoutedEventArgs e)
        {
            // The grid starts ordered ascending by the AlarmLevel property of its row items.
            SortDataGridByPreportyName("AlarmLevel");
        }

        public void SortDataGridByPreportyName(string PreportyName)
        {
            // Always ascending; the property name is handed to SortView unchanged.
            alarmDataGrid1.SortView(new SortDescription(PreportyName, ListSortDirection.Ascending));
        }

        public void SortDataGridColumn(int nCloumn)
        {
            // nCloumn is a zero-based index into Columns, and an index outside the collection
            // throws; the column's SortMemberPath supplies the property to sort by.
            alarmDataGrid1.SortView(new SortDescription(alarmDataGrid1.Columns[nCloumn].SortMemberPath, ListSortDirection.Ascending));
            // Setting SortDirection only draws the header's sort arrow to match the sort applied
            // above; it does not sort by itself.
            alarmDataGrid1.Columns[nCloumn].SortDirection = ListSortDirection.Ascending;
        }

        public object ItemsSource
        {
            // Returns the grid's DataContext, not its ItemsSource.
            get { return alarmDataGrid1.DataContext; }
        }

        #region 告警详细信息

        private void ShowAssociatedMete_Click(object sender, RoutedEventArgs e)
        {
            var btn = sender as Button;
            if (btn != null)
            {
                AlarmVM alarmvm = btn.DataContext as AlarmVM;
                if (alarmvm != null)
                {
                    // Walks from the clicked button to its Grid and from there to the Popup; if
                    // either is missing, nothing is shown.
                    var grid = VisualDependency.FindVisualChildren<Grid>(btn);
                    if (grid != null)
                    {
                        var popup = VisualDependency.FindVisualChildren<Popup>(grid);
                        if (popup != null)
                        {
                            // Filled before opening, so the popup appears with its entries already
                            // set.
                            ShowPopup(alarmvm, popup);

                            if (!popup.IsOpen)
                            {
                                popup.IsOpen = true;
                            }
                        }
                    }

                }
            }
            // Marked handled in every case, so the click does not bubble on to the row or grid.
            e.Handled = true;
        }

        private void ShowPopup(AlarmVM alarmvm, Popup popup)
        {
            // The expected layout is a Popup holding a Border holding a Grid; any other shape
            // leaves the popup unchanged.
            var border = popup.Child as Border;
            if (border != null)
            {
                var grid = border.Child as Grid;
                if (grid != null)
                {
                    var wb = VisualDependency.FindVisualChildren<WaitingBox>(grid);
                    if (wb != null)
                    {
                        wb.HintMessage = IsFitLanguageService.GetString("LNG_DataGetting");
                        wb.ShowWaiting();
                        // The alarm's mete template names a source mete id, which is then looked
                        // up among the logic metes of the device found by the alarm's DeviceId.
                        var SourceMeteId = alarmvm.MeteVM.Model.MeteTemplate.SourceMeteId;
                        var devvm = ObjCfgManager.Instance.FindWorthObj(alarmvm.Model.DeviceId);
                        var meteVM = devvm.FindLogicMete(SourceMeteId);
                        // With a source mete the entries are name, id and value; with a mete
                        // lacking SourceMeteVM, the value reads NoData; with no mete, only a
                        // Nothing entry appears.
                        var listInfo = new List<KeyValuePair<string, string>>();
                        if (meteVM != null)
                        {
                            listInfo.Add(new KeyValuePair<string, string>(IsFitLanguageService.GetString("LNG_RelateMete"), meteVM.Model.Name));
                            listInfo.Add(new KeyValuePair<string, string>(IsFitLanguageService.GetString("LNG_RelateMeteId"), meteVM.Model.Id));
                            var smvm = meteVM as MeteVM;
                            if (smvm != null && smvm.SourceMeteVM != null)
                            {
                                // The refresh runs off the UI thread; the value entry is then
                                // added on the UI thread and the popup is given a fresh list,
                                // since List does not raise change notifications.
                                Task.Factory.StartNew(() =>
                                {
                                    try
                                    {
                                        int refreshCount;
                                        ObjCfgManager.Instance.Refresh(smvm, out refreshCount);
                                        // The value is read on the background thread after Refresh
                                        // and captured, so the UI callback only touches the list
                                        // and the popup.
                                        var value = smvm.SourceMeteVM.Model.Value;
                                        Dispatcher.Invoke(new Action(() =>
                                        {
                                            listInfo.Add(new KeyValuePair<string, string>(IsFitLanguageService.GetString("LNG_RelateMeteValue"), value));
                                            popup.DataContext = new List<KeyValuePair<string, string>>(listInfo);
                                        }));
                                    }
                                    catch (Exception ex)
                                    {
                                        MsgBox.Error(IsFitLanguageService.GetString("LNG_GetStationInfoM"), ex);
                                    }
                                    finally
                                    {
                                        // Runs on success and on failure, so the waiting box comes
                                        // down once the task ends.
                                        wb.HideWaiting();
                                    }
                                });
                            }
                            else
                            {
                                listInfo.Add(new KeyValuePair<string, string>(IsFitLanguageService.GetString("LNG_RelateMeteValue"), IsFitLanguageService.GetString("LNG_NoData")));
                                wb.HideWaiting();
                            }
                        }
                        else
                        {
                            listInfo.Add(new KeyValuePair<string, string>(IsFitLanguageService.GetString("LNG_RelateMete"), IsFitLanguageService.GetString("LNG_Nothing")));
                            wb.HideWaiting();
                        }
                        // Set at once, so name and id show while a background refresh may still be
                        // running; in that case the Dispatcher callback later replaces this list.
                        popup.DataContext = listInfo;
                    }
                }
            }
        }
        #endregion



        private void OnAlarmCheck(object sender, RoutedEventArgs e)
        {
            var btn = sender as Button;
            var InfoVM = btn.DataContext as AlarmVM;
            if (InfoVM != null)
            {
                var alarmList = new List<AlarmVM>();
                // The confirm window takes a list, so the single row's alarm is wrapped in a
                // one-item list.
                alarmList.Add(InfoVM);
                ConfirmAlarmWindow alarmWindow = new ConfirmAlarmWindow(alarmList);
                bool? result = alarmWindow.ShowDialogExt(true);
                if (result.HasValue && result.Value)
                {
                }
            }
        }
        private void OnAlarmClose(object sender, RoutedEventArgs e)
        {
            var btn = sender as Button;
            var InfoVM = btn.DataContext as AlarmVM;
            if (InfoVM != null)
            {
                var alarmList = new List<AlarmVM>();
                // As with confirming, the close window receives a one-item list holding this row's
                // alarm.
                alarmList.Add(InfoVM);
                CloseAlarmWindow alarmWindow = new CloseAlarmWindow(alarmList);
                bool? result = alarmWindow.ShowDialogExt(true);
                if (result.HasValue && result.Value)
                {
                }
            }
        }
        private void OnRead(object sender, RoutedEventArgs e)
        {
            var btn = sender as Button;
            var InfoVM = btn.DataContext as AlarmVM;
            // Rows whose DataContext is not an AlarmVM are ignored; otherwise the alarm goes to
            // AlarmReader.Read.
            if (InfoVM != null)
            {
                AlarmReader.Read(InfoVM);
            }
        }

        #region 选中视图下面

        private void SelectAllDG1_Checked(object sender, RoutedEventArgs e)
        {
            var chkAllBoxChecked = sender as CheckBox;
            // The header check box serves as its own label: while checked it reads Cancel, and
            // while unchecked it reads SelectAll.
            if (chkAllBoxChecked != null)
                chkAllBoxChecked.Content = IsFitLanguageService.GetString("LNG_Cancel");


            // Enumerating the default CollectionView yields only items passing its filter, so rows
            // hidden by a filter keep their checked state; every item must be an AlarmVM or the
            // foreach cast throws.
            var view1 = System.Windows.Data.CollectionViewSource.GetDefaultView(alarmDataGrid1.ItemsSource) as System.Windows.Data.CollectionView;
            if (view1 != null)
            {
                foreach (AlarmVM item in view1)
                {
                    item.IsChecked = true;
                }

                if (checkEvent != null)
                {
                    // Raised only when a view exists, whereas the Unchecked handler raises false
                    // even without one.
                    checkEvent(true);
                }
            }

        }

        private void SelectAllDG1_Unchecked(object sender, RoutedEventArgs e)
        {
            var chkAllBoxChecked = sender as CheckBox;
            if (chkAllBoxChecked != null)
                chkAllBoxChecked.Content = IsFitLanguageService.GetString("LNG_SelectAll");


            var view1 = System.Windows.Data.CollectionViewSource.GetDefaultView(alarmDataGrid1.ItemsSource) as System.Windows.Data.CollectionView;
            if (view1 != null)
            {
                foreach (AlarmVM item in view1)
                {
                    item.IsChecked = false;
                }
            }

            // Raised even when no view exists, so subscribers always hear false after a clear-all.
            if (checkEvent != null)
            {
                checkEvent(false);
            }

        }

        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            // Row check box clicks rescan every row instead of using the clicked box's own state.
            RefreshButtonState();
        }

        private void UncheckBox_Click(object sender, RoutedEventArgs e)
        {
            RefreshButtonState();
        }
        #endregion

        private void alarmDataGrid1_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // A blank target class name turns double-click navigation off entirely.
            if (string.IsNullOrWhiteSpace(AlarmToMonitorClassName))
            {

            }
            else
            {
                // Double-clicks that start on an image or a button return unhandled, so those row
                // controls keep their own behavior.
                if (e.OriginalSource is Image || e.OriginalSource is Button)
                {
                    return;
                }
                else if (VisualDependency.IsDependencyHasParent<DataGridRow>(e.OriginalSource as DependencyObject))
                {
                    // Only double-clicks inside a DataGridRow navigate, and they are marked
                    // handled; clicks on headers or empty space fall through.
                    e.Handled = true;
                    var grid = sender as DataGrid;
                    if (grid != null)
                    {
                        // Navigation uses the grid's selected item rather than resolving the row
                        // under the pointer.
                        var selectedItem = grid.SelectedItem as AlarmVM;
                        if (selectedItem != null)
                        {
                            // Passes the target class name, the string ShowMonitoredDev and the
                            // alarm's DeviceId to UINavigater.NavigateTo.
                            UINavigater.NavigateTo(AlarmToMonitorClassName, "ShowMonitoredDev", selectedItem.Model.DeviceId);
                        }
                    }
                }
            }
        }

        private void RefreshButtonState()
        {
            // Example: with rows A unchecked, B checked and C checked, the scan raises
            // checkEvent(true) once at B and stops; all rows unchecked, an empty view or no view
            // at all each raise checkEvent(false) once.
            var view1 = System.Windows.Data.CollectionViewSource.GetDefaultView(alarmDataGrid1.ItemsSource) as System.Windows.Data.CollectionView;
            if (view1 != null)
            {
                bool IsEnabled = false;
                foreach (AlarmVM item in view1)
                {
                    if (item.IsChecked)
                    {
                        if (checkEvent != null)
                        {
                            checkEvent(true);

                        }
                        IsEnabled = true;
                        // Stops at the first checked item, so the event fires once per refresh.
                        break;
                    }
                }
                //alarmDataGrid1的ItemsSource下没有视图项被选中
                if (IsEnabled == false)
                {
                    if (checkEvent != null)
                    {
                        checkEvent(false);
                    }
                }
            }
            else
            {
                if (checkEvent != null)
                {
                    checkEvent(false);
                }
            }
        }
    }
}
