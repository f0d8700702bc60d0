/*
 * Provides a pause toggle, a slider whose value is seconds since StartTime, a current-time label,
 * a canvas overlay for data ranges and a waiting box. SetPlayTime sets the range and returns to
 * the start. IncreasePlayTime moves the slider from code, and user drags raise ProgressChanded.
 * The isUpdating flag is raised around code-driven value changes, so only user moves and
 * explicitly requested moves reach that event. The pause toggle raises PausePlay or ResumePlay
 * with the current time.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;

namespace SolteVan.Ctrl.VideoChart
{
    /// <summary>
    /// 播放进度参数：时间轴上的时间
    /// </summary>
    public class ProgressEventArgs : EventArgs
    {
        public ProgressEventArgs(DateTime time)
        {
            this.Time = time;
        }

        public DateTime Time { get; private set; }
    }

    /// <summary>
    /// 回放时间轴：暂停/继续按钮、可拖动的进度条（下方画出有数据的时段）和等待提示
    /// </summary>
    public class PlayTimelineCtrl : UserControl
    {
        /// <summary>
        /// 用户拖动了进度
        /// </summary>
        public event EventHandler<ProgressEventArgs> ProgressChanded;
        public event EventHandler<ProgressEventArgs> PausePlay;
        public event EventHandler<ProgressEventArgs> ResumePlay;

        private readonly ToggleButton btnPause = new ToggleButton { Content = "||", MinWidth = 26 };
        private readonly Slider sldProgress = new Slider { Minimum = 0, VerticalAlignment = VerticalAlignment.Center };
        /// <summary>
        /// Hit testing is off so that clicks on the drawn ranges reach the slider underneath.
        /// </summary>
        private readonly BreakPointCanvas cvsDataRange = new BreakPointCanvas { IsHitTestVisible = false, VerticalAlignment = VerticalAlignment.Bottom };
        private readonly TextBlock tbkTime = new TextBlock { VerticalAlignment = VerticalAlignment.Center, Margin = new Thickness(4, 0, 4, 0) };
        private readonly WaitingBox waitingBox = new WaitingBox();
        private bool isUpdating;

        public PlayTimelineCtrl()
        {
            btnPause.Click += (sender, e) => OnPauseClick();
            sldProgress.ValueChanged += (sender, e) =>
            {
                // The label updates on every value change, including changes made from code.
                tbkTime.Text = CurrentTime.ToString("yyyy-MM-dd HH:mm:ss");
                if (!isUpdating)
                {
                    ProgressChanded?.Invoke(this, new ProgressEventArgs(CurrentTime));
                }
            };

            Grid grdTrack = new Grid();
            grdTrack.Children.Add(sldProgress);
            grdTrack.Children.Add(cvsDataRange);

            DockPanel dock = new DockPanel();
            DockPanel.SetDock(btnPause, Dock.Left);
            DockPanel.SetDock(tbkTime, Dock.Right);
            dock.Children.Add(btnPause);
            dock.Children.Add(tbkTime);
            dock.Children.Add(grdTrack);

            Grid grdMain = new Grid();
            grdMain.Children.Add(dock);
            grdMain.Children.Add(waitingBox);
            this.Content = grdMain;
        }

        /// <summary>
        /// 时间轴起点
        /// </summary>
        public DateTime StartTime { get; private set; }

        /// <summary>
        /// 是否已暂停
        /// </summary>
        public bool IsPaused { get; private set; }

        private DateTime CurrentTime
        {
            // For example, StartTime 10:00:00 with the slider at 90 gives 10:01:30.
            get { return StartTime.AddSeconds(sldProgress.Value); }
        }

        /// <summary>
        /// 设置时间轴的起止时间，回到起点并显示等待
        /// </summary>
        public void SetPlayTime(DateTime startTime, DateTime endTime)
        {
            this.StartTime = startTime;
            this.IsPaused = false;
            btnPause.IsChecked = false;
            cvsDataRange.StartTime = startTime;
            cvsDataRange.EndTime = endTime;
            cvsDataRange.DataRanges = null;
            // Maximum is also set inside the isUpdating window because lowering it can coerce
            // Value and raise ValueChanged. For example, a one-hour span gives Maximum 3600.
            isUpdating = true;
            sldProgress.Maximum = (endTime - startTime).TotalSeconds;
            sldProgress.Value = 0;
            isUpdating = false;
            waitingBox.ShowWaiting();
        }

        /// <summary>
        /// 把进度移到指定时间；raiseEvent 为 true 时同时发出 ProgressChanded
        /// </summary>
        public void IncreasePlayTime(DateTime time, bool raiseEvent)
        {
            // With raiseEvent false, isUpdating suppresses ProgressChanded for this move. The
            // slider clamps a time outside the range to 0 or Maximum.
            isUpdating = !raiseEvent;
            sldProgress.Value = (time - StartTime).TotalSeconds;
            isUpdating = false;
        }

        /// <summary>
        /// 更新有数据的时段
        /// </summary>
        public void UpdateNoDataRange(List<DataRange> ranges)
        {
            cvsDataRange.DataRanges = ranges;
        }

        /// <summary>
        /// 关闭等待提示（可在后台线程调用）
        /// </summary>
        public void HideWaiting()
        {
            waitingBox.HideWaiting();
        }

        private void OnPauseClick()
        {
            // IsChecked is nullable, so only an explicit true counts as paused.
            IsPaused = btnPause.IsChecked == true;
            ProgressEventArgs args = new ProgressEventArgs(CurrentTime);
            if (IsPaused)
            {
                PausePlay?.Invoke(this, args);
            }
            else
            {
                ResumePlay?.Invoke(this, args);
            }
        }
    }
}
