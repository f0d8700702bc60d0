/*
 * Builds a WPF grid of equal star-sized rows and columns for a chosen layout mode and fills its
 * cells with home-page containers or configured controls. The mode is set directly or taken from
 * the GridNum of the first LayoutConfigModel in a list, and CreateLayoutGrid then clears the grid
 * and adds the rows and columns that mode needs. SetLayout puts one empty
 * SingleHomeControlContainer in each cell, with row spans for the merged modes, and when given a
 * list inserts each entry's control into the container at the matching row and column.
 * SetConfigLayout skips the containers and adds each entry's control straight to the grid at its
 * stored position and spans. LayoutMode is the state shared by all these steps and is always set
 * before the grid is rebuilt.
 */
using IsFitPEDef.Const;
using IsFitPEMain.Model;
using IsFitPEMain.UI.Ctrl;
using PelvaTro.Interface;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Controls;
using System.Windows;

namespace IsFitPEMain.Helper
{
    /// <summary>
    /// 格网视图及配置
    /// </summary>
    public class GridViewLayout
    {
        /// <summary>
        /// The one grid every method builds into; each rebuild clears and refills it in place.
        /// </summary>
        private Grid layoutGrid;
        /// <summary>
        /// 布局模式
        /// </summary>
        public PEEnumDef.LayoutMode LayoutMode { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="grid"></param>
        public GridViewLayout(Grid grid)
        {
            layoutGrid = grid;
            // Until a layout is set the mode defaults to VerticalSix, but the grid is not built
            // until a SetLayout call.
            LayoutMode = PEEnumDef.LayoutMode.VerticalSix;
        }

        /// <summary>
        /// 设置格网布局样式
        /// </summary>
        /// <param name="layoutMode"></param>
        public void SetLayout(PEEnumDef.LayoutMode layoutMode)
        {
            // The mode is stored first because every later step reads LayoutMode rather than a
            // parameter.
            LayoutMode = layoutMode;
            SetLayout();
        }

        /// <summary>
        /// 设置格网布局样式
        /// </summary>
        /// <param name="lstLayoutConfgiModel"></param>
        public void SetLayout(List<LayoutConfigModel> lstLayoutConfgiModel)
        {
            // Only the first entry's GridNum chooses the mode, so all entries are expected to
            // belong to that one layout. The grid is rebuilt with empty containers before the
            // entries' controls are placed into them.
            if (lstLayoutConfgiModel != null && lstLayoutConfgiModel.Count > 0)
            {
                SetLayoutMode(lstLayoutConfgiModel[0]);
                SetLayout();
                SetGridControl(lstLayoutConfgiModel);
            }
            else
            {
                // For a null or empty list only the mode is changed, through GridNum 5; the grid
                // keeps whatever it showed and is not rebuilt here. A GridNum that matches no case
                // leaves LayoutMode as it was.
                SetLayoutMode(new LayoutConfigModel() { GridNum = 5 });
            }
        }

        /// <summary>
        /// 读取配置文件布局
        /// </summary>
        /// <param name="lstLayoutConfgiModel"></param>
        public void SetConfigLayout(List<LayoutConfigModel> lstLayoutConfgiModel)
        {
            // Unlike SetLayout, no default containers are created: the grid gets just the rows and
            // columns for the mode, and each entry's control is placed directly at its stored cell
            // and spans.
            if (lstLayoutConfgiModel != null && lstLayoutConfgiModel.Count > 0)
            {
                SetLayoutMode(lstLayoutConfgiModel[0]);
                CreateLayoutGrid();
                SetGridConfigControl(lstLayoutConfgiModel);
            }
            else
            {
                SetLayoutMode(new LayoutConfigModel() { GridNum = 5 });
            }
        }

        /// <summary>
        /// 设置格网控件布局
        /// </summary>
        private void SetLayout()
        {
            // Without a grid nothing is built or changed.
            if (layoutGrid != null)
            {
                //获取主界面配置
                List<IHomeCtrl> lstHomeCtrls = GetHomeCtrl();
                // 创建布局格网
                CreateLayoutGrid();
                // 设置布局格网中默认子控件
                SetGridDefualtControl();
            }
        }

        /// <summary>
        /// 获取主界面配置
        /// </summary>
        /// <returns></returns>
        private List<IHomeCtrl> GetHomeCtrl()
        {
            List<IHomeCtrl> lstHomeCtrl = new List<IHomeCtrl>();

            return lstHomeCtrl;
        }

        /// <summary>
        /// 创建格网布局
        /// </summary>
        private void CreateLayoutGrid()
        {
            // 清空Grid数据
            ClerGridRowColumn();

            // 创建格网小方格，并填充到Grid布局中
            int rows = 1, columns = 1;
            // Rows by columns per mode: VerticalTwo 1 by 2, HorizontalThree and HorizontalFour 2
            // by 2, HorizontalSix 3 by 2, VerticalSix 6 by 2. OnlyOne and any other value keep the
            // 1 by 1 default. VerticalSix uses 6 rows so that three left cells of 2 rows and two
            // right cells of 3 rows line up on one grid.
            switch (LayoutMode)
            {
                case PEEnumDef.LayoutMode.VerticalTwo:
                    columns = 2; // 1行2列
                    break;
                case PEEnumDef.LayoutMode.HorizontalThree:
                case PEEnumDef.LayoutMode.HorizontalFour:
                    rows = 2;
                    columns = 2; // 2行2列
                    break;
                case PEEnumDef.LayoutMode.VerticalSix:
                    rows = 6;
                    columns = 2;
                    break;
                case PEEnumDef.LayoutMode.HorizontalSix:
                    rows = 3;
                    columns = 2;
                    break;
            }

            CreateGridRowColumns(rows, columns);
        }

        /// <summary>
        /// 清空Grid行列信息
        /// </summary>
        private void ClerGridRowColumn()
        {
            // Children are cleared along with the definitions so containers from the previous
            // layout do not remain at rows or columns that no longer exist.
            layoutGrid.Children.Clear();
            layoutGrid.ColumnDefinitions.Clear();
            layoutGrid.RowDefinitions.Clear();
        }


        /// <summary>
        /// 创建一个指定行列的网格
        /// </summary>
        /// <param name="rows">行数</param>
        /// <param name="columns">列数</param>
        private void CreateGridRowColumns(int rows, int columns)
        {
            //行
            for (int rowIndex = 0; rowIndex < rows; rowIndex++)
            {
                // Every row and column gets 1 star, so they share the space equally; with 3 rows
                // each takes a third of the height.
                RowDefinition rowDefinition = new RowDefinition();
                // 设置行是否自动适应，按比例设置
                rowDefinition.Height = new GridLength(1, System.Windows.GridUnitType.Star);
                layoutGrid.RowDefinitions.Add(rowDefinition);
            }

            //列
            for (int colIndex = 0; colIndex < columns; colIndex++)
            {
                ColumnDefinition columnDefinition = new ColumnDefinition();
                // 设置列是否自动适应，按比例设置
                columnDefinition.Width = new GridLength(1, System.Windows.GridUnitType.Star);
                layoutGrid.ColumnDefinitions.Add(columnDefinition);
            }
        }

        /// <summary>
        /// 设置格网布局中默认子控件
        /// </summary>
        private void SetGridDefualtControl()
        {
            var layoutMode = this.LayoutMode;

            // 获取初始化的行、列
            int rows = layoutGrid.RowDefinitions.Count, columns = layoutGrid.ColumnDefinitions.Count;
            // VerticalSix builds 6 rows but needs only 3 loop rows per column; the per-cell method
            // maps loop rows 0, 1, 2 to grid rows 0, 2, 4 on the left or 0, 3 on the right. The
            // loops run column by column, so the left column's children are added first.
            if (this.LayoutMode == PEEnumDef.LayoutMode.VerticalSix)
            {
                rows = rows / 2; 
            }
            // 遍历每一列
            for (int colIndex = 0; colIndex < columns; colIndex++)
            {
                // 遍历每一行
                for (int rowIndex = 0; rowIndex < rows; rowIndex++)
                {
                    // 添加图表控件
                    SetGridDefualtControl(rowIndex, colIndex);
                }
            }
        }

        /// <summary>
        /// 设置格网布局中默认子控件
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <param name="colIndex"></param>
        private void SetGridDefualtControl(int rowIndex, int colIndex)
        {
            bool isAdd = true;
            // 创建一个控件
            SingleHomeControlContainer homeControlContainer = new SingleHomeControlContainer();

            // Modes other than HorizontalThree and VerticalSix put one container in each cell at
            // the loop's row and column, e.g. four containers for HorizontalFour.
            switch (this.LayoutMode)
            {
                case PEEnumDef.LayoutMode.OnlyOne:
                case PEEnumDef.LayoutMode.VerticalTwo:
                case PEEnumDef.LayoutMode.HorizontalFour:
                case PEEnumDef.LayoutMode.HorizontalSix:
                    // 设置控件所在行、列
                    Grid.SetRow(homeControlContainer, rowIndex);
                    Grid.SetColumn(homeControlContainer, colIndex);
                    break;
                // HorizontalThree on its 2 by 2 grid: the left column gets containers at rows 0
                // and 1, and the right column gets one container at row 0 spanning both rows. The
                // right cell at row 1 is skipped, giving three containers.
                case PEEnumDef.LayoutMode.HorizontalThree:
                    // 设置控件所在行、列
                    Grid.SetRow(homeControlContainer, rowIndex);
                    Grid.SetColumn(homeControlContainer, colIndex);
                    // 横跨两格
                    if (colIndex == 1)
                    {
                        // 最后一行不添加
                        if (rowIndex == 1)
                        {
                            isAdd = false;
                        }
                        
                        // 2行横跨
                        Grid.SetRowSpan(homeControlContainer, 2);
                    }
                    break;
                // VerticalSix on its 6 by 2 grid: left loop rows 0, 1, 2 go to grid rows 0, 2, 4
                // spanning 2 rows each. Right loop rows 0 and 1 go to rows 0 and 3 spanning 3
                // rows, and loop row 2 is skipped, giving five containers.
                case PEEnumDef.LayoutMode.VerticalSix:
                    // 第二列控件横跨3格
                    if (colIndex == 1)
                    {
                        // 最后一行
                        if (rowIndex == 2)
                        {
                            isAdd = false;
                        }
                        else
                        {
                            Grid.SetRow(homeControlContainer, rowIndex * 3);
                            Grid.SetRowSpan(homeControlContainer, 3);
                        }
                    }
                    else
                    {
                        Grid.SetRow(homeControlContainer, rowIndex * 2);
                        Grid.SetRowSpan(homeControlContainer, 2);
                    }
                    Grid.SetColumn(homeControlContainer, colIndex);
                    break;
            }

            // 是否需要往格网控件中添加控件
            if (isAdd)
            {
                // 控件添加到格网中
                layoutGrid.Children.Add(homeControlContainer);
            }
        }

        /// <summary>
        /// 设置格线布局中指定子控件
        /// </summary>
        /// <param name="lstLayoutConfgiModel"></param>
        private void SetGridControl(List<LayoutConfigModel> lstLayoutConfgiModel)
        {
            if (layoutGrid != null && lstLayoutConfgiModel != null)
            {
                foreach (object childControl in layoutGrid.Children)
                {
                    if (childControl is SingleHomeControlContainer)
                    {
                        SingleHomeControlContainer singleHomeControlContainer = childControl as SingleHomeControlContainer;
                        if (singleHomeControlContainer != null)
                        {
                            // Matching uses the container's actual grid row and column, not the
                            // loop index, so for VerticalSix the config entries must name rows 0,
                            // 2, 4 on the left and 0, 3 on the right.
                            int rowIndex = System.Windows.Controls.Grid.GetRow(singleHomeControlContainer);
                            int colIndex = System.Windows.Controls.Grid.GetColumn(singleHomeControlContainer);
                            // Find returns the first entry for that cell, so later duplicates are
                            // ignored; a cell with no entry keeps an empty container.
                            LayoutConfigModel layoutConfigModel = lstLayoutConfgiModel.Find((model) =>
                            {
                                return model.GridRow == rowIndex && model.GridColumn == colIndex;
                            });
                            if (layoutConfigModel != null)
                            {
                                // Reading Control creates a new instance from the entry's class
                                // name each time.
                                singleHomeControlContainer.AddCustomControl(layoutConfigModel.Control);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 设置格线布局中指定子控件
        /// </summary>
        /// <param name="lstLayoutConfgiModel"></param>
        private void SetGridConfigControl(List<LayoutConfigModel> lstLayoutConfgiModel)
        {
            if (layoutGrid != null && lstLayoutConfgiModel != null)
            {
                foreach (LayoutConfigModel layoutConfigModel in lstLayoutConfgiModel)
                {
                    // Control is read once into a local because each read creates a new instance.
                    // An entry whose control comes back null is skipped and adds nothing to the
                    // grid.
                    Control ctrl = layoutConfigModel.Control;
                    if (ctrl != null)
                    {
                        System.Windows.Controls.Grid.SetRow(ctrl, layoutConfigModel.GridRow);
                        // Spans are taken from the entry as stored; WPF accepts only spans of 1 or
                        // more, so each entry must carry both spans.
                        System.Windows.Controls.Grid.SetRowSpan(ctrl, layoutConfigModel.RowSpan);
                        System.Windows.Controls.Grid.SetColumn(ctrl, layoutConfigModel.GridColumn);
                        System.Windows.Controls.Grid.SetColumnSpan(ctrl, layoutConfigModel.ColumnSpan);
                        layoutGrid.Children.Add(ctrl);
                    }
                }
            }
        }

        /// <summary>
        /// 根据布局设置布局式
        /// </summary>
        /// <param name="layoutConfigMode"></param>
        private void SetLayoutMode(LayoutConfigModel layoutConfigMode)
        {
            // GridNum is compared with the integer values of the LayoutMode enum; a number
            // matching none of them leaves LayoutMode unchanged.
            switch (layoutConfigMode.GridNum)
            {
                case (int)PEEnumDef.LayoutMode.OnlyOne:
                    //一行一列
                    LayoutMode = PEEnumDef.LayoutMode.OnlyOne; // 1行1格
                    break;
                case (int)PEEnumDef.LayoutMode.VerticalTwo:
                    //一行二列     垂直2格							
                    LayoutMode = PEEnumDef.LayoutMode.VerticalTwo;// 1行2列
                    break;
                case (int)PEEnumDef.LayoutMode.HorizontalThree:
                    LayoutMode = PEEnumDef.LayoutMode.HorizontalThree; // 2行 横3格
                    break;
                case (int)PEEnumDef.LayoutMode.HorizontalFour:
                    LayoutMode = PEEnumDef.LayoutMode.HorizontalFour; // 2行2列
                    break;
                case (int)PEEnumDef.LayoutMode.VerticalSix:
                    LayoutMode = PEEnumDef.LayoutMode.VerticalSix; // 6行2列
                    break;
                case (int)PEEnumDef.LayoutMode.HorizontalSix:
                    LayoutMode = PEEnumDef.LayoutMode.HorizontalSix; // 3行2列
                    break;
            }
        }
    }
}
