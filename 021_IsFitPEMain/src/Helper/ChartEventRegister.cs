/*
 * Turns left-button presses on Visifire chart data points into one MouseDoubleClick event that
 * callers can subscribe to. The constructor hooks the DataPoints collection of each series the
 * chart holds at that moment. Whenever points are later added to one of those collections, each
 * new DataPoint gets the click handler. The handler marks every press as handled so it does not
 * bubble up to the chart. It forwards only the second press of a double click, and only on a point
 * whose bound ChartDataModel has a positive YValue.
 */
using IsFitDomain.Model;
using IsFitPEDef.Const;
using System;
using System.Collections.Specialized;
using System.Windows.Input;
using System.Windows.Media;
using Visifire.Charts;

namespace IsFitPEMain.Helper
{
    /// <summary>
    /// 对Chart事件进行重载
    /// 解决数据点单击时普通Chart控件问题
    /// </summary>
    public class ChartEventRegister
    {
        /// <summary>
        /// 双击事件
        /// </summary>
        public event MouseButtonEventHandler MouseDoubleClick;

        /// <summary>
        /// 继承事件方法
        /// </summary>
        /// <param name="chart"></param>
        public ChartEventRegister(Chart chart)
        {
            // With a null chart or no series collection nothing is hooked, so MouseDoubleClick can
            // never fire; series added to the chart after construction are not hooked either.
            if (chart != null && chart.Series != null)
            {
                // 为每个序列注册数据点集合响应事件
                foreach (DataSeries series in chart.Series)
                {
                    // Only later additions are seen, so points already in the collection when this
                    // runs get no click handler.
                    series.DataPoints.CollectionChanged += new NotifyCollectionChangedEventHandler(DataPoints_CollectionChanged);
                }
            }
        }

        /// <summary>
        /// 响应序列集合事件
        /// 当序列集合中新增序列时，将事件注册到序列的数据点中
        /// </summary>
        /// <param name="sender">序列集合</param>
        /// <param name="e"></param>
        private void DataPoints_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Remove, Replace, Move and Reset notifications are ignored, so a point that leaves a
            // collection keeps its handler.
            if (e.Action == NotifyCollectionChangedAction.Add && e.NewItems != null)
            {
                DataPoint dataPoint = null;
                foreach (object newObj in e.NewItems)
                {
                    dataPoint = newObj as DataPoint;
                    // Items that are not DataPoint objects are skipped. Removing the handler just
                    // before adding it keeps a single subscription even if the same point is added
                    // again, so one press runs the handler once.
                    if (dataPoint != null)
                    {
                        // 设置数据点填充颜色
                        SetDataPointColor(dataPoint);

                        // 注册双击事件
                        dataPoint.MouseLeftButtonDown -= dataPoint_MouseLeftButtonDown;
                        dataPoint.MouseLeftButtonDown += dataPoint_MouseLeftButtonDown;
                    }
                }
            }
        }

        /// <summary>
        /// 设置数据点填充色
        /// </summary>
        /// <param name="dataPoint"></param>
        private void SetDataPointColor(DataPoint dataPoint)
        {
            if (dataPoint != null)
            {
                ChartDataModel chartData = dataPoint.DataContext as ChartDataModel;
            }
        }

        /// <summary>
        /// 设置报警等级颜色
        /// </summary>
        /// <param name="dataPoint"></param>
        /// <param name="chartData"></param>
        private void SetAlarmLevelColor(DataPoint dataPoint, ChartDataModel chartData)
        {
            switch (chartData.XValue)
            {
                case "1":
                    dataPoint.Color = new SolidColorBrush(PEConstDef.AlarmLevelColor.Level1);
                    break;
                case "2":
                    dataPoint.Color = new SolidColorBrush(PEConstDef.AlarmLevelColor.Level2);
                    break;
                case "3":
                    dataPoint.Color = new SolidColorBrush(PEConstDef.AlarmLevelColor.Level3);
                    break;
                case "4":
                    dataPoint.Color = new SolidColorBrush(PEConstDef.AlarmLevelColor.Level4);
                    break;
                default:
                    dataPoint.Color = new SolidColorBrush(PEConstDef.AlarmLevelColor.Other);
                    break;
            }
        }



        /// <summary>
        /// 覆盖DataPoint原有MouseLeftButtonDown单击事件方法
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void dataPoint_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // 阻止事件冒泡
            e.Handled = true;

            // Handled is already true for every press, so a single click on a point stops here
            // without reaching the chart; ClickCount 2 is the second press of a double click.
            if (e.ClickCount == 2)
            {
                // 双击事件触发
                DataPoint dataPoint = sender as DataPoint;
                // 获取所有绑定数据
                if (dataPoint != null)
                {
                    ChartDataModel chartData = dataPoint.DataContext as ChartDataModel;
                    // The point must be bound to a ChartDataModel with YValue above zero; a point
                    // with YValue 0, a negative value or other bound data swallows the double
                    // click and raises nothing.
                    if (chartData != null && chartData.YValue > 0)
                    {
                        // The DataPoint itself is passed as sender, so subscribers can read its
                        // DataContext to find the clicked data.
                        if (this.MouseDoubleClick != null)
                        {
                            // 回调
                            this.MouseDoubleClick(sender, e);
                        }
                    }
                }
            }
        }
    }
}
