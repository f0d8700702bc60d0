/*
 * Backs a refresh toolbar that raises RefreshEvent on a manual click and AutoRefreshEvent each
 * time a countdown timer registered with TimerRegister reaches zero. Unchecking auto-refresh, or a
 * call to StopRefreshData, removes the timer and raises StopRefreshEvent. The auto flag and
 * interval are saved in the XML config file under a key built from the nearest enclosing
 * UserControl or Window type. After a manual refresh, host code calls ResetRefreshTick to restart
 * the countdown.
 */
using FenroRen;
using FenroRen.ObjM;
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using System.Windows;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Effects;
using TelsaFen.Common;
using FenroRen.Template.Model;
using SolteVan.Helper;
using TelsaFen.Thread;

namespace PelvaTro.Ctrl
{
    /// <summary>
    /// RefreshSettingCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class RefreshSettingCtrl : UserControl
    {
        /// <summary>
        /// 手动刷新事件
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
        /// Cached settings. This stays null until a read finds a matching entry, and while it is
        /// null every Loaded tries the read again.
        /// </summary>
        private AutoRefreshConfig refreshConfig;


        public RefreshSettingCtrl()
        {
            InitializeComponent();
            // The read waits for Loaded so that the control already has a Parent when GetCtrlName
            // builds the config key.
            this.Loaded += (sender, e) =>
            {
                SetRefreshConfig();
            };
        }

        private void SetRefreshConfig()
        {
            // A hidden control skips the read, so its checkbox and text keep their XAML defaults.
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

                    // Setting "0" first makes sure the next assignment really changes Text. That
                    // raises TextChanged, and with the box already checked it calls
                    // StartRefreshData, so a saved auto setting of, say, 30 seconds starts its
                    // timer on load.
                    txtRefreshTime.Text = "0";
                    txtRefreshTime.Text = refreshConfig.Seconds.ToString();
                    tbkCountDownTime.Text = refreshConfig.Seconds.ToString();
                }
            }

        }


        #region 事件相应

        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            if (RefreshEvent != null)
            {
                RefreshEvent(this, e);
            }
        }

        private void chkAutoRefresh_Click(object sender, RoutedEventArgs e)
        {
            if (chkAutoRefresh.IsChecked.Value)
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
        /// Each edit restarts the countdown while auto mode is on, so typing "30" one key at a time
        /// starts at 3 and then restarts at 30.
        /// </summary>
        private void txtRefreshTime_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (chkAutoRefresh.IsChecked.Value)
            {
                StartRefreshData();
            }
        }
        #endregion

        #region 自动刷新处理
        private void StartRefreshData()
        {
            if (!chkAutoRefresh.IsChecked.Value)
            {
                return;
            }
            int nSeconds = 0;
            // Zero or a negative number leaves the timer and the saved config untouched.
            if (int.TryParse(txtRefreshTime.Text, out nSeconds))
            {
                if (nSeconds > 0)
                {
                    tbkCountDownTime.Text = nSeconds.ToString();
                    SaveRefreshConfig();
                    StartRefreshTick(nSeconds);
                }
            }
            else
            {
                // Text that is not a number is reset to "0". This raises TextChanged again, which
                // parses 0 and does nothing.
                tbkCountDownTime.Text = "0";
                txtRefreshTime.Text = "0";
            }
        }

        /// <summary>
        /// 刷新重置。
        /// 如果是人工触发刷新，那么重新计时。
        /// </summary>
        public void ResetRefreshTick()
        {
            // BeginInvoke lets callers on any thread use this method, because the checkbox and
            // text box are only read on the UI thread.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                int nSeconds = 0;
                if (chkAutoRefresh.IsChecked.Value && int.TryParse(txtRefreshTime.Text, out nSeconds))
                {
                    if (nSeconds > 0)
                    {
                        StartRefreshTick(nSeconds);
                    }
                }
            }));
        }

        /// <summary>
        /// 停止自动刷新
        /// </summary>
        public void StopRefreshData()
        {
            // Removes the timer registered with this control as its owner.
            TimerRegister.RemoveTimer(this);
            if (StopRefreshEvent != null)
            {
                StopRefreshEvent(this, new EventArgs());
            }
        }
        #endregion

        #region 刷新配置项
        /// <summary>
        /// 保存配置项
        /// </summary>
        private void SaveRefreshConfig()
        {
            AutoRefreshConfig config = new AutoRefreshConfig(GetCtrlName());
            config.IsAuto = chkAutoRefresh.IsChecked.Value;
            config.Seconds = Convert.ToInt32(txtRefreshTime.Text);
            SaveRefreshConfig(config);
        }

        /// <summary>
        /// 读取刷新配置项
        /// </summary>
        private AutoRefreshConfig ReadRefreshConfig()
        {
            try
            {
                string sCtrlName = GetCtrlName();

                // Reads every AutoRefreshConfig entry and returns the first whose Id matches. Any
                // exception is logged and ends in null.
                XMLProcess process = new XMLProcess(GarnoViaXmlPath.ConfigXmlFilePath);
                List<AutoRefreshConfig> configs = process.Read<AutoRefreshConfig>();
                if (configs != null && configs.Count > 0)
                {
                    foreach (AutoRefreshConfig config in configs)
                    {
                        if (config.Id == sCtrlName)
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

        /// <summary>
        /// 保存刷新配置
        /// </summary>
        private void SaveRefreshConfig(AutoRefreshConfig refreshConfig)
        {
            try
            {
                XMLProcess process = new XMLProcess(GarnoViaXmlPath.ConfigXmlFilePath);
                process.Save<AutoRefreshConfig>(refreshConfig);
            }
            catch (Exception ex)
            {
                LogHelper.Exception(ex);
            }

        }

        /// <summary>
        /// 获取上一级控件的类型
        /// </summary>
        /// <returns></returns>
        private string GetCtrlName()
        {
            // Walks up the logical parents. Inside a UserControl named MainPage the key is
            // "MainPage_RefreshConfig". With no such ancestor, the key falls back to
            // "RefreshSettingCtrl_RefreshConfig". Two of these controls in the same host share one
            // key.
            FrameworkElement element = (this.Parent as FrameworkElement);
            while (element != null)
            {
                if (element is UserControl || element is Window)
                {
                    return element.GetType().Name + "_RefreshConfig";
                }

                element = element.Parent as FrameworkElement;
            }

            return this.GetType().Name + "_RefreshConfig";
        }
        #endregion

        #region 刷新相关方法
        private void StartRefreshTick(int seconds)
        {
            // Registers a countdown of seconds * 1000 milliseconds, owned by this control, so it
            // can be removed again through TimerRegister.RemoveTimer(this).
            TimerRegister.RegisterCountDownTimer(this,
                timer =>
                {
                    //获取倒计时。
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        // Invoke moves the label update onto the UI thread and shows the remaining
                        // milliseconds as whole seconds.
                        tbkCountDownTime.Text = Convert.ToInt32(timer.CountDownRemainTime / 1000).ToString();
                    }));
                    
                    // The event is raised outside the Dispatcher call, so handlers run on
                    // whichever thread runs this callback.
                    if (timer.CountDownRemainTime <= 0)
                    {
                        //倒计时结束。发出刷新事件。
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
