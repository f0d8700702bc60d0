/*
 * Restarts a server task either at once or at a chosen time. Two option buttons switch the mode:
 * staticRun disables the time picker, and staticTime enables it and prefills the current time.
 * Confirm sends the task id with an empty time for an immediate start, or with the picker text. It
 * reports the outcome and then closes the window.
 */
using TELSAFEN.JSONRPC;
using FenroRen.ManagerBase;
using FenroRen.ObjM.JsObj;
using FenroRen.ObjM.Manager;
using TelsaFen.Common;
using SolteVan.Ctrl;
using SolteVan.Windows;
using PelreTor.Ctrl;
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace PelreTor.WindowView
{
    /// <summary>
    /// UpgradePackageTaskRestartWin.xaml 的交互逻辑
    /// </summary>
    public partial class UpgradePackageTaskRestartWin : IsFitWindow
    {
        TasksShowClass taskshowClass = null;
        public UpgradePackageTaskRestartWin(TasksShowClass _taskshowClass)
        {
            InitializeComponent();
            taskshowClass = _taskshowClass;
            Loaded += new RoutedEventHandler(TaskRestartWin_Loaded);
        }

        private void TaskRestartWin_Loaded(object sender, RoutedEventArgs e)
        {
            // Checking staticRun here raises its Checked handler, which disables the picker, so
            // the window opens in run-now mode.
            staticRun.IsChecked = true;
            txtTaskName.Text = taskshowClass.taskName;
        }

        private void staticTime_Checked(object sender, RoutedEventArgs e)
        {
            planTaskRunTime.IsEnabled = true;
            // Each time this option is checked, the picker is reset to the current time in the
            // 19-character "yyyy-MM-dd HH:mm:ss" form, replacing any earlier edit.
            planTaskRunTime.DateTimeText = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        }

        private void staticRun_Checked(object sender, RoutedEventArgs e)
        {
            planTaskRunTime.IsEnabled = false;
        }

        private void btnConfirm_Click(object sender, RoutedEventArgs e)
        {

            string PlanTime = "";
            if (staticRun.IsChecked == true && staticRun.IsChecked == true)
            {
                PlanTime = "";      //传空则立即启动
            }
            else
            {
                // The picker text is passed as is; this method does no format check.
                PlanTime = planTaskRunTime.DateTimeText;
            }

            RequestResult result = ServerTasksManage.Instance.RestartServerTask(taskshowClass.taskID, PlanTime);
            if (result.Error == null)
            {
                UIExtend.Tips(IsFitLanguageService.GetString("LNG_AllRestartSetSuccess"));
            }
            else
            {
                MsgBox.Error(IsFitLanguageService.GetString("LNG_StopFailed") + result.Error.ErrMessage + "(" + result.Error.ErrCode + ")");
            }
            // The window closes whether the restart succeeded or failed, after the message is
            // shown.
            Close();
        }
    }
}
