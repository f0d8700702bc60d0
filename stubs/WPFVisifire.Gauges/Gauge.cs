// Stand-in for the chart library's Gauge (namespace Visifire.Gauges): holds the indicators it is
// given and draws nothing.
using System.Collections.ObjectModel;
using System.Windows.Controls;

namespace Visifire.Gauges
{
    public class Gauge : Control
    {
        public Gauge()
        {
            this.Indicators = new ObservableCollection<NeedleIndicator>();
        }

        /// <summary>
        /// 仪表的指示器
        /// </summary>
        public ObservableCollection<NeedleIndicator> Indicators { get; }
    }
}
