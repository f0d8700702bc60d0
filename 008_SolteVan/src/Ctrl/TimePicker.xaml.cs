/*
 * Provides a UserControl that edits a time of day as text in txtHMS and exposes it as the Time
 * string, bound two-way by default. Hour, Minute and Second mirror it as integers. SetTime is the
 * common path: it validates each colon-separated part and throws when one is out of range. It then
 * stores the three integers and rewrites Time padded for TimeMode, and a change to Time comes back
 * into SetTime through TimeValuePropertyChanged. Up and Down keys, the wheel, and btnUp and
 * btnDown go through IncreaseTime, which uses the SplitDateTime created in Loaded to pick the
 * field at the caret and step it.
 */
using TelsaFen.Common;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace SolteVan.Ctrl
{
    /// <summary>
    /// 时间选择控件
    /// </summary>
    public partial class TimePicker : UserControl
    {
        /// <summary>
        /// 时间选择
        /// </summary>
        public static readonly DependencyProperty TimeProperty =
            DependencyProperty.Register("Time", typeof(string), typeof(TimePicker),
            new FrameworkPropertyMetadata("00:00:00",
                FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                new PropertyChangedCallback(TimeValuePropertyChanged)
            ));

        /// <summary>
        /// 小时
        /// </summary>
        public static readonly DependencyProperty HourProperty =
        DependencyProperty.Register("Hour", typeof(int), typeof(TimePicker), new PropertyMetadata(0));

        /// <summary>
        /// 分钟
        /// </summary>
        public static readonly DependencyProperty MinuteProperty =
        DependencyProperty.Register("Minute", typeof(int), typeof(TimePicker), new PropertyMetadata(0));

        /// <summary>
        /// 秒
        /// </summary>
        public static readonly DependencyProperty SecondProperty =
        DependencyProperty.Register("Second", typeof(int), typeof(TimePicker), new PropertyMetadata(0));

        /// <summary>
        /// 显示模式：时分秒/时分/时
        /// </summary>
        public static readonly DependencyProperty TimeModeProperty =
            DependencyProperty.Register("TimeMode", typeof(DisplayMode), typeof(TimePicker), new PropertyMetadata(DisplayMode.HourMinuteSecond));

        /// <summary>
        /// 时分秒（仅用来做按键变化使用）
        /// </summary>
        private SplitDateTime splitDateTime;

        /// <summary>
        /// 控件加载后才允许选择文字
        /// </summary>
        private bool isLoadComplete;

        /// <summary>
        /// Read by SetTime and on focus loss. It has no change callback, so a new mode shows only
        /// after the next SetTime.
        /// </summary>
        public DisplayMode TimeMode
        {
            get { return (DisplayMode)GetValue(TimeModeProperty); }
            set { SetValue(TimeModeProperty, value); }
        }

        /// <summary>
        /// Written by SetTime. There is no change callback, so setting Hour, Minute or Second
        /// directly does not update Time.
        /// </summary>
        public int Hour
        {
            get { return (int)GetValue(HourProperty); }
            set { SetValue(HourProperty, value); }
        }

        public int Minute
        {
            get { return (int)GetValue(MinuteProperty); }
            set { SetValue(MinuteProperty, value); }
        }

        public int Second
        {
            get { return (int)GetValue(SecondProperty); }
            set { SetValue(SecondProperty, value); }
        }

        /// <summary>
        /// 时间
        /// </summary>
        public string Time
        {
            get { return (string)GetValue(TimeProperty); }
            set { SetValue(TimeProperty, value); }
        }

        public TimePicker()
        {
            InitializeComponent();
            InitEvent();
        }

        /// <summary>
        /// 初始化
        /// </summary>
        private void InitEvent()
        {
            this.Loaded += TimePicker_Loaded;

            btnDown.Click += BtnDown_Click;
            btnUp.Click += BtnUp_Click;

            txtHMS.MouseWheel += TimePicker_MouseWheel;
            txtHMS.PreviewKeyDown += txtHMS_PreviewKeyDown;
            txtHMS.GotFocus += TxtHMS_GotFocus;
            txtHMS.LostFocus += TxtHMS_LostFocus;
            txtHMS.PreviewMouseUp += TxtHMS_PreviewMouseUp;
            txtHMS.TextChanged += TxtHMS_TextChanged;
            txtHMS.MouseDoubleClick += TxtHMS_MouseDoubleClick;
        }

        public void MoveFocus()
        {
            txtHMS.MoveFocus();
        }

        private void TxtHMS_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            txtHMS.SelectAll();
        }

        private void TxtHMS_GotFocus(object sender, RoutedEventArgs e)
        {
            //获取焦点时默认选择第一个
            if (txtHMS.SelectionStart == 0)
            {
                SetFocusOnSelectPart(txtHMS.SelectionStart);
            }
        }
        private void TxtHMS_LostFocus(object sender, RoutedEventArgs e)
        {
            // Only empty text is refilled, with zeros in the layout SetTime writes for the current
            // TimeMode; other text is not parsed here.
            if (string.IsNullOrEmpty(txtHMS.Text))
            {
                if (this.TimeMode == DisplayMode.HourMinuteSecond)
                {
                    txtHMS.Text = "00:00:00";
                }
                else if (this.TimeMode == DisplayMode.HourMinute)
                {
                    txtHMS.Text = "00:00";
                }
                else
                {
                    txtHMS.Text = "00";
                }
            }
        }
        /// <summary>
        /// TextBox的鼠标弹开事件
        /// </summary>
        private void TxtHMS_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            //处理用户鼠标选择了部分文字的情况
            if (!txtHMS.SelectedText.Equals(txtHMS.Text))
            {
                SetFocusOnSelectPart(txtHMS.SelectionStart);
            }
        }

        private void TimePicker_Loaded(object sender, RoutedEventArgs e)
        {
            // SetTime runs while splitDateTime is still null, so it parses and rewrites Time but
            // skips the sync and the selection. IncreaseTime needs splitDateTime, so stepping
            // works only after this handler has run.
            SetTime(Time);

            // The date 1901-01-01 only carries the time, and it matches the lower year bound that
            // SplitDateTime clamps to. SetTime keeps the hour within 0–23, as this constructor
            // requires.
            DateTime dt = new DateTime(1901, 1, 1, Hour, Minute, Second);
            splitDateTime = new SplitDateTime(dt, TimeType.Time);
            this.isLoadComplete = true;
        }

        private void BtnUp_Click(object sender, RoutedEventArgs e)
        {
            IncreaseTime(1);
        }

        private void BtnDown_Click(object sender, RoutedEventArgs e)
        {
            IncreaseTime(-1);
        }

        private void txtHMS_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // The allowed keys are the digit rows, keypad digits, Tab, Back, Left, Right, Up, Down
            // and Oem1, which is the colon key on US layouts; everything else is swallowed.
            if (!(e.Key >= Key.D0 && e.Key <= Key.D9 || e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9))
            {
                if (e.Key != Key.Tab && e.Key != Key.Back && e.Key != Key.Left && e.Key != Key.Right && e.Key != Key.Up && e.Key != Key.Down && e.Key != Key.Oem1)
                {
                    e.Handled = true;
                    return;
                }
            }
            // Up steps the caret's field up and Down steps it down; the wheel handler reverses
            // this.
            if (e.Key == Key.Up)
            {
                IncreaseTime(1);
                e.Handled = true;
                return;
            }
            if (e.Key == Key.Down)
            {
                IncreaseTime(-1);
                e.Handled = true;
                return;
            }

            int selectLenght;
            int startIndex;
            this.GetStartEndIndex(txtHMS.SelectionStart, out selectLenght, out startIndex);
            // Left and Right jump from the start of the caret's part. In "12:34:56", Right from
            // the hour (start 0) gives 3 and selects the minutes, and Left from the minutes gives
            // 1 and selects the hour. Right from the seconds (start 6) gives 9, which still maps
            // to the seconds.
            if (e.Key == Key.Left || e.Key == Key.Right)
            {
                if (e.Key == Key.Left)
                {
                    //左移
                    startIndex -= 2;
                }
                else if (e.Key == Key.Right)
                {
                    startIndex += 3;
                }
                if (startIndex < 0)
                {
                    startIndex = 0;
                }
                txtHMS.SelectionStart = startIndex;
                this.SetFocusOnSelectPart(startIndex);
                e.Handled = true;
                return;
            }

            // Other allowed keys are swallowed only when the caret's part starts after index 5 and
            // is longer than two characters, as in "12:34:567". In "12:34:56" the seconds are two
            // characters long, so typing passes through.
            if (startIndex > 5)
            {
                if (selectLenght > 2)
                {
                    e.Handled = true;
                }
            }
        }

        private void TxtHMS_TextChanged(object sender, TextChangedEventArgs e)
        {
            //由键盘输入的改变才往后移
            if (!string.IsNullOrEmpty(txtHMS.Text) && txtHMS.IsFocused)
            {
                int selectLenght;
                int startIndex;
                this.GetStartEndIndex(txtHMS.SelectionStart, out selectLenght, out startIndex);
                //当满两个数字时选择下一个
                if (selectLenght == 2)
                {
                    startIndex += 3;
                    txtHMS.SelectionStart = startIndex;
                    this.SetFocusOnSelectPart(startIndex);
                    e.Handled = true;
                }
            }
        }
        private void TimePicker_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            if (e.Delta > 0)
            {
                this.IncreaseTime(-1);
            }
            else
            {
                this.IncreaseTime(1);
            }
        }

        /// <summary>
        /// 时间自增减
        /// </summary>
        /// <param name="value">自增值（负值为自减）</param>
        private void IncreaseTime(int value)
        {
            // Focuses the box and selects the caret's part first, so the SelectionStart handed to
            // splitDateTime names a whole field.
            txtHMS.Focus();
            SetFocusOnSelectPart(txtHMS.SelectionStart);

            splitDateTime.SelectionStart = txtHMS.SelectionStart;
            // Reloads splitDateTime from Time, so the step starts from the current property value.
            splitDateTime.ResetTime(this.Time);
            // Steps carry through DateTime: with the caret in the minutes, 10:59:30 becomes
            // 11:00:30. Stepping the seconds up from 23:59:59 gives 00:00:00, because only the
            // hour, minute and second are read back.
            splitDateTime.IncreaseTime(value);

            // The components are written unpadded, as in "11:0:30", and SetTime pads them.
            SetTime(string.Format("{0}:{1}:{2}",
                splitDateTime.Hour,
                splitDateTime.Minute,
                splitDateTime.Second));
        }

        internal void RefreshTime()
        {
            // Commits txtHMS.Text through SetTime, which throws if a part is out of range.
            this.SetTime(txtHMS.Text);
        }

        /// <summary>
        /// 设置时间
        /// </summary>
        /// <param name="time">时间值</param>
        internal void SetTime(string time)
        {
            // Missing parts are 0, and an unparseable part also becomes 0 through TryParse, so "7"
            // gives 07:00:00 and "ab" gives 00:00:00. Parts after the third are ignored. An
            // out-of-range part throws before Hour, Minute, Second or Time is written.
            int currentIndex = txtHMS.SelectionStart;       //当前选中位置

            string[] times = time.Split(':');
            int hour = 0;
            int minute = 0;
            int second = 0;
            if (times.Length >= 1)
            {
                int.TryParse(times[0], out hour);
                // Hours above 23 are rejected, matching SplitDateTime, which clamps hours to 23.
                if (hour > 23 || hour < 0)
                {
                    throw new Exception(IsFitLanguageService.GetString("LNG_TimeIsError"));
                }
            }
            if (times.Length >= 2)
            {
                int.TryParse(times[1], out minute);
                if (minute > 59 || minute < 0)
                {
                    throw new Exception(IsFitLanguageService.GetString("LNG_TimeIsError"));
                }
            }
            if (times.Length >= 3)
            {
                int.TryParse(times[2], out second);
                if (second > 59 || second < 0)
                {
                    throw new Exception(IsFitLanguageService.GetString("LNG_TimeIsError"));
                }
            }
            this.Hour = hour;
            this.Minute = minute;
            this.Second = second;
            // Writing Time calls TimeValuePropertyChanged, which runs SetTime again on the padded
            // string; that pass writes an equal Time, so the chain stops. Because of that second
            // pass, SetTime("10:20:30") in HourMinute mode ends with Time "10:20" and Second 0,
            // unless Time was already "10:20".
            if (TimeMode == DisplayMode.HourMinuteSecond)
            {
                this.Time = string.Format("{0}:{1}:{2}",
                    this.Hour.ToString().PadLeft(2, '0'),
                    this.Minute.ToString().PadLeft(2, '0'),
                    this.Second.ToString().PadLeft(2, '0'));
            }
            else if (TimeMode == DisplayMode.HourMinute)
            {
                this.Time = string.Format("{0}:{1}",
                    this.Hour.ToString().PadLeft(2, '0'),
                    this.Minute.ToString().PadLeft(2, '0'));
            }
            else
            {
                this.Time = string.Format("{0}",
                    this.Hour.ToString().PadLeft(2, '0'));
            }
            // splitDateTime is null until Loaded, so earlier calls skip the sync and the
            // selection.
            if (splitDateTime != null)
            {
                splitDateTime.ResetTime(this.Hour, this.Minute, this.Second);

                SetFocusOnSelectPart(currentIndex);
            }
        }

        /// <summary>
        /// 设置选中部分
        /// </summary>
        /// <param name="selectIndex">选中位置</param>
        private void SetFocusOnSelectPart(int selectIndex)
        {
            int selectLenght;
            int startIndex;

            GetStartEndIndex(selectIndex, out selectLenght, out startIndex);
            //部分
            if (isLoadComplete)
            {
                txtHMS.Select(startIndex, selectLenght);
            }
        }

        /// <summary>
        /// 获取选中长度及开始下标
        /// </summary>
        /// <param name="selectIndex"></param>
        /// <param name="selectLenght"></param>
        /// <param name="startIndex"></param>
        private void GetStartEndIndex(int selectIndex, out int selectLenght, out int startIndex)
        {
            selectLenght = 0;
            startIndex = 0;
            // Splits the text at its first and last colon, so "12:34:56" gives the parts (0,2),
            // (3,2) and (6,2) as start and length. With one colon, as in "12:34", the middle case
            // is empty and any index after 2 gives the minutes. With no colon, as in "12", any
            // index gives the whole text.
            int firstIndex = txtHMS.Text.IndexOf(":");
            int lastIndex = txtHMS.Text.LastIndexOf(":");
            if (selectIndex <= firstIndex)
            {
                startIndex = 0;
                selectLenght = firstIndex;
                return;
            }
            if (selectIndex > firstIndex && selectIndex <= lastIndex)
            {
                startIndex = firstIndex + 1;
                selectLenght = lastIndex - firstIndex - 1;
                return;
            }
            if (selectIndex > lastIndex)
            {
                startIndex = lastIndex + 1;
                selectLenght = txtHMS.Text.Length - lastIndex - 1;
            }
        }

        private static void TimeValuePropertyChanged(DependencyObject dobj,
     DependencyPropertyChangedEventArgs e)
        {
            TimePicker ctrl = dobj as TimePicker;
            if (ctrl != null)
            {
                // A null value becomes an empty string, which SetTime reads as 00. An out-of-range
                // string makes SetTime throw from inside this callback.
                string value = string.Empty;
                if (e.NewValue != null) value = e.NewValue.ToString();
                ctrl.SetTime(value);
            }
        }
    }
}
