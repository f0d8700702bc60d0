/*
 * Lays out up to nine controls in a WPF Grid as a near-square table of equal cells, widening or
 * heightening some controls so that odd counts leave no cell empty. The constructor picks the row
 * and column counts from the child count and rebuilds the grid's definitions. AddControl must then
 * be called once per control, in order, with a 1-based index, because it places each control at a
 * cursor that IncreaceRowCoulmIndex moves on after every call. An instance keeps its cursor, so
 * each new layout needs a new instance.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace SolteVan.Windows
{
    /// <summary>
    /// 图表行列布局的数据模型
    /// </summary>
    public class ChartRowColumnModel
    {
        #region Public Properties

        /// <summary>
        /// 当前控件
        /// </summary>
        public Grid Grid { get; set; }

        /// <summary>
        /// 子控件的数量
        /// </summary>
        public int ChildrenCount { get; set; }

        /// <summary>
        /// 数据模型的行数量
        /// </summary>
        public int RowCount { get; set; }

        /// <summary>
        /// 数据模型的列数量
        /// </summary>
        public int ColumnCount { get; set; }

        #endregion

        #region Constructors

        /// <summary>
        /// 构造函数：初始化行数量和列数量属性
        /// </summary>
        /// <param name="grid"></param>
        /// <param name="count"></param>
        public ChartRowColumnModel(Grid grid, int count)
        {
            // Grid and ChildrenCount must be set before CreateRowColumn runs, since it reads both.
            this.Grid = grid;
            this.ChildrenCount = count;
            CreateRowColumn();
        }

        #endregion

        #region Public Method

        /// <summary>
        /// 根据数量值创建行和列
        /// </summary>
        private void CreateRowColumn()
        {
            // 清空集合元素
            Grid.RowDefinitions.Clear();
            // Existing definitions are removed so a grid that was laid out for a different count
            // starts from nothing.
            Grid.ColumnDefinitions.Clear();

            // 根据项集合的数量设置行列数
            switch (ChildrenCount)
            {
                case 1:
                    {
                        this.RowCount = 1;
                        this.ColumnCount = 1;
                        break;
                    }
                case 2:
                    {
                        this.RowCount = 2;
                        this.ColumnCount = 1;
                        break;
                    }
                case 3:
                case 4:
                    {
                        this.RowCount = 2;
                        this.ColumnCount = 2;
                        break;
                    }
                case 5:
                case 6:
                    {
                        this.RowCount = 3;
                        this.ColumnCount = 2;
                        break;
                    }
                case 7:
                case 8:
                case 9:
                    {
                        this.RowCount = 3;
                        this.ColumnCount = 3;
                        break;
                    }
            }

            // 设置行集合
            for (int i = 1; i <= RowCount; i++)
            {
                // Every row and column is sized 1*, so the cells share the space equally.
                Grid.RowDefinitions.Add(new RowDefinition() { Height = new GridLength(1, GridUnitType.Star) });
            }

            // 设置列集合
            for (int i = 1; i <= ColumnCount; i++)
            {
                Grid.ColumnDefinitions.Add(new ColumnDefinition() { Width = new GridLength(1, GridUnitType.Star) });
            }
        }

        /// <summary>
        /// 添加一个控件
        /// </summary>
        /// <param name="ctrl"></param>
        /// <param name="index"></param>
        public void AddControl(Control ctrl,int index)
        {
            // 设置每个板块左上角的坐标点和跨度
            Grid.SetColumnSpan(ctrl, 1);
            Grid.SetRowSpan(ctrl, 1);
            Grid.SetRow(ctrl, currentRowIndex);
            Grid.SetColumn(ctrl, currentColumnIndex);

            // The spans fill cells that would stay empty. For 3 controls in 2x2, the third lands
            // at row 1, column 0 and spans both columns. For 5 controls in 3x2, the fourth sits at
            // row 1, column 1 and spans rows 1 and 2, and the fifth goes to row 2, column 0.
            if (ChildrenCount == 3 && index == 3)     //从第3个开始判断[索引]
            {
                Grid.SetColumnSpan(ctrl, 2);
            }
            else if (ChildrenCount == 5 && index == 4)     //从第5个开始判断
            {
                Grid.SetRowSpan(ctrl, 2);
            }
            else if (ChildrenCount == 7)        //从第7个开始判断
            {
                if (index == 5)     //特殊处理第五行和第六行
                {
                    // Passing 6 to the cursor update makes the next control start a new row, since
                    // 6 is a multiple of the three columns. With 5, the next control would take
                    // column 2, which this control's span covers.
                    index++;
                    Grid.SetColumnSpan(ctrl, 2);
                }
                else if (index == 7)        //特殊处理第七行和第八行
                {
                    // The seventh control is moved to column 1 and spans columns 1 and 2.
                    Grid.SetColumn(ctrl, 1);
                    Grid.SetColumnSpan(ctrl, 2);
                }
            }
            else if (ChildrenCount == 8 && index == 8)     //从第8个开始判断
            {
                // For 8 controls in 3x3, the eighth starts at row 2, column 1 and spans the last
                // two columns.
                Grid.SetColumnSpan(ctrl, 2);
            }


            Grid.Children.Add(ctrl);
            IncreaceRowCoulmIndex(index);
        }

        #endregion

        #region Private Method

        /// <summary>
        /// Cursor for the cell the next control goes into; it starts at the top-left cell.
        /// </summary>
        private int currentRowIndex = 0;
        private int currentColumnIndex = 0;

        /// <summary>
        /// 切换到下一个位置（行满时换行，否则列增一）.
        /// </summary>
        /// <param name="currentChildrenCount"></param>
        private void IncreaceRowCoulmIndex(int currentChildrenCount)
        {
            // The cursor wraps after a count that is a multiple of ColumnCount. With 2 columns,
            // count 2 gives ceil(1)=1 and 3 > 2, so the cursor moves to column 0 of the next row.
            // Count 3 gives ceil(1.5)=2 and 4 > 4 is false, so the column advances instead.
            var tempRowCount = (int)Math.Ceiling((double)currentChildrenCount / ColumnCount);
            if ((currentChildrenCount + 1) > ColumnCount * tempRowCount)       //判断是否换行
            {
                currentColumnIndex = 0;
                currentRowIndex++;
            }
            else
            {
                currentColumnIndex++;
            }
        }
        #endregion
    }
}
