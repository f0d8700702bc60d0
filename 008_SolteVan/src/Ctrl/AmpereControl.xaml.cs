/*
 * Exposes a displayed value, its minimum–maximum range, a normal start–end band and a title as
 * dependency properties for this user control's XAML to read through bindings. The constructor
 * points the inner grid's data context at the control itself, so those bindings resolve against
 * these properties and not against whatever context the control inherits.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace SolteVan.Ctrl
{
    /// <summary>
    /// AmpereControl.xaml 的交互逻辑
    /// </summary>
    public partial class AmpereControl : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// The default normal band runs from 0.0 to the 200.0 set on NormalEndValueProperty. No
        /// change callback or coercion is registered, so any double is stored as given, including
        /// one outside Minimum..Maximum or a start above the end.
        /// </summary>
        public static readonly DependencyProperty NormalStartValueProperty =
             DependencyProperty.Register("NormalStartValue", typeof(double), typeof(AmpereControl),
                new PropertyMetadata(0.0));
        public double NormalStartValue
        {
            get { return (double)this.GetValue(NormalStartValueProperty); }
            set { this.SetValue(NormalStartValueProperty, value); }
        }

        public static readonly DependencyProperty NormalEndValueProperty =
  DependencyProperty.Register("NormalEndValue", typeof(double), typeof(AmpereControl),
     new PropertyMetadata(200.0));
        public double NormalEndValue
        {
            get { return (double)this.GetValue(NormalEndValueProperty); }
            set { this.SetValue(NormalEndValueProperty, value); }
        }

        public static readonly DependencyProperty ValueProperty =
 DependencyProperty.Register("Value", typeof(double), typeof(AmpereControl),
    new PropertyMetadata(0.0));
        public double Value
        {
            get { return (double)this.GetValue(ValueProperty); }
            set { this.SetValue(ValueProperty, value); }
        }

        public static readonly DependencyProperty MinimumProperty =
 DependencyProperty.Register("Minimum", typeof(double), typeof(AmpereControl),
    new PropertyMetadata(0.0));
        public double Minimum
        {
            get { return (double)this.GetValue(MinimumProperty); }
            set { this.SetValue(MinimumProperty, value); }
        }

        /// <summary>
        /// The default range is 0.0 to 300.0, so the default normal band ending at 200.0 stops two
        /// thirds of the way along the scale.
        /// </summary>
        public static readonly DependencyProperty MaximumProperty =
DependencyProperty.Register("Maximum", typeof(double), typeof(AmpereControl),
   new PropertyMetadata(300.0));
        public double Maximum
        {
            get { return (double)this.GetValue(MaximumProperty); }
            set { this.SetValue(MaximumProperty, value); }
        }

        public static readonly DependencyProperty TitleProperty =
DependencyProperty.Register("Title", typeof(string), typeof(AmpereControl),
new PropertyMetadata(string.Empty));
        public string Title
        {
            get { return (string)this.GetValue(TitleProperty); }
            set { this.SetValue(TitleProperty, value); }
        }

        public AmpereControl()
        {
            this.InitializeComponent();
            // This must follow InitializeComponent, which creates grd. Setting the context on the
            // grid rather than on the control leaves the control's own DataContext inherited from
            // its parent, so bindings that a consumer places on these properties still resolve
            // against the parent's data.
            this.grd.DataContext = this;
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged only when a handler is attached. The dependency properties above
        /// do not call it, because WPF notifies their bindings itself.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
