/*
 * Collects the settings for a batch upgrade task and submits it to the server as a
 * ServerTaskModel. On load it fills the version-check, package and area choices and selects
 * immediate execution. The confirm handler checks the inputs in order and builds a name/value list
 * of task parameters. It sends the task through ServerTasksManage and closes the window on
 * success. The other handlers enable or disable the plan-time picker and show or hide the advanced
 * option panels, whose state exp tracks.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;

using System.Windows.Controls.Primitives;

using TELSAFEN.JSONRPC;
using FenroRen.ObjM.JsObj;
using TelsaFen.Common;
using FenroRen;
using SolteVan.Windows;
using FenroRen.ObjM.Manager;
using FenroRen.User.Mananager;
using SolteVan.Ctrl;
namespace PelreTor.WindowView
{
    /// <summary>
    /// UpgradePackageTaskDetailWin.xaml 的交互逻辑
    /// </summary>
    public partial class UpgradePackageTaskDetailWin : IsFitWindow
    {

        /// <summary>
        /// True while the advanced panels are shown; it starts false, so the first expander click
        /// shows them.
        /// </summary>
        private bool exp = false;
        public UpgradePackageTaskDetailWin()
        {

            InitializeComponent();
            Loaded += TaskDetailWin_Loaded;


        }

        void TaskDetailWin_Loaded(object sender, RoutedEventArgs e)
        {
            #region 版本检查类型
            // Keys are the localized labels shown in the combo, and values are the codes "1" to
            // "4" later sent as versionCheckType. Add throws if two labels translate to the same
            // text.
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic.Add(TelsaFen.Common.IsFitLanguageService.GetString("LNG_UpgradeLowVersionDevice"), "1");
            dic.Add(TelsaFen.Common.IsFitLanguageService.GetString("LNG_UpgradeDiffVersionDevice"), "2");
            dic.Add(TelsaFen.Common.IsFitLanguageService.GetString("LNG_UpgradeAllDevice"), "3");
            dic.Add(TelsaFen.Common.IsFitLanguageService.GetString("LNG_UpgradeSpecifyVersionDevice"), "4");
            comboxVersionCheckType.ItemsSource = dic;
            comboxVersionCheckType.SelectedIndex = 0; 
            #endregion
            #region  升级包
            // On an error result the package combo is left unbound, and confirm later stops
            // without a message because no package value is selected.
            RequestResult result = UpgradePackageManager.Instance.getUpgradePackageList();
            if (null == result.Error)
            {
                List<JsUpgradePackage> JsUpgradePackageList = result.Result as List<JsUpgradePackage>;
                comboxPackage.ItemsSource = JsUpgradePackageList;
                comboxPackage.SelectedIndex = 0;


            }
            #endregion
            #region 区域
            // The "All" entry with id "-1" is inserted into the shared area cache itself, so it
            // stays for later windows. Comparing the first item's name keeps it from being added
            // twice. The same "-1" is the value confirm checks before accepting an area.
            if (FenroRen.Cache.DataSourceCache.Areas != null && FenroRen.Cache.DataSourceCache.Areas.Count > 0)
            {
                if (FenroRen.Cache.DataSourceCache.Areas[0].Name != TelsaFen.Common.IsFitLanguageService.GetString("LNG_All"))
                {
                    FenroRen.Cache.DataSourceCache.Areas.Insert(0, new FenroRen.Cache.DataTreeItem(null, "-1", TelsaFen.Common.IsFitLanguageService.GetString("LNG_All"), null, FenroRen.Cache.DataTreeType.Area));
                }
                comboxTaskArea.SelectedValue = "-1";
            }
            #endregion
            #region 执行方式
            staticRun.IsChecked = true;
            #endregion
        }


        /// <summary>
        /// Enabling the picker also resets it to the current time in yyyy-MM-dd HH:mm:ss form, so
        /// each switch to timed execution starts from now.
        /// </summary>
        private void staticTime_Checked(object sender, RoutedEventArgs e)
        {

            planTaskRunTime.IsEnabled = true;
            planTaskRunTime.DateTimeText = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        }

        private void staticRun_Checked(object sender, RoutedEventArgs e)
        {
            planTaskRunTime.IsEnabled = false;
        }

        private void btnConfirm_Click(object sender, RoutedEventArgs e)
        {
            // Checks run in this order, and each failure returns before anything is sent: empty
            // name, no package (silently), no area or the "-1" entry, then non-integer interval,
            // concurrent count and timeout.
            string taskName = txtTaskName.Text.Trim();
            if ("" == taskName)
            {
                MsgBox.Error(TelsaFen.Common.IsFitLanguageService.GetString("LNG_InputTaskName"));
                return;
            }
            ServerTaskModel serverTask = new ServerTaskModel();
            serverTask.taskName = taskName;
            
            // timerRun is 1 for cyclic execution and 0 otherwise. In the cycle length below, text
            // that is not an integer gives 0, because TryParse sets its output to 0 on failure.
            if (ckBoxCycleExecution.BeChecked)
            {
                serverTask.timerRun = 1;
            }
            else
            {
                serverTask.timerRun = 0;
            }
            int tmpInt = 0;
            int.TryParse(txtCycleExecution.Text, out tmpInt);
            serverTask.interval = tmpInt;
            
            serverTask.createUser = UserManager.Instance.UserName;
            serverTask.description = txtRemark.Text;
            serverTask.taskType = "objBatchUpgrade";
            serverTask.state = (int)task_state.TASK_NONE;


            // An empty planTimeStr means run now; otherwise the picker text is sent as typed or as
            // prefilled.
            if (staticRun.IsChecked == true)
            {
                serverTask.planTimeStr = "";
            }
            else
            {
                serverTask.planTimeStr = planTaskRunTime.DateTimeText;
            }
            #region TaskInfoJsonModel
            List<TaskInfoJsonModel> TaskInfoList = new List<TaskInfoJsonModel>();

            #region 固件包	 packageid


            if (null == comboxPackage.SelectedValue)
            {
                return;
            }
            TaskInfoList.Add(new TaskInfoJsonModel()
            {
                name = "packageid",
                value =comboxPackage.SelectedValue.ToString()

            });
            #endregion
            #region 	硬件类型 objtemplate
            // "FSU" is sent when no package item is selected; otherwise the package's own
            // objTemplate is sent.
            string objtemplate = "FSU";
            JsUpgradePackage jup=  (JsUpgradePackage)( comboxPackage.SelectedItem);
            if (null != jup)
            {
                objtemplate = ((JsUpgradePackage)comboxPackage.SelectedItem).objTemplate;
            }
            TaskInfoList.Add(new TaskInfoJsonModel()
            {
                name = "objtemplate",
                value = objtemplate
            });
            #endregion
            #region 	升级版本选择
            TaskInfoList.Add(new TaskInfoJsonModel()
            {
                name = "versionCheckType",
                value = comboxVersionCheckType.SelectedValue.ToString()
            });
            #endregion
            #region 	objid
            if (null == comboxTaskArea.SelectedValue || comboxTaskArea.SelectedValue =="-1")
            {
                MsgBox.Error(TelsaFen.Common.IsFitLanguageService.GetString("LNG_SelectAreaOrDevice"));
                return;
            }
            // The selected area value is sent twice, once as objid and once as areaid.
            TaskInfoList.Add(new TaskInfoJsonModel()
            {
                name = "objid",
                value =  comboxTaskArea.SelectedValue.ToString()
            });
            TaskInfoList.Add(new TaskInfoJsonModel()
            {
                name = "areaid",
                value =  comboxTaskArea.SelectedValue.ToString()
            });
          
            #endregion
            #region interval时间间隔
            int interval = 5;
            // Each numeric field must parse as an int. For example, "30" adds interval=30, while
            // "30s" shows the interval error and aborts.
            if (!int.TryParse(txbInterval.Text, out interval))
            {
                MsgBox.Error(TelsaFen.Common.IsFitLanguageService.GetString("LNG_InputTimeInterval"));
                return;
            }

            TaskInfoList.Add(new TaskInfoJsonModel()
            {
                name = "interval",
                value = interval.ToString()
            });

            #endregion
            #region 并发数量concurrent
            int concurrent = 200;
            if (!int.TryParse(txbConCurrent.Text, out concurrent))
            {
                MsgBox.Error(TelsaFen.Common.IsFitLanguageService.GetString("LNG_InputParallelNumber"));
                return;
            }
            TaskInfoList.Add(new TaskInfoJsonModel()
            {
                name = "concurrent", 
                value = concurrent.ToString()
            });

            #endregion
            #region 	超时时间设置 timeout

            int timeout = 600;
            if (!int.TryParse(txbTimeOut.Text, out timeout))
            {
                MsgBox.Error(TelsaFen.Common.IsFitLanguageService.GetString("LNG_InputTimeout"));
                return;
            }

            TaskInfoList.Add(new TaskInfoJsonModel()
            {
                name = "timeout",
                value = timeout.ToString()
            });

            #endregion

            // In order, the list holds packageid, objtemplate, versionCheckType, objid, areaid,
            // interval, concurrent and timeout.
            serverTask.taskInfoJson = TaskInfoList;

            #endregion


            RequestResult result = FenroRen.ObjM.Manager.ServerTasksManage.Instance.AddServerTask(serverTask);
            if (null == result.Error)
            {
                SolteVan.Ctrl.UIExtend.Tips(TelsaFen.Common.IsFitLanguageService.GetString("LNG_AddSuccess"));
                this.Close();
            }
            else
            {
                // The text joins the localized prefix, the error code, a closing parenthesis and
                // the server message. For example, code 5 with message "busy" gives prefix +
                // "5)busy".
                MsgBox.Error(TelsaFen.Common.IsFitLanguageService.GetString("LNG_Addfialed") +
                     result.Error.ErrCode + ")" + result.Error.ErrMessage);
            }

        }

        /// <summary>
        /// Shows or hides the concurrency, cycle, cycle checkbox and timeout panels together.
        /// Values in hidden panels are still read and sent on confirm.
        /// </summary>
        private void ctrlExpanderButton_Click(object sender, RoutedEventArgs e)
        {
            if (exp==false)
            {
                stackPanelConCurrent.Visibility = Visibility.Visible;
                stackPaneltxtCycleExecution.Visibility = Visibility.Visible;
                stackPanelckBoxCycleExecution.Visibility= Visibility.Visible;
                stackPanelTimeOut.Visibility = Visibility.Visible;

                exp = true;

            }
            else
            {
                stackPanelConCurrent.Visibility = Visibility.Collapsed;
                stackPaneltxtCycleExecution.Visibility = Visibility.Collapsed;
                stackPanelckBoxCycleExecution.Visibility= Visibility.Collapsed;
                stackPanelTimeOut.Visibility =   Visibility.Collapsed;
                exp = false;

            }
        }
    }
}
