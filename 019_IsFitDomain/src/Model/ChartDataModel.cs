/*
 * Holds one chart point: a string X value, a double Y value, an axis label, a timestamp, tooltip
 * text and an untyped DataSource. Most setters pass the property name to the inherited Notify.
 */
using System;

namespace IsFitDomain.Model
{
    public class ChartDataModel : GARNOVIA.Common.CanNotifyPropertyChanged
    {
        /// <summary>
        /// 数据集
        /// </summary>
        public object DataSource { get; set; }
        private string axisXLabel;
        /// <summary>
        /// 坐标的描述
        /// </summary>
        public string AxisXLabel
        {
            get { return axisXLabel; }
            set { axisXLabel = value; Notify("AxisXLabel"); }
        }
        private string xValue;
        /// <summary>
        /// X坐标值，通常放时间
        /// </summary>
        public string XValue
        {
            get { return xValue; }
            set { xValue = value; Notify("XValue"); }
        }
        private double yValue;
        /// <summary>
        /// Y坐标的值，通常放数据本身
        /// </summary>
        public double YValue
        {
            get { return yValue; }
            set { yValue = value; Notify("YValue"); }
        }

        private string tipText;
        /// <summary>
        /// 提示框的内容
        /// </summary>
        public string TipText
        {
            get { return tipText; }
            // The TipText and DataSource setters call no Notify, so changing them after binding is
            // not announced.
            set { tipText = value; }
        }

        private DateTime valueTime;

        public DateTime ValueTime
        {
            get { return valueTime; }
            set { valueTime = value; Notify("ValueTime"); }
        }
    }
}
