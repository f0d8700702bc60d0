/*
 * Temperature and humidity gauge element. The content is a Gauge with one needle indicator whose
 * value is bound to this control's Value, so setting Value moves the needle.
 */
using System.Windows;
using System.Windows.Data;
using Visifire.Gauges;

namespace DiagramDesigner
{
    /// <summary>
    /// 温湿度计图元：指针指向所绑定测点的值
    /// </summary>
    public class HygrothermographMeter : MeterCtrl
    {
        /// <summary>
        /// The default is 0.0, so the needle rests at zero until a value is set.
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(double), typeof(HygrothermographMeter), new PropertyMetadata(0.0));

        public HygrothermographMeter()
        {
            NeedleIndicator needle = new NeedleIndicator();
            // The binding's Source is this control, so it does not need a DataContext.
            needle.SetBinding(NeedleIndicator.ValueProperty, new Binding("Value") { Source = this });
            Gauge gauge = new Gauge();
            gauge.Indicators.Add(needle);
            this.Content = gauge;
        }

        /// <summary>
        /// 测点的值
        /// </summary>
        public double Value
        {
            get { return (double)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }
    }
}
