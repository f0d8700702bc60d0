/*
 * Edits a nullable date and time as text in the layout yyyy-MM-dd HH:mm:ss, treating each of its
 * six fields as a unit that can be selected, stepped or skipped over, with a popup
 * DateTimeCalendar as a second way to enter a value. Every change ends in SetTime: typing, arrow
 * keys, the wheel, the up/down buttons, a confirm in the calendar, or an outside write to
 * SelectTime or DateTimeText. SetTime rebuilds the shared SplitDateTime, writes both dependency
 * properties and raises SelectTimeChanged. GetStartEndIndex finds the field around a caret
 * position from the separators, and SetFocusOnSelectPart and the key handlers use it to move the
 * selection. Selecting text and raising the event both wait until Loaded has set isLoadComplete.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SolteVan.Ctrl
{
    /// <summary>
    /// 日期时间选择控件
    /// </summary>
    public partial class DateTimePicker : UserControl
    {
        /// <summary>
        /// 时间选择依赖属性
        /// </summary>
        public static readonly DependencyProperty SelectTimeProperty
                                   = DependencyProperty.Register("SelectTime"
                                                                , typeof(DateTime?)
                                                                , typeof(DateTimePicker)
                                                                , new PropertyMetadata(null, SelectTimeValuePropertyChanged));
        /// <summary>
        /// DateTimeText属性依赖属性
        /// </summary>
        public static readonly DependencyProperty DateTimeTextProperty
                                   = DependencyProperty.Register("DateTimeText"
                                                                , typeof(string)
                                                                , typeof(DateTimePicker)
                                                                , new PropertyMetadata("", SelectTimeValuePropertyChanged));
        /// <summary>
        /// 日期时间改变路由事件
        /// </summary>
        public static readonly RoutedEvent SelectTimeChangedEvent = EventManager.RegisterRoutedEvent("SelectTimeChanged", RoutingStrategy.Direct, typeof(EventHandler<SelectTimeChangedEventArgs>), typeof(DateTimePicker));

        /// <summary>
        /// 拆分的日期时间 对象
        /// </summary>
        private SplitDateTime splitDateTime;
        /// <summary>
        /// 是否加载完毕
        /// </summary>
        private bool isLoadComplete;

        /// <summary>
        /// 选择的时间，可为空
        /// </summary>
        public DateTime? SelectTime
        {
            get { return (DateTime?)this.GetValue(SelectTimeProperty); }
            // A different value runs SelectTimeValuePropertyChanged, which passes it to SetTime;
            // WPF raises no change callback for an equal value, and that is what ends the chain
            // when SetTime writes the property back.
            set { this.SetValue(SelectTimeProperty, value); }
        }

        /// <summary>
        /// DateTimeText 包含的文本
        /// </summary>
        public string DateTimeText
        {
            get { return (string)this.GetValue(DateTimeTextProperty); }
            // Both properties share SelectTimeValuePropertyChanged, so assigning a string here is
            // reparsed through SetTime and updates SelectTime as well.
            set { this.SetValue(DateTimeTextProperty, value); }
        }

        /// <summary>
        ///  日期时间改变路由事件
        /// </summary>
        public event EventHandler<SelectTimeChangedEventArgs> SelectTimeChanged
        {
            // The event is registered with the Direct strategy, so only handlers attached to this
            // control receive it.
            add { this.AddHandler(SelectTimeChangedEvent, value); }
            remove { this.RemoveHandler(SelectTimeChangedEvent, value); }
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public DateTimePicker()
        {
            InitializeComponent();

            InitEvent();
        }
        /// <summary>
        /// 初始化事件和值
        /// </summary>
        private void InitEvent()
        {
            // Loaded sets isLoadComplete; until then values are applied without selecting text or
            // raising SelectTimeChanged.
            this.Loaded += DateTimePicker_Loaded;

            dateTimeCalendar.ConfirmSelectDateTime += DateTimeCalendar_ConfirmSelectDateTime;
            dateTimeCalendar.CancelClick += DateTimeCalendar_CancelClick;

            txtTimeText.MouseWheel += TxtTimeText_MouseWheel;
            txtTimeText.PreviewKeyDown += TxtTimeText_PreviewKeyDown;
            txtTimeText.GotFocus += TxtTimeText_GotFocus;
            txtTimeText.LostFocus += TxtTimeText_LostFocus;
            txtTimeText.PreviewMouseUp += TxtTimeText_PreviewMouseUp;
            txtTimeText.TextChanged += TxtTimeText_TextChanged;

            txtTimeText.MouseDoubleClick += TxtTimeText_MouseDoubleClick;
            btnDown.Click += BtnDown_Click;
            btnUp.Click += BtnUp_Click;

            // Runs after every handler is attached and while isLoadComplete is still false, so
            // this first SetTime raises no event.
            SetInitValue();//设置初始化值
        }
        /// <summary>
        /// 加载完毕后允许选择事件引发
        /// </summary>
        private void DateTimePicker_Loaded(object sender, RoutedEventArgs e)
        {
            isLoadComplete = true;
        }
        /// <summary>
        /// 根据ShowTime属性显示默认时间
        /// </summary>
        private void SetInitValue()
        {
            // A missing value, or one with a year below 1000, counts as empty; SplitDateTime still
            // gets the current time as its base.
            if (SelectTime == null || SelectTime.Value.Year < 1000)
            {
                splitDateTime = new SplitDateTime(DateTime.Now, "DateTime");
                SelectTime = null;
                SetTime("");
                return;
            }
            splitDateTime = new SplitDateTime(SelectTime.Value, "DateTime");
            SetTime(SelectTime.Value);
        }

        /// <summary>
        /// 确认选择时间路由事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DateTimeCalendar_ConfirmSelectDateTime(object sender, RoutedEventArgs e)
        {
            // The popup closes before the value is applied; the sender is the calendar, whose
            // SelectTime already holds the confirmed date and time, and any other sender clears
            // the value.
            pppCalendar.IsOpen = false;
            DateTimeCalendar dtCalendar = sender as DateTimeCalendar;
            if (dtCalendar != null)
            {
                SetTime(dtCalendar.SelectTime);
            }
            else
            {
                SetTime(null);
            }
        }
        /// <summary>
        /// 双击文本框选择文本
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TxtTimeText_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            txtTimeText.SelectAll();//双击文本框选择文本
        }
        /// <summary>
        /// 点击日历面板取消按钮路由事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DateTimeCalendar_CancelClick(object sender, RoutedEventArgs e)
        {
            pppCalendar.IsOpen = false;
        }
        /// <summary>
        /// 日期时间控件时间选择按钮 ，根据SelectTime 的值在日历选择面板显示
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ToggleButton_Click(object sender, RoutedEventArgs e)
        {
            // With no value, the calendar opens on today at midnight rather than at the current
            // clock time.
            if (SelectTime == null)
            {
                DateTime currTime = DateTime.Now;
                dateTimeCalendar.SelectTime = new DateTime(currTime.Year, currTime.Month, currTime.Day);
            }
            else
            {
                dateTimeCalendar.SelectTime = SelectTime.Value;
            }
            // The same button both opens and closes the popup.
            if (pppCalendar.IsOpen)
            {
                pppCalendar.IsOpen = false;
            }
            else
            {
                pppCalendar.IsOpen = true;
            }
        }
        /// <summary>
        /// 处理文本框文本选中问题
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TxtTimeText_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Only edits made while the text box has focus move the caret.
            if (txtTimeText.IsFocused)
            {
                int selectLenght, startIndex ;
                GetStartEndIndex(txtTimeText.SelectionStart, out selectLenght, out startIndex);
                // When the caret's field is four long and starts at or before 4 (the year), or is
                // two long and starts after 4, the caret jumps past the separator to the next
                // field; the year at 0 with length 4 moves it to 5, the month.
                if ((selectLenght == 2 && startIndex > 4) || (selectLenght == 4 && startIndex <= 4))
                {
                    startIndex = startIndex + selectLenght + 1;
                    txtTimeText.SelectionStart = startIndex;
                    SetFocusOnSelectPart(startIndex);
                    e.Handled = true;
                }
            }
        }
        /// <summary>
        /// 文本框鼠标松开事件
        /// </summary>
        private void TxtTimeText_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // A full selection, such as the one a double-click makes, is kept; otherwise a click
            // snaps the selection to the field under the caret.
            if (!string.IsNullOrEmpty(txtTimeText.Text) && !txtTimeText.SelectedText.Equals(txtTimeText.Text))
            {
                SetFocusOnSelectPart(txtTimeText.SelectionStart);
            }
        }
        /// <summary>
        /// 文本框失去焦点事件
        /// </summary>
        private void TxtTimeText_LostFocus(object sender, RoutedEventArgs e)
        {
            // Text that DateTime.TryParse rejects is cleared when focus leaves.
            if (!IsDateTime())
            {
                txtTimeText.Text = string.Empty;
            }
        }

        /// <summary>
        /// 文本框获得焦点时
        /// </summary>
        private void TxtTimeText_GotFocus(object sender, RoutedEventArgs e)
        {
            // Entering with the caret at 0 selects the first field, the year.
            if (txtTimeText.SelectionStart == 0 && !string.IsNullOrEmpty(txtTimeText.Text))
            {
                SetFocusOnSelectPart(txtTimeText.SelectionStart);
            }
        }

        /// <summary>
        /// 点击自定义上矩形按钮时
        /// </summary>
        private void BtnUp_Click(object sender, RoutedEventArgs e)
        {
            // The buttons do nothing while the text cannot be parsed.
            if (IsDateTime())
            {
                IncreaseTime(1);
            }
        }
        /// <summary>
        /// 点击自定义下矩形按钮时
        /// </summary>
        private void BtnDown_Click(object sender, RoutedEventArgs e)
        {
            if (IsDateTime())
            {
                IncreaseTime(-1);
            }
        }

        /// <summary>
        /// 文本框按键事件强制让文本框只有在年月日部分改变文本
        /// </summary>
        private void TxtTimeText_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Only digits from either key row, Tab, Backspace, the four arrows, Oem1 and Subtract
            // get past this filter; every other key is swallowed.
            if ((e.Key < Key.NumPad0) || e.Key > Key.NumPad9)
            {
                if (e.Key < Key.D0 || e.Key > Key.D9)
                {
                    if (e.Key != Key.Tab && e.Key != Key.Back && e.Key != Key.Left && e.Key != Key.Right && e.Key != Key.Up && e.Key != Key.Down && e.Key != Key.Oem1 && e.Key != Key.Subtract)
                    {
                        e.Handled = true;
                        return;
                    }
                }

            }
            // Up and Down step the field under the caret by one instead of moving the caret.
            if (e.Key == Key.Up)
            {
                IncreaseTime(1);
                e.Handled = true;
                return;
            }
            if (e.Key == Key.Down)
            {
                IncreaseTime(-1);
                e.Handled = false;
                return;
            }

            int selectLenght, startIndex ;
            GetStartEndIndex(txtTimeText.SelectionStart, out selectLenght, out startIndex);

            // Left lands two before the current field's start, which is inside the previous field,
            // and Right lands one past its end, at the next field's start; from the month (start
            // 5, length 2), Left gives 3, in the year, and Right gives 8, the day.
            if (e.Key == Key.Left || e.Key == Key.Right)
            {
                if (e.Key == Key.Left)
                {
                    startIndex = startIndex - 2;
                }
                else if (e.Key == Key.Right)
                {
                    startIndex = startIndex + selectLenght + 1;
                }
                // The clamp keeps Left pressed in the year at position 0.
                if (startIndex < 0) startIndex = 0;
                txtTimeText.SelectionStart = startIndex;
                SetFocusOnSelectPart(startIndex);
                e.Handled = true;
                return;
            }

            if (startIndex > 17 && selectLenght > 2)
            {
                e.Handled = true;
            }

        }
        /// <summary>
        /// 文本框滚动鼠标时间，获取焦点为年月或者时分秒增大或减小
        /// </summary>
        private void TxtTimeText_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (IsDateTime())
            {
                // Scrolling up adds one and scrolling down subtracts one from the field under the
                // caret.
                if (e.Delta > 0)
                {
                    IncreaseTime(1);
                }
                else
                {
                    IncreaseTime(-1);
                }
            }
        }

        /// <summary>
        /// 文本框是否可以解析为DateTime类型
        /// </summary>
        /// <returns></returns>
        private bool IsDateTime()
        {
            DateTime dateTime;
            // Parses with the current culture, so text outside the fixed layout can also count as
            // a date.
            if (DateTime.TryParse(txtTimeText.Text, out dateTime))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 设置选择时间，DateTime?类型代表返回日历面板修改后的时间；其他类型代表想要设置文本框的值
        /// </summary>
        /// <param name="dateTime">可以是DateTime? 类型 代表返回日历面板修改后的时间;其他类型代表想要设置文本框的值</param>
        public void SetTime(object dateTime)
        {
            // The caret is saved before any property changes, so the same field can be selected
            // again after the text is rebuilt.
            int selectIndex = txtTimeText.SelectionStart;
            // Null becomes an empty string so that the ToString call below has an object to work
            // on.
            if (dateTime == null) dateTime = "";
            DateTime? oldTime = SelectTime;
            // splitDateTime stays null until SetInitValue assigns it; before that, only the event
            // step runs.
            if (splitDateTime != null)
            {
                string dateTimeTxt = string.Empty;
                // A DateTime is formatted to the fixed layout; anything else, such as a string
                // from DateTimeText, is handed over as text for SplitDateTime to parse.
                if (dateTime is DateTime)
                {
                    DateTime dtm = (DateTime)dateTime;
                    dateTimeTxt = dtm.ToString("yyyy-MM-dd HH:mm:ss");
                }
                else
                {
                    dateTimeTxt = dateTime.ToString();
                }
                splitDateTime.ResetTime(dateTimeTxt);//构建拆分的对象

                // A result with a year of 1901 or earlier counts as no value and clears both
                // properties.
                if (splitDateTime.CurrentTime.Year > 1901)
                {
                    // These writes call back into SetTime through SelectTimeValuePropertyChanged;
                    // the nested calls store values equal to the current ones, so no further
                    // callbacks follow.
                    SelectTime = splitDateTime.CurrentTime;
                    DateTimeText = splitDateTime.DateTimeText;
                    SetFocusOnSelectPart(selectIndex);
                }
                else
                {
                    SelectTime = null;
                    DateTimeText = string.Empty;
                }
            }
            // OldTime is the value captured on entry, and the event is raised on every call once
            // loaded, even when the value did not change.
            RaiseSelectTimeChangedEvent(SelectTime, oldTime);
        }

        /// <summary>
        /// 引发日期时间改变路由事件
        /// </summary>
        /// <param name="newTime"></param>
        /// <param name="oldTime"></param>
        private void RaiseSelectTimeChangedEvent(DateTime? newTime, DateTime? oldTime)
        {
            if (isLoadComplete)
            {
                SelectTimeChangedEventArgs newEventArgs = new SelectTimeChangedEventArgs(SelectTimeChangedEvent, this, newTime, oldTime);
                this.RaiseEvent(newEventArgs);
            }
        }

        /// <summary>
        /// 设置文本框选中部分
        /// </summary>
        private void SetFocusOnSelectPart(int selectIndex)
        {
            int selectLength, startIndex ;
            GetStartEndIndex(selectIndex, out selectLength, out startIndex);
            // Before Loaded, the range is computed but not applied to the text box.
            if (isLoadComplete) txtTimeText.Select(startIndex, selectLength);
        }

        /// <summary>
        /// 根据输入的位置获取当前位置的开始位置和选中长度
        /// </summary>
        /// <param name="selectIndex">输入的位置</param>
        /// <param name="selectLenght">选中长度</param>
        /// <param name="startIndex">开始位置</param>
        private void GetStartEndIndex(int selectIndex, out int selectLenght, out int startIndex)
        {
            selectLenght = 0;
            startIndex = 0;


            // The space divides the date from the time; a caret at or before it belongs to the
            // date part, and in 2024-05-06 12:34:56 the space is at 10.
            int index = txtTimeText.Text.IndexOf(' ');
            if (selectIndex <= index)
            {
                int index1 = txtTimeText.Text.IndexOf("-");
                int index2 = txtTimeText.Text.LastIndexOf("-");

                // Dashes at 4 and 7 give the year 0-3 (caret 0..4), the month 5-6 (caret 5..7) and
                // the day 8-9 (caret 8..10); a caret right after a field still counts as that
                // field.
                if (selectIndex <= index1)
                {
                    startIndex = 0;
                    selectLenght = index1;
                    return;
                }
                if (selectIndex > index1 && selectIndex <= index2)
                {
                    startIndex = index1 + 1;
                    selectLenght = index2 - index1 - 1;
                    return;
                }
                if (selectIndex > index2)
                {
                    startIndex = index2 + 1;
                    selectLenght = index - index2 - 1;
                    return;
                }
            }
            else
            {
                // For empty text every IndexOf returns -1, so the last branch runs and gives start
                // 0 and length 0.
                int index1 = txtTimeText.Text.IndexOf(":");
                int index2 = txtTimeText.Text.LastIndexOf(":");

                if (selectIndex <= index1)
                {
                    // The hour is taken to start at 11, just after the space in the fixed layout;
                    // colons at 13 and 16 give the hour 11-12, the minute 14-15 and the second
                    // 17-18.
                    startIndex = 11;
                    selectLenght = index1 - index - 1;
                    return;
                }
                if (selectIndex > index1 && selectIndex <= index2)
                {
                    startIndex = index1 + 1;
                    selectLenght = index2 - index1 - 1;
                    return;
                }
                if (selectIndex > index2)
                {
                    startIndex = index2 + 1;
                    selectLenght = txtTimeText.Text.Length - index2 - 1;
                    return;
                }
            }


        }
        /// <summary>
        /// 根据选中的位置，点前滚动往期时间的年月日小时分钟秒部分的值加1或减1
        /// </summary>
        /// <param name="value">增加的值，负数表示减小，正数表示增加</param>
        private void IncreaseTime(int value)
        {
            // Focus and selection are set first so SplitDateTime knows which field the caret is in
            // before it changes the value; SetTime then rewrites the text and selects that field
            // again.
            txtTimeText.Focus();
            SetFocusOnSelectPart(txtTimeText.SelectionStart);
            splitDateTime.SelectionStart = txtTimeText.SelectionStart;
            splitDateTime.IncreaseTime(value);
            SetTime(splitDateTime.CurrentTime);

        }
        /// <summary>
        /// 外部属性SelectTime改变时同步改变此界面
        /// </summary>
        /// <param name="dobj"></param>
        /// <param name="e"></param>
        private static void SelectTimeValuePropertyChanged(System.Windows.DependencyObject dobj, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            // Shared by SelectTime and DateTimeText, so the new value is either a DateTime? or a
            // string, and SetTime accepts both.
            DateTimePicker ddl = dobj as DateTimePicker;
            if (ddl != null)
            {
                ddl.SetTime(e.NewValue);
            }
        }
    }
    /// <summary>
    /// 时间改变的路由事件参数
    /// </summary>
    public class SelectTimeChangedEventArgs : RoutedEventArgs
    {
        /// <summary>
        /// 新时间
        /// </summary>
        public DateTime? NewTime { get; set; }
        /// <summary>
        /// 老时间
        /// </summary>
        public DateTime? OldTime { get; set; }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="routedEvent">路由事件</param>
        /// <param name="source">触发路由的源</param>
        /// <param name="oldTime">老时间</param>
        /// <param name="newTime">新时间</param>
        public SelectTimeChangedEventArgs(RoutedEvent routedEvent, object source, DateTime? newTime, DateTime? oldTime)
            : base(routedEvent, source)
        {
            // Arguments arrive with the new time first, the order RaiseSelectTimeChangedEvent
            // uses.
            this.NewTime = newTime;
            this.OldTime = oldTime;
        }
    }
}
