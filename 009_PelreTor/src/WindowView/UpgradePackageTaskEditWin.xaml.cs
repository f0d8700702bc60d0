/*
 * Renames a server-side task. The task passed to the constructor fills the name box when the
 * window loads. On Confirm, every field is copied from that task into a new ServerTaskModel and
 * only taskName is replaced by the entered text. The model is then sent as an update. The window
 * closes on success or shows the error code and message.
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
    /// UpgradePackageTaskEditWin.xaml 的交互逻辑
    /// </summary>
    public partial class UpgradePackageTaskEditWin : IsFitWindow
    {
        /// <summary>
        /// The task being edited; every field except the name is copied from it.
        /// </summary>
        TasksShowClass taskshowClass = null;
        public UpgradePackageTaskEditWin(TasksShowClass _taskshowClass)
        {
            InitializeComponent();
            taskshowClass = _taskshowClass;
            Loaded += new RoutedEventHandler(TaskEditWin_Loaded);
        }

        private void TaskEditWin_Loaded(object sender, RoutedEventArgs e)
        {
            if(taskshowClass != null)
                txtTaskName.Text = taskshowClass.taskName;
        }

        private void btnConfirm_Click(object sender, RoutedEventArgs e)
        {
            ServerTaskModel _NewtaskM = new ServerTaskModel();
            // Without a task the click does nothing, and no message is shown.
            if (taskshowClass != null)
            {
                _NewtaskM.createTimeStr = taskshowClass.createTimeStr;
                _NewtaskM.createUser = taskshowClass.createUser;
                _NewtaskM.description = taskshowClass.description;
                _NewtaskM.finishTimeStr = taskshowClass.finishTimeStr;
                _NewtaskM.planTimeStr = taskshowClass.planTimeStr;
                _NewtaskM.startTimestr = taskshowClass.startTimestr;
                _NewtaskM.state = taskshowClass.state;
                _NewtaskM.taskID = taskshowClass.taskID;
                _NewtaskM.taskInfoJson = taskshowClass.taskInfoJson;
                // Rejects a name that is empty or whitespace only, but the text is then stored
                // untrimmed, so "  a " is saved with its spaces.
                if (txtTaskName.Text.Trim() == "")
                {
                    MsgBox.Error(IsFitLanguageService.GetString("LNG_InputTaskName"));
                    return;
                }
                _NewtaskM.taskName = txtTaskName.Text;
                _NewtaskM.taskType = taskshowClass.taskType;
                RequestResult result =  ServerTasksManage.Instance.UpdateServerTask(_NewtaskM);
                // A null Error means success; on failure the window stays open, so the user can
                // change the name and retry.
                if (result.Error == null)
                {
                    Close();
                }
                else
                {
                    MsgBox.Error(IsFitLanguageService.GetString("LNG_UpdateFailedWithMsg") + "(" + result.Error.ErrCode + ")" + result.Error.ErrMessage); 
                }
            }
        }

    }
}
