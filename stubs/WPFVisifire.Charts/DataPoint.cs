// Stand-in for the chart library's DataPoint (namespace Visifire.Charts): an element of a series
// with its fill colour, its X/Y values and X axis label; DataContext and mouse events come from
// FrameworkElement.
using System.Windows;
using System.Windows.Media;

namespace Visifire.Charts
{
    public class DataPoint : FrameworkElement
    {
        public static readonly DependencyProperty ColorProperty = DependencyProperty.Register(
            "Color", typeof(Brush), typeof(DataPoint), new PropertyMetadata(null));

        public static readonly DependencyProperty XValueProperty = DependencyProperty.Register(
            "XValue", typeof(object), typeof(DataPoint), new PropertyMetadata(null));

        public static readonly DependencyProperty AxisXLabelProperty = DependencyProperty.Register(
            "AxisXLabel", typeof(string), typeof(DataPoint), new PropertyMetadata(null));

        public static readonly DependencyProperty YValueProperty = DependencyProperty.Register(
            "YValue", typeof(double), typeof(DataPoint), new PropertyMetadata(0d));

        /// <summary>
        /// 数据点填充色
        /// </summary>
        public Brush Color
        {
            get { return (Brush)GetValue(ColorProperty); }
            set { SetValue(ColorProperty, value); }
        }

        /// <summary>
        /// X 值
        /// </summary>
        public object XValue
        {
            get { return GetValue(XValueProperty); }
            set { SetValue(XValueProperty, value); }
        }

        /// <summary>
        /// X 轴标签
        /// </summary>
        public string AxisXLabel
        {
            get { return (string)GetValue(AxisXLabelProperty); }
            set { SetValue(AxisXLabelProperty, value); }
        }

        /// <summary>
        /// Y 值
        /// </summary>
        public double YValue
        {
            get { return (double)GetValue(YValueProperty); }
            set { SetValue(YValueProperty, value); }
        }
    }
}
