/*
 * Line element for diagrams. The control hosts one Path whose geometry, stroke brush, thickness
 * and tooltip are bound to the control's own dependency properties. Setting PathData, PathColor,
 * StrokeThickness or MeteValue on the control therefore redraws or relabels the line. ObjId is
 * inherited from MeterCtrl.
 */
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using System.Windows.Shapes;

namespace DiagramDesigner
{
    /// <summary>
    /// 连线图元：按路径画线，悬停显示所绑定测点的值
    /// </summary>
    public class CurveLineCtrl : MeterCtrl
    {
        public static readonly DependencyProperty MeteValueProperty =
            DependencyProperty.Register("MeteValue", typeof(string), typeof(CurveLineCtrl), new PropertyMetadata(null));

        public static readonly DependencyProperty PathDataProperty =
            DependencyProperty.Register("PathData", typeof(Geometry), typeof(CurveLineCtrl), new PropertyMetadata(null));

        /// <summary>
        /// The line is drawn OrangeRed until PathColor is set.
        /// </summary>
        public static readonly DependencyProperty PathColorProperty =
            DependencyProperty.Register("PathColor", typeof(Brush), typeof(CurveLineCtrl), new PropertyMetadata(Brushes.OrangeRed));

        /// <summary>
        /// The default thickness is 1.0 device-independent unit.
        /// </summary>
        public static readonly DependencyProperty StrokeThicknessProperty =
            DependencyProperty.Register("StrokeThickness", typeof(double), typeof(CurveLineCtrl), new PropertyMetadata(1.0));

        public CurveLineCtrl()
        {
            Path path = new Path();
            // Stretch.Fill scales the geometry's bounds to the control's size, so only relative
            // PathData coordinates matter. For example, a path from (0,0) to (10,5) on a 200 by
            // 100 control is drawn from corner to corner.
            path.Stretch = Stretch.Fill;
            // Each binding uses this control as Source, so none of them depends on a DataContext.
            path.SetBinding(Path.DataProperty, new Binding("PathData") { Source = this });
            path.SetBinding(Shape.StrokeProperty, new Binding("PathColor") { Source = this });
            path.SetBinding(Shape.StrokeThicknessProperty, new Binding("StrokeThickness") { Source = this });
            // The tooltip shows the MeteValue text; while MeteValue is null, no tooltip appears.
            path.SetBinding(FrameworkElement.ToolTipProperty, new Binding("MeteValue") { Source = this });
            this.Content = path;
        }

        /// <summary>
        /// 测点的值
        /// </summary>
        public string MeteValue
        {
            get { return (string)GetValue(MeteValueProperty); }
            set { SetValue(MeteValueProperty, value); }
        }

        /// <summary>
        /// 线的路径
        /// </summary>
        public Geometry PathData
        {
            get { return (Geometry)GetValue(PathDataProperty); }
            set { SetValue(PathDataProperty, value); }
        }

        /// <summary>
        /// 线的颜色
        /// </summary>
        public Brush PathColor
        {
            get { return (Brush)GetValue(PathColorProperty); }
            set { SetValue(PathColorProperty, value); }
        }

        /// <summary>
        /// 线宽
        /// </summary>
        public double StrokeThickness
        {
            get { return (double)GetValue(StrokeThicknessProperty); }
            set { SetValue(StrokeThicknessProperty, value); }
        }
    }
}
