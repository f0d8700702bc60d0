/*
 * Snapshots the size of one grid row or one grid column. The row constructor fills only RowHeight
 * and GridRowHeight, and the column constructor fills only ColumnWidth and GridColumnWidth,
 * leaving the other pair at default values.
 */
using System.Windows;
using System.Windows.Controls;

namespace SolteVan.Ctrl.StyleExtends
{
    public class GridLengthEx
    {
        /// <summary>
        /// 行高
        /// </summary>
        public double RowHeight { get; set; }
        /// <summary>
        /// 列宽
        /// </summary>
        public double ColumnWidth { get; set; }
        /// <summary>
        /// 行高GridLength
        /// </summary>
        public GridLength GridRowHeight { get; set; }
        /// <summary>
        /// 列宽GridLength
        /// </summary>
        public GridLength GridColumnWidth { get; set; }
        /// <summary>
        /// ActualHeight is the rendered pixel size. Height keeps the original unit (for example 2*
        /// or Auto), and that unit is what a restore reapplies.
        /// </summary>
        public GridLengthEx(RowDefinition row)
        {
            this.RowHeight = row.ActualHeight;
            this.GridRowHeight = row.Height;
        }
        public GridLengthEx(ColumnDefinition column)
        {
            this.ColumnWidth = column.ActualWidth;
            this.GridColumnWidth = column.Width;
        }
    }
}
