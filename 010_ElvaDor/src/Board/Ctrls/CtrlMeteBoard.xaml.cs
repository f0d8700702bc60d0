/*
 * Provides a board control that sends a control value. When loaded, it reads the data type of the
 * mete template behind MeteInstance and shows either radio buttons for enum values or a text box
 * with a range tip. Hovering over the control, or over its enclosing DesignerItem if it has one,
 * reveals a button that opens a popup. Confirming there reads the chosen or typed value and checks
 * numeric input against the template range. It then passes the value as a "value" parameter to
 * ParamCtrl.Ctrl and reports success or failure, while an empty value sends nothing.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using DynamicDraw;
using TelsaFen.Common;
using SolteVan.Ctrl;
using SolteVan.Windows;
using FenroRen.Template.Model;
using FenroRen.ObjM.Extend;
using FenroRen.ObjM.JsObj;

namespace ElvaDor.Board.Ctrls
{
    /// <summary>
    /// 控制量控件
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class CtrlMeteBoard : BaseBoardContent
    {
        /// <summary>
        /// 控制值默认上限
        /// </summary>
        private const double MAX_VALUE_DEF = 999999999d;

        /// <summary>
        /// 控制值默认下限
        /// </summary>
        private const double MIN_VALUE_DEF = -999999999d;

        /// <summary>
        /// 控制量控件构造方法
        /// </summary>
        public CtrlMeteBoard()
        {
            this.InitializeComponent();

            // Setup runs on Loaded rather than here because RegisterEvent searches the visual tree
            // for a parent, which is in place only once the control is loaded.
            this.Loaded += new RoutedEventHandler(CtrlMeteBoard_Loaded);
        }

        /// <summary>
        /// Chooses the input UI from the template's data type: enum shows radio buttons, float or
        /// int shows the text box with a range tip, and any other type shows the text box alone; a
        /// null MeteInstance changes nothing.
        /// </summary>
        private void CtrlMeteBoard_Loaded(object sender, RoutedEventArgs e)
        {
            this.RegisterEvent();

            if (this.MeteInstance != null)
            {
                if (((Mete)this.MeteInstance.Model.MeteTemplate).DataType == FenroRen.Template.Model.DATATYPE.ENUM_TYPE)
                {//枚举型数据
                    txtCtrlValue.Visibility = Visibility.Collapsed;
                    tbkValueRangeTips.Visibility = Visibility.Collapsed;
                    wpEnums.Visibility = Visibility.Visible;

                    List<NameValue> lstEnums = new List<NameValue>();
                    // A template with a null or empty enum list falls back to two choices named
                    // "0" and "1", with values 0 and 1.
                    if (((Mete)this.MeteInstance.Model.MeteTemplate).EnumValues == null
                        || !(((Mete)this.MeteInstance.Model.MeteTemplate).EnumValues.Count > 0))
                    {
                        lstEnums.Add(new FenroRen.Template.Model.NameValue { Name = "0", Value = 0 });
                        lstEnums.Add(new FenroRen.Template.Model.NameValue { Name = "1", Value = 1 });
                    }
                    else
                    {
                        lstEnums = ((Mete)this.MeteInstance.Model.MeteTemplate).EnumValues;
                    }
                    // The panel is cleared first, so each Loaded rebuilds a single set of radio
                    // buttons.
                    wpEnums.Children.Clear();
                    CreateEnumValues(lstEnums);
                }
                else if (((Mete)this.MeteInstance.Model.MeteTemplate).DataType == FenroRen.Template.Model.DATATYPE.FLOAT_TYPE
                    || ((Mete)this.MeteInstance.Model.MeteTemplate).DataType == FenroRen.Template.Model.DATATYPE.INT_TYPE)
                {//数值型数据
                    wpEnums.Visibility = Visibility.Collapsed;
                    txtCtrlValue.Visibility = Visibility.Visible;
                    tbkValueRangeTips.Visibility = Visibility.Visible;
                    // Min 0 with Max 0 is treated as no range; GetCtrlValue makes the same test
                    // and then falls back to the ±999999999 defaults.
                    if (((Mete)this.MeteInstance.Model.MeteTemplate).ValueRange.Min == 0
                        && ((Mete)this.MeteInstance.Model.MeteTemplate).ValueRange.Max == 0)
                    {
                        tbkValueRangeTips.Text = "范围:(-max~max)";
                    }
                    else
                    {
                        tbkValueRangeTips.Text = "范围:" + this.MeteInstance.Model.MeteTemplate.RangeText;
                    }
                }
                else
                {
                    wpEnums.Visibility = Visibility.Collapsed;
                    txtCtrlValue.Visibility = Visibility.Visible;
                    tbkValueRangeTips.Visibility = Visibility.Collapsed;
                }
            }
        }

        //生成枚举值
        private void CreateEnumValues(List<NameValue> lstEnums)
        {
            // Builds one radio button per entry, in list order, and a null list adds nothing. Each
            // entry is kept as the button's DataContext so GetEnumValue can read its Value later,
            // and the first button starts checked so a non-empty list always has a selection.
            if (lstEnums != null)
            {
                NameValue nameValue = null;
                for (int i = 0; i < lstEnums.Count; i++)
                {
                    nameValue = lstEnums[i];

                    RadioButton rbEnumItem = new RadioButton();
                    rbEnumItem.FontSize = 13;
                    rbEnumItem.Foreground = this.Foreground;
                    rbEnumItem.Content = nameValue.Name + " ";
                    rbEnumItem.DataContext = nameValue;
                    // The shared group name makes checking one button clear the others.
                    rbEnumItem.GroupName = "groupValue";
                    rbEnumItem.Margin = new System.Windows.Thickness(5, 1, 10, 1);
                    if (i == 0)
                    {
                        rbEnumItem.IsChecked = true;
                    }
                    wpEnums.Children.Add(rbEnumItem);
                }
            }
        }

        #region override
        public override FenroRen.Template.Model.METETYPE MeteType
        {
            get { return FenroRen.Template.Model.METETYPE.CTRL; }
        }

        /// <summary>
        /// 控制量
        /// </summary>
        public override string CtrlName
        {
            get
            {
                return "控制量";
            }
        }
        #endregion

        #region Private 方法

        /// <summary>
        ///  注册鼠标事件
        /// </summary>
        private void RegisterEvent()
        {
            //注册鼠标事件
            DesignerItem designItem = VisualDependency.FindVisualParent<DesignerItem>(this);
            // Inside a DesignerItem, hover is tracked on that item so its whole area reveals the
            // button; otherwise the control's own area is used.
            if (designItem != null)
            {
                designItem.MouseEnter += CtrlMeteBoard_MouseEnter;
                designItem.MouseLeave += CtrlMeteBoard_MouseLeave;
            }
            else
            {
                this.MouseEnter += CtrlMeteBoard_MouseEnter;
                this.MouseLeave += CtrlMeteBoard_MouseLeave;
            }

        }

        private void DesignerItem_PreviewMouseMove(object sender, MouseEventArgs e)
        {

        }

        /// <summary>
        /// 鼠标离开控件的事件
        /// </summary>
        private void CtrlMeteBoard_MouseLeave(object sender, MouseEventArgs e)
        {
            // Height 0 hides the control button; MouseEnter restores it to 22.
            btnMeteCtrl.Height = 0;
        }

        /// <summary>
        /// 鼠标进入控件的事件
        /// </summary>
        private void CtrlMeteBoard_MouseEnter(object sender, MouseEventArgs e)
        {
            if (btnMeteCtrl.Height != 22)
            {
                btnMeteCtrl.Height = 22;
            }
        }

        /// <summary>
        /// Sends only when GetCtrlValue returns non-empty text; on invalid input, GetCtrlValue has
        /// already written a message into the tip text, so nothing more is shown here.
        /// </summary>
        private void btnConfrim_Click(object sender, RoutedEventArgs e)
        {
            string ctrlValue = GetCtrlValue();
            if (!string.IsNullOrEmpty(ctrlValue))
            {
                List<KeyValue> lstParams = new List<KeyValue>();
                lstParams.Add(new KeyValue("value", ctrlValue));
                bool flag=ParamCtrl.Ctrl(MeteInstance, "", "", lstParams);
                if (flag)
                {
                    UIExtend.Tips("控制量的值控制成功");
                }
                else
                {
                    MsgBox.Error("控制量的值控制失败");
                }
            }
        }

        private void btnMeteCtrl_Click(object sender, RoutedEventArgs e)
        {
            // Opens the popup only when MeteInstance is set; a popup that is already open is left
            // as it is.
            if (this.MeteInstance == null)
            {
                return;
            }
            if (!popCtrlMete.IsOpen)
            {
                popCtrlMete.IsOpen = true;
            }
        }

        //得到控制值
        private string GetCtrlValue()
        {
            // An empty result means no valid value, which tells btnConfrim_Click to send nothing.
            string ctrlValue = string.Empty;
            if (((Mete)this.MeteInstance.Model.MeteTemplate).DataType == FenroRen.Template.Model.DATATYPE.ENUM_TYPE)
            {//选择的是枚举
                ctrlValue = GetEnumValue();
            }
            else if (((Mete)this.MeteInstance.Model.MeteTemplate).DataType == FenroRen.Template.Model.DATATYPE.FLOAT_TYPE
                || ((Mete)this.MeteInstance.Model.MeteTemplate).DataType == FenroRen.Template.Model.DATATYPE.INT_TYPE)
            {//输入的数值型的值
                double val = 0;
                // Parses the trimmed text, so " 12.5 " gives 12.5, while "abc" fails and leaves
                // ctrlValue empty.
                if (double.TryParse(txtCtrlValue.Text.Trim(), out val))
                {
                    double maxVal = MAX_VALUE_DEF;
                    double minVal = MIN_VALUE_DEF;
                    // The configured range is used when either bound is non-zero, so Min 0 with
                    // Max 100 counts as a range.
                    if (((Mete)this.MeteInstance.Model.MeteTemplate).ValueRange.Min != 0
                        || ((Mete)this.MeteInstance.Model.MeteTemplate).ValueRange.Max != 0)
                    {
                        maxVal = ((Mete)this.MeteInstance.Model.MeteTemplate).ValueRange.Max;
                        minVal = ((Mete)this.MeteInstance.Model.MeteTemplate).ValueRange.Min;
                    }

                    // Both bounds are exclusive: with a range of 0 to 100, 50 passes but 0 and 100
                    // are rejected; with no range, values must lie strictly inside ±999999999.
                    if (val > minVal && val < maxVal)
                    {
                        ctrlValue = val.ToString();
                    }
                    else
                    {
                        // The error overwrites the tip text, replacing the range shown at load.
                        tbkValueRangeTips.Text = "请输入合法控制值";
                    }
                }
                else
                {
                    tbkValueRangeTips.Text = "请输入合法的控制值";
                }

            }
            else
            {
                // Types other than enum and numeric send the trimmed text as typed, and empty text
                // sends nothing.
                ctrlValue = txtCtrlValue.Text.Trim();
            }
            return ctrlValue;
        }

        //读取枚举值
        private string GetEnumValue()
        {
            // Returns the Value of the first checked radio button as text, so a checked entry with
            // Value 1 gives "1"; if no button is checked, the empty result stops the send.
            foreach (var child in wpEnums.Children)
            {
                if (child is RadioButton)
                {
                    if ((child as RadioButton).IsChecked.Value)
                    {
                        int value = ((child as RadioButton).DataContext as FenroRen.Template.Model.NameValue).Value;
                        return value.ToString();
                    }
                }
            }
            return string.Empty;
        }
        
        #endregion

    }
}
