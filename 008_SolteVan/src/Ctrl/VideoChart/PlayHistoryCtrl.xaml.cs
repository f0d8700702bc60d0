/*
 * Replays stored history for a set of measurement channels over a chosen time range, moving a
 * chart and a timeline through the data step by step. After CheckTime accepts the range,
 * OnQueryData builds a new HistoryChartDatas and starts a background task that fetches the data
 * one day at a time. It then switches to the chart view and starts a 360 ms DispatcherTimer that
 * advances the playback cursor. Timeline events move the cursor, and a double-click opens an
 * independent copy in a MaximizeWindow. Closing stops the timer and fades the control out before
 * OnCtrlClosed is raised.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using FenroRen.Alarm.JsObj;
using FenroRen.ObjM;
using FenroRen.ObjM.JsObj;
using FenroRen.ObjM.Manager;
using TelsaFen.Animation;
using TelsaFen.Common;
using SolteVan.Windows;
using Visifire.Charts;

namespace SolteVan.Ctrl.VideoChart
{
    /// <summary>
    /// PlayHistoryCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class PlayHistoryCtrl : UserControl
    {

        /// <summary>
        /// Raised only after the fade-out started in btnColse_Click completes, carrying that
        /// click's event args.
        /// </summary>
        public event EventHandler OnCtrlClosed;
       

        /// <summary>
        /// Set by the list constructor, or assigned directly by OnMaxiSize for the copy; the
        /// parameterless constructor leaves it null, so it must be filled before OnQueryData or
        /// OnMaxiSize run.
        /// </summary>
        List<HistoryChartDataModel> lstHistoryChartModel;

        /// <summary>
        /// Replaced on every query by StartTimer and stopped by StopPlay; it drives playback
        /// through timer_Tick.
        /// </summary>
        DispatcherTimer timer;

        /// <summary>
        /// Rebuilt on each query and shared between the background fetch task, which calls AddData,
        /// and the UI-thread handlers, which call SetCurrentTime and MoveNext.
        /// </summary>
        HistoryChartDatas historyChartDatas;
        /// <summary>
        /// End of the queried range; timer_Tick moves the timeline here once MoveNext returns null.
        /// </summary>
        DateTime endTime;

        /// <summary>
        /// Holds at most one open maximized window; the WindowClosed handler clears it so the next
        /// double-click creates a new one.
        /// </summary>
        MaximizeWindow maximizeWindow;

        /// <summary>
        /// Set to false on the copy shown in the maximized window, so double-clicking inside that
        /// copy does not open another window.
        /// </summary>
        private bool canMaximize = true;
        public bool CanMaximize
        {
            get { return canMaximize; }
            set { canMaximize = value; }
        }
        public PlayHistoryCtrl()
        {
            InitializeComponent();
            Init();
        }

        public PlayHistoryCtrl(List<MultiChartModel> lstChartModel)
            : this()
        {
            lstHistoryChartModel = new List<HistoryChartDataModel>();

            // Each MultiChartModel becomes one HistoryChartDataModel, keyed by its source object
            // id and mete id.
            foreach (MultiChartModel item in lstChartModel)
            {
                var itemModel = new HistoryChartDataModel()
                {
                    ObjId = item.DataChannel.ObjSource.Id,
                    MeteId = item.DataChannel.MeteId,
                    TitleName = item.TitleName
                };
                lstHistoryChartModel.Add(itemModel);
            }
        }


        void Init()
        {
            // The default range is the last 24 hours, which passes CheckTime's 10-day limit.
            this.dpStartTime.SelectTime = DateTime.Now.AddDays(-1);
            this.dpEndTime.SelectTime = DateTime.Now;

            this.PreviewMouseDoubleClick += PlayHistoryCtrl_PreviewMouseDoubleClick;
            ctrlPlayTimeline.ProgressChanded += ctrlPlayTimeline_ProgressChanded;
            ctrlPlayTimeline.PausePlay += ctrlPlayTimeline_PausePlay;
            ctrlPlayTimeline.ResumePlay += ctrlPlayTimeline_ResumePlay;

            AnimationHelper.DoublueAnimation(this, OpacityProperty, 0.0, 1.0, 0.5);
        }

        void PlayHistoryCtrl_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            OnMaxiSize();
            // Marking the event handled keeps the double-click from also reaching the child
            // controls.
            e.Handled = true;
        }

        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            if (!CheckTime())
            {
                return;
            }
            OnQueryData();
        }

        private void btnColse_Click(object sender, RoutedEventArgs e)
        {
            StopPlay();
            // The timer is stopped first so no ticks run during the fade, and the close event is
            // raised only in the animation's completion callback.
            AnimationHelper.DoublueAnimation(this, OpacityProperty, 1, 0, 0.5, (obj, args) =>
            {
                if (OnCtrlClosed != null)
                {
                    OnCtrlClosed(this, e);
                }
            });
        }

        private void btnShowCondition_Click(object sender, RoutedEventArgs e)
        {
            // This only swaps visibility; the playback timer keeps its current state.
            ShowChart(false);
        }

        void ctrlPlayTimeline_ResumePlay(object sender, ProgressEventArgs args)
        {
            // Resuming moves the data cursor to the timeline's time, so playback continues from
            // wherever the user left the timeline.
            this.historyChartDatas.SetCurrentTime(args.Time);
        }

        /// <summary>
        /// Pausing needs no work here because timer_Tick checks IsPaused on every tick.
        /// </summary>
        void ctrlPlayTimeline_PausePlay(object sender, ProgressEventArgs args)
        {
        }

        void ctrlPlayTimeline_ProgressChanded(object sender, ProgressEventArgs args)
        {
            PlayTimelineCtrl timeline = sender as PlayTimelineCtrl;
            if (timeline != null)
            {
                // Without loaded data, the timeline is sent back to its start time instead of
                // moving the chart.
                if (historyChartDatas.HasData())
                {
                    historyChartDatas.SetCurrentTime(args.Time);
                }
                else
                {
                    timeline.IncreasePlayTime(timeline.StartTime, false);
                }
            }
        }

        /// <summary>
        /// 最大化
        /// </summary>
        void OnMaxiSize()
        {
            if (CanMaximize)
            {
                if (maximizeWindow == null)
                {
                    // The copy gets cloned channel models, so its queries and playback do not
                    // share data objects with this control.
                    PlayHistoryCtrl ctrl = new PlayHistoryCtrl();
                    ctrl.CanMaximize = false;

                    List<HistoryChartDataModel> lstCTrls = new List<HistoryChartDataModel>();
                    foreach (var item in this.lstHistoryChartModel)
                    {
                        lstCTrls.Add(item.Clone());
                    }
                    ctrl.lstHistoryChartModel = lstCTrls;
                    ctrl.dpStartTime.SelectTime = this.dpStartTime.SelectTime;
                    ctrl.dpEndTime.SelectTime = this.dpEndTime.SelectTime;

                    ctrl.btnColse.Visibility = System.Windows.Visibility.Collapsed;

                    // The window title uses the first channel's name, so at least one channel is
                    // required.
                    maximizeWindow = new MaximizeWindow(ctrl, string.Format(IsFitLanguageService.GetString("LNG_CustomKey218"), lstCTrls[0].TitleName));
                    maximizeWindow.WindowClosed += (sender1, e1) =>
                    {
                        ctrl.StopPlay();
                        maximizeWindow = null;
                    };
                    // The copy runs its own query rather than reusing the data already loaded
                    // here.
                    ctrl.OnQueryData();
                    maximizeWindow.Owner = Application.Current.MainWindow;
                    maximizeWindow.Show();
                }
                else
                {
                    maximizeWindow.Activate();
                }
            }
        }

        public void StopPlay()
        {
            if (this.timer != null)
            {
                timer.Stop();
            }
        }

        #region 数据操作
        private void OnQueryData()
        {
            // Formatting and reparsing drops the sub-second part, e.g. 10:15:30.750 becomes
            // 10:15:30; .Value relies on CheckTime having passed.
            var bTime = Convert.ToDateTime(this.dpStartTime.SelectTime.Value.ToString("yyyy-MM-dd HH:mm:ss"));
            endTime = this.dpEndTime.SelectTime.Value;

            historyChartDatas = new HistoryChartDatas(this.lstHistoryChartModel, bTime, endTime);
            foreach (var item in this.lstHistoryChartModel)
            {
                historyChartDatas.ChartDataSource.Add(item);
            }
            // Replacing DataContext points the bindings at the new query's channel list.
            this.DataContext = historyChartDatas.ChartDataSource;

            // 查询数据
            this.tbkMsg.Visibility = System.Windows.Visibility.Collapsed;

            // The task walks one-day windows from the start time. For example, a start of Mon
            // 08:00 and an end of Wed 12:00 queries Mon 08:00–Tue 08:00, Tue 08:00–Wed 08:00 and
            // Wed 08:00–Thu 08:00, because each window's end is not clipped to endTime.
            Task task = new Task(() =>
            {
                while (bTime < endTime)
                {
                    foreach (var item in lstHistoryChartModel)
                    {
                        var jqo = new JsonHisAlarmQuery();
                        jqo.devid = item.ObjId;
                        jqo.meteid = item.MeteId;
                        jqo.starttime = bTime.ToString("yyyy-MM-dd HH:mm:ss");
                        jqo.endtime = bTime.AddDays(1).ToString("yyyy-MM-dd HH:mm:ss");

                        var lstData = ObjCfgManager.Instance.QueryHisData(jqo);
                        if (lstData != null)
                        {
                            historyChartDatas.AddData(item, lstData.ToList());
                        }
                    }
                    bTime = bTime.AddDays(1);

                    // After each day, the no-data ranges are recomputed and pushed synchronously
                    // to the UI thread, so the timeline's shading grows as the fetch proceeds.
                    List<DataRange> lstRange = historyChartDatas.GetDataRange();

                    this.Dispatcher.Invoke(new Action(() =>
                        {
                            ctrlPlayTimeline.UpdateNoDataRange(lstRange);
                        }));
                }

                this.ShowNoDataMsg();
            });

            // The task is not awaited, so the chart view and the timer start while the data is
            // still arriving.
            task.Start();

            ShowChart(true);

            this.ctrlPlayTimeline.SetPlayTime(this.dpStartTime.SelectTime.Value, endTime);
            StartTimer();
        }

        private void ShowNoDataMsg()
        {

            ctrlPlayTimeline.HideWaiting();

            var hasData = false;
            // The message appears only when there are channel entries and every one of them is
            // empty; with no entries at all, it is not shown.
            if (this.historyChartDatas.HistoryData.Count > 0)
            {
                //遍历数据
                foreach (var item in historyChartDatas.HistoryData.Values)
                {
                    if (item.Count > 0)
                    {
                        hasData = true;
                        break;
                    }
                }

                if (!hasData)
                {
                    // BeginInvoke is needed because this method runs at the end of the background
                    // task.
                    this.Dispatcher.BeginInvoke(new Action(() =>
                    {
                        this.tbkMsg.Visibility = System.Windows.Visibility.Visible;
                        this.tbkMsg.Text = IsFitLanguageService.GetString("LNG_CustomKey219");
                    }));
                }
            }
        }

        private void StartTimer()
        {
            // Stopping the old timer before replacing it keeps two timers from advancing the same
            // cursor.
            if (this.timer != null)
            {
                timer.Stop();
            }

            timer = new DispatcherTimer();
            timer.Interval = new TimeSpan(0, 0, 0, 0, 360);
            timer.Tick += timer_Tick;
            timer.Start();
        }

        void timer_Tick(object sender, EventArgs e)
        {
            if (!ctrlPlayTimeline.IsPaused)
            {
                // MoveNext advances the cursor one step; a null result means the data is
                // exhausted, so the timeline jumps to endTime.
                DateTime? time = historyChartDatas.MoveNext();
                if (time == null)
                {
                    ctrlPlayTimeline.IncreasePlayTime(this.endTime, false);
                }
                if (time != null)
                {
                    // Times in year 2000 or earlier, including a default DateTime, leave the
                    // timeline where it is.
                    if (time.Value.Year > 2000)
                    {
                        ctrlPlayTimeline.IncreasePlayTime(time.Value, false);
                    }
                }
            }
        }



        private void ShowChart(bool isShowChart)
        {
            if (isShowChart)
            {
                this.grdCondition.Visibility = System.Windows.Visibility.Collapsed;
                this.grdChartContent.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                this.grdChartContent.Visibility = System.Windows.Visibility.Collapsed;
                this.grdCondition.Visibility = System.Windows.Visibility.Visible;
            }
        }

        /// <summary>
        /// The range is accepted only when both times are set, the end is after the start and the
        /// span is at most 10 days. For example, an 11-day span shows a message and returns false.
        /// </summary>
        private bool CheckTime()
        {
            if (!this.dpStartTime.SelectTime.HasValue)
            {
                MsgBox.Information(IsFitLanguageService.GetString("LNG_CustomKey220"));
                return false;
            }
            if (!this.dpEndTime.SelectTime.HasValue)
            {
                MsgBox.Information(IsFitLanguageService.GetString("LNG_CustomKey221"));
                return false;
            }
            // Both values were checked above, so the nullable difference always has a value here.
            TimeSpan chazhi = (TimeSpan)(this.dpEndTime.SelectTime - this.dpStartTime.SelectTime);

            if (chazhi.TotalSeconds <= 0)
            {
                MsgBox.Information(IsFitLanguageService.GetString("LNG_CustomKey222"));
                return false;
            }

            if (chazhi.TotalDays > 10)
            {
                MsgBox.Information(IsFitLanguageService.GetString("LNG_CustomKey223"));
                return false;
            }
            return true;
        }



        #endregion

    }
}
