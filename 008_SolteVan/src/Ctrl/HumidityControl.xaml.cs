using System.Windows;
using System.Windows.Controls;

namespace SolteVan.Ctrl
{
    /// <summary>
    /// 湿度仪表：指针指向 Value
    /// </summary>
    public partial class HumidityControl : UserControl
    {
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(double), typeof(HumidityControl), new PropertyMetadata(0.0));

        public double Value
        {
            get { return (double)this.GetValue(ValueProperty); }
            set { this.SetValue(ValueProperty, value); }
        }

        public HumidityControl()
        {
            this.InitializeComponent();
            // The needle binds to this control; the host's DataContext stays for bindings set from outside.
            this.grd.DataContext = this;
        }
    }
}
