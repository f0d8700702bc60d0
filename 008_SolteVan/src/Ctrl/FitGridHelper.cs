/*
 * Lays out the cells of a FitGrid and handles their selection and drag-to-swap, alongside the
 * event argument types the grid raises. CreateGrid clears the grid and fills it with Border cells,
 * either in a plain rows-by-columns layout or, for MainFill, a square layout with one or more
 * larger cells. It must run first, since the other methods use the grid it stores. Content goes
 * into the borders later through AddElement or AddFillElement, and each border handles its own
 * mouse-down, move and drop, reporting selection and swaps back through the FitGrid.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace SolteVan.Ctrl
{
    /// <summary>
    /// 移除控件的事件参数
    /// </summary>
    public class RemoveElementEventArgs : EventArgs
    {
        public RemoveElementEventArgs(UIElement element)
        {
            this.Element = element;
        }

        /// <summary>
        /// 被移除的控件
        /// </summary>
        public UIElement Element { get; private set; }
    }

    /// <summary>
    /// 控件交换位置的事件参数
    /// </summary>
    public class PositionChangedEventArgs : EventArgs
    {
        public PositionChangedEventArgs(UIElement sourceElement, UIElement targetElement)
        {
            this.SourceElement = sourceElement;
            this.TargetElement = targetElement;
        }

        /// <summary>
        /// 拖动的控件
        /// </summary>
        public UIElement SourceElement { get; private set; }

        /// <summary>
        /// 放下处原有的控件
        /// </summary>
        public UIElement TargetElement { get; private set; }
    }

    /// <summary>
    /// 选定控件的事件参数
    /// </summary>
    public class CurrentElementEventArgs : EventArgs
    {
        public CurrentElementEventArgs(UIElement currentElement)
        {
            this.CurrentElement = currentElement;
        }

        /// <summary>
        /// 选定的控件
        /// </summary>
        public UIElement CurrentElement { get; private set; }
    }

    /// <summary>
    /// 控件在网格中的位置
    /// </summary>
    public class GridPosition
    {
        public GridPosition(UIElement element)
        {
            this.Element = element;
        }

        public UIElement Element { get; private set; }
        public int Row { get; set; }
        public int Column { get; set; }
        public int RowSpan { get; set; }
        public int ColumnSpan { get; set; }
    }

    /// <summary>
    /// FitGrid 的单元格：每格一个 Border，单击选中、双击放大/还原、拖到另一格交换
    /// </summary>
    public class FitGridHelper
    {
        /// <summary>
        /// Selection is marked both by the orange brush and by setting the cell's Tag to
        /// CurrentTag.
        /// </summary>
        private static readonly Brush normalBrush = new SolidColorBrush(Colors.WhiteSmoke);
        private static readonly Brush currentBrush = new SolidColorBrush(Colors.Orange);
        private const string CurrentTag = "Current";
        /// <summary>
        /// Stored by CreateGrid and used by all other members.
        /// </summary>
        private FitGrid grid;

        /// <summary>
        /// 按填充方式重建单元格：Fill 为 行数×列数；MainFill 为一个或几个大格加小格；Auto 为接近正方的排列
        /// </summary>
        public void CreateGrid(FitGrid fitGrid, int cellCount)
        {
            this.grid = fitGrid;
            grid.Children.Clear();
            grid.RowDefinitions.Clear();
            grid.ColumnDefinitions.Clear();
            // A zero or negative count leaves the grid empty, with no rows or columns.
            if (cellCount <= 0)
            {
                return;
            }
            if (grid.FillStyle == GridCell.Fill)
            {
                // Fill uses the grid's fixed screen size, and cells beyond rows×columns are not
                // created: 10 cells on a 3×3 screen give 9.
                CreatePlain(grid.MaxRowsOnScreen, grid.MaxColumnsOnScreen, cellCount);
            }
            else if (grid.FillStyle != GridCell.MainFill || !CreateMain(cellCount))
            {
                // For 10 cells, columns = ceil(√10) = 4 and rows = (10+3)/4 = 3, so a 3×4 grid
                // whose last row holds two cells.
                int columns = (int)Math.Ceiling(Math.Sqrt(cellCount));
                CreatePlain((cellCount + columns - 1) / columns, columns, cellCount);
            }
        }

        /// <summary>
        /// 放入第一个空格
        /// </summary>
        public void AddElement(UIElement element)
        {
            // Cells are checked in the order they were added: row by row for plain layouts, and
            // big cells first for MainFill. With no empty cell the element is not placed.
            foreach (UIElement child in grid.Children)
            {
                Border border = child as Border;
                if (border != null && border.Child == null)
                {
                    border.Child = element;
                    return;
                }
            }
        }

        /// <summary>
        /// 放入指定序号的格；序号无效时返回 false
        /// </summary>
        public bool AddFillElement(UIElement element, int index)
        {
            // Indexes follow Children order, the same order AddElement scans, and any existing
            // child of that cell is replaced.
            if (grid == null || index < 0 || index >= grid.Children.Count)
            {
                return false;
            }
            Border border = grid.Children[index] as Border;
            if (border == null)
            {
                return false;
            }
            border.Child = element;
            return true;
        }

        /// <summary>
        /// 所有格取消选中
        /// </summary>
        public void SetAllBorderNormal()
        {
            foreach (UIElement child in grid.Children)
            {
                Border border = child as Border;
                if (border != null)
                {
                    border.BorderBrush = normalBrush;
                    // The Tag is cleared too, so no cell keeps the CurrentTag marker.
                    border.Tag = null;
                }
            }
        }

        /// <summary>
        /// 标记选中的格
        /// </summary>
        public void SetCurrentBorderColor(Border border)
        {
            border.BorderBrush = currentBrush;
            border.Tag = CurrentTag;
        }

        private void CreatePlain(int rows, int columns, int cellCount)
        {
            AddDefinitions(rows, columns);
            // Cells fill row by row, index i going to row i / columns and column i % columns; with
            // 4 columns, index 6 lands at row 1, column 2.
            for (int i = 0; i < cellCount && i < rows * columns; i++)
            {
                AddCell(i / columns, i % columns, 1);
            }
        }

        /// <summary>
        /// n×n 的格中放 m×m 的一个大格（n²-n 等于 m²-1）或若干 2×2 大格，其余为小格；凑不出时返回 false
        /// </summary>
        private bool CreateMain(int cellCount)
        {
            // Tries an n×n grid for n = ceil(√count) and for n+1. extra is the number of unit
            // slots that bigger cells must absorb: one m×m cell absorbs m²-1, and each 2×2 cell
            // absorbs 3.
            int first = (int)Math.Ceiling(Math.Sqrt(cellCount));
            for (int n = first; n <= first + 1; n++)
            {
                int extra = n * n - cellCount;
                int mainSize = (int)Math.Round(Math.Sqrt(extra + 1));
                // For 6 cells, n = 3 and extra = 3, and m = 2 fits (4 = 3+1, 2 < 3), giving one
                // 2×2 cell and 5 small ones. With extra 0 the count is a perfect square, mainSize
                // is 1 and the "big" cell is an ordinary one.
                if (mainSize * mainSize == extra + 1 && mainSize < n || extra == 0)
                {
                    AddDefinitions(n, n);
                    FillCells(n, new[] { new Int32Rect(0, 0, mainSize, mainSize) });
                    return true;
                }
                // For 10 cells with n = 4, extra = 6 and no m has m² = 7, so two 2×2 cells fill
                // the top two rows and 8 small cells follow, 10 in all.
                int bigCount = extra / 3;
                if (extra % 3 == 0 && bigCount <= (n / 2) * (n / 2))
                {
                    Int32Rect[] bigs = new Int32Rect[bigCount];
                    for (int i = 0; i < bigCount; i++)
                    {
                        // Big cells tile left to right in steps of two columns, then move down two
                        // rows: index i goes to column (i mod n/2)·2 and row (i div n/2)·2.
                        bigs[i] = new Int32Rect(i % (n / 2) * 2, i / (n / 2) * 2, 2, 2);
                    }
                    AddDefinitions(n, n);
                    FillCells(n, bigs);
                    return true;
                }
            }
            // For 3 cells, n = 2 leaves extra 1 and n = 3 leaves extra 6 with room for only one
            // 2×2 cell, so CreateGrid falls back to the plain layout.
            return false;
        }

        private void FillCells(int n, Int32Rect[] bigs)
        {
            // Marks slots covered by big cells so the second pass adds a unit cell only where no
            // cell is; big cells are added first, so they come first in Children.
            bool[,] used = new bool[n, n];
            foreach (Int32Rect big in bigs)
            {
                // The cell spans Width rows and Width columns; every rectangle made here is
                // square.
                AddCell(big.Y, big.X, big.Width);
                for (int r = big.Y; r < big.Y + big.Height; r++)
                {
                    for (int c = big.X; c < big.X + big.Width; c++)
                    {
                        used[r, c] = true;
                    }
                }
            }
            for (int r = 0; r < n; r++)
            {
                for (int c = 0; c < n; c++)
                {
                    if (!used[r, c])
                    {
                        AddCell(r, c, 1);
                    }
                }
            }
        }

        private void AddDefinitions(int rows, int columns)
        {
            for (int r = 0; r < rows; r++)
            {
                grid.RowDefinitions.Add(new RowDefinition());
            }
            for (int c = 0; c < columns; c++)
            {
                grid.ColumnDefinitions.Add(new ColumnDefinition());
            }
        }

        private void AddCell(int row, int column, int span)
        {
            Border border = new Border
            {
                BorderThickness = new Thickness(1),
                BorderBrush = normalBrush,
                Background = Brushes.Transparent,
                AllowDrop = true
            };
            Grid.SetRow(border, row);
            Grid.SetColumn(border, column);
            Grid.SetRowSpan(border, span);
            Grid.SetColumnSpan(border, span);
            border.PreviewMouseLeftButtonDown += Cell_PreviewMouseLeftButtonDown;
            border.MouseMove += Cell_MouseMove;
            border.Drop += Cell_Drop;
            grid.Children.Add(border);
        }

        private void Cell_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            Border border = (Border)sender;
            // Selection is exclusive: every cell is reset before this one is marked, and the grid
            // is told even when the cell is empty and Child is null.
            SetAllBorderNormal();
            SetCurrentBorderColor(border);
            grid.OnSelectedElement(new CurrentElementEventArgs(border.Child));
            // The second press of a double click also reruns the selection above.
            if (e.ClickCount == 2 && grid.IsMouseDoubleClickToEnlarge)
            {
                ElementEnlargeManager.EnlargeOrRestoreElement(grid, border);
            }
        }

        private void Cell_MouseMove(object sender, MouseEventArgs e)
        {
            Border border = (Border)sender;
            // Only a cell with content can start a drag, and the Border itself is the payload;
            // DoDragDrop does not return until the drag ends.
            if (e.LeftButton == MouseButtonState.Pressed && border.Child != null)
            {
                DragDrop.DoDragDrop(border, new DataObject(typeof(Border), border), DragDropEffects.Move);
            }
        }

        private void Cell_Drop(object sender, DragEventArgs e)
        {
            Border target = (Border)sender;
            Border source = e.Data.GetData(typeof(Border)) as Border;
            // Drops from outside, onto the cell being dragged, or of a cell that is no longer in
            // this grid are ignored.
            if (source == null || source == target || !grid.Children.Contains(source))
            {
                return;
            }
            UIElement moved = source.Child;
            UIElement replaced = target.Child;
            // The source is emptied before the target takes the element, since a WPF element can
            // have only one parent; replaced may be null, which just leaves the source cell empty.
            source.Child = null;
            target.Child = moved;
            source.Child = replaced;
            // The arguments carry the two elements rather than the cells, and TargetElement is
            // null after a drop onto an empty cell.
            grid.OnPositionChanged(new PositionChangedEventArgs(moved, replaced));
        }
    }
}
