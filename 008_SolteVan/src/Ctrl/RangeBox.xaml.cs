/*
 * Edits a numeric range with two child input boxes, decMinValue and decMaxValue, and two
 * checkboxes that mark the lower or upper bound as unlimited. An unlimited bound has no separate
 * flag: MinValue or MaxValue holds the sentinel minLimiteValue or maxLimiteValue. The
 * property-changed callbacks therefore work out each checkbox and the box's enabled state from the
 * value alone, and then raise MinValueChanged or MaxValueChanged. Changing DataType resets
 * Decimals, and IsValueValid lets callers check that the two bounds are in order.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace SolteVan.Ctrl
{
    /// <summary>
    /// RangeBox.xaml 的交互逻辑
    /// </summary>
    public partial class RangeBox : UserControl
    {
        // Using a DependencyProperty as the backing store for Decimals.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty DecimalsProperty = DependencyProperty.Register("Decimals", typeof(int), typeof(RangeBox), new FrameworkPropertyMetadata(2, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        // Using a DependencyProperty as the backing store for MinValue.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty MinValuePorperty = DependencyProperty.Register("MinValue", typeof(double), typeof(RangeBox), new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, new PropertyChangedCallback(MinValuePropertyChanged)));

        // Using a DependencyProperty as the backing store for MaxValue.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty MaxValuePorperty = DependencyProperty.Register("MaxValue", typeof(double), typeof(RangeBox), new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, new PropertyChangedCallback(MaxValuePropertyChanged)));

        // Using a DependencyProperty as the backing store for DataType.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty DataTypePorperty = DependencyProperty.Register("DataType", typeof(RangeDataType), typeof(RangeBox), new FrameworkPropertyMetadata(RangeDataType.Decimal, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, new PropertyChangedCallback(DataTypePropertyChanged)));

        /// <summary>
        /// Number of decimal places, default 2. OnDataTypeChanged overwrites it with 2 or 0 on
        /// every DataType change, so a value set directly lasts only until the next DataType
        /// change.
        /// </summary>
        public int Decimals
        {
            get { return (int)GetValue(DecimalsProperty); }
            set { SetValue(DecimalsProperty, value); }
        }

        /// <summary>
        /// Lower bound, default 0. Setting it to exactly minLimiteValue means no lower limit, and
        /// the change callback then checks chkNoLowerLimit and disables decMinValue. WPF runs the
        /// callback only when the value actually changes.
        /// </summary>
        public double MinValue
        {
            get { return (double)GetValue(MinValuePorperty); }
            set { SetValue(MinValuePorperty, value); }
        }

        /// <summary>
        /// Upper bound, default 0. Setting it to exactly maxLimiteValue means no upper limit, and
        /// the callback then checks chkNoUpperLimit and disables decMaxValue.
        /// </summary>
        public double MaxValue
        {
            get { return (double)GetValue(MaxValuePorperty); }
            set { SetValue(MaxValuePorperty, value); }
        }

        /// <summary>
        /// Its change callback maps Decimal to 2 decimals and any other value to 0. The default
        /// Decimal already agrees with the Decimals default of 2, so nothing needs the callback at
        /// start.
        /// </summary>
        public RangeDataType DataType
        {
            get { return (RangeDataType)GetValue(DataTypePorperty); }
            set { SetValue(DataTypePorperty, value); }
        }

        public event RoutedEventHandler MinValueChanged;

        /// <summary>
        /// Sentinels for an unlimited bound, and also the input range given to both child boxes.
        /// They are compared with == against the bounds, so only these exact values count as
        /// unlimited.
        /// </summary>
        private double minLimiteValue = -2147483647d;
        private double maxLimiteValue = 2147483646d;

        public event RoutedEventHandler MaxValueChanged;

        public RangeBox()
        {
            InitializeComponent();

            // 初始化可输入范围
            decMinValue.MinValue = (decimal)minLimiteValue;
            decMinValue.MaxValue = (decimal)maxLimiteValue;
            decMaxValue.MinValue = (decimal)minLimiteValue;
            decMaxValue.MaxValue = (decimal)maxLimiteValue;
        }

        private void chkNoLowerLimit_Click(object sender, RoutedEventArgs e)
        {
            // Writing MinValue triggers MinValuePropertyChanged, which sets the checkbox and
            // enabled state again from the new value. Unchecking resets the bound to 0, not to the
            // value it had before.
            if (chkNoLowerLimit.IsChecked.Value)
            {
                decMinValue.IsEnabled = false;
                this.MinValue = minLimiteValue;
            }
            else
            {
                decMinValue.IsEnabled = true;
                this.MinValue = 0;
            }
        }

        private void chkNoUpperLimit_Click(object sender, RoutedEventArgs e)
        {
            // Mirrors the lower-limit handler: checking stores maxLimiteValue, and unchecking
            // resets MaxValue to 0.
            if (chkNoUpperLimit.IsChecked.Value)
            {
                decMaxValue.IsEnabled = false;
                this.MaxValue = maxLimiteValue;
            }
            else
            {
                decMaxValue.IsEnabled = true;
                this.MaxValue = 0;
            }
        }

        /// <summary>
        /// 设置焦点
        /// </summary>
        public void SetFocus()
        {
            decMinValue.Focus();
            // Puts the caret after the last character of the lower-bound text.
            decMinValue.SelectionStart = decMinValue.Text.Length;
        }

        /// <summary>
        /// 判断取值范围是否合法
        /// </summary>
        /// <returns></returns>
        public bool IsValueValid()
        {
            // Equal bounds are valid, so the defaults 0 and 0 pass. With both bounds unlimited,
            // -2147483647 > 2147483646 is false, so the result is true.
            if (this.MinValue > this.MaxValue)
                return false;

            return true;
        }

        public void OnMinValueChanged(double minValue)
        {
            // Because the state comes from the value, code that sets MinValue straight to the
            // sentinel gets the same UI as checking the box. MinValueChanged is raised only after
            // that UI update.
            if (minValue == minLimiteValue)
            {
                decMinValue.IsEnabled = false;
                this.chkNoLowerLimit.IsChecked = true;
            }
            else
            {
                this.chkNoLowerLimit.IsChecked = false;
                decMinValue.IsEnabled = true;
            }

            if (MinValueChanged != null)
                this.MinValueChanged(this, new RoutedEventArgs());
        }

        public void OnMaxValueChanged(double maxValue)
        {
            // Mirrors OnMinValueChanged for the upper bound, comparing against maxLimiteValue and
            // raising MaxValueChanged.
            if (maxValue == maxLimiteValue)
            {
                decMaxValue.IsEnabled = false;
                this.chkNoUpperLimit.IsChecked = true;
            }
            else
            {
                this.chkNoUpperLimit.IsChecked = false;
                decMaxValue.IsEnabled = true;
            }

            if (MaxValueChanged != null)
                this.MaxValueChanged(this, new RoutedEventArgs());
        }

        public void OnDataTypeChanged(RangeDataType dataType)
        {
            if (dataType == RangeDataType.Decimal)
                this.Decimals = 2;
            else
                this.Decimals = 0;
        }

        private static void MinValuePropertyChanged(DependencyObject dobj, DependencyPropertyChangedEventArgs e)
        {
            RangeBox rangebox = dobj as RangeBox;
            if (rangebox != null)
            {
                double minValue = 0;
                // The boxed double is converted through its string form. If parsing fails,
                // TryParse leaves minValue at 0, so OnMinValueChanged unchecks the box.
                double.TryParse(e.NewValue.ToString(), out minValue);
                rangebox.OnMinValueChanged(minValue);
            }
        }

        private static void MaxValuePropertyChanged(DependencyObject dobj, DependencyPropertyChangedEventArgs e)
        {
            RangeBox rangebox = dobj as RangeBox;
            if (rangebox != null)
            {
                double maxValue = 0;
                double.TryParse(e.NewValue.ToString(), out maxValue);
                rangebox.OnMaxValueChanged(maxValue);
            }
        }

        private static void DataTypePropertyChanged(DependencyObject dobj, DependencyPropertyChangedEventArgs e)
        {
            RangeBox rangebox = dobj as RangeBox;
            if (rangebox != null)
            {
                // An enum's ToString gives its name, which Enum.Parse maps back to the value.
                RangeDataType dataType = (RangeDataType)Enum.Parse(typeof(RangeDataType), e.NewValue.ToString());
                rangebox.OnDataTypeChanged(dataType);
            }
        }
    }
}
