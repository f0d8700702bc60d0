/*
 * Lets the user create or edit one timer task held in a JsTimerCondition. The constructor picks
 * the model: the caller's object in edit mode, or a new one with defaults in add mode. When the
 * window loads, it copies that model into the controls. Setting each control raises the handlers
 * below, which switch panels and keep ScheduleTypeStr, TimePointType, type and enable up to date.
 * The confirm handler then checks the inputs, builds the schedule string for the chosen rule type,
 * and writes the result into jsTimerModel for the caller to read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Media = System.Windows.Media;
using SWC = System.Windows.Controls;
using SWD = System.Windows.Documents;
using SWM = System.Windows.Media;

using FenroRen;
using FenroRen.CFG;
using IsFitDomain;
using IsFitDomain.Common;
using TelsaFen;
using TelsaFen.Common;
using SolteVan.Ctrl;
using SolteVan.Windows;
using SolteVan;
using System.Timers;
using System.ComponentModel;

namespace SoltaRo.UI.Win
{
    /// <summary>
    /// 定时任务 编辑
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class TimerEditWin : IsFitWindow
    {
        /// <summary>
        /// 窗口是否已经加载
        /// </summary>
        bool beLoaded = false;
        /// <summary>
        /// 定时任务数据
        /// </summary>
        public JsTimerCondition jsTimerModel = null;
        /// <summary>
        /// 定时规则配置
        /// </summary>
        TimerRuleConfig timerRuleConfigView;
        /// <summary>
        /// 时间点类型
        /// </summary>
        string TimePointType = "day";
        /// <summary>
        /// 操作类型 add  edit
        /// </summary>
        string ActionStr = "";
        /// <summary>
        /// 定时规则类型 simple point cron
        /// </summary>
        string ScheduleTypeStr = "simple";
        public TimerEditWin(JsTimerCondition _jsTimerModel, string action, TimerRuleConfig _timerRuleConfigView)
        {
            InitializeComponent();
            timerRuleConfigView = _timerRuleConfigView;
            // Only "edit" and "add" (any casing) are recognized. In edit mode the caller's object
            // is kept and changed in place; its schedule_type is written only on confirm.
            if (action.ToLower() == "edit")
            {
                this.ActionStr = "edit";
                this.jsTimerModel = _jsTimerModel;
                // If schedule_type is not simple, point or cron, Loaded checks no rule radio, and
                // confirm handles the task through its cron branch.
                this.ScheduleTypeStr = _jsTimerModel.schedule_type;
            }
            else if (action.ToLower() == "add")
            {
                this.ActionStr = "add";
                // New tasks start as a System timer with a simple schedule of "0", no initial
                // delay, and enabled.
                this.jsTimerModel = new JsTimerCondition();
                jsTimerModel.type = "System";
                jsTimerModel.schedule_type = "simple";
                jsTimerModel.schedule = "0";
                jsTimerModel.initialDelay = 0;
                jsTimerModel.enable = 1;
            }

            // Controls are filled in Loaded rather than here, so their change events arrive after
            // beLoaded is set and are not ignored.
            this.Loaded += new System.Windows.RoutedEventHandler(TimerEditWin_Loaded);
        }

        /// <summary>
        /// 窗口加载完成
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void TimerEditWin_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // This must be set before any IsChecked or SelectedIndex below. Those assignments
            // raise the handlers that switch the visible panel and record the schedule type.
            beLoaded = true;
            if (this.ActionStr.ToLower() == "edit")
            {
                #region 编辑数据加载
                this.txtName.Text = this.jsTimerModel.name;
                // Index 0 is System, and any other type shows index 1. The selection handler then
                // writes type back from the displayed text.
                this.cboxTimerType.SelectedIndex = this.jsTimerModel.type == "System" ? 0 : 1;
                //处理时间数据


                if (jsTimerModel.schedule_type == "simple")
                {
                    this.StaticTimeLong.IsChecked = true;
                    this.txtStaticTimeLongValue.Text = this.jsTimerModel.schedule;
                }
                else if (jsTimerModel.schedule_type == "point")
                {
                    this.TimeDot.IsChecked = true;
                    // A point schedule is space-separated: seconds, minutes, hours, day of month,
                    // month, day of week. It needs at least three fields separated by single
                    // spaces, or the indexes below shift or fail. For example, "30 15 08 ? * *"
                    // gives s=30, M=15, H=08 and the time "08:15:30".
                    string timestr = this.jsTimerModel.schedule.Trim();
                    string[] strarray = timestr.Split(' ');

                    string s = strarray[0];
                    string M = strarray[1];
                    string H = strarray[2];
                    this.cboxTimeDotValue3.Time = H + ":" + M + ":" + s;

                    // "? * *" must be tested before "? *", because every daily string also
                    // contains "? *".
                    if (timestr.Contains("? * *"))
                    {
                        this.cboxTimeDotValue1.SelectedIndex = 0;
                    }
                    else if (timestr.Contains("? *"))
                    {
                        // The index is set before the value because the index handler replaces
                        // cboxTimeDotValue2's items and selects item 0. For example, "30 15 08 ? *
                        // 2" then selects the entry whose value is "2".
                        this.cboxTimeDotValue1.SelectedIndex = 1;
                        this.cboxTimeDotValue2.SelectedValue = strarray[5];
                    }
                    else
                    {
                        // Monthly strings look like "30 15 08 10 * ?", so field 3 ("10") is the
                        // day of the month.
                        this.cboxTimeDotValue1.SelectedIndex = 2;
                        this.cboxTimeDotValue2.SelectedValue = strarray[3];
                    }
                }
                else if (jsTimerModel.schedule_type == "cron")
                {
                    this.RdCRON.IsChecked = true;
                    this.txtRdValue.Text = this.jsTimerModel.schedule;
                }

                // The delay is shown for every type, although TimeDot_Checked disables the box in
                // point mode.
                this.txtinitialDelay.Text = this.jsTimerModel.initialDelay.ToString();
                if (this.jsTimerModel.enable == 1)
                {
                    // Each radio's handler writes enable back to the same value it already has.
                    this.staticRun.IsChecked = true;
                }
                else
                {
                    this.staticPause.IsChecked = true;
                }
                #endregion
            }
            else
            {
                // Add mode keeps the new model's defaults. Checking these radios shows the simple
                // panel and confirms enable = 1.
                this.StaticTimeLong.IsChecked = true;
                this.staticRun.IsChecked = true;
            }
        }
        /// <summary>
        /// 静态 时间 段
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void StaticTimeLong_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            // Checked events raised by the initial XAML state before Loaded are ignored, so they
            // cannot hide panels or change the schedule type early.
            if (beLoaded)
            {
                this.txbStaticTime.Visibility = System.Windows.Visibility.Visible;
                this.spanStaticTimeLong.Visibility = System.Windows.Visibility.Visible;
                this.txbTimeDot.Visibility = System.Windows.Visibility.Collapsed;
                this.spanTimeDot.Visibility = System.Windows.Visibility.Collapsed;
                this.txbCRON.Visibility = System.Windows.Visibility.Collapsed;
                this.spanCRON.Visibility = System.Windows.Visibility.Collapsed;
                this.txtinitialDelay.IsEnabled = true;
                ScheduleTypeStr = "simple";
            }
        }
        /// <summary>
        /// 触发时间点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TimeDot_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (beLoaded)
            {
                this.txbStaticTime.Visibility = System.Windows.Visibility.Collapsed;
                this.spanStaticTimeLong.Visibility = System.Windows.Visibility.Collapsed;
                this.txbTimeDot.Visibility = System.Windows.Visibility.Visible;
                this.spanTimeDot.Visibility = System.Windows.Visibility.Visible;
                this.txbCRON.Visibility = System.Windows.Visibility.Collapsed;
                this.spanCRON.Visibility = System.Windows.Visibility.Collapsed;
                // The delay box is disabled for time points, but confirm still parses and saves
                // its text.
                this.txtinitialDelay.IsEnabled = false;
                ScheduleTypeStr = "point";
            }
        }
        /// <summary>
        /// cron 表达式 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void RdCRON_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (beLoaded)
            {
                this.txbStaticTime.Visibility = System.Windows.Visibility.Collapsed;
                this.spanStaticTimeLong.Visibility = System.Windows.Visibility.Collapsed;
                this.txbTimeDot.Visibility = System.Windows.Visibility.Collapsed;
                this.spanTimeDot.Visibility = System.Windows.Visibility.Collapsed;
                this.txbCRON.Visibility = System.Windows.Visibility.Visible;
                this.spanCRON.Visibility = System.Windows.Visibility.Visible;
                this.txtinitialDelay.IsEnabled = true;
                ScheduleTypeStr = "cron";
            }
        }
        /// <summary>
        /// 定时器类型
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cboxTimerType_SelectionChanged(object sender, SWC.SelectionChangedEventArgs e)
        {
            if (beLoaded)
            {
                // The type comes from matching the selected item's text against localized strings.
                // If neither string matches, type keeps its previous value.
                if (this.cboxTimerType.SelectedValue.ToString().Contains(IsFitLanguageService.GetString("LNG_CustomKey1005")))
                {
                    jsTimerModel.type = "System";
                }
                else if (this.cboxTimerType.SelectedValue.ToString().Contains(IsFitLanguageService.GetString("LNG_Device")))
                {
                    jsTimerModel.type = "Device";
                }
            }
        }
        /// <summary>
        /// 触发时间点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cboxTimeDotValue1_SelectionChanged(object sender, SWC.SelectionChangedEventArgs e)
        {
            if (beLoaded)
            {
                // The option matched by LNG_CustomKey550 means daily. The second combo is hidden,
                // and a negative left margin moves the time picker into its place.
                if (this.cboxTimeDotValue1.SelectedValue.ToString().Contains(IsFitLanguageService.GetString("LNG_CustomKey550")))
                {
                    this.cboxTimeDotValue2.Visibility = System.Windows.Visibility.Collapsed;
                    this.cboxTimeDotValue3.Margin = new System.Windows.Thickness(-75, 5, 5, 5);
                    TimePointType = "day";
                }
                else
                {
                    this.cboxTimeDotValue2.Visibility = System.Windows.Visibility.Visible;
                    this.cboxTimeDotValue3.Margin = new System.Windows.Thickness(5, 5, 5, 5);
                    if (this.cboxTimeDotValue1.SelectedValue.ToString().Contains(IsFitLanguageService.GetString("LNG_CustomKey1003")))
                    {
                        // Weekday numbers run from Sunday = 1 to Saturday = 7. These numbers go
                        // into the sixth field of the schedule.
                        Dictionary<string, string> dic = new Dictionary<string, string>();
                        dic.Add(IsFitLanguageService.GetString("LNG_Sunday"), "1");
                        dic.Add(IsFitLanguageService.GetString("LNG_Monday"), "2");
                        dic.Add(IsFitLanguageService.GetString("LNG_Tuesdays"), "3");
                        dic.Add(IsFitLanguageService.GetString("LNG_Wednesday"), "4");
                        dic.Add(IsFitLanguageService.GetString("LNG_Thursday"), "5");
                        dic.Add(IsFitLanguageService.GetString("LNG_Fridays"), "6");
                        dic.Add(IsFitLanguageService.GetString("LNG_Saturday"), "7");
                        this.cboxTimeDotValue2.ItemsSource = dic;
                        TimePointType = "week";
                    }
                    else
                    {
                        Dictionary<string, string> dic = new Dictionary<string, string>();
                        // Day 31 is offered for every month. Each label is the number followed by
                        // a localized suffix, and each value is the plain number.
                        for (int i = 1; i <= 31; i++)
                        {
                            dic.Add(i.ToString() + IsFitLanguageService.GetString("LNG_CustomKey1006"), i.ToString());
                        }
                        this.cboxTimeDotValue2.ItemsSource = dic;
                        TimePointType = "month";
                    }
                    // Selecting item 0 each time the list is rebuilt leaves a valid choice in the
                    // second combo, so confirm can read its value.
                    this.cboxTimeDotValue2.SelectedIndex = 0;
                }
            }
        }
        /// <summary>
        /// 状态
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void staticRun_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (beLoaded)
            {
                // In edit mode this changes the caller's object at once, before confirm runs.
                jsTimerModel.enable = 1;
            }
        }
        private void staticPause_Checked(object sender, System.Windows.RoutedEventArgs e)
        {
            if (beLoaded)
            {
                jsTimerModel.enable = 0;
            }
        }


        private void btnConfirm_Checked(object sender, System.Windows.RoutedEventArgs e)
        {

            // Whitespace-only names are rejected, but the name is saved untrimmed at the end.
            if (this.txtName.Text.Trim() == "")
            {
                MsgBox.Information(IsFitLanguageService.GetString("LNG_CustomKey1007"));
                return;
            }
            string schedule = "0";
            if (ScheduleTypeStr == "simple")
            {
                int intCount = 0;
                // The value only has to parse as an Int32, so negative numbers pass. The trimmed
                // text is stored rather than the parsed number, so "007" stays "007".
                if (!Int32.TryParse(this.txtStaticTimeLongValue.Text.Trim(), out intCount))
                {
                    MsgBox.Information(IsFitLanguageService.GetString("LNG_CustomKey1008"));
                    return;
                }
                schedule = this.txtStaticTimeLongValue.Text.Trim();
            }
            else if (ScheduleTypeStr == "point")
            {
                // The picker's Time is read as "H:M:s" and rebuilt in the reverse order. For
                // example, "08:15:30" gives "30 15 08 ? * *" daily, "30 15 08 ? * 2" for Monday,
                // or "30 15 08 10 * ?" for day 10.
                string[] strarray = this.cboxTimeDotValue3.Time.Split(':');
                string H = strarray[0];
                string M = strarray[1];
                string s = strarray[2];

                // TimePointType stays "day" unless the time-point combo handler has changed it.
                if (TimePointType == "day")
                {
                    schedule = s + " " + M + " " + H + " ? * *";
                }
                else if (TimePointType == "week")
                {
                    schedule = s + " " + M + " " + H + " ? * " + cboxTimeDotValue2.SelectedValue.ToString();
                }
                else
                {
                    schedule = s + " " + M + " " + H + " " + cboxTimeDotValue2.SelectedValue.ToString() + " * ?";
                }

            }
            else
            {
                // The only check on a cron expression is that it contains a space. It is stored as
                // typed, without trimming.
                if (!this.txtRdValue.Text.Contains(" "))
                {
                    MsgBox.Information(IsFitLanguageService.GetString("LNG_CustomKey1009"));
                    return;
                }
                schedule = this.txtRdValue.Text;
            }
            int initialDelay = 0;

            // The delay is parsed for every rule type. Int32.TryParse accepts surrounding
            // whitespace here, so no Trim is needed.
            if (!Int32.TryParse(this.txtinitialDelay.Text, out initialDelay))
            {
                MsgBox.Information(IsFitLanguageService.GetString("LNG_CustomKey1010"));
                return;
            }
            // schedule, schedule_type, initialDelay and name are written only after every check has
            // passed. type and enable were already set by the handlers as the user changed them.
            this.jsTimerModel.schedule_type = ScheduleTypeStr;
            this.jsTimerModel.schedule = schedule;
            this.jsTimerModel.initialDelay = initialDelay;
            this.jsTimerModel.name = this.txtName.Text;
        }
    }
}
