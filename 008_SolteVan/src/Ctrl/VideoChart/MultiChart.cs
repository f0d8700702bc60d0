/*
 * Draws one line series for each HistoryChartDataModel in the DataContext collection, filled from
 * that model's DataView. Bind moves the CollectionChanged subscription to the new collection, and
 * any change to that collection rebuilds every series. dataHandlers remembers the handler attached
 * to each model's DataView. Rebuild uses it to detach every handler before attaching new ones, so
 * removed models no longer refill old series. A DataView change refills only its own series.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using FenroRen.ObjM.JsObj;
using Visifire.Charts;

namespace SolteVan.Ctrl.VideoChart
{
    /// <summary>
    /// 历史曲线图：DataContext 中每个 HistoryChartDataModel 一条曲线，随其 DataView 变化
    /// </summary>
    public class MultiChart : UserControl
    {
        private readonly Chart chart = new Chart();
        private readonly Dictionary<HistoryChartDataModel, NotifyCollectionChangedEventHandler> dataHandlers =
            new Dictionary<HistoryChartDataModel, NotifyCollectionChangedEventHandler>();
        private ObservableCollection<HistoryChartDataModel> models;

        public MultiChart()
        {
            this.Content = chart;
            // A DataContext that is not an ObservableCollection of HistoryChartDataModel is bound
            // as null, which clears the chart.
            this.DataContextChanged += (sender, e) => Bind(e.NewValue as ObservableCollection<HistoryChartDataModel>);
        }

        private void Bind(ObservableCollection<HistoryChartDataModel> newModels)
        {
            if (models != null)
            {
                models.CollectionChanged -= Models_CollectionChanged;
            }
            models = newModels;
            if (models != null)
            {
                models.CollectionChanged += Models_CollectionChanged;
            }
            Rebuild();
        }

        private void Models_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Rebuild();
        }

        private void Rebuild()
        {
            foreach (KeyValuePair<HistoryChartDataModel, NotifyCollectionChangedEventHandler> item in dataHandlers)
            {
                item.Key.DataView.CollectionChanged -= item.Value;
            }
            dataHandlers.Clear();
            chart.Series.Clear();
            if (models == null)
            {
                return;
            }
            foreach (HistoryChartDataModel model in models)
            {
                DataSeries series = new DataSeries { RenderAs = RenderAs.Line, LegendText = model.TitleName };
                HistoryChartDataModel current = model;
                NotifyCollectionChangedEventHandler handler = (sender, e) => FillSeries(series, current);
                model.DataView.CollectionChanged += handler;
                // Dictionary.Add throws if the same model object appears twice in the collection.
                dataHandlers.Add(model, handler);
                chart.Series.Add(series);
                FillSeries(series, model);
            }
        }

        private static void FillSeries(DataSeries series, HistoryChartDataModel model)
        {
            series.DataPoints.Clear();
            // ToList takes a snapshot of the view before the loop runs.
            foreach (JsObjData data in model.DataView.ToList())
            {
                double value;
                // TryParse sets the output to 0 on failure, so a value that does not parse, such
                // as "n/a", is plotted as 0.
                double.TryParse(data.value, out value);
                series.DataPoints.Add(new DataPoint { XValue = data.reportTime, YValue = value });
            }
        }
    }
}
