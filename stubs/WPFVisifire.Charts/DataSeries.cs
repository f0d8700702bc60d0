// Stand-in for the chart library's DataSeries (namespace Visifire.Charts): one series of the
// chart, holding its data points, how it is drawn and its legend text.
using System.Collections.ObjectModel;

namespace Visifire.Charts
{
    public class DataSeries
    {
        public DataSeries()
        {
            this.DataPoints = new ObservableCollection<DataPoint>();
        }

        /// <summary>
        /// 序列的数据点，增删时发出 CollectionChanged
        /// </summary>
        public ObservableCollection<DataPoint> DataPoints { get; }

        /// <summary>
        /// 绘制方式
        /// </summary>
        public RenderAs RenderAs { get; set; }

        /// <summary>
        /// 图例文字
        /// </summary>
        public string LegendText { get; set; }
    }
}
