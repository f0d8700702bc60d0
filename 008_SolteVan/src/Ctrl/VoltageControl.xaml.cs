/*
 * A gauge-style user control whose value, scale bounds, normal band and title are dependency
 * properties. The scale defaults to 0 to 400 and the normal band to 200 to 240. The constructor
 * makes the control itself the data context of grd, so bindings inside the markup read these
 * properties directly. It also exposes PropertyChanged through hand-written lock-free add and
 * remove accessors, and OnPropertyChanged raises it with the control as sender.
 */
using GARNOVIA.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Visifire.Charts;
using Visifire.Gauges;

namespace SolteVan.Ctrl
{
    /// <summary>
    /// VoltageControl.xaml 的交互逻辑
    /// </summary>
    public partial class VoltageControl : UserControl, INotifyPropertyChanged
    {
        #region 属性
        /// <summary>
        /// 标准值开始
        /// </summary>
        public static readonly DependencyProperty NormalStartValueProperty = DependencyProperty.Register(
            "NormalStartValue", typeof(double), typeof(VoltageControl), new PropertyMetadata(200.000));

        /// <summary>
        /// Lower edge of the normal band, paired with NormalEndValue. Nothing here checks that it
        /// lies below the end or within Minimum and Maximum.
        /// </summary>
        public double NormalStartValue
        {
            set { SetValue(NormalStartValueProperty, value); }
            get { return (double)GetValue(NormalStartValueProperty); }
        }

        /// <summary>
        /// 标准值结束
        /// </summary>
        public static readonly DependencyProperty NormalEndValueProperty = DependencyProperty.Register(
            "NormalEndValue", typeof(double), typeof(VoltageControl), new PropertyMetadata(240.000));

        public double NormalEndValue
        {
            set { SetValue(NormalEndValueProperty, value); }
            get { return (double)GetValue(NormalEndValueProperty); }
        }

        /// <summary>
        /// 值
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            "Value", typeof(double), typeof(VoltageControl), new PropertyMetadata(0.000));

        /// <summary>
        /// The reading shown. Its default of 0 equals the default Minimum.
        /// </summary>
        public double Value
        {
            set { SetValue(ValueProperty, value); }
            get { return (double)GetValue(ValueProperty); }
        }

        /// <summary>
        /// 最小值
        /// </summary>
        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register(
            "Minimum", typeof(double), typeof(VoltageControl), new PropertyMetadata(0.000));

        public double Minimum
        {
            set { SetValue(MinimumProperty, value); }
            get { return (double)GetValue(MinimumProperty); }
        }

        /// <summary>
        /// 最大值
        /// </summary>
        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register(
            "Maximum", typeof(double), typeof(VoltageControl), new PropertyMetadata(400.000));

        public double Maximum
        {
            set { SetValue(MaximumProperty, value); }
            get { return (double)GetValue(MaximumProperty); }
        }

        /// <summary>
        /// 标题
        /// </summary>
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register(
            "Title", typeof(String), typeof(VoltageControl), new PropertyMetadata(string.Empty));

        public string Title
        {
            set { SetValue(TitleProperty, value); }
            get { return (string)GetValue(TitleProperty); }
        }
        #endregion

        /// <summary>
        /// Backing delegate for PropertyChanged; null means there are no subscribers.
        /// </summary>
        private PropertyChangedEventHandler handler;
        /// <summary>
        /// 当属性值更改时发生。
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            // Retry loop: combine the current delegate with the new one, then CompareExchange
            // stores the result only if the field still holds the delegate that was read. If
            // another thread changed it meanwhile, the returned value differs and the loop repeats
            // with that value, so no subscription is lost.
            add
            {
                PropertyChangedEventHandler propertyChangedEventHandler = this.handler;
                PropertyChangedEventHandler propertyChangedEventHandler2;
                do
                {
                    propertyChangedEventHandler2 = propertyChangedEventHandler;
                    PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)Delegate.Combine(propertyChangedEventHandler2, value);
                    propertyChangedEventHandler = Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this.handler, value2, propertyChangedEventHandler2);
                }
                while (propertyChangedEventHandler != propertyChangedEventHandler2);
            }
            // Same loop with Delegate.Remove. Removing the last subscriber leaves the field null,
            // and removing a handler that is not subscribed leaves it unchanged.
            remove
            {
                PropertyChangedEventHandler propertyChangedEventHandler = this.handler;
                PropertyChangedEventHandler propertyChangedEventHandler2;
                do
                {
                    propertyChangedEventHandler2 = propertyChangedEventHandler;
                    PropertyChangedEventHandler value2 = (PropertyChangedEventHandler)Delegate.Remove(propertyChangedEventHandler2, value);
                    propertyChangedEventHandler = Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this.handler, value2, propertyChangedEventHandler2);
                }
                while (propertyChangedEventHandler != propertyChangedEventHandler2);
            }
        }

        /// <summary>
        /// 属性改变
        /// </summary>
        /// <param name="propertyName"></param>
        private void OnPropertyChanged(string propertyName)
        {
            // Nothing is raised when no handler is subscribed.
            if (this.handler != null)
            {
                this.handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public VoltageControl()
        {
            InitializeComponent();
            // Setting grd's DataContext, rather than the control's own, leaves the DataContext
            // inherited from the parent untouched, so callers can still bind Value and the other
            // properties from outside.
            grd.DataContext = this;
        }
    }
}
