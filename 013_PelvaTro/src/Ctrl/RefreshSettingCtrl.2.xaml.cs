/*
 * Lets the user trigger a refresh by hand or switch on a countdown that raises AutoRefreshEvent
 * when it reaches zero. It stores the on/off state and interval in the shared XML config file. On
 * Loaded the saved setting is read and pushed into the checkbox and textbox, and setting the
 * textbox text then starts the countdown through the TextChanged handler. Checking the box, or
 * editing the interval while it is checked, saves the setting and restarts the countdown.
 * Unchecking stops it and saves. Saved entries are keyed by the type of the nearest enclosing
 * UserControl or Window.
 */
using TelsaFen;
using TelsaFen.Common;
using TelsaFen.Thread;
using SolteVan.Helper;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;

namespace PelvaTro.Ctrl
{
    /// <summary>
    /// 页面刷新自动配置
    /// </summary>
    public partial class RefreshSettingCtrl : UserControl
    {
        /// <summary>
        /// 刷新事件（立即刷新）
        /// </summary>
        public event EventHandler RefreshEvent;

        /// <summary>
        /// 自动刷新事件
        /// </summary>
        public event EventHandler AutoRefreshEvent;

        /// <summary>
        /// 停止刷新事件
        /// </summary>
        public event EventHandler StopRefreshEvent;

        /// <summary>
        /// 刷新配置
        /// </summary>
        private AutoRefreshConfig refreshConfig;

        public RefreshSettingCtrl()
        {
            InitializeComponent();
            // Loaded can fire more than once, but SetRefreshConfig reads the file only while
            // nothing has been read yet and the control is visible.
            this.Loaded += (sender, e) =>
            {
                SetRefreshConfig();
            };
        }

        /// <summary>
        /// 设置刷新配置
        /// </summary>
        private void SetRefreshConfig()
        {
            //配置为空并且可见时进行设置
            if (refreshConfig == null && this.Visibility == Visibility.Visible)
            {
                refreshConfig = ReadRefreshConfig();
                if (refreshConfig != null)
                {
                    if (refreshConfig.IsAuto)
                    {
                        chkAutoRefresh.IsChecked = true;
                        spRefreshTime.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        chkAutoRefresh.IsChecked = false;
                        spRefreshTime.Visibility = Visibility.Collapsed;
                    }
                    // Writing "0" first makes the next assignment a real text change, so
                    // TextChanged fires and, with the box already checked, starts the countdown
                    // even when the saved value equals the current text.
                    txtRefreshTime.Text = "0";
                    txtRefreshTime.Text = refreshConfig.Seconds.ToString();
                    tbkCountDownTime.Text = refreshConfig.Seconds.ToString();
                }
            }
        }

        /// <summary>
        /// 手动刷新
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            if (RefreshEvent != null)
            {
                RefreshEvent(this, e);
            }
        }

        /// <summary>
        /// 自动刷新
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void chkAutoRefresh_Click(object sender, RoutedEventArgs e)
        {
            // Checking goes through StartRefreshData, which saves the setting only for a positive
            // interval. Unchecking saves IsAuto false directly.
            if ((bool)chkAutoRefresh.IsChecked)
            {
                spRefreshTime.Visibility = Visibility.Visible;
                StartRefreshData();
            }
            else
            {
                spRefreshTime.Visibility = Visibility.Collapsed;
                StopRefreshData();
                SaveRefreshConfig();
            }
        }


        /// <summary>
        /// 改变刷新时间
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void txtRefreshTime_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Each valid edit while the box is checked saves the new interval and restarts the
            // countdown from the full value.
            if ((bool)chkAutoRefresh.IsChecked)
            {
                StartRefreshData();
            }
        }

        #region 内部方法
        private void StartRefreshData()
        {
            if (!(bool)chkAutoRefresh.IsChecked)
            {
                return;
            }
            int seconds = 0;
            // Zero or negative numbers change nothing. Non-numeric text is reset to "0", and that
            // edit re-enters this method through TextChanged, where it does nothing.
            if (int.TryParse(txtRefreshTime.Text, out seconds))
            {
                if (seconds > 0)
                {
                    tbkCountDownTime.Text = seconds.ToString();
                    SaveRefreshConfig();
                    StartRefreshTick(seconds);
                }
            }
            else
            {
                tbkCountDownTime.Text = "0";
                txtRefreshTime.Text = "0";
            }
        }

        /// <summary>
        /// 重置刷新倒计时（外部操作调用）
        /// </summary>
        public void ResetRefreshTick()
        {
            // The work is queued on the Dispatcher, so outside callers on any thread can reset the
            // countdown. It restarts only when the box is checked and the text holds a positive
            // number.
            this.Dispatcher.BeginInvoke(new Action(delegate
            {
                int seconds = 0;
                if ((bool)chkAutoRefresh.IsChecked &&
                    int.TryParse(txtRefreshTime.Text, out seconds) && seconds > 0)
                {
                    StartRefreshTick(seconds);
                }
            }));
        }

        /// <summary>
        /// 停止自动刷新倒计时
        /// </summary>
        public void StopRefreshData()
        {
            // Removes the timer registered under this control before notifying listeners.
            TimerRegister.RemoveTimer(this);
            if (StopRefreshEvent != null)
            {
                StopRefreshEvent(this, new EventArgs());
            }
        }

        private void SaveRefreshConfig()
        {
            AutoRefreshConfig refreshCfg = new AutoRefreshConfig(GetCtrlName());
            refreshCfg.IsAuto = (bool)chkAutoRefresh.IsChecked;
            refreshCfg.Seconds = Convert.ToInt32(txtRefreshTime.Text);
            SaveRefreshConfig(refreshCfg);
        }

        private AutoRefreshConfig ReadRefreshConfig()
        {
            try
            {
                // Returns the first entry whose Id equals this control's key. It returns null when
                // there is no match, or after logging any read failure.
                string name = GetCtrlName();
                XMLProcess xmlProcess = new XMLProcess(GarnoViaXmlPath.ConfigXmlFilePath);
                List<AutoRefreshConfig> refreshConfigs = xmlProcess.Read<AutoRefreshConfig>();
                if (refreshConfigs != null && refreshConfigs.Count > 0)
                {
                    foreach (AutoRefreshConfig config in refreshConfigs)
                    {
                        if (config.Id == name)
                        {
                            return config;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.Exception(ex);
            }
            return null;
        }

        private void SaveRefreshConfig(AutoRefreshConfig refreshConfig)
        {
            try
            {
                XMLProcess xmlProcess = new XMLProcess(GarnoViaXmlPath.ConfigXmlFilePath);
                xmlProcess.Save<AutoRefreshConfig>(refreshConfig);
            }
            catch (Exception ex)
            {
                LogHelper.Exception(ex);
            }
        }

        /// <summary>
        /// 查找对应的UserControl
        /// </summary>
        /// <returns></returns>
        private string GetCtrlName()
        {
            // Walks up the logical Parent chain until it finds a UserControl or Window. Every
            // instance hosted in the same host type therefore shares one saved entry, such as a
            // host type named X saving under "X_RefreshConfig". If none is found, the key uses
            // this control's own type name.
            FrameworkElement parent = this.Parent as FrameworkElement;
            while (parent != null)
            {
                if ((parent is UserControl) || (parent is Window))
                {
                    return parent.GetType().Name + "_RefreshConfig";
                }
                parent = parent.Parent as FrameworkElement;
            }
            return this.GetType().Name + "_RefreshConfig";
        }

        private void StartRefreshTick(int seconds)
        {
            // The interval is passed in milliseconds, so 30 seconds becomes 30000. The remaining
            // milliseconds are shown as whole seconds through a synchronous Dispatcher.Invoke.
            TimerRegister.RegisterCountDownTimer(this, delegate(TimerObject timer)
            {
                this.Dispatcher.Invoke(new Action(delegate
                {
                    tbkCountDownTime.Text = Convert.ToInt32(timer.CountDownRemainTime / 1000).ToString();
                }));

                // AutoRefreshEvent is raised from the timer callback, outside the
                // Dispatcher.Invoke, so handlers that touch UI must marshal to the UI thread
                // themselves.
                if (timer.CountDownRemainTime <= 0)//时间到触发刷新
                {
                    if (AutoRefreshEvent != null)
                    {
                        AutoRefreshEvent(this, new EventArgs());
                    }
                }
            }, seconds * 1000, true);
        }
        #endregion
    }
}
