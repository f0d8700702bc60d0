/*
 * A templated control that fills the template's "WeekGrid" Grid with RowCount × ColumnCount
 * LabelEx cells (7 × 48 by default) and lets the user toggle cells by clicking or dragging.
 * OnApplyTemplate sizes the rows and columns from the control's explicit Height and Width, or 20
 * units each when they are not set, then creates one cell per slot. The mouse handlers share
 * ismousedown, ismove and currentControl: a press toggles the pressed cell and remembers it, and
 * while the button stays down, each other cell toggles once every time the pointer enters and
 * moves over it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace EasyControlLibrary
{
    public class WeekGridEx : Control
    {
        #region private

        /// <summary>
        /// Assigned from the template in OnApplyTemplate; null until then.
        /// </summary>
        private Grid m_WeekGrid = null;
        /// <summary>
        /// RowCount and ColumnCount are read only in OnApplyTemplate, so changing them afterwards
        /// does not rebuild the grid.
        /// </summary>
        private int m_RowCount = 7;
        private int m_ColumnCount = 48;
        private Border WeekGridBorder;
        /// <summary>
        /// Set after the current cell has already toggled during a drag; cleared when the pointer
        /// leaves a cell or the control.
        /// </summary>
        private bool ismove = false;
        /// <summary>
        /// True between a press on a cell and the release, or until the pointer leaves the control.
        /// </summary>
        private bool ismousedown = false;
        private Control currentControl; //当前控件

        #endregion private

        #region public

        public Grid WeekGrid
        {
            get { return m_WeekGrid; }
        }

        public int RowCount
        {
            get { return m_RowCount; }
            set { m_RowCount = value; }
        }

        public int ColumnCount
        {
            get { return m_ColumnCount; }
            set { m_ColumnCount = value; }
        }

        #endregion public

        static WeekGridEx()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(WeekGridEx), new FrameworkPropertyMetadata(typeof(WeekGridEx)));
        }

        public WeekGridEx()
        {
            // Leaving the whole control ends drag-toggling, so releasing the button outside does
            // not leave the grid toggling on the next hover.
            this.MouseLeave += WeekGridEx_MouseLeave;
        }

        private void WeekGridEx_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            ismousedown = false;
            ismove = false;
        }

        //创建表格
        public override void OnApplyTemplate()
        {
            // NaN means no explicit size. For example, Height 140 with 7 rows gives 20 per row,
            // and Width 960 with 48 columns gives 20 per column.
            double rowHeight = 20f;
            if (!double.IsNaN(Height))
            {
                rowHeight = Height / RowCount;
            }

            double columnWidth = 20f;
            if (!double.IsNaN(Width))
            {
                columnWidth = Width / ColumnCount;
            }

            // Relies on the template providing a Border named "WeekGridBorder" and a Grid named
            // "WeekGrid"; the following lines use both without a null check.
            WeekGridBorder = GetTemplateChild("WeekGridBorder") as Border;
            WeekGridBorder.BorderBrush = new SolidColorBrush(Color.FromArgb(255, 128, 148, 156));
            m_WeekGrid = GetTemplateChild("WeekGrid") as Grid;

            // A local copy is counted down so the RowCount property itself is left unchanged.
            int rowCount = RowCount;
            RowDefinition row;
            //创建行定义
            while (rowCount-- > 0)
            {
                row = new RowDefinition();
                row.Height = new GridLength(rowHeight);
                m_WeekGrid.RowDefinitions.Add(row);
            }
            //创建列定义
            int columnCount = ColumnCount;

            while (columnCount-- > 0)
            {
                ColumnDefinition column = new ColumnDefinition();
                column.Width = new GridLength(columnWidth);
                m_WeekGrid.ColumnDefinitions.Add(column);
            }

            //创建子控件
            for (int i = 0; i < m_WeekGrid.RowDefinitions.Count; i++)
            {
                for (int j = 0; j < m_WeekGrid.ColumnDefinitions.Count; j++)
                {
                    Label curBorder = CreateCellLabel();
                    Grid.SetRow(curBorder, i);
                    Grid.SetColumn(curBorder, j);
                    m_WeekGrid.Children.Add(curBorder);
                }
            }

            base.OnApplyTemplate();
        }

        /// <summary>
        /// Builds one cell. Only the right and bottom edges get a 1-unit border, so neighbouring
        /// cells share a single line between them.
        /// </summary>
        private Label CreateCellLabel()
        {
            LabelEx label = new LabelEx();
            label.SnapsToDevicePixels = true;
            label.BorderThickness = new Thickness(0, 0, 1, 1);
            label.Margin = new Thickness(0);
            label.MouseMove += brd_MouseMove;
            label.MouseEnter += brd_MouseEnter;
            label.MouseLeave += brd_MouseLeave;
            // The press and release use Preview (tunneling) events, so they run before the label
            // or its content handles the mouse.
            label.PreviewMouseLeftButtonDown += Brd_MouseLeftButtonDown;
            label.PreviewMouseLeftButtonUp += Brd_PreviewMouseLeftButtonUp;
            SetNormalBorderColor(label);
            return label;
        }

        /// <summary>
        /// Releasing over any cell ends drag-toggling.
        /// </summary>
        private void Brd_PreviewMouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            ismousedown = false;
        }

        /// <summary>
        /// Toggles a cell on its first move while the button is down, but not the cell that was
        /// just pressed, since the press already toggled it. ismove then blocks further toggles
        /// until the pointer leaves this cell.
        /// </summary>
        private void brd_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            LabelEx border = sender as LabelEx;
            if (border != null && border != currentControl && !ismove && ismousedown)
            {
                ismove = true;
                border.IsSelect = !border.IsSelect;
                Console.WriteLine("Brd_MouseMove: " + border.IsSelect);
            }
        }

        /// <summary>
        /// Clearing ismove lets the next cell the pointer enters toggle once.
        /// </summary>
        private void brd_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.Cursor = System.Windows.Input.Cursors.Arrow;
            ismove = false;
        }

        /// <summary>
        /// Toggles the pressed cell immediately, turns on drag mode and remembers this cell so the
        /// move handler skips it.
        /// </summary>
        private void Brd_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            LabelEx border = sender as LabelEx;
            if (border != null)
            {
                border.IsSelect = !border.IsSelect;
                ismousedown = true;
                currentControl = border;
            }
        }

        private void brd_MouseEnter(object sender, System.Windows.Input.MouseEventArgs e)
        {
            this.Cursor = System.Windows.Input.Cursors.Hand;
        }

        /// <summary>
        /// Resets Tag to an empty string and gives the cell its normal border brush; called once
        /// for each new cell.
        /// </summary>
        private void SetNormalBorderColor(object obj)
        {
            Label border = obj as Label;
            if (border != null)
            {
                border.Tag = string.Empty;
                border.BorderBrush = new SolidColorBrush(Color.FromArgb(255, 119, 119, 119));
            }
        }
    }
}
