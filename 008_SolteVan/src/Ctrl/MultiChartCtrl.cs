/*
 * Shows live line charts, one series per measuring point, each fed by a DataChannel and redrawn
 * whenever that channel's DataView changes. The lists metes, chartDatas and dataHandlers, together
 * with chart.Series, always grow together in PlayVideoChart. StopPlay clears them together, and
 * Replay, the close button, a drag-merge and the maximize copy all go through it. Dragging the
 * header starts a drag-and-drop of the control itself, and OnDrop on another chart moves the
 * source's points over, skipping duplicates. Double-clicking opens one maximized copy that plays
 * the same points and stops when its window closes.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using FenroRen.ObjM.JsObj;
using FenroRen.ObjM.Manager;
using FenroRen.ObjM.Model;
using TelsaFen.Common;
using Visifire.Charts;

namespace SolteVan.Ctrl
{
    /// <summary>
    /// 一条曲线的数据：测点的数据通道与标题
    /// </summary>
    public class MultiChartModel
    {
        public MultiChartModel(DataChannel dataChannel, string titleName)
        {
            this.DataChannel = dataChannel;
            this.TitleName = titleName;
        }

        /// <summary>
        /// 数据通道
        /// </summary>
        public DataChannel DataChannel { get; private set; }

        /// <summary>
        /// 标题名称
        /// </summary>
        public string TitleName { get; private set; }

        /// <summary>
        /// 对象ID-测点ID
        /// </summary>
        public string Key
        {
            // OnDrop builds the same "object-point" form from a MeteInstance to detect points
            // already shown, for example "12-3".
            get { return DataChannel.ObjSource.Id + "-" + DataChannel.MeteId; }
        }
    }

    /// <summary>
    /// 合并完成参数：被并入另一图表、已停止的图表控件
    /// </summary>
    public class MergeMultiChartArgs : EventArgs
    {
        /// <summary>
        /// Sent to the merge target's listeners; it carries the source chart, which has already
        /// been stopped.
        /// </summary>
        public MergeMultiChartArgs(MultiChartCtrl chartCtrl)
        {
            this.ChartCtrl = chartCtrl;
        }

        public MultiChartCtrl ChartCtrl { get; private set; }
    }

    /// <summary>
    /// 多测点实时曲线：每个测点一条曲线，随数据通道刷新；把标题栏拖到另一个图表上即合并过去
    /// </summary>
    public class MultiChartCtrl : UserControl, IVideoChart
    {
        public delegate void MergeMultiChartCompletedHandler(object sender, MergeMultiChartArgs e);

        public event MergeMultiChartCompletedHandler MergeMultiChartCompleted;
        public event RoutedEventHandler ChartClosed;
        public event MouseEventHandler OnCtrlMouseMove;

        /// <summary>
        /// Kept alongside chartDatas so Replay, OnDrop and OnMaximize can replay exactly the points
        /// that were added.
        /// </summary>
        private readonly List<MeteInstance> metes = new List<MeteInstance>();
        private readonly List<MultiChartModel> chartDatas = new List<MultiChartModel>();
        /// <summary>
        /// Holds the exact delegate subscribed to each channel's DataView, because StopPlay must
        /// remove that same instance to unsubscribe.
        /// </summary>
        private readonly Dictionary<MultiChartModel, NotifyCollectionChangedEventHandler> dataHandlers =
            new Dictionary<MultiChartModel, NotifyCollectionChangedEventHandler>();
        private readonly Chart chart = new Chart();
        private readonly TextBlock tbkTitle = new TextBlock();
        private readonly DockPanel header = new DockPanel();
        private readonly Border border = new Border();
        private bool isCurrent;
        private MaximizeWindow maximizeWindow;

        public MultiChartCtrl()
        {
            // The copy created in OnMaximize turns this off, so double-clicking inside the
            // maximized window opens no further windows.
            this.CanMaximize = true;
            Button btnClose = new Button { Content = "×" };
            btnClose.Click += (sender, e) =>
            {
                // Stopping before raising ChartClosed detaches the chart from its channels even if
                // the host merely removes it.
                StopPlay();
                ChartClosed?.Invoke(this, e);
            };
            DockPanel.SetDock(btnClose, Dock.Right);
            header.Children.Add(btnClose);
            header.Children.Add(tbkTitle);
            header.MouseMove += Header_MouseMove;

            DockPanel content = new DockPanel();
            DockPanel.SetDock(header, Dock.Top);
            content.Children.Add(header);
            content.Children.Add(chart);
            border.BorderThickness = new Thickness(1);
            border.Child = content;
            this.Content = border;
            // Assigning through the property gives the border its initial WhiteSmoke brush.
            this.IsCurrent = false;

            // Needed for OnDrop to receive charts dragged from other headers.
            this.AllowDrop = true;
            this.PreviewMouseMove += (sender, e) => OnCtrlMouseMove?.Invoke(this, e);
            this.MouseDown += (sender, e) => SetCurrent();
            // The double-click also raises MouseDown first, so the chart becomes current before
            // the maximized window opens.
            this.MouseDoubleClick += (sender, e) => OnMaximize();
        }

        /// <summary>
        /// 双击能否在最大化窗口中打开
        /// </summary>
        public bool CanMaximize { get; set; }

        /// <summary>
        /// 显示中的曲线
        /// </summary>
        public List<MultiChartModel> ChartDatas
        {
            get { return chartDatas; }
        }

        /// <summary>
        /// 是否为当前选中的图表
        /// </summary>
        public bool IsCurrent
        {
            get { return isCurrent; }
            set
            {
                isCurrent = value;
                // A new brush is created on each assignment: orange for the current chart,
                // WhiteSmoke otherwise.
                border.BorderBrush = new SolidColorBrush(isCurrent ? Colors.Orange : Colors.WhiteSmoke);
            }
        }

        /// <summary>
        /// 显示测点的曲线
        /// </summary>
        public void PlayVideoChart(MeteInstance mete)
        {
            // A point whose channel cannot be created is skipped silently and leaves every list
            // unchanged.
            DataChannel channel = DataChannel.CreateChannel(ObjCfgManager.Instance.FindWorthObj(mete.Obj.Id), mete.Id);
            if (channel == null)
            {
                return;
            }
            MultiChartModel model = new MultiChartModel(channel, mete.Obj.Name + "-" + mete.Name);
            DataSeries series = new DataSeries { RenderAs = RenderAs.Line, LegendText = model.TitleName };
            // Each change to the DataView rebuilds the whole series from scratch rather than
            // appending to it.
            NotifyCollectionChangedEventHandler handler = (sender, e) => FillSeries(series, channel);
            metes.Add(mete);
            chartDatas.Add(model);
            dataHandlers.Add(model, handler);
            chart.Series.Add(series);
            // Filling once before subscribing shows the data already present; later changes arrive
            // through the handler.
            FillSeries(series, channel);
            channel.DataView.CollectionChanged += handler;
            channel.AddPlayer(this);
            // The title lists every shown curve in insertion order, for example "Pump-Temp,
            // Pump-Flow".
            tbkTitle.Text = string.Join(", ", chartDatas.Select(item => item.TitleName));
        }

        /// <summary>
        /// 显示多个测点的曲线
        /// </summary>
        public void PlayVideoChart(List<MeteInstance> lstMetes)
        {
            foreach (MeteInstance mete in lstMetes)
            {
                PlayVideoChart(mete);
            }
        }

        /// <summary>
        /// 停止刷新并清空曲线
        /// </summary>
        public void StopPlay()
        {
            // Each model's stored handler is removed and this control is unregistered from its
            // channel, so no callbacks reach a cleared series.
            foreach (MultiChartModel model in chartDatas)
            {
                model.DataChannel.DataView.CollectionChanged -= dataHandlers[model];
                model.DataChannel.RemovePlayer(this);
            }
            dataHandlers.Clear();
            chartDatas.Clear();
            metes.Clear();
            chart.Series.Clear();
            tbkTitle.Text = string.Empty;
        }

        /// <summary>
        /// 重新显示同样的测点
        /// </summary>
        public void Replay()
        {
            // Copies the list first, because StopPlay clears metes.
            List<MeteInstance> playing = metes.ToList();
            StopPlay();
            PlayVideoChart(playing);
        }

        /// <summary>
        /// 设为当前图表，同一网格中的其他图表取消选中
        /// </summary>
        public void SetCurrent()
        {
            // Only siblings in a parent Grid that implement IVideoChart are cleared. This chart is
            // cleared too, then set back to current. Outside a Grid only this chart changes.
            Grid grdParent = this.Parent as Grid;
            if (grdParent != null)
            {
                foreach (object item in grdParent.Children)
                {
                    if (item is IVideoChart)
                    {
                        ((IVideoChart)item).IsCurrent = false;
                    }
                }
            }
            this.IsCurrent = true;
        }

        /// <summary>
        /// 单图样式：不显示标题栏
        /// </summary>
        public void SetSingleStyle()
        {
            header.Visibility = Visibility.Collapsed;
        }

        protected override void OnDrop(DragEventArgs e)
        {
            base.OnDrop(e);
            MultiChartCtrl source = e.Data.GetData(typeof(MultiChartCtrl)) as MultiChartCtrl;
            // Ignores drops carrying no chart and drops of a chart onto itself.
            if (source == null || source == this)
            {
                return;
            }
            // The source's points are copied before StopPlay empties its lists.
            List<MeteInstance> moved = source.metes.ToList();
            source.StopPlay();
            foreach (MeteInstance mete in moved)
            {
                // Points already shown here are skipped, so merging never creates a duplicate
                // curve.
                if (!chartDatas.Any(item => item.Key == mete.Obj.Id + "-" + mete.Id))
                {
                    PlayVideoChart(mete);
                }
            }
            // Raised whenever a valid source was dropped, even if every point was a duplicate; the
            // source is by then stopped and empty.
            MergeMultiChartCompleted?.Invoke(this, new MergeMultiChartArgs(source));
        }

        private void Header_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed && chartDatas.Count > 0)
            {
                // DoDragDrop runs a modal loop and returns only after the drop completes or is
                // cancelled; a chart with no curves never starts a drag.
                DragDrop.DoDragDrop(this, new DataObject(typeof(MultiChartCtrl), this), DragDropEffects.Move);
            }
        }

        private void OnMaximize()
        {
            // Opening is skipped for the copy inside a maximized window and for a chart with no
            // points.
            if (!CanMaximize || metes.Count == 0)
            {
                return;
            }
            if (maximizeWindow == null)
            {
                // The copy plays the same points on its own series, so while it is open each
                // channel has two players.
                MultiChartCtrl copy = new MultiChartCtrl { CanMaximize = false };
                copy.PlayVideoChart(metes.ToList());
                maximizeWindow = new MaximizeWindow(copy, tbkTitle.Text);
                maximizeWindow.WindowClosed += (sender, e) =>
                {
                    copy.StopPlay();
                    // Clearing the field lets the next double-click open a fresh window.
                    maximizeWindow = null;
                };
                maximizeWindow.Owner = ControlExtend.GetCurrentActiveWindow();
                maximizeWindow.Show();
            }
            else
            {
                // While a maximized window is open, further double-clicks only bring it to the
                // front.
                maximizeWindow.Activate();
            }
        }

        private static void FillSeries(DataSeries series, DataChannel channel)
        {
            series.DataPoints.Clear();
            // Works from a ToList() snapshot of the DataView; each record supplies ReportTime as X
            // and dValue as Y.
            foreach (JsDataQuery data in channel.DataView.ToList())
            {
                series.DataPoints.Add(new DataPoint { XValue = data.ReportTime, YValue = data.dValue });
            }
        }
    }
}
