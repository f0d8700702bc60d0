// Stand-in for the chart library's Chart (namespace Visifire.Charts): holds the series it is
// given and draws nothing.
using System.Collections.ObjectModel;
using System.Windows.Controls;

namespace Visifire.Charts
{
    public class Chart : Control
    {
        public Chart()
        {
            this.Series = new ObservableCollection<DataSeries>();
        }

        /// <summary>
        /// 图表的序列
        /// </summary>
        public ObservableCollection<DataSeries> Series { get; }
    }
}
