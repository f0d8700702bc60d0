/*
 * Defines one row of column definitions that callers fill through chained Column calls. Each
 * overload builds on the shorter one: the base overload creates a DynamicColumn carrying this
 * row's index, and the longer ones then set alignment, column span and row span on the column just
 * added. SortColumn reorders the columns by ColumnIndex, which DynamicReport does before laying
 * them out.
 */
using System.Collections.Generic;
using System.Linq;

namespace ValdaLor.ActiveReport
{
    /// <summary>
    /// The constructor is internal; DynamicReport.CreateRow supplies the row index.
    /// </summary>
    public class DynamicRow
    {
        internal int RowIndex { get; set; }

        /// <summary>
        /// Columns are kept in the order they were added until SortColumn replaces the list with a
        /// sorted copy.
        /// </summary>
        internal List<DynamicColumn> Columns { get; set; }

        /// <summary>
        /// The column added most recently, which the overloads rely on being the one they just
        /// created; the list indexer throws if there are no columns.
        /// </summary>
        internal DynamicColumn LastColumn { get { return Columns[Columns.Count - 1]; } }
        internal DynamicRow(int rowIndex)
        {
            this.RowIndex = rowIndex;
            this.Columns = new List<DynamicColumn>();
        }

        /// <summary>
        /// 添加一列，有默认的对齐方式
        /// </summary>
        /// <param name="displayText"></param>
        /// <param name="dataFiled"></param>
        /// <param name="columnIndex"></param>
        /// <param name="length"></param>
        /// <returns></returns>
        public DynamicRow Column(string displayText, string dataFiled, int columnIndex, int length)
        {
            // Length is in pixels; DynamicReport converts it to inches when it sets widths.
            DynamicColumn col = new DynamicColumn(displayText, dataFiled, this.RowIndex, columnIndex, length);
            this.Columns.Add(col);
            return this;
        }
        /// <summary>
        /// 添加一列，并指定对齐方式
        /// </summary>
        /// <param name="displayText"></param>
        /// <param name="dataFiled"></param>
        /// <param name="columnIndex"></param>
        /// <param name="length"></param>
        /// <param name="alignment"></param>
        /// <returns></returns>
        public DynamicRow Column(string displayText, string dataFiled, int columnIndex, int length, GrapeCity.ActiveReports.Document.Section.TextAlignment alignment)
        {
            var row = this.Column(displayText, dataFiled, columnIndex, length);
            row.LastColumn.Alignment = alignment;
            return row;
        }

        /// <summary>
        /// 添加一列，并指定对齐方式，横向合并多列
        /// </summary>
        /// <param name="displayText"></param>
        /// <param name="dataFiled"></param>
        /// <param name="columnIndex"></param>
        /// <param name="length"></param>
        /// <param name="alignment"></param>
        /// <param name="columnSpan"></param>
        /// <returns></returns>
        public DynamicRow Column(string displayText, string dataFiled, int columnIndex, int length, GrapeCity.ActiveReports.Document.Section.TextAlignment alignment, int columnSpan)
        {
            // Every overload returns this same row, so calls can be chained.
            var row = this.Column(displayText, dataFiled, columnIndex, length, alignment);
            row.LastColumn.ColumnSpan = columnSpan;
            return this;
        }

        /// <summary>
        ///  添加一列，并指定对齐方式，横向合并多列，纵向合并多行
        /// </summary>
        /// <param name="displayText"></param>
        /// <param name="dataFiled"></param>
        /// <param name="columnIndex"></param>
        /// <param name="length"></param>
        /// <param name="alignment"></param>
        /// <param name="columnSpan"></param>
        /// <param name="rowSpan"></param>
        /// <returns></returns>
        public DynamicRow Column(string displayText, string dataFiled, int columnIndex, int length, GrapeCity.ActiveReports.Document.Section.TextAlignment alignment, int columnSpan, int rowSpan)
        {
            var row = this.Column(displayText, dataFiled, columnIndex, length, alignment, columnSpan);
            row.LastColumn.RowSpan = rowSpan;
            return this;
        }

        /// <summary>
        /// 给单元格排序，按照列号排序
        /// </summary>
        public void SortColumn()
        {
            // OrderBy keeps the add order for equal ColumnIndex values and builds a new list.
            this.Columns = this.Columns.OrderBy(column => column.ColumnIndex).ToList();
        }


    }
}
