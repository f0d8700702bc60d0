/*
 * Adds a maximize/restore toggle to a group box, driven by its header button or by a double-click
 * on the element named brdHeader. On the first toggle, a ControlGridPosition snapshots two things:
 * the row and column of the ancestor that sits directly in a Grid, and every row height and column
 * width of the Grid returned by VisualDependency.FindVisualParent. Maximizing gives that one row
 * and column a star length and sets all the others to zero pixels. Restoring copies the snapshot
 * lengths back by index. The button's Tag carries the current state as an EnlargeGroupBoxState
 * string, and IsMaximize mirrors it.
 */
namespace SolteVan.Ctrl
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using TelsaFen.Common;

    public class EnlargeGroupBox : GroupBox
    {
        /// <summary>
        /// Defaults to false; SetGroupBoxMax sets it to true and SetGroupBoxMin sets it back to
        /// false. No change callback is registered, so setting it from outside does not resize the
        /// grid.
        /// </summary>
        public static readonly DependencyProperty IsMaximizeProperty =
           DependencyProperty.Register("IsMaximize", typeof(bool), typeof(EnlargeGroupBox), new PropertyMetadata(false));

        private ControlGridPosition ctrlGridPosition;
        /// <summary>
        /// Becomes true only once a Button is found and its Click handler is attached. If no Button
        /// is found, the lookup runs again on the next Loaded event. This also stops Click from
        /// being attached twice when Loaded fires more than once.
        /// </summary>
        private bool hasLoaded = false;

        public bool IsMaximize
        {
            get
            {
                return (bool)GetValue(IsMaximizeProperty);
            }

            set
            {
                SetValue(IsMaximizeProperty, value);
            }
        }

        static EnlargeGroupBox()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(EnlargeGroupBox), new FrameworkPropertyMetadata(typeof(EnlargeGroupBox)));
        }

        public EnlargeGroupBox()
        {
            this.Loaded += new RoutedEventHandler(EnlargeGroupBox_Loaded);
        }

        private void EnlargeGroupBox_Loaded(object sender, RoutedEventArgs e)
        {
            if (!hasLoaded)
            {
                Button btn = VisualDependency.FindVisualChildren<Button>(this);
                if (btn != null)
                {
                    btn.Click += new RoutedEventHandler(btn_Click);
                    hasLoaded = true;
                }

                Border brd = VisualDependency.FindControlByName<Border>(this, "brdHeader");
                if (brd != null)
                {
                    brd.PreviewMouseLeftButtonDown += Brd_PreviewMouseLeftButtonDown;
                }
            }
        }

        void Brd_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Only a double-click toggles, and it uses the same Button found in the template, so
            // the Tag state stays shared with button clicks.
            if (e.ClickCount == 2)
            {
                Button btn = VisualDependency.FindVisualChildren<Button>(this);
                OnEnlargeGroupBox(btn);
            }
        }

        private void btn_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;
            if (btn != null)
            {
                this.OnEnlargeGroupBox(btn);
            }

            // Marked handled even when the sender is not a Button, so the click does not bubble on
            // to parent elements.
            e.Handled = true;
        }

        private void OnEnlargeGroupBox(Button btn)
        {
            // A missing Tag counts as Min, so the first toggle always maximizes.
            string state = btn.Tag == null ? EnlargeGroupBoxState.Min : btn.Tag.ToString();
            Grid parentGrid = VisualDependency.FindVisualParent<Grid>(this);
            if (parentGrid != null)
            {
                // The snapshot is taken only once, before the first maximize, so a restore always
                // returns to the layout from that moment, not to any later change.
                if (ctrlGridPosition == null)
                {
                    this.GetControlGridPosition(parentGrid);
                }
                
                if (state == EnlargeGroupBoxState.Min)
                {
                    this.SetGroupBoxMax(btn, parentGrid);
                }
                else
                {
                    this.SetGroupBoxMin(btn, parentGrid);
                }
            }
        }

        private void GetControlGridPosition(Grid parentGrid)
        {
            FrameworkElement uielement = null;

            // Walks up the logical Parent chain to the element placed directly in a Grid, because
            // that element carries the Grid.Row and Grid.Column values, which may not be set on
            // this box. If no such ancestor exists, the snapshot stays null and later toggles only
            // change the button and IsMaximize.
            for (FrameworkElement element = this; element.Parent != null; element = element.Parent as FrameworkElement)
            {
                if (element.Parent is Grid)
                {
                    uielement = element;
                    break;
                }
            }

            if (parentGrid != null && uielement != null)
            {
                ctrlGridPosition = new ControlGridPosition(uielement, parentGrid);
            }
        }

        private void SetGroupBoxMax(Button btn, Grid parentGrid)
        {
            btn.Tag = EnlargeGroupBoxState.Max;
            Border brd = btn.Content as Border;
            if (brd != null)
            {
                // The inner Border's height changes the button glyph: 2 while maximized and 14
                // while restored.
                brd.Height = 2;
            }
            btn.ToolTip = IsFitLanguageService.GetString("LNG_Minimize");
            IsMaximize = true;
            SetCurrentPositionMax(parentGrid);
        }

        private void SetGroupBoxMin(Button btn, Grid parentGrid)
        {
            btn.Tag =EnlargeGroupBoxState.Min;
            Border brd = btn.Content as Border;
            if (brd != null)
            {
                brd.Height = 14;
            }
            btn.ToolTip = IsFitLanguageService.GetString("LNG_Maximize");
            IsMaximize = false;
            this.RestoreGridRowColumn(parentGrid);
        }

        private void SetCurrentPositionMax(Grid parentGrid)
        {
            if (ctrlGridPosition != null)
            {
                // Example: with three rows and RowIndex 1, the heights become 0px, 1*, 0px, so the
                // row shown takes all the space. Columns are handled the same way.
                for (int i = 0; i < parentGrid.RowDefinitions.Count; i++)
                {
                    if (i == ctrlGridPosition.RowIndex)
                    {
                        parentGrid.RowDefinitions[ctrlGridPosition.RowIndex].Height = new GridLength(1.0, GridUnitType.Star);
                    }
                    else
                    {
                        parentGrid.RowDefinitions[i].Height = new GridLength(0, GridUnitType.Pixel);
                    }
                }

                for (int i = 0; i < parentGrid.ColumnDefinitions.Count; i++)
                {
                    if (i == ctrlGridPosition.ColumnIndex)
                    {
                        parentGrid.ColumnDefinitions[ctrlGridPosition.ColumnIndex].Width = new GridLength(1.0, GridUnitType.Star);
                    }
                    else
                    {
                        parentGrid.ColumnDefinitions[i].Width = new GridLength(0, GridUnitType.Pixel);
                    }
                }
            }
        }

        private void RestoreGridRowColumn(Grid parentGrid)
        {
            if (ctrlGridPosition != null)
            {
                // Indexes into the snapshot lists, so the grid must not have gained rows or
                // columns since the snapshot, or the indexer throws ArgumentOutOfRangeException.
                int i = 0;
                int j = 0;
                for (i = 0; i < parentGrid.RowDefinitions.Count; i++)
                {
                    parentGrid.RowDefinitions[i].Height = ctrlGridPosition.RowColumns.RowsHeight[i].Height;
                }

                for (j = 0; j < parentGrid.ColumnDefinitions.Count; j++)
                {
                    parentGrid.ColumnDefinitions[j].Width = ctrlGridPosition.RowColumns.ColumnsWidth[j].Width;
                }
            }
        }
    }

    /// <summary>
    /// String values stored in the button's Tag and compared with ==, which in C# compares string
    /// contents.
    /// </summary>
    public class EnlargeGroupBoxState
    {
        public const string Max = "Max";
        public const string Min = "Min";
    }

    /// <summary>
    /// Snapshot of a grid element's cell and of all of its grid's row and column lengths, in
    /// definition order. Index i in the lists matches RowDefinitions[i] and ColumnDefinitions[i].
    /// </summary>
    public class ControlGridPosition
    {
        public int RowIndex { set; get; }

        public int ColumnIndex { set; get; }

        public int RowSpan { set; get; }

        public int ColumnSpan { set; get; }

        internal GridRowColumns RowColumns { set; get; }

        public ControlGridPosition(UIElement uiElement, Grid grid)
        {
            this.RowColumns = new GridRowColumns();
            this.RowIndex = Grid.GetRow(uiElement);
            this.ColumnIndex = Grid.GetColumn(uiElement);
            this.RowSpan = Grid.GetRowSpan(uiElement);
            this.ColumnSpan = Grid.GetColumnSpan(uiElement);
            for (int i = 0; i < grid.RowDefinitions.Count; i++)
            {
                this.RowColumns.RowsHeight.Add(new GridRowColumns.RowHeight()
                {
                    Index = i,
                    Height = grid.RowDefinitions[i].Height,
                });
            }

            for (int j = 0; j < grid.ColumnDefinitions.Count; j++)
            {
                this.RowColumns.ColumnsWidth.Add(new GridRowColumns.ColumnWidth()
                {
                    Index = j,
                    Width = grid.ColumnDefinitions[j].Width,
                });
            }
        }

        public class GridRowColumns
        {
            internal System.Collections.Generic.List<RowHeight> RowsHeight { set; get; }

            internal System.Collections.Generic.List<ColumnWidth> ColumnsWidth { set; get; }

            internal GridRowColumns()
            {
                this.RowsHeight = new System.Collections.Generic.List<RowHeight>();
                this.ColumnsWidth = new System.Collections.Generic.List<ColumnWidth>();
            }

            internal class ColumnWidth
            {
                internal int Index { set; get; }

                internal GridLength Width { set; get; }

                internal ColumnWidth()
                {
                    // The one-star default is replaced by the initializer in ControlGridPosition
                    // with the grid's actual length.
                    this.Width = new GridLength(1, GridUnitType.Star);
                }
            }

            internal class RowHeight
            {
                internal int Index { set; get; }

                internal GridLength Height { set; get; }

                internal RowHeight()
                {
                    this.Height = new GridLength(1, GridUnitType.Star);
                }
            }
        }
    }
}
