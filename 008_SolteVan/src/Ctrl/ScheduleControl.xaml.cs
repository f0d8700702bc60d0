/*
 * Shows a weekly schedule as a 7-row by 48-column grid of rectangles, one row per day and one
 * column per half-hour slot, and converts it to and from lists of TimeRange measured in hours. A
 * cell's Fill brush is its only state: the cell is in the schedule when Fill is the very object
 * m_brushReset, and any other brush means it is not. Mouse handlers toggle single cells, whole day
 * rows or whole slot columns. While m_isSetting is true, from a button press until its release,
 * they keep painting the brush chosen at the press. SetDayTimeTable and GetDayTimeTable map
 * between cells and ranges using the same half-hour slots.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Windows.Controls;

namespace SolteVan.Ctrl
{
    /// <summary>
    /// ScheduleControl.xaml 的交互逻辑
    /// </summary>
    public partial class ScheduleControl : UserControl
    {
        /// <summary>
        /// 是否在执行鼠标操作
        /// </summary>
        private bool m_isSetting = false;

        /// <summary>
        /// 设置状态
        /// </summary>
        private Brush m_SetState;

        /// <summary>
        /// 行设置方式
        /// </summary>
        private Brush m_SetStateRowAll;

        /// <summary>
        /// 控制内容矩形列表
        /// </summary>
        private Rectangle[,] rects = new Rectangle[7, 48];
        /// <summary>
        /// 时间选中颜色
        /// </summary>
        Brush m_brushSet = new SolidColorBrush(Color.FromArgb(100, 214, 219, 233));
        /// <summary>
        /// 时间非选中颜色
        /// </summary>
        Brush m_brushReset = Brushes.Red;

        /// <summary>
        /// 构造函数
        /// </summary>
        public ScheduleControl()
        {
            InitializeComponent();
            // Init must run after InitializeComponent because it adds children to gridTable, which
            // the XAML creates.
            Init();
        }

        /// <summary>
        /// 初始化
        /// </summary>
        private void Init()
        {
            //生成表头
            for (int nTime = 1; nTime < 49; nTime++)
            {
                // The loop counter nTime, 1 to 48, is used directly as the grid column, so header
                // column n sits above content slot n-1.
                Border bor = new Border();
                TextBlock tb = new TextBlock();
                Grid grid = new Grid();
                Rectangle rc = new Rectangle();
                tb.VerticalAlignment = System.Windows.VerticalAlignment.Center;
                tb.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                // Both the label and the rectangle behind it get handlers, because a press lands
                // on whichever of the two is under the pointer. Both sets select the column of the
                // enclosing Border.
                tb.PreviewMouseDown += new MouseButtonEventHandler(TimeDown_Click);
                tb.PreviewMouseMove += new MouseEventHandler(TimeMove_Click);
                tb.PreviewMouseUp += new MouseButtonEventHandler(TimeUp_Click);

                rc.PreviewMouseDown += new MouseButtonEventHandler(Time_PreviewMouseDown);
                rc.PreviewMouseMove += new MouseEventHandler(Time_PreviewMouseMove);
                rc.PreviewMouseUp += new MouseButtonEventHandler(Time_PreviewMouseUp);

                bor.BorderThickness = new Thickness(0.5, 0.5, 0, 0);
                bor.SetResourceReference(Border.BorderBrushProperty, "ForegroundBrush");

                // Even columns show the whole hour nTime/2 and odd columns show .5. For example,
                // column 2 reads 1 and column 48 reads 24, so each label gives the end time of the
                // slot below it.
                if (nTime % 2 == 0)
                {
                    rc.Fill = Brushes.Gray;
                    tb.Text = (nTime / 2).ToString();
                    bor.Child = grid;
                    grid.Children.Add(rc);
                    grid.Children.Add(tb);
                }
                else
                {
                    rc.Fill = Brushes.LightGray;
                    bor.Child = grid;
                    grid.Children.Add(rc);
                    grid.Children.Add(tb);
                    tb.Text = ".5";
                }

                // The handlers find their column by walking from TextBlock or Rectangle to Grid to
                // this Border and reading the Border's column, so this nesting must stay as built.
                Grid.SetRow(bor, 0);
                Grid.SetColumn(bor, nTime);
                tb.SetResourceReference(TextBlock.ForegroundProperty, "ForegroundBrush");
                gridTable.Children.Add(bor);
            }

            //生成内容
            for (int nRow = 0; nRow < 7; nRow++)
            {
                for (int nCol = 0; nCol < 48; nCol++)
                {
                    if (rects[nRow, nCol] == null)
                    {
                        rects[nRow, nCol] = new Rectangle();
                        rects[nRow, nCol].Stroke = Brushes.Gray;
                        rects[nRow, nCol].StrokeThickness = 0.5;
                        // Each cell extends 0.5 past its right and bottom edges, overlapping its
                        // neighbour's stroke.
                        rects[nRow, nCol].Margin = new Thickness(0, 0, -0.5, -0.5);
                    }
                    // Every cell starts with m_brushSet, that is, outside the schedule.
                    rects[nRow, nCol].Fill = m_brushSet;
                    // Cell [day, slot] goes to grid row day+1 and column slot+1, leaving row 0 and
                    // column 0 for headers. The handlers undo this offset with -1.
                    Grid.SetRow(rects[nRow, nCol], nRow + 1);
                    Grid.SetColumn(rects[nRow, nCol], nCol + 1);
                    rects[nRow, nCol].PreviewMouseDown += new MouseButtonEventHandler(Rectangle_PreviewMouseDown);
                    rects[nRow, nCol].PreviewMouseMove += new MouseEventHandler(Rectangle_PreviewMouseMove);
                    rects[nRow, nCol].PreviewMouseUp += new MouseButtonEventHandler(Rectangle_PreviewMouseUp);

                    gridTable.Children.Add(rects[nRow, nCol]);
                }
            }
        }

        /// <summary>
        /// 根据设置方式设置方块状态
        /// </summary>
        /// <param name="state">设置方式</param>
        public void SetScheduleAll(Brush state)
        {
            // Fills all 336 cells with the given brush. m_brushReset puts every slot in the
            // schedule and m_brushSet clears it. Any other brush leaves cells that GetDayTimeTable
            // skips and that ReverseColor turns into m_brushSet.
            for (int i = 0; i < 7; i++)
            {
                for (int j = 0; j < 48; j++)
                {
                    if (rects[i, j] == null)
                    {
                        rects[i, j] = new Rectangle();
                    }
                    rects[i, j].Fill = state;
                }
            }
        }


        /// <summary>
        /// 方块鼠标按下事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Rectangle_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // A press flips the cell and stores its new brush in m_SetState. A following drag then
            // paints that same brush onto every cell it enters instead of flipping each one.
            Rectangle rec = sender as Rectangle;
            if (rec != null)
            {
                if (rec.Fill == m_brushSet)
                {
                    m_SetState = m_brushReset;
                    rec.Fill = m_brushReset;
                }
                else
                {
                    m_SetState = m_brushSet;
                    rec.Fill = m_brushSet;
                }

                m_isSetting = true;
            }
        }

        /// <summary>
        /// 方块鼠标移动事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Rectangle_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            Rectangle rec = sender as Rectangle;
            // m_isSetting is shared with the header handlers, so a drag that began on a header
            // also paints cells here, using m_SetState from the last cell press.
            if (rec != null && m_isSetting)
            {
                if (m_SetState == m_brushReset)
                    rec.Fill = m_brushReset;
                else
                    rec.Fill = m_brushSet;
            }
        }

        /// <summary>
        /// 方块鼠标弹起事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Rectangle_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            m_isSetting = false;
        }

        /// <summary>
        /// 星期方块鼠标按下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DayDown_Click(object sender, MouseButtonEventArgs e)
        {
            TextBlock tb = sender as TextBlock;
            if (tb != null)
            {
                Grid gridparent = tb.Parent as Grid;
                if (gridparent != null)
                {
                    Border border2 = gridparent.Parent as Border;
                    if (border2 != null)
                    {
                        // The Border's grid row minus 1 gives the day index 0 to 6. The new brush
                        // is the reverse of the row's first cell, so a partly selected row becomes
                        // fully selected or fully cleared depending only on slot 0.
                        int nRow = Grid.GetRow(border2);
                        Brush bv = rects[nRow - 1, 0].Fill;
                        m_SetStateRowAll = ReverseColor(bv);

                        m_isSetting = true;
                        SetRowAll(nRow - 1, ReverseColor(bv));
                    }
                }
            }
        }

        /// <summary>
        /// 星期方块鼠标弹起
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DayUp_Click(object sender, MouseButtonEventArgs e)
        {
            m_isSetting = false;
        }

        /// <summary>
        /// 星期方块鼠标移动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DayMove_Click(object sender, MouseEventArgs e)
        {
            // Each further day header the pointer crosses gets the brush chosen at the press; the
            // row is not flipped again.
            if (m_isSetting)
            {
                TextBlock tb = sender as TextBlock;
                if (tb != null)
                {
                    Grid gridparent = tb.Parent as Grid;
                    if (gridparent != null)
                    {
                        Border border2 = gridparent.Parent as Border;
                        if (border2 != null)
                        {
                            int nRow = Grid.GetRow(border2);
                            SetRowAll(nRow - 1, m_SetStateRowAll);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 时间方块鼠标按下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TimeDown_Click(object sender, MouseButtonEventArgs e)
        {
            // The sender is a header TextBlock inside a Grid inside a Border, as built in Init.
            TextBlock tb = sender as TextBlock;

            Grid gridparent = tb.Parent as Grid;

            Border border2 = gridparent.Parent as Border;

            int nCol = Grid.GetColumn(border2);

            // The column's new brush is the reverse of that slot's cell in day row 1, so the flip
            // depends on that one cell. m_SetStateRowAll keeps the brush for the rest of the drag.
            Brush bv = rects[1, nCol - 1].Fill;
            m_SetStateRowAll = ReverseColor(bv);

            m_isSetting = true;
            SetColAll(nCol - 1, ReverseColor(bv));
        }

        /// <summary>
        /// 时间方块鼠标弹起
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TimeUp_Click(object sender, MouseButtonEventArgs e)
        {
            m_isSetting = false;
        }

        /// <summary>
        /// 时间方块鼠标移动
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TimeMove_Click(object sender, MouseEventArgs e)
        {
            // Paints the brush chosen at the press onto each header column the pointer crosses
            // while the button is held.
            if (m_isSetting)
            {
                TextBlock tb = sender as TextBlock;

                Grid gridparent = tb.Parent as Grid;

                Border border2 = gridparent.Parent as Border;

                int nCol = Grid.GetColumn(border2);

                SetColAll(nCol - 1, m_SetStateRowAll);
            }
        }

        private void Time_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Selects the column the same way as TimeDown_Click, for presses on the header
            // rectangle behind the label.
            Rectangle rec = sender as Rectangle;

            Grid gridparent = rec.Parent as Grid;

            Border border2 = gridparent.Parent as Border;

            int nCol = Grid.GetColumn(border2);

            Brush bv = rects[1, nCol - 1].Fill;
            m_SetStateRowAll = ReverseColor(bv);

            m_isSetting = true;
            SetColAll(nCol - 1, ReverseColor(bv));
        }

        private void Time_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            m_isSetting = false;
        }

        private void Time_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (m_isSetting)
            {
                Rectangle rec = sender as Rectangle;

                Grid gridparent = rec.Parent as Grid;

                Border border2 = gridparent.Parent as Border;

                int nCol = Grid.GetColumn(border2);

                SetColAll(nCol - 1, m_SetStateRowAll);
            }
        }

        /// <summary>
        /// 星期空白处鼠标按下
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Day_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Selects the row the same way as DayDown_Click, for presses on the rectangle behind a
            // day label.
            Rectangle rec = sender as Rectangle;
            if (rec != null)
            {
                Grid gridparent = rec.Parent as Grid;
                if (gridparent != null)
                {
                    Border border2 = gridparent.Parent as Border;
                    if (border2 != null)
                    {
                        int nRow = Grid.GetRow(border2);
                        Brush bv = rects[nRow - 1, 0].Fill;
                        m_SetStateRowAll = ReverseColor(bv);

                        m_isSetting = true;
                        SetRowAll(nRow - 1, ReverseColor(bv));
                    }
                }
            }
        }

        private void Day_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            // Repaints the day row under the pointer with m_SetStateRowAll, the brush last chosen
            // by a row or column press.
            Rectangle rec = sender as Rectangle;
            if (rec != null)
            {
                Grid gridparent = rec.Parent as Grid;
                if (gridparent != null)
                {
                    Border border2 = gridparent.Parent as Border;
                    if (border2 != null)
                    {
                        int nRow = Grid.GetRow(border2);
                        SetRowAll(nRow - 1, m_SetStateRowAll);
                    }
                }
            }
        }

        private void Day_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            m_isSetting = false;
        }

        /// <summary>
        /// 反转颜色
        /// </summary>
        /// <param name="br"></param>
        /// <returns></returns>
        private Brush ReverseColor(Brush br)
        {
            // Compares brush references, not colours. Only the m_brushSet instance maps to
            // m_brushReset; every other brush, including null or a copy with the same colour, maps
            // to m_brushSet.
            if (br == m_brushSet)
                return m_brushReset;

            return m_brushSet;
        }

        /// <summary>
        /// 设置一行
        /// </summary>
        /// <param name="nRow"></param>
        /// <param name="br"></param>
        private void SetRowAll(int nRow, Brush br)
        {
            // nRow must be a day index 0 to 6, otherwise rects throws IndexOutOfRangeException.
            for (int i = 0; i < 48; i++)
                rects[nRow, i].Fill = br;
        }

        /// <summary>
        /// 设置一列
        /// </summary>
        /// <param name="nCol"></param>
        /// <param name="br"></param>
        private void SetColAll(int nCol, Brush br)
        {
            // nCol must be a slot index 0 to 47.
            for (int i = 0; i < 7; i++)
                rects[i, nCol].Fill = br;
        }

        /// <summary>
        /// 设置周时间表
        /// </summary>
        /// <param name="dRange">时间列表：key--0~6 星期日~星期六，value--时间段，值范围0~23.9999，排序从小到大按顺序排序</param>
        public void SetWeekTimeTable(Dictionary<int, List<TimeRange>> dRange)
        {
            // Only days present as keys change. Each key is used directly as the row index, so it
            // must be 0 to 6.
            foreach (KeyValuePair<int, List<TimeRange>> kvp in dRange)
            {
                SetDayTimeTable(kvp.Key, kvp.Value);
            }
        }
        /// <summary>
        /// 获取周时间表
        /// </summary>
        /// <returns>0~6 星期日~星期六，以小时为单位</returns>
        public Dictionary<int, List<TimeRange>> GetWeekTimeTable()
        {
            Dictionary<int, List<TimeRange>> dResult = new Dictionary<int, List<TimeRange>>();
            // Always returns seven entries, keys 0 to 6, with an empty list for any day that has
            // no selected slot.
            for (int i = 0; i < 7; i++)
            {
                dResult.Add(i, GetDayTimeTable(i));
            }

            return dResult;
        }

        /// <summary>
        /// 设置每天时间表
        /// </summary>
        /// <param name="nDay">0~6 星期日~星期六</param>
        /// <param name="tRange">时间段，以小时为单位，值范围0~23.9999</param>
        public void SetDayTimeTable(int nDay, List<TimeRange> tRange)
        {
            // Cells are only ever marked selected here and never cleared, so earlier selections
            // remain. The slot range is [(int)(Start*2), Ceiling(End*2)) with the end exclusive,
            // matching GetDayTimeTable. For example, 8.0–9.5 marks slots 16 to 18, and an
            // EndPoint of 24 marks up to slot 47.
            foreach (TimeRange tr in tRange)
            {
                // An EndPoint above 24, or a StartPoint of -0.5 or less, indexes outside rects and
                // throws. A range whose rounded end is not past its start marks nothing.
                for (int i = (int)(tr.StartPoint * 2d); i < (int)System.Math.Ceiling(tr.EndPoint * 2d); i++)
                {
                    rects[nDay, i].Fill = m_brushReset;
                }
            }
        }

        /// <summary>
        /// 获取每天时间表
        /// </summary>
        /// <param name="nDay">0~6 星期日~星期六</param>
        /// <returns>以小时为单位</returns>
        public List<TimeRange> GetDayTimeTable(int nDay)
        {
            List<TimeRange> lResult = new List<TimeRange>();
            // One pass over the 48 slots opens a range at the first selected slot of a run and
            // closes it at the next unselected slot, whose start time i/2 becomes the exclusive
            // end. isHold means the previous slot was selected, and isSetting means a range is
            // open.
            bool isSetting = false;
            bool isHold = false;
            // tRange is reused across runs, so each finished range is copied into a new TimeRange
            // before it is added.
            TimeRange tRange = new TimeRange();
            for (int i = 0; i < 48; i++)
            {
                if (rects[nDay, i].Fill == m_brushReset)
                {
                    if (isHold)
                    {
                        // A run that reaches slot 47 has no unselected slot after it, so it closes
                        // here with end 47/2 + 0.5 = 24.
                        if (i == 47)
                        {
                            tRange.EndPoint = i / 2d + 0.5;
                            TimeRange tadd = new TimeRange();
                            tadd.StartPoint = tRange.StartPoint;
                            tadd.EndPoint = tRange.EndPoint;
                            lResult.Add(tadd);
                        }
                    }
                    else
                    {
                        isSetting = true;
                        isHold = true;
                        // Example: with slots 16 to 18 selected and 19 not, StartPoint becomes 8.0
                        // here, and slot 19 later sets EndPoint to 19/2 = 9.5.
                        tRange.StartPoint = i / 2d;
                        // A run made of slot 47 alone opens and closes in the same step, giving
                        // 23.5 to 24.
                        if (i == 47)
                        {
                            TimeRange tlast = new TimeRange();
                            tlast.StartPoint = tRange.StartPoint;
                            tlast.EndPoint = i / 2d + 0.5;
                            lResult.Add(tlast);
                        }
                    }
                }
                else
                {
                    isHold = false;
                    if (isSetting)
                    {
                        tRange.EndPoint = i / 2d;
                        TimeRange tadd = new TimeRange();
                        tadd.StartPoint = tRange.StartPoint;
                        tadd.EndPoint = tRange.EndPoint;
                        lResult.Add(tadd);
                        isSetting = false;
                    }
                }
            }

            return lResult;
        }

        void btTest_Click(object sender, RoutedEventArgs e)
        {
            GetWeekTimeTable();
        }
    }
    /// <summary>
    /// 描述时间段的类
    /// </summary>
    public class TimeRange
    {
        /// <summary>
        /// 开始
        /// </summary>
        public double StartPoint
        {
            // Start time in hours. GetDayTimeTable produces only multiples of 0.5 from 0 to 23.5.
            get;
            set;
        }

        /// <summary>
        /// 结束
        /// </summary>
        public double EndPoint
        {
            // End time in hours, exclusive: the slot that starts here is not in the range. Values
            // from GetDayTimeTable run from 0.5 to 24.
            get;
            set;
        }
    }
}
