// Stand-in for the chart library's DataPoint (namespace Visifire.Charts): an element of a series
// with its fill colour; DataContext and mouse events come from FrameworkElement.
using System.Windows;
using System.Windows.Media;

namespace Visifire.Charts
{
    public class DataPoint : FrameworkElement
    {
        public static readonly DependencyProperty ColorProperty = DependencyProperty.Register(
            "Color", typeof(Brush), typeof(DataPoint), new PropertyMetadata(null));

        /// <summary>
        /// 数据点填充色
        /// </summary>
        public Brush Color
        {
            get { return (Brush)GetValue(ColorProperty); }
            set { SetValue(ColorProperty, value); }
        }
    }
}
