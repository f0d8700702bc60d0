using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using SolteVan.Ctrl;
using SolteVan.Windows;
using FenroRen.Alarm.VM;
using FenroRen.Alarm.Manager;
using FenroRen.User.Mananager;

namespace LanmeRix.Windows
{
    /// <summary>
    /// Interaction logic for ConfirmAlarmWindow.xaml
    /// </summary>
    public partial class ConfirmAlarmWindow : IsFitWindow
    {
        /// <summary>
        /// Stays null when the parameterless constructor is used; the confirm click then fails at
        /// the Count read, so callers must pass the list.
        /// </summary>
        List<AlarmVM> lstConfirmAlarms = null;
        /// <summary>
        /// default constructor.
        /// </summary>
        public ConfirmAlarmWindow()
        {
            InitializeComponent();
            tbkUserName.Text = UserManager.Instance.UserName;
            // The progress border binds to this model, so only the percentage, current and total
            // shown there follow the background loop.
            brdProgress.DataContext = alarmProcess;
            Loaded += new RoutedEventHandler(ConfirmAlarmWindow_Loaded);
            // Cleared here so that a newly opened window always accepts the first OK click.
            isRuning = false;
        }

        /// <summary>
        /// construct with the confirmation alarm lst.
        /// </summary>
        /// <param name="lstAlarm">confirmation alarm lst.</param>
        public ConfirmAlarmWindow(List<AlarmVM> lstAlarm)
            : this()
        {
            lstConfirmAlarms = lstAlarm;
        }

        /// <summary>
        /// when window loaded then focus the remark box.
        /// </summary>
        /// <param name="sender">parameter sender.</param>
        /// <param name="e">parameter e.</param>
        void ConfirmAlarmWindow_Loaded(object sender, RoutedEventArgs e)
        {
            txtRemark.Focus();
        }

        AlarmProcess alarmProcess = new AlarmProcess();
        /// <summary>
        /// check for close, no need to excute close UI logic.
        /// </summary>
        bool isCancel = false;
        /// <summary>
        /// check for current processing
        /// </summary>
        bool isRuning = false;
        /// <summary>
        /// event: cancel
        /// </summary>
        /// <param name="sender">parameter sender</param>
        /// <param name="e">parameter e</param>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            // Set before DialogResult so that the background loop sees it and never sets
            // DialogResult a second time.
            isCancel = true;
            this.DialogResult = false;
        }

        /// <summary>
        /// event: confirm
        /// </summary>
        /// <param name="sender">parameter sender</param>
        /// <param name="e">parameter e</param>
        private void btnConfirm_Click(object sender, RoutedEventArgs e)
        {
            // A second OK click while the loop runs would start a second pass over the same
            // alarms.
            if (isRuning)
            {
                return;
            }
            else if (MsgBox.Question(TelsaFen.Common.IsFitLanguageService.GetString("LNG_CustomKey19")) == MessageBoxResult.Yes)
            {
                isRuning = true;
                // Resets the counter to 0 of N before the border becomes visible, so no stale
                // figures show.
                alarmProcess.SetTotal(lstConfirmAlarms.Count);
                brdProgress.Visibility = Visibility.Visible;
                // The remark is read here on the UI thread, because the background task must not
                // touch the text box.
                string remark = txtRemark.Text.Trim();
                TelsaFen.Thread.TaskEx.Start(() =>
                {
                    bool failed = false;
                    foreach (AlarmVM alarm in this.lstConfirmAlarms)
                    {
                        // Checked before each alarm, so Cancel stops the loop between alarms; an
                        // alarm already being confirmed still finishes.
                        if (this.isCancel)
                        {
                            break;
                        }
                        var confirmResult = this.ConfirmAlarm(alarm, remark);
                        if (!confirmResult)
                        {
                            // The loop stops at the first failure; alarms before it stay confirmed
                            // and the window stays open with the partial count.
                            failed = true;
                            MsgBox.Error(TelsaFen.Common.IsFitLanguageService.GetString("LNG_AlarmConfirmationFailedM"));
                            break;
                        }
                        this.alarmProcess.IncreaseProcess(1);
                    }

                    if (!failed && !this.isCancel)
                    {
                        // A short pause lets the last progress update reach the screen before the
                        // dialog closes.
                        System.Threading.Thread.Sleep(50);
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            // Checked again on the UI thread, since Cancel may have set
                            // DialogResult to false after the first check.
                            if (!this.isCancel)
                            {
                                this.DialogResult = true;
                            }
                        }));
                    }

                    return null;
                }, null);
            }
        }

        /// <summary>
        /// confirm alarm.
        /// </summary>
        /// <param name="alarmVM">alarm entity.</param>
        /// <param name="remark">remark.</param>
        /// <returns>result.</returns>
        private bool ConfirmAlarm(AlarmVM alarmVM, string remark)
        {
            return AlarmManager.Instance.ComfirAlarm(alarmVM, remark);
        }
    }
}
