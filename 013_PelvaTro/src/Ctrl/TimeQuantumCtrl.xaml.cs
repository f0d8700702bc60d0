/*
 * A user control that registers three dependency properties: a start time string, an end time
 * string and a checked flag. Its XAML and callers can bind to these properties, and the plain
 * properties only read and write the registered values through GetValue and SetValue.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;

namespace PelvaTro.Ctrl
{
    /// <summary>
    /// TimeQuantumCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class TimeQuantumCtrl : UserControl
    {
        /// <summary>
        /// Both time values read "00:00:00" until something sets or binds them.
        /// </summary>
        public static readonly DependencyProperty Time1ValueProperty = DependencyProperty.Register("Time1Value", typeof(string), typeof(TimeQuantumCtrl), new PropertyMetadata("00:00:00"));
        public static readonly DependencyProperty Time2ValueProperty = DependencyProperty.Register("Time2Value", typeof(string), typeof(TimeQuantumCtrl), new PropertyMetadata("00:00:00"));
        /// <summary>
        /// The checked flag starts as false.
        /// </summary>
        public static readonly DependencyProperty IsTimeCheckedProperty = DependencyProperty.Register("IsTimeChecked", typeof(bool), typeof(TimeQuantumCtrl), new PropertyMetadata(false));
        public bool IsTimeChecked
        {
            get { return (bool)this.GetValue(IsTimeCheckedProperty); }
            set { this.SetValue(IsTimeCheckedProperty, value); }
        }
        public string Time1Value
        {
            get { return (string)this.GetValue(Time1ValueProperty); }
            set { this.SetValue(Time1ValueProperty, value); }
        }
        public string Time2Value
        {
            get { return (string)this.GetValue(Time2ValueProperty); }
            set { this.SetValue(Time2ValueProperty, value); }
        }
        public TimeQuantumCtrl()
        {
            InitializeComponent();
        }
    }
}
