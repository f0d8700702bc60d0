/*
 * Describes one cell of a dynamic report layout: its header text, bound data field, grid position,
 * spans, width and text alignment. The constructors chain so that each overload adds one setting
 * on top of the defaults (RowSpan and ColumnSpan 1, Length 100, left alignment). ActualLocation
 * turns RowIndex into a vertical offset on a fixed 0.22 step and keeps the X from Location.
 */
using System;
using System.Drawing;
using System.Linq;
using GrapeCity.ActiveReports.Document.Section;

namespace ValdaLor.ActiveReport
{
    public class DynamicColumn
    {
        #region 属性
        /// <summary>
        /// 对应 DynamicRow 中 Columns 的索引
        /// </summary>
        internal int ColumnIndex { get; set; }
        /// <summary>
        /// 对应 DynamicReport 中 Rows 的索引
        /// </summary>
        internal int RowIndex { get; set; }
        /// <summary>
        /// 表示列的名称
        /// </summary>
        internal string DisplayText { get; set; }
        /// <summary>
        /// 对应数据表中的指定字段
        /// </summary>
        internal string DataFiled { get; set; }
        /// <summary>
        /// 指定列中数据的对其方式
        /// </summary>
        internal TextAlignment Alignment
        {
            get { return this.alignment; }
            set { this.alignment = value; }
        }
        /// <summary>
        /// 指定列需要合并的列数
        /// </summary>
        internal int ColumnSpan { get; set; }
        /// <summary>
        /// 指定列需要合并的行数
        /// </summary>
        internal int RowSpan { get; set; }
        /// <summary>
        /// 指定列中文本框的宽度
        /// </summary>
        internal int Length { get; set; }
        /// <summary>
        /// 根据 Length 换算成真正的宽度
        /// </summary>
        internal float ActualWidth { get; set; }
        /// <summary>
        /// 表示列的高度
        /// </summary>
        internal float ActualHeigth { get; set; }
        /// <summary>
        /// 表示列的相对位置
        /// </summary>
        internal PointF Location { get; set; }
        /// <summary>
        /// 表示列的实际显示位置（根据 RowIndex 和 ColumnIndex 转换而来，不包括行的位置）
        /// </summary>
        internal PointF ActualLocation
        {
            get
            {
                // A column that spans more than one row is placed one step higher, at RowIndex -
                // 1, clamped at 0. For example, RowIndex 2 gives Y 0.22 with RowSpan 2 and 0.44
                // with RowSpan 1, and RowIndex 0 with RowSpan 2 stays at 0.
                if (this.RowSpan > 1)
                {
                    return new PointF(this.Location.X, 0.22f * Math.Max(this.RowIndex - 1, 0));
                }
                else
                {
                    return new PointF(this.Location.X, 0.22f * this.RowIndex);
                }
            }
        }

        /// <summary>
        /// Backing field for Alignment, so a column built without an alignment argument keeps Left.
        /// </summary>
        private TextAlignment alignment = TextAlignment.Left;
        #endregion

        #region 构造函数
        /// <summary>
        /// The other constructors run this one first, so spans start at 1 and Length at 100 unless
        /// a later overload overrides them.
        /// </summary>
        public DynamicColumn()
        {
            this.RowSpan = 1;
            this.ColumnSpan = 1;
            this.Length = 100;
        }
        /// <summary>
        /// The length argument replaces the default of 100, while both spans keep their value of 1.
        /// </summary>
        public DynamicColumn(string displayText, string dataFiled, int rowIndex, int columnIndex, int length)
            : this()
        {
            this.DisplayText = displayText;
            this.DataFiled = dataFiled;
            this.RowIndex = rowIndex;
            this.ColumnIndex = columnIndex;
            this.Length = length;
        }
        public DynamicColumn(string displayText, string dataFiled, int rowIndex, int columnIndex, int length, TextAlignment alignment)
            : this(displayText, dataFiled, rowIndex, columnIndex, length)
        {
            this.Alignment = alignment;
        }
        public DynamicColumn(string displayText, string dataFiled, int rowIndex, int columnIndex, int length, TextAlignment alignment, int colSpan)
            : this(displayText, dataFiled, rowIndex, columnIndex, length, alignment)
        {
            this.ColumnSpan = colSpan;
        }
        /// <summary>
        /// Runs the whole chain, so every field set by the shorter overloads is applied before
        /// RowSpan.
        /// </summary>
        public DynamicColumn(string displayText, string dataFiled, int rowIndex, int columnIndex, int length, TextAlignment alignment, int colSpan, int rowSpan)
            : this(displayText, dataFiled, rowIndex, columnIndex, length, alignment, colSpan)
        {
            this.RowSpan = rowSpan;
        }
        #endregion
    }
}
