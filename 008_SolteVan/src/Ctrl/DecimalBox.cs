/*
 * Provides a WPF TextBox for one decimal number, kept between MinValue and MaxValue and shown with
 * Decimals fraction digits. SetText is the common path. Focus loss, text changes while unfocused,
 * changes to Value or Decimals, arrow keys, the mouse wheel and the template's btnUp and btnDown
 * buttons all end in SetText, which clamps the number, formats Text and writes Value. Selection
 * works by part: GetStartEndIndex maps a caret index to the text before or after the first dot,
 * and SetFocusOnSelectPart selects that part only after Loaded has set isLoadComplete.
 * ValueChanged is raised on focus loss when Value differs from oldValue.
 */
using TelsaFen.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Markup;

namespace SolteVan.Ctrl
{
    [ContentProperty("Text")]
    [Localizability(LocalizationCategory.Text)]
    public class DecimalBox : TextBox
    {
        #region 依赖属性
        /// <summary>
        /// 最小数值（默认-99999999999）
        /// </summary>
        public static readonly DependencyProperty MinValueProperty =
        DependencyProperty.Register("MinValue", typeof(decimal), typeof(DecimalBox)
        , new PropertyMetadata(-99999999999M));
        /// <summary>
        /// 最大数值（默认99999999999）
        /// </summary>
        public static readonly DependencyProperty MaxValueProperty =
        DependencyProperty.Register("MaxValue", typeof(decimal), typeof(DecimalBox)
        , new PropertyMetadata(99999999999M));
        /// <summary>
        /// 当前数值
        /// </summary>
        public static readonly DependencyProperty ValueProperty =
            DependencyProperty.Register("Value", typeof(decimal), typeof(DecimalBox)
              , new FrameworkPropertyMetadata(0M
                  , FrameworkPropertyMetadataOptions.BindsTwoWayByDefault
                  , new PropertyChangedCallback(ValuePropertyChanged)));
        /// <summary>
        /// 小数位（默认2位）
        /// </summary>
        public static readonly DependencyProperty DecimalsProperty =
            DependencyProperty.Register("Decimals", typeof(int), typeof(DecimalBox), new PropertyMetadata(2, DecimalsPropertyChanged));
        #endregion

        #region 属性
        /// <summary>
        /// 最小数值（默认-99999999999）
        /// </summary>
        public decimal MinValue
        {
            get { return (decimal)GetValue(MinValueProperty); }
            set { SetValue(MinValueProperty, value); }
        }
        /// <summary>
        /// 最大数值（默认99999999999）
        /// </summary>
        public decimal MaxValue
        {
            get { return (decimal)GetValue(MaxValueProperty); }
            set { SetValue(MaxValueProperty, value); }
        }
        /// <summary>
        /// 当前数值
        /// </summary>
        public decimal Value
        {
            get { return (decimal)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }

        }
        /// <summary>
        /// 小数位（默认2位）
        /// </summary>
        public int Decimals
        {
            get { return (int)GetValue(DecimalsProperty); }
            set { SetValue(DecimalsProperty, value); }
        }
        /// <summary>
        /// 是否显示增减按钮，默认true
        /// </summary>
        public bool IsShowUpDown
        {
            // A plain field rather than a dependency property, so it cannot be bound. The Up and
            // Down keys read it on every press, but the buttons are hidden or wired only in
            // Loaded, so a change made after Loaded reaches the buttons only at the next Loaded.
            get { return isShowUpDown; }
            set { isShowUpDown = value; }
        }
        #endregion

        #region 事件
        /// <summary>
        /// 值改变
        /// </summary>
        public event RoutedEventHandler ValueChanged;
        /// <summary>
        /// 预览回车键事件
        /// </summary>
        public event KeyEventHandler PreviewEnterKeyDown;
        #endregion

        private bool isShowUpDown = true;
        /// <summary>
        /// 控件加载后才允许选择文字
        /// </summary>
        private bool isLoadComplete;

        /// <summary>
        /// Holds the value last reported through ValueChanged. It starts at 0, so if the first
        /// committed value is 0, no event is raised.
        /// </summary>
        private decimal oldValue;

        public DecimalBox()
        {
            // The Text binding made in BindingValue finds its source by this element name.
            this.Name = "decimalBox";
            InitEvent();
            BindingValue();
        }

        /// <summary>
        /// 绑定数值
        /// </summary>
        private void BindingValue()
        {
            // Binds Text two-way to Value on the element named decimalBox, so the formatted string
            // and the number are kept in step.
            Binding b = new Binding();
            b.ElementName = "decimalBox";
            b.Path = new PropertyPath("Value");
            b.Mode = BindingMode.TwoWay;
            this.SetBinding(TextBox.TextProperty, b);
        }

        private void InitEvent()
        {
            this.Loaded += DecimalBox_Loaded;
            this.PreviewKeyDown += DecimalBox_PreviewKeyDown;
            this.MouseWheel += DecimalBox_MouseWheel;
            this.GotFocus += DecimalBox_GotFocus;
            this.LostFocus += DecimalBox_LostFocus;
            this.TextChanged += DecimalBox_TextChanged;
            this.MouseDoubleClick += DecimalBox_MouseDoubleClick;
            this.PreviewMouseUp += DecimalBox_PreviewMouseUp;
        }

        /// <summary>
        /// A caret or partial selection left by the mouse widens to the whole integer or fraction
        /// part at SelectionStart. A selection that already covers all the text, as after a double
        /// click, is kept.
        /// </summary>
        private void DecimalBox_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            //处理用户鼠标选择了部分文字的情况
            if (!this.SelectedText.Equals(this.Text))
            {
                SetFocusOnSelectPart(this.SelectionStart);
            }
        }

        private void DecimalBox_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            this.SelectAll();
        }

        private void DecimalBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Only changes made while the box is unfocused, such as a bound or programmatic Text,
            // are reparsed and reformatted at once; typed text waits for LostFocus.
            if (!this.IsFocused)
            {
                SetText(this.Text);
            }
        }

        private void DecimalBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // Commits typed text: an unparseable string becomes 0, then the number is clamped and
            // formatted, so "12.3" with Decimals 2 ends as "12.30".
            SetText(this.Text);
            if (oldValue != this.Value)
            {
                oldValue = this.Value;

                // ValueChanged is an ordinary CLR event, raised directly here with an empty
                // RoutedEventArgs, so it does not travel the element tree.
                if (ValueChanged != null)
                {
                    ValueChanged(this, new RoutedEventArgs());
                }
            }
        }

        private void DecimalBox_GotFocus(object sender, RoutedEventArgs e)
        {
            //获取焦点时默认选择小数点左边
            if (this.SelectionStart == 0)
            {
                this.SetFocusOnSelectPart(this.SelectionStart);
                e.Handled = true;
            }
        }

        private void DecimalBox_MouseWheel(object sender, MouseWheelEventArgs e)
        {
            // Wheel up (positive Delta) steps down and wheel down steps up, the reverse of the Up
            // and Down keys. The step size comes from the part that holds the caret.
            if (e.Delta > 0)
            {
                IncreaseValue(-1);
            }
            else
            {
                IncreaseValue(1);
            }
        }

        private void DecimalBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // The checks run in order and each may end the method: minus and dot first, then
            // Return, then the key filter, then Up and Down. Whatever remains is a digit, Back,
            // Tab, Left or Right, which goes to MoveLeftOrRight.
            if (e.Key == Key.Subtract)
            {
                //只能第一个有
                if (this.Text != null && this.Text.Contains("-"))
                {
                    e.Handled = true;
                }
                return;
            }
            if (e.Key == Key.Decimal || e.Key == Key.OemPeriod)
            {
                //已经有小数点的进入输入小数
                if (this.Text != null && this.Text.Contains("."))
                {
                    this.SetFocusOnSelectPart(this.Text.IndexOf(".") + 1);
                    e.Handled = true;
                }
                return;
            }
            // Return is not on the allowed list below, so after the subscriber or the focus move
            // it still falls into the filter and always ends handled.
            if (e.Key == Key.Return)
            {
                if (PreviewEnterKeyDown != null)
                {
                    PreviewEnterKeyDown(sender, e);
                }
                else
                {
                    e.Handled = true;
                    (e.OriginalSource as UIElement).MoveFocus();
                }
            }

            // Everything except the digit rows, keypad digits, Tab, Back, Left, Right, Up and Down
            // is swallowed, including Delete, Home, End and letters.
            if (!(e.Key >= Key.D0 && e.Key <= Key.D9 || e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9))
            {
                if (e.Key != Key.Tab && e.Key != Key.Back && e.Key != Key.Left && e.Key != Key.Right && e.Key != Key.Up && e.Key != Key.Down)
                {
                    e.Handled = true;
                    return;
                }
            }
            // Up and Down step the value when the buttons are shown and move focus otherwise; both
            // end handled.
            if (e.Key == Key.Up || e.Key == Key.Down)
            {
                if (e.Key == Key.Up)
                {
                    if (IsShowUpDown)
                    {
                        IncreaseValue(1);
                    }
                    else
                    {
                        (e.OriginalSource as UIElement).MoveFocus(new TraversalRequest(FocusNavigationDirection.Up));
                    }
                }
                else if (e.Key == Key.Down)
                {
                    if (IsShowUpDown)
                    {
                        IncreaseValue(-1);
                    }
                    else
                    {
                        (e.OriginalSource as UIElement).MoveFocus(new TraversalRequest(FocusNavigationDirection.Down));
                    }
                }
                e.Handled = true;
                return;
            }

            MoveLeftOrRight(e);
        }

        private void DecimalBox_Loaded(object sender, RoutedEventArgs e)
        {
            List<RepeatButton> btns = new List<RepeatButton>();
            TelsaFen.Common.VisualDependency.FindVisualAllChildren<RepeatButton>(this, ref btns);
            if (btns != null)
            {
                // Buttons are matched by Name. btnUp and btnDown are hidden when IsShowUpDown is
                // false and wired otherwise; any other RepeatButton is ignored.
                foreach (var item in btns)
                {
                    if (item.Name.Equals("btnUp"))
                    {
                        if (!IsShowUpDown)
                        {
                            item.Visibility = System.Windows.Visibility.Collapsed;
                        }
                        else
                        {
                            // Click handlers are removed and added again on each Loaded event, so
                            // a control loaded more than once keeps a single subscription.
                            item.Click -= RbtnUp_Click;
                            item.Click += RbtnUp_Click;
                        }
                    }
                    else if (item.Name.Equals("btnDown"))
                    {
                        if (!IsShowUpDown)
                        {
                            item.Visibility = System.Windows.Visibility.Collapsed;
                        }
                        else
                        {
                            item.Click -= RbtnDowm_Click;
                            item.Click += RbtnDowm_Click;
                        }
                    }
                }
            }

            // Formats the initial Value. isLoadComplete is still false at this point, so this pass
            // sets no selection.
            SetText(this.Value);

            isLoadComplete = true;
        }

        //减少
        private void RbtnDowm_Click(object sender, RoutedEventArgs e)
        {
            IncreaseValue(-1);
            e.Handled = true;
        }

        //增加
        private void RbtnUp_Click(object sender, RoutedEventArgs e)
        {
            IncreaseValue(1);
            e.Handled = true;
        }

        /// <summary>
        /// 增加数值
        /// </summary>
        /// <param name="increaseValue"></param>
        private void IncreaseValue(int increaseValue)
        {
            // Parses Text (0 when unparseable), adds a step sized by the caret's part and passes
            // the sum to SetText for clamping and formatting. With Decimals 2 and "12.30", a caret
            // in the fraction gives 12.31 and a caret in the integer part gives 13.30.
            decimal dec = 0M;
            decimal.TryParse(this.Text, out dec);
            decimal increaseDec = GetIncreaseValue(increaseValue);
            dec += increaseDec;
            if (!this.IsFocused)
            {
                this.Focus();
            }
            SetText(dec);
        }

        /// <summary>
        /// 按当前文本重新设置文本值
        /// </summary>
        private void SetText(object obj)
        {
            // The argument is not used: this overload always reparses the current Text. An
            // unparseable string becomes 0 before clamping, so with MinValue 5 it becomes 5.
            decimal value = 0M;
            decimal.TryParse(this.Text, out value);
            SetText(value);
        }

        public void SetText(decimal value)
        {
            // Clamps before formatting: with the default range and Decimals 2, the number
            // 100000000000 becomes "99999999999.00" and Value becomes 99999999999.
            if (value < this.MinValue)
            {
                value = MinValue;
            }
            if (value > this.MaxValue)
            {
                value = MaxValue;
            }
            // Captured before Text is replaced, so the same integer or fraction part can be
            // selected again afterwards.
            int currentIndex = this.SelectionStart;
            if (Decimals > 0)
            {
                // PadRight builds Decimals zeros, so Decimals 3 gives the format "##0.000" and 5.5
                // shows as "5.500". ToString rounds the display, so 1.234 with Decimals 2 shows as
                // "1.23".
                this.Text = value.ToString(string.Format("##0.{0}", "0".PadRight(Decimals, '0')));
            }
            else
            {
                // With Decimals at 0 or below, no dot is written, so GetStartEndIndex treats the
                // whole text as one part; at exactly 0, each step is 1.
                this.Text = value.ToString("##0");
            }
            // When Value changes, ValuePropertyChanged calls SetText again with the same number.
            // That pass writes an equal Value, so the property raises no further change and the
            // nesting stops after one level.
            this.Value = value;

            SetFocusOnSelectPart(currentIndex);
        }

        /// <summary>
        /// 设置选中部分
        /// </summary>
        /// <param name="selectIndex">选中位置</param>
        private void SetFocusOnSelectPart(int selectIndex)
        {
            int selectLenght;
            int startIndex;

            // Computes the part at selectIndex but selects nothing until Loaded has run, so
            // formatting done before then leaves the selection alone.
            GetStartEndIndex(selectIndex, out selectLenght, out startIndex);
            //部分
            if (isLoadComplete)
            {
                this.Select(startIndex, selectLenght);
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
            // Splits Text at its first dot. For "12.30", an index from 0 to 2 gives start 0 and
            // length 2, and an index of 3 or more gives start 3 and length 2. A leading minus
            // belongs to the integer part, and with no dot (IndexOf is -1) any index gives the
            // whole text.
            int dotIndex = this.Text.IndexOf(".");
            if (selectIndex <= dotIndex)
            {
                startIndex = 0;
                selectLenght = dotIndex;
                return;
            }
            startIndex = dotIndex + 1;
            selectLenght = this.Text.Length - dotIndex - 1;
        }
        #region 左右移动
        private void MoveLeftOrRight(KeyEventArgs e)
        {
            int selectLenght;
            int startIndex;
            this.GetStartEndIndex(this.SelectionStart, out selectLenght, out startIndex);
            // Left and Right jump from the start of the caret's part: in "12.30", Right goes from
            // 0 to 3 and selects the fraction, and Left goes from 3 to 1 and selects the integer
            // part.
            if (e.Key == Key.Left || e.Key == Key.Right)
            {
                if (e.Key == Key.Left)
                {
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
                this.SelectionStart = startIndex;
                this.SetFocusOnSelectPart(startIndex);
                e.Handled = true;
                return;
            }
            // Digits, Back and Tab are swallowed only when the caret's part starts after index 3
            // and is longer than two characters. In "12.30" neither holds, so these keys reach the
            // TextBox.
            if (startIndex > 3)
            {
                if (selectLenght > 2)
                {
                    e.Handled = true;
                }
            }
        }
        #endregion

        private decimal GetIncreaseValue(int increaseValue)
        {
            // A dot after the caret means the caret is in the integer part, and the step is a
            // whole number. Otherwise the step is one unit of the last fraction digit, 0.01 for
            // Decimals 2. With no dot the second branch runs, which gives 1 for Decimals 0.
            int dotIndex = this.Text.IndexOf(".");
            if (dotIndex > this.SelectionStart)
            {
                return increaseValue;
            }
            else
            {
                return (decimal)increaseValue / (decimal)Math.Pow(10, Decimals);
            }
        }

        #region 依赖属性PropertyChanged

        /// <summary>
        /// 值改变
        /// </summary>
        /// <param name="dobj"></param>
        /// <param name="e"></param>
        private static void ValuePropertyChanged(DependencyObject dobj,
          DependencyPropertyChangedEventArgs e)
        {
            // The new value goes through ToString and TryParse and then SetText, so a Value
            // outside the range is pulled back: with MaxValue 100, setting Value to 150 leaves
            // Value at 100 and Text at "100.00".
            DecimalBox ctrl = dobj as DecimalBox;
            if (ctrl != null && e.NewValue != null && e.NewValue != e.OldValue)
            {
                decimal dec = 0M;
                decimal.TryParse(e.NewValue.ToString(), out dec);
                ctrl.SetText(dec);
            }
        }
        /// <summary>
        /// 小数位改变
        /// </summary>
        /// <param name="dobj"></param>
        /// <param name="e"></param>
        private static void DecimalsPropertyChanged(DependencyObject dobj,
            DependencyPropertyChangedEventArgs e)
        {
            // Reformats the current Value with the new digit count; the number itself is passed
            // through unchanged.
            DecimalBox ctrl = dobj as DecimalBox;
            if (ctrl != null)
            {
                ctrl.SetText(ctrl.Value);
            }
        }
        #endregion
    }
}
