/*
 * Shows the server's batch upgrade tasks in one grid and the per-device progress of one selected
 * task in three detail grids: all devices, state 1 and state 2. GetAllServerTasks and
 * BindTaskDetail each fetch on a background Task and hand results back through Dispatcher.Invoke,
 * so the grids are only touched on the UI thread. currentTask is the shared selection: row clicks
 * and the row buttons set it, BindTaskDetail reads it, and a list reload with nothing selected
 * falls back to the first row. A one-second timer drives an optional auto refresh of the task list
 * at a user-set period, and an eight-second timer reloads the details. Devices in the failed grid
 * can be ticked and sent back for another upgrade attempt, after which both views reload.
 */
using GARNOVIA.Common;
using TELSAFEN.JSONRPC;
using FenroRen.ObjM.JsObj;
using FenroRen.ObjM.Manager;
using FenroRen.ObjM.Model;
using FenroRen.ObjM.VM;
using TelsaFen.Common;
using SolteVan.Windows;
using PelreTor.WindowView;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace PelreTor.Ctrl
{
    /// <summary>
    /// UpgradePackageTaskCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class UpgradePackageTaskCtrl : UserControl
    {
        /// <summary>
        /// Ticks every second and counts seconds for the auto refresh of the task list, but only
        /// while the auto-refresh box is ticked.
        /// </summary>
        DispatcherTimer timer;
        /// <summary>
        /// Reloads the detail grids for currentTask every 8 seconds, whether or not auto refresh is
        /// ticked.
        /// </summary>
        DispatcherTimer TaskDetailtimer;
        /// <summary>
        /// Task whose devices the detail grids show. Null means no selection: BindTaskDetail then
        /// clears the grids, and the next list reload picks the first row.
        /// </summary>
        TasksShowClass currentTask = null;
        /// <summary>
        /// Task id, as text, that the failed grid was last bound for. BindTaskDetail compares
        /// against it to decide whether that grid must be rebound.
        /// </summary>
        String currentTaskId = "";
        /// <summary>
        /// Auto-refresh counter. It runs from 0 to 1000 and then wraps back to 0.
        /// </summary>
        int seconds = 0;
        /// <summary>
        /// Cleared when an invalid period raises the error box and set again once a valid period is
        /// read. One bad entry therefore yields one box, not one per tick.
        /// </summary>
        bool showmsgbox = true;



        /// <summary>
        /// Upgrade packages from the last list load, passed to each TasksShowClass. It is null when
        /// that request failed, and it is written from the background thread in GetAllServerTasks.
        /// </summary>
        List<JsUpgradePackage> jsUpgradePackageList;
        public UpgradePackageTaskCtrl()
        {
            InitializeComponent();
            // Loading and the timers wait until the control is loaded, so the first request does
            // not run in the constructor.
            this.Loaded += ServerTasksCtrl_Loaded;

            timer = new DispatcherTimer();//初始化Dispatchertimer（计时器）
            timer.Interval = TimeSpan.FromMilliseconds(1000);//设置计时器的时间间隔
            timer.Tick += timer_Tick;//设置计时器的处理方法

            TaskDetailtimer = new DispatcherTimer();
            TaskDetailtimer.Interval = TimeSpan.FromMilliseconds(8000);
            TaskDetailtimer.Tick += TaskDetailtimer_Tick;
        }

        /// <summary>
        /// 初始化完毕后
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ServerTasksCtrl_Loaded(object sender, RoutedEventArgs e)
        {
            // First load. Since currentTask starts null, its completion selects the first task and
            // binds that task's details.
            GetAllServerTasks();

            timer.Start();//计时器启动
            TaskDetailtimer.Start();
        }

        /// <summary>
        /// 计时器事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void timer_Tick(Object sender, EventArgs e)
        {
            // IsChecked is a nullable bool, so "is true" treats both unchecked and indeterminate
            // as off; the counter does not advance then.
            if (checkBoxAutoFlash.IsChecked is true)
            {
                seconds++;
                // After 1000 the counter becomes 0, so it cycles through 0..1000.
                if (seconds > 1000)
                {
                    seconds = 0;
                }
                String str = txtboxTimelong.Text;
                int time = 0;
                // Unparseable text leaves time at 0, and the refresh check below skips a period of
                // 0.
                if (int.TryParse(str, out time))
                {
                    // Valid periods are 5 to 99 seconds. On the first invalid tick the box shows,
                    // the text is reset to 10 and the tick returns; the next tick reads 10 and
                    // re-arms showmsgbox. While showmsgbox is false, an out-of-range value falls
                    // through and is used as the period.
                    if (time < 5 || time > 99)
                    {
                        if (showmsgbox)
                        {
                            showmsgbox = false;
                            MsgBox.Error(IsFitLanguageService.GetString("LNG_InputNumberBetween5And99"));
                            txtboxTimelong.Text = "10";
                            return;
                        }


                    }
                    else
                    {
                        showmsgbox = true;
                    }
                }
                else
                {
                    if (showmsgbox)
                    {
                        showmsgbox = false;
                        MsgBox.Error(IsFitLanguageService.GetString("LNG_InputNumberBetween5And99"));
                        txtboxTimelong.Text = "10";
                        return;
                    }
                }

                // Refreshes when the counter is one past a multiple of the period. With a period
                // of 10 that is seconds 1, 11, 21 up to 991; after the wrap to 0 the next hit is 1
                // again.
                if (time > 0 && seconds % time == 1)
                {
                    GetAllServerTasks();
                }

            }
        }


        /// <summary>
        /// 计时器
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TaskDetailtimer_Tick(Object sender, EventArgs e)
        {
            // When currentTask is null this only clears the detail grids and sends no request.
            BindTaskDetail();
        }

        /// <summary>
        /// 获取全部服务器软件包升级任务列表
        /// </summary>
        public void GetAllServerTasks()
        {
            // Both outcomes of the background work below hide this waiting box again.
            this.waitingBoxTaskList.ShowWaiting();
            // The body runs on a thread-pool thread once started at the end. Every control access
            // inside it therefore goes through Dispatcher.Invoke.
            System.Threading.Tasks.Task task = new System.Threading.Tasks.Task(() =>
            {

                // A failed package lookup does not stop the load; the rows are then built with a
                // null package list.
                var result = UpgradePackageManager.Instance.getUpgradePackageList();
                if (result.Error is null) 
                {
                   jsUpgradePackageList = result.Result as List<JsUpgradePackage>; 
                }else
                {
                    jsUpgradePackageList = null;
                }

                // Only tasks of kind "objBatchUpgrade" are listed. The result variable is reused,
                // so the error branch reports this request's error, not the package lookup's.
                result = ServerTasksManage.Instance.GetAllServerTasks("objBatchUpgrade");
                if (result.Error != null)
                {
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        waitingBoxTaskList.HideWaiting();
                        spanMsg.Visibility = Visibility.Visible;
                        DataGridTask.ItemsSource = null;
                        textBlockMsg.Text = IsFitLanguageService.GetString("LNG_LoadDataFailed") + result.Error;
                    }));

                }
                else
                {
                    List<TasksShowClass> tasksShowClassList = new List<TasksShowClass>();
                    var resultRunInfo = ServerTasksManage.Instance.GetAllServerTaskRunInfo();
                    List<ServerTaskRunInfo> TaskRunInfoList = null;
                    // Run info is optional; each row receives null when it could not be fetched.
                    if (resultRunInfo.Result != null)
                    {
                        TaskRunInfoList = (List<ServerTaskRunInfo>)resultRunInfo.Result;
                    }
                    List<ServerTaskModel> ServerTaskModels = (List<ServerTaskModel>)result.Result;
                    foreach (var item in ServerTaskModels)
                    {
                        tasksShowClassList.Add(new TasksShowClass(item, TaskRunInfoList,jsUpgradePackageList));
                    }

                   


                    // Invoke blocks the background thread until the grid has been rebound on the
                    // UI thread.
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        spanMsg.Visibility = Visibility.Hidden;
                        textBlockMsg.Text = "";
                        DataGridTask.ItemsSource = tasksShowClassList;
                        if (DataGridTask.Items.Count > 0)
                        {
                            // An existing selection is kept across reloads even though the grid
                            // now holds new row objects. currentTask still points at the earlier
                            // instance, and detail loading goes by its taskID. Only when nothing
                            // is selected is the first row chosen.
                            if (currentTask == null)
                            {
                                TasksShowClass obj = DataGridTask.Items[0] as TasksShowClass;
                                if (obj != null)
                                {
                                    currentTask = obj;
                                    BindTaskDetail();
                                }
                            }
                        }
                        waitingBoxTaskList.HideWaiting();
                    }));
                }

            });
            task.Start();
        }
        /// <summary>
        /// 绑定任务详情
        /// </summary>
        public void BindTaskDetail()
        {
            // A missing selection clears all three detail grids synchronously.
            if (currentTask == null)
            {
                DataGridTaskDetail.ItemsSource = null;
                DataGridTaskDetailSuccess.ItemsSource = null;
                DataGridTaskDetailFailed.ItemsSource = null;
            }
            else
            {
                this.waitingBoxTaskDetail.ShowWaiting();
                System.Threading.Tasks.Task task = new System.Threading.Tasks.Task(() =>
                {
                    // Snapshot of the selection, so the request and the taskID recorded for the
                    // failed grid refer to the same task even if currentTask changes while this
                    // runs.
                    var detailTask = currentTask;
                    var result = ServerTasksManage.Instance.GetTaskDevRunDetail(detailTask.taskID);
                    if (result.Error != null)
                    {
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            waitingBoxTaskDetail.HideWaiting();
                            spanMsg.Visibility = Visibility.Visible;
                            textBlockMsg.Text = IsFitLanguageService.GetString("LNG_LoadExecutingtaskFailed") + result.Error;
                            DataGridTaskDetail.ItemsSource = null;
                            DataGridTaskDetailSuccess.ItemsSource = null;
                            DataGridTaskDetailFailed.ItemsSource = null;

                        }));
                    }
                    else
                    {
                        List<TaskObjInfoModel> TaskObjInfoModelList = (List<TaskObjInfoModel>)result.Result;


                        // Rows are enriched on the background thread before the list reaches the
                        // grids.
                        foreach (var taskModel in TaskObjInfoModelList)
                        {
                            taskModel.taskName = currentTask.taskName;

                            // Rows with objId -1 keep only the task name and skip the object
                            // lookup.
                            if (taskModel.objId == -1)
                            {
                                continue;
                            }

                            // Objects are matched by comparing the view's string Id with objId as
                            // text. An unmatched id leaves objName and areaInfo as the server
                            // returned them; the area is the name of the model's parent.
                            var filteredObj = ObjCfgManager.Instance.ObjWorthViews.Where(o => o.Id == taskModel.objId.ToString());
                            if (filteredObj.Count() > 0)
                            {
                                ObjMonitoredVM o = filteredObj.First<ObjMonitoredVM>();
                                if (o != null)
                                {
                                    taskModel.objName = o.Name;
                                    taskModel.areaInfo = ((VMObjBase<ObjMonitored>)o).Model.Parent.Name;
                                }
                            }

                        }


                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            spanMsg.Visibility = Visibility.Hidden;
                            textBlockMsg.Text = "";
                            // The full and success grids are rebound on every refresh, unlike the
                            // failed grid handled below.
                            DataGridTaskDetail.ItemsSource = null;
                            DataGridTaskDetailSuccess.ItemsSource = null;
                            DataGridTaskDetail.ItemsSource = TaskObjInfoModelList;

                            // The failed grid is rebound only when the task or the failed device ids
                            // change. This keeps the user's checkbox ticks through the 8-second
                            // refreshes as long as the failed set stays the same.
                            if (currentTaskId != detailTask.taskID.ToString() || !DataGridTaskDetailFailed.Items.OfType<TaskObjInfoModel>().Select(o => o.objId).SequenceEqual(TaskObjInfoModelList.Where(o => o.state == 2).Select(o => o.objId)))
                            {
                                // SequenceEqual also compares order, so the same failed ids in
                                // another order trigger a rebind too. A rebind shows the freshly
                                // fetched objects, and earlier ticks are dropped.
                                currentTaskId = detailTask.taskID.ToString();
                                DataGridTaskDetailFailed.ItemsSource = null;
                                // The source is a deferred Where over the fetched list. The
                                // select-all, tick and restart handlers reach it through its
                                // default collection view.
                                DataGridTaskDetailFailed.ItemsSource = TaskObjInfoModelList.Where(o => o.state == 2);
                            }


                            // State 1 rows go to the success grid and state 2 rows to the failed
                            // grid; rows in any other state appear only in the full grid.
                            DataGridTaskDetailSuccess.ItemsSource = TaskObjInfoModelList.Where(o => o.state == 1);

                            DataGridTaskDetail.SelectedIndex = 0;
                            waitingBoxTaskDetail.HideWaiting();
                        }));
                    }

                });
                task.Start();
            }


        }

        private void btnAddTasker_Click(object sender, RoutedEventArgs e)
        {
            // ShowDialog blocks until the window closes, so the reload afterwards includes
            // whatever the dialog created.
            UpgradePackageTaskDetailWin servertaskdetailwin = new UpgradePackageTaskDetailWin();
            servertaskdetailwin.Owner = Application.Current.MainWindow;
            servertaskdetailwin.ShowDialog();
            GetAllServerTasks();
        }

        /// <summary>
        /// 删除任务
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            // The clicked button's DataContext is its row item. Without a task row behind it,
            // nothing happens.
            TasksShowClass tasksShowClass = ((FrameworkElement)sender).DataContext as TasksShowClass;
            if (tasksShowClass != null)
            {
                if (MsgBox.Question(IsFitLanguageService.GetString("LNG_ConfirmDeleteTask") + tasksShowClass.taskName) == MessageBoxResult.Yes)
                {
                    // The delete request runs synchronously on the UI thread.
                    RequestResult result = ServerTasksManage.Instance.DeleteServerTask(tasksShowClass.taskID);

                    if (result.Error == null)
                    {
                        SolteVan.Ctrl.UIExtend.Tips(IsFitLanguageService.GetString("LNG_DeleteSuccess"));
                        // The reload reports back through Dispatcher.Invoke, which cannot run
                        // until this handler returns. currentTask is therefore already null by
                        // then, and the reloaded list selects its first row; meanwhile
                        // BindTaskDetail with null clears the detail grids.
                        GetAllServerTasks();
                        this.currentTask = null;
                        BindTaskDetail();
                    }
                    else
                    {
                        MsgBox.Error(IsFitLanguageService.GetString("LNG_DeleteFailed") + "(" + result.Error.ErrCode + ")" + result.Error.ErrMessage);
                    }
                }
            }
        }



        /// <summary>
        /// 操作执行
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            TasksShowClass tasksShowClass = ((FrameworkElement)sender).DataContext as TasksShowClass;
            if (tasksShowClass != null)
            {
                // The edit window gets the row object. After it closes the list reloads, and this
                // row becomes the current task for the detail grids.
                UpgradePackageTaskEditWin servertaskeditwin = new UpgradePackageTaskEditWin(tasksShowClass);
                servertaskeditwin.Owner = Application.Current.MainWindow;
                servertaskeditwin.ShowDialog();
                GetAllServerTasks();
                if (tasksShowClass != null)
                {
                    this.currentTask = tasksShowClass;
                    BindTaskDetail();
                }
            }
        }



        /// <summary>
        /// 刷新
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnRefreshTasker_Click(object sender, RoutedEventArgs e)
        {
            // Each call starts its own background task, so the two loads run in parallel and
            // either may finish first.
            GetAllServerTasks();
            BindTaskDetail();
        }

        /// <summary>
        /// 开始或停止操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click_2(object sender, RoutedEventArgs e)
        {
            TasksShowClass tasksShowClass = ((FrameworkElement)sender).DataContext as TasksShowClass;
            if (tasksShowClass != null)
            {
                // States 0, 1, 3, 4 and 5 offer a start and state 2 offers a stop; any other state
                // sends nothing but still selects the row below. In the prompt, 3 and 4 add the
                // continue wording, 1 and 5 the again wording, and 0 neither.
                if (tasksShowClass.state == 0 || tasksShowClass.state == 1 || tasksShowClass.state == 3 || tasksShowClass.state == 4 || tasksShowClass.state == 5) 
                {
                    String status = "";
                    if (tasksShowClass.state == 3 || tasksShowClass.state == 4)
                    {
                        status = IsFitLanguageService.GetString("LNG_Continue");
                    }
                    if (tasksShowClass.state == 1 || tasksShowClass.state == 5)
                    {
                        status = IsFitLanguageService.GetString("LNG_Again");
                    }
                    if (MsgBox.Question(IsFitLanguageService.GetString("LNG_ConfirmIf") + status+ IsFitLanguageService.GetString("LNG_Start")) == MessageBoxResult.Yes)
                    {
                        RequestResult result = ServerTasksManage.Instance.ControlServerTask(tasksShowClass.taskID, "start");

                        if (result.Error == null)
                        {
                            SolteVan.Ctrl.UIExtend.Tips(IsFitLanguageService.GetString("LNG_OperateSuccess"));
                            // The clicked object is set to 2 after a successful start, and to 3
                            // after a stop at the other branch. It becomes currentTask below,
                            // while the reload builds fresh row objects for the grid.
                            tasksShowClass.state = 2;
                            GetAllServerTasks();

                        }
                        else
                        {
                            MsgBox.Error(IsFitLanguageService.GetString("LNG_OperateFailed") + result.Error.ErrMessage + "(" + result.Error.ErrCode + ")");
                        }
                    }

                }else if (tasksShowClass.state == 2)
                {
                    if (MsgBox.Question(IsFitLanguageService.GetString("LNG_ConfirmStop")) == MessageBoxResult.Yes)
                    {
                        RequestResult result = ServerTasksManage.Instance.ControlServerTask(tasksShowClass.taskID, "stop");

                        if (result.Error == null)
                        {
                            SolteVan.Ctrl.UIExtend.Tips(IsFitLanguageService.GetString("LNG_OperateSuccess"));
                            tasksShowClass.state = 3;
                            GetAllServerTasks();
                        }
                        else
                        {
                            MsgBox.Error(IsFitLanguageService.GetString("LNG_StopFailed")+ result.Error.ErrMessage + "(" + result.Error.ErrCode + ")");
                        }
                    }
                }


                // The selection follows the clicked row whether the user confirmed, cancelled or
                // the request failed.
                if (tasksShowClass != null)
                {
                    this.currentTask = tasksShowClass;
                    BindTaskDetail();




                }


            }
        }
        /// <summary>
        /// 重做任务
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Button_Click_3(object sender, RoutedEventArgs e)
        {
            TasksShowClass tasksShowClass = ((FrameworkElement)sender).DataContext as TasksShowClass;
            if (tasksShowClass != null)
            {
                // Same pattern as editing: modal window, then list reload and this row as the
                // current task.
                UpgradePackageTaskRestartWin upgradePackageTaskRestartWin = new UpgradePackageTaskRestartWin(tasksShowClass);
                upgradePackageTaskRestartWin.Owner = Application.Current.MainWindow;
                upgradePackageTaskRestartWin.ShowDialog();
                GetAllServerTasks();
                if (tasksShowClass != null)
                {
                    this.currentTask = tasksShowClass;
                    BindTaskDetail();
                }
            }
        }
        /// <summary>
        /// 点击表格行
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DataGridTask_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // SelectedIndex is -1 when no row is selected; the click is then ignored.
            int selectedIndex = DataGridTask.SelectedIndex;
            if (selectedIndex >= 0)
            {
                TasksShowClass obj = DataGridTask.SelectedItem as TasksShowClass;
                if (obj != null)
                {
                    currentTask = obj;
                    BindTaskDetail();
                }
            }
        }





        #region 失败设备表格方法


        /// <summary>
        /// Header box of the failed grid. While ticked, its text shows the cancel label and every
        /// failed row is ticked. The restart button is enabled whenever the grid has a view, even
        /// if the list is empty.
        /// </summary>
        private void SelectAllDG1_Checked(object sender, RoutedEventArgs e)
        {
            CheckBox check = sender as CheckBox;
            if (check != null)
            {
                check.Content = IsFitLanguageService.GetString("LNG_Cancel");
            }
            var collectionView = System.Windows.Data.CollectionViewSource.GetDefaultView(DataGridTaskDetailFailed.ItemsSource) as System.Windows.Data.CollectionView;
            if (collectionView != null)
            {
                foreach (TaskObjInfoModel obj in collectionView)
                {
                    obj.isChecked = true;
                }
                btnReStart.IsEnabled = true;
            }

        }

        /// <summary>
        /// Unticks every failed row. The restart button is disabled even when the grid has no
        /// source.
        /// </summary>
        private void SelectAllDG1_Unchecked(object sender, RoutedEventArgs e)
        {
            CheckBox check = sender as CheckBox;
            if (check != null)
            {
                check.Content = IsFitLanguageService.GetString("LNG_SelectAll");
            }
            var collectionView = System.Windows.Data.CollectionViewSource.GetDefaultView(DataGridTaskDetailFailed.ItemsSource) as System.Windows.Data.CollectionView;
            if (collectionView != null)
            {
                foreach (TaskObjInfoModel obj in collectionView)
                {
                    obj.isChecked = false;
                }

            }
            btnReStart.IsEnabled = false;
        }

        /// <summary>
        /// Ticking or unticking a single row re-evaluates the restart button the same way.
        /// </summary>
        private void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            RefreshButtonState();
        }

        private void UncheckBox_Click(object sender, RoutedEventArgs e)
        {
            RefreshButtonState();
        }

        /// <summary>
        /// Enables restart when at least one failed row is ticked, stopping at the first one found.
        /// GetDefaultView of a null source gives null, which disables the button.
        /// </summary>
        private void RefreshButtonState()
        {
            var collectionView = System.Windows.Data.CollectionViewSource.GetDefaultView(DataGridTaskDetailFailed.ItemsSource) as System.Windows.Data.CollectionView;
            if (collectionView != null)
            {
                bool someSelected = false;
                foreach (TaskObjInfoModel obj in collectionView)
                {
                    if (obj.isChecked == true)
                    {
                        someSelected = true;
                        break;
                    }
                }
                btnReStart.IsEnabled = someSelected;
            }
            else
            {
                btnReStart.IsEnabled = false;
            }
        }

        /// <summary>
        /// 设置升级任务失败
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnReStart_Click(object sender, RoutedEventArgs e)
        {
            // Collects the ids of ticked failed rows. It needs at least one id and a current task
            // before asking for confirmation.
            var collectionView = System.Windows.Data.CollectionViewSource.GetDefaultView(DataGridTaskDetailFailed.ItemsSource) as System.Windows.Data.CollectionView;
            if (collectionView != null)
            {
                List<int> objIds = new List<int>();

                foreach (TaskObjInfoModel obj in collectionView)
                {
                    if (obj.isChecked == true)
                    {
                        objIds.Add(obj.objId);
                    }
                }

                if (objIds != null && objIds.Count > 0 && currentTask != null)
                {
                    if (MsgBox.Question(IsFitLanguageService.GetString("LNG_ConfirmExecuteUpgradeFailDevice")) == MessageBoxResult.Yes)
                    {
                        // Runs synchronously on the UI thread. A null result shows nothing.
                        var result = ServerTasksManage.Instance.resetObjStateTask(currentTask.taskID, objIds);
                        if (result != null)
                        {
                            if (result.Error == null)
                            {
                                // The tip puts the returned Result value between two localized
                                // strings. After both reloads, a changed failed set rebinds the
                                // failed grid and clears its ticks.
                                SolteVan.Ctrl.UIExtend.Tips(IsFitLanguageService.GetString("LNG_ConfigSuccess") + result.Result.ToString() + IsFitLanguageService.GetString("LNG_DeviceUpgradeAgain"));
                                GetAllServerTasks();
                                BindTaskDetail();
                            }
                            else
                            {
                                // The message is the localized text, then the error code, a
                                // closing parenthesis and the error message.
                                MsgBox.Error(IsFitLanguageService.GetString("LNG_SetUpgradeFailed") + result.Error.ErrCode + ")" + result.Error.ErrMessage);
                            }
                        }
                    }
                }

            }
        }


        #endregion
    }
}
