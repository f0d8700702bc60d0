/*
 * Code-behind of a gauge control that exposes a temperature and humidity reading, a scale range
 * and a normal band as dependency properties for its XAML to bind to. By default the scale runs
 * from -10 to 50, the normal band from 10 to 25, and both readings start at 0.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media.Animation;
using Visifire.Gauges;

namespace SolteVan.Ctrl
{
    /// <summary>
    /// HygrothermographControl.xaml 的交互逻辑
    /// </summary>
    public partial class HygrothermographControl : UserControl
    {
        /// <summary>
        /// None of these properties has a change callback, validation or coercion, so values are
        /// stored exactly as set; nothing here keeps Minimum below Maximum or the normal band
        /// inside the range.
        /// </summary>
        public static readonly DependencyProperty TemperatureProperty = DependencyProperty.Register(
          "Temperature",
          typeof(double),
          typeof(HygrothermographControl),
          new PropertyMetadata(0d));

        public double Temperature
        {
            get { return (double)GetValue(TemperatureProperty); }
            set { SetValue(TemperatureProperty, value); }
        }

        //湿度
        public static readonly DependencyProperty HumidityProperty = DependencyProperty.Register(
          "Humidity",
          typeof(double),
          typeof(HygrothermographControl),
          new PropertyMetadata(0d));

        public double Humidity
        {
            get { return (double)GetValue(HumidityProperty); }
            set { SetValue(HumidityProperty, value); }
        }

        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register(
          "Minimum",
          typeof(double),
          typeof(HygrothermographControl),
          new PropertyMetadata(-10d));

        public double Minimum
        {
            get { return (double)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register(
          "Maximum",
          typeof(double),
          typeof(HygrothermographControl),
          new PropertyMetadata(50d));

        public double Maximum
        {
            get { return (double)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        //正常开始值
        public static readonly DependencyProperty NormalStartValueProperty = DependencyProperty.Register(
          "NormalStartValue",
          typeof(double),
          typeof(HygrothermographControl),
          new PropertyMetadata(10d));

        public double NormalStartValue
        {
            get { return (double)GetValue(NormalStartValueProperty); }
            set { SetValue(NormalStartValueProperty, value); }
        }


        //正常结束值
        public static readonly DependencyProperty NormalEndValueProperty = DependencyProperty.Register(
          "NormalEndValue",
          typeof(double),
          typeof(HygrothermographControl),
          new PropertyMetadata(25d));

        public double NormalEndValue
        {
            get { return (double)GetValue(NormalEndValueProperty); }
            set { SetValue(NormalEndValueProperty, value); }
        }


        public HygrothermographControl()
        {
            // This must run first, because grdContent only exists once the XAML has been loaded.
            InitializeComponent();
            // Only the inner grid's DataContext points at the control, so bindings inside the grid
            // read these properties while the control's own DataContext stays inherited and
            // outside bindings set on the control keep working.
            this.grdContent.DataContext = this;
        }
    }
}
