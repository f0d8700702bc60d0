// Stand-in for the chart library's NeedleIndicator (namespace Visifire.Gauges): the needle of a
// gauge, with the value it points at.
using System.Windows;

namespace Visifire.Gauges
{
    public class NeedleIndicator : FrameworkElement
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            "Value", typeof(double), typeof(NeedleIndicator), new PropertyMetadata(0d));

        /// <summary>
        /// 指针所指的值
        /// </summary>
        public double Value
        {
            get { return (double)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }
    }
}
