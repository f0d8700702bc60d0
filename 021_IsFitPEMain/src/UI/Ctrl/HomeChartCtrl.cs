/*
 * Base class and concrete home page chart controls. Each subclass passes a title and a render type
 * to the base constructor, which builds a title bar over a chart with a single data series. On
 * every Loaded event, LoadData takes a chart manager, asks the subclass's GetData for rows and
 * refills the series. Each subclass calls one manager method and then returns one of the manager's
 * list properties.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using IsFitDomain.Model;
using IsFitPEMain.Helper;
using IsFitPEMain.Model;
using PelvaTro.Interface;
using Visifire.Charts;

namespace IsFitPEMain.UI.Ctrl
{
    /// <summary>
    /// 首页图表控件：标题和一个图表；加载时从图表管理器（DataContext，没有时新建一个）取本控件的数据集
    /// </summary>
    public abstract class HomeChartCtrl : UserControl, IHomeCtrl
    {
        private readonly Chart chart = new Chart();
        private readonly DataSeries series = new DataSeries();
        /// <summary>
        /// Created at most once, in LoadData, and only if double-click is enabled at the time the
        /// control loads.
        /// </summary>
        private ChartEventRegister chartEventRegister;

        protected HomeChartCtrl(string title, RenderAs renderAs)
        {
            this.Title = title;
            series.RenderAs = renderAs;
            // The title also names the series in the legend.
            series.LegendText = title;
            chart.Series.Add(series);
            TextBlock tbkTitle = new TextBlock { Text = title };
            DockPanel.SetDock(tbkTitle, Dock.Top);
            DockPanel panel = new DockPanel();
            panel.Children.Add(tbkTitle);
            panel.Children.Add(chart);
            this.Content = panel;
            // Loaded can fire again when the control re-enters the visual tree, so the data is
            // reloaded each time.
            this.Loaded += (sender, e) => this.LoadData();
        }

        /// <summary>
        /// 控件标题
        /// </summary>
        public string Title { get; private set; }

        /// <summary>
        /// 是否响应数据点双击
        /// </summary>
        public bool IsEnabledMouseDoubleClick { get; set; }

        /// <summary>
        /// 新建一个同样的控件
        /// </summary>
        public Control Clone()
        {
            // Uses the runtime type's parameterless constructor, which every subclass here has;
            // the new control starts fresh, without this instance's data or
            // IsEnabledMouseDoubleClick value.
            return (Control)Activator.CreateInstance(this.GetType());
        }

        /// <summary>
        /// 从图表管理器取本控件的数据集
        /// </summary>
        protected abstract List<ChartDataModel> GetData(PEStatisChartManager chartManager);

        private void LoadData()
        {
            // 注册之后加入的数据点响应双击
            if (this.IsEnabledMouseDoubleClick && chartEventRegister == null)
            {
                chartEventRegister = new ChartEventRegister(chart);
            }
            // Without a manager in DataContext, a new one is created for this load only, so such
            // controls do not share it.
            PEStatisChartManager chartManager = this.DataContext as PEStatisChartManager ?? new PEStatisChartManager();
            // Clearing first keeps a second load from appending duplicate points.
            series.DataPoints.Clear();
            foreach (ChartDataModel item in this.GetData(chartManager))
            {
                // Each point keeps its source row as DataContext, so code handling a point can
                // reach the row.
                series.DataPoints.Add(new DataPoint { AxisXLabel = item.AxisXLabel, YValue = item.YValue, DataContext = item });
            }
        }
    }

    /// <summary>
    /// 告警等级统计
    /// </summary>
    public class AlarmLevelChartCtrl : HomeChartCtrl
    {
        public AlarmLevelChartCtrl() : base("告警等级统计", RenderAs.Column) { }

        protected override List<ChartDataModel> GetData(PEStatisChartManager chartManager)
        {
            // The fetch method is called before the property is read, and the other subclasses
            // follow the same order.
            chartManager.GetAlarmLevelStatisData();
            return chartManager.AlarmLevelStatisData;
        }
    }

    /// <summary>
    /// 辖区告警统计
    /// </summary>
    public class AreaAlarmChartCtrl : HomeChartCtrl
    {
        public AreaAlarmChartCtrl() : base("辖区告警统计", RenderAs.Column) { }

        protected override List<ChartDataModel> GetData(PEStatisChartManager chartManager)
        {
            chartManager.GetAreaAlarmChartData();
            return chartManager.AreaAlarmChartData;
        }
    }

    /// <summary>
    /// 设备类型告警统计
    /// </summary>
    public class DeviceTypeAlarmChartCtrl : HomeChartCtrl
    {
        public DeviceTypeAlarmChartCtrl() : base("设备类型告警统计", RenderAs.Column) { }

        protected override List<ChartDataModel> GetData(PEStatisChartManager chartManager)
        {
            chartManager.GetDeviceTypeAlarmChartData();
            return chartManager.DeviceTypeAlarmChartData;
        }
    }

    /// <summary>
    /// 过去72小时告警统计
    /// </summary>
    public class HistoryAlarmChartCtrl : HomeChartCtrl
    {
        /// <summary>
        /// The only subclass that renders as a line; all the others use columns.
        /// </summary>
        public HistoryAlarmChartCtrl() : base("过去72小时告警统计", RenderAs.Line) { }

        protected override List<ChartDataModel> GetData(PEStatisChartManager chartManager)
        {
            chartManager.GetHistoryAlarmChartData();
            return chartManager.HistoryAlarmChartData;
        }
    }

    /// <summary>
    /// 告警类型统计
    /// </summary>
    public class MeteAlarmChartCtrl : HomeChartCtrl
    {
        public MeteAlarmChartCtrl() : base("告警类型统计", RenderAs.Column) { }

        protected override List<ChartDataModel> GetData(PEStatisChartManager chartManager)
        {
            chartManager.GetMeteAlarmChartData();
            return chartManager.MeteAlarmChartData;
        }
    }

    /// <summary>
    /// 站点告警统计
    /// </summary>
    public class StationAlarmChartCtrl : HomeChartCtrl
    {
        public StationAlarmChartCtrl() : base("站点告警统计", RenderAs.Column) { }

        protected override List<ChartDataModel> GetData(PEStatisChartManager chartManager)
        {
            chartManager.GetStationAlarmChartData();
            return chartManager.StationAlarmChartData;
        }
    }

    /// <summary>
    /// 机房状态统计
    /// </summary>
    public class StationRunChartCtrl : HomeChartCtrl
    {
        public StationRunChartCtrl() : base("机房状态统计", RenderAs.Column) { }

        protected override List<ChartDataModel> GetData(PEStatisChartManager chartManager)
        {
            chartManager.GetStationRunChartData();
            return chartManager.StationRunChartData;
        }
    }

    /// <summary>
    /// 停送电统计
    /// </summary>
    public class StationPowerCutChartCtrl : HomeChartCtrl
    {
        public StationPowerCutChartCtrl() : base("停送电统计", RenderAs.Column) { }

        protected override List<ChartDataModel> GetData(PEStatisChartManager chartManager)
        {
            chartManager.GetStationPowerCutData();
            return chartManager.StationPowerCutData;
        }
    }
}
