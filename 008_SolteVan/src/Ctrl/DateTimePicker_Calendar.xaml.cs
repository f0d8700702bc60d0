/*
 * Pairs a WPF Calendar with a separate time control so that a date and a time of day can be picked
 * together and confirmed as one DateTime. ShowTime pushes a value into both parts; it runs on
 * load, on reset and whenever SelectTime changes. Confirming with the OK button, or by
 * double-clicking a day, combines the two parts into SelectTime and then raises
 * ConfirmSelectDateTime. Cancel only raises CancelClick and leaves it to the subscriber to close
 * anything.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;

namespace SolteVan.Ctrl
{
    /// <summary>
    /// 日历时间选择控件
    /// </summary>
    public partial class DateTimeCalendar : UserControl
    {
        /// <summary>
        /// 当前选择的时间的依赖属性
        /// </summary>
        public static readonly DependencyProperty CurrentTimeProperty
                                   = DependencyProperty.Register("SelectTime"
                                                                , typeof(DateTime)
                                                                , typeof(DateTimeCalendar)
                                                                , new PropertyMetadata(DateTimePropertyChanged));
        /// <summary>
        /// 取消按钮是否显示的依赖属性
        /// </summary>
        public static readonly DependencyProperty IsCancelButtonVisibleProperty
                                   = DependencyProperty.Register("IsCancelVisible"
                                                                , typeof(Visibility)
                                                                , typeof(DateTimeCalendar)
                                                                , new PropertyMetadata(Visibility.Collapsed));
        /// <summary>
        /// 确认选择的路由事件
        /// </summary>
        public event RoutedEventHandler ConfirmSelectDateTime;
        /// <summary>
        /// 点击取消按钮的路由事件
        /// </summary>
        public event RoutedEventHandler CancelClick;
        /// <summary>
        /// 当前选择的日期时间
        /// </summary>
        public DateTime SelectTime
        {
            get { return (DateTime)this.GetValue(CurrentTimeProperty); }
            // A different value runs DateTimePropertyChanged, which shows it again through
            // ShowTime.
            set { this.SetValue(CurrentTimeProperty, value); }
        }
        /// <summary>
        /// 当前的取消按钮可见性
        /// </summary>
        public Visibility IsCancelVisible
        {
            get { return (Visibility)this.GetValue(IsCancelButtonVisibleProperty); }
            set { this.SetValue(IsCancelButtonVisibleProperty, value); }
        }


        /// <summary>
        /// 初始化
        /// </summary>
        public DateTimeCalendar()
        {
            InitializeComponent();
            Loaded += DateTimeCalendar_Loaded;

            // Double-clicks are caught in the preview phase and then filtered by IsOnDayButton.
            calendar.PreviewMouseDoubleClick += DateTimeCalendar_PreviewMouseDoubleClick;
        }
        /// <summary>
        /// 加载完毕后显示在面板上
        /// </summary>
        private void DateTimeCalendar_Loaded(object sender, RoutedEventArgs e)
        {
            // If SelectTime was never given a value, its source is Default and null is passed, so
            // the current time is shown instead of the type's default DateTime.
            ShowTime(DependencyPropertyHelper.GetValueSource(this, CurrentTimeProperty).BaseValueSource == BaseValueSource.Default ? null : (object)SelectTime);
        }
        /// <summary>
        /// 把传入的值解析，并设置到控件上
        /// </summary>
        /// <param name="value">可以是DateTime?类型或者字符串类型</param>
        public void ShowTime(object value)
        {
            DateTime dtinit = DateTime.Now;
            if (value == null) value = "";
            // The value is parsed from its ToString text under the current culture; null, empty or
            // unparsable input falls back to now.
            if (!DateTime.TryParse(value.ToString(), out dtinit))
            {
                dtinit = DateTime.Now;
            }

            calendar.SelectedDate = dtinit;
            // The fields are not padded, so 9:05:00 is passed as 9:5:0.
            timePicker.SetTime(string.Format("{0}:{1}:{2}", dtinit.Hour, dtinit.Minute, dtinit.Second));
        }
        /// <summary>
        /// 确认按钮路由事件
        /// </summary>
        private void btnOk_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The time control is refreshed before SetCalendarValue reads its Hour, Minute and
                // Second; an exception from either step is shown in a message box instead of
                // propagating.
                timePicker.RefreshTime();
                SetCalendarValue(e);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// 双击日历确认选择
        /// </summary>
        private void DateTimeCalendar_PreviewMouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Double-clicks on the header, the navigation buttons or blank space are ignored.
            if (!IsOnDayButton(e.OriginalSource as DependencyObject)) return;
            try
            {
                timePicker.RefreshTime();
                SetCalendarValue(e);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// 判断元素是否位于日期按钮内
        /// </summary>
        private static bool IsOnDayButton(DependencyObject source)
        {
            while (source != null && !(source is CalendarDayButton))
            {
                // Elements that are not Visual, such as text runs, are climbed through the logical
                // tree instead.
                source = source is Visual ? VisualTreeHelper.GetParent(source) : LogicalTreeHelper.GetParent(source);
            }
            return source != null;
        }
        /// <summary>
        /// 重置日期
        /// </summary>
        private void btnReset_Click(object sender, RoutedEventArgs e)
        {
            // Only the display goes back to now; SelectTime is left as it was.
            ShowTime(null);
        }
        /// <summary>
        /// 把日历确认的日期时间设置到控件属性和 UI上
        /// </summary>
        /// <param name="e"></param>
        private void SetCalendarValue(RoutedEventArgs e)
        {
            // SelectedDate.Value throws when no date is selected, and the calling handler's catch
            // reports that.
            DateTime currDate = calendar.SelectedDate.Value;
            // SelectTime is set before the event so that handlers, such as the picker reading
            // sender.SelectTime, see the confirmed value.
            SelectTime = new DateTime(currDate.Year, currDate.Month, currDate.Day, timePicker.Hour, timePicker.Minute, timePicker.Second);
            if (ConfirmSelectDateTime != null)
            {
                ConfirmSelectDateTime(this, e);//引发确认选择路由事件
            }
        }

        /// <summary>
        /// 外部属性SelectTime改变时同步改变此界面
        /// </summary>
        /// <param name="dobj"></param>
        /// <param name="e"></param>
        private static void DateTimePropertyChanged(System.Windows.DependencyObject dobj, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            DateTimeCalendar ddl = dobj as DateTimeCalendar;
            if (ddl != null)
            {
                ddl.ShowTime(e.NewValue);
            }
        }
        /// <summary>
        /// 点击取消
        /// </summary>
        private void btnCancel_Click(object sender, RoutedEventArgs e)
        {
            if (CancelClick != null) CancelClick(this, e);
        }
    }
}
