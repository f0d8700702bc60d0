/*
 * Enlarges one cell of a FitGrid over its neighbours, later puts it back, and can swap the grid
 * placement of two elements. ElementEnlargeManager keeps a static map from each enlarged element
 * to an ElementOnGridPosition, which records the element's row, column and spans at the moment it
 * is enlarged. Calling again with the same element restores those values and drops the entry.
 * Enlarging a different element first restores and clears the existing entry, so at most one
 * element is enlarged at a time.
 */
namespace SolteVan.Ctrl
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;

    public class ElementEnlargeManager
    {
        /// <summary>
        /// Static and shared by every caller, keyed by the element passed in. It is cleared before
        /// each insert, so it never holds more than one entry.
        /// </summary>
        private static Dictionary<UIElement, ElementOnGridPosition> dicElementPosition = new Dictionary<UIElement, ElementOnGridPosition>();

        public static void EnlargeOrRestoreElement(FitGrid grid, UIElement element)
        {
            // The element must be a Border or this cast throws InvalidCastException. A Border with
            // no Child is ignored, so it is neither enlarged nor restored.
            Border brd = (Border)element;
            UIElement childElement = brd.Child;
            if (childElement != null)
            {
                if (!dicElementPosition.ContainsKey(element))
                {
                    // Puts any previously enlarged element back first, so two enlarged elements
                    // never overlap at the raised z-index.
                    RestoreElements(element);
                    ElementOnGridPosition tmpElement = new ElementOnGridPosition(grid, element);
                    dicElementPosition[element] = tmpElement;

                    tmpElement.EnlargeElement();
                }
                else
                {
                    dicElementPosition[element].RestoreElement();
                    dicElementPosition.Remove(element);
                }
            }
        }
        
        private static void RestoreElements(UIElement element)
        {
            foreach (var kp in dicElementPosition)
            {
                if (kp.Key != element)
                {
                    kp.Value.RestoreElement();
                }
            }

            dicElementPosition.Clear();
        }

        public static void ChangedElementPosition(UIElement mainElement, UIElement subElement)
        {
            // All eight values are read before any are written. Writing first would make the
            // second element copy the first one's new placement instead of its old one.
            int subRow = Grid.GetRow(subElement);
            int subColumn = Grid.GetColumn(subElement);
            int subRowSpan = Grid.GetRowSpan(subElement);
            int subColumnSpan = Grid.GetColumnSpan(subElement);

            int mainRow = Grid.GetRow(mainElement);
            int mainColumn = Grid.GetColumn(mainElement);
            int mainRowSpan = Grid.GetRowSpan(mainElement);
            int mainColumnSpan = Grid.GetColumnSpan(mainElement);

            // Changed Subelement position
            Grid.SetRow(subElement, mainRow);
            Grid.SetColumn(subElement, mainColumn);
            Grid.SetRowSpan(subElement, mainRowSpan);
            Grid.SetColumnSpan(subElement, mainColumnSpan);

            // Changed mainelement position
            Grid.SetRow(mainElement, subRow);
            Grid.SetColumn(mainElement, subColumn);
            Grid.SetRowSpan(mainElement, subRowSpan);
            Grid.SetColumnSpan(mainElement, subColumnSpan);
        }
    }

    /// <summary>
    /// Holds one element's placement, captured once in the constructor, plus the FitGrid on-screen
    /// limits that EnlargeElement uses to size the span.
    /// </summary>
    public class ElementOnGridPosition
    {
        private int maxRowsOnScreen, maxColumnsOnScreen;

        public Grid Grid{ set; get; }

        public int GridRows { set; get; }

        public int GridColumns { set; get; }

        public int Row { set; get; }

        public int Column { set; get; }

        public int RowSpan { set; get; }

        public int ColumnSpan { set; get; }

        public UIElement UIElement { set; get; }

        public ElementOnGridPosition(FitGrid grid, UIElement element)
        {
            this.maxRowsOnScreen = grid.MaxRowsOnScreen;
            this.maxColumnsOnScreen = grid.MaxColumnsOnScreen;
            this.Grid = grid;
            this.UIElement = element;
            this.GridRows = grid.RowDefinitions.Count;
            this.GridColumns = grid.ColumnDefinitions.Count;
            this.Row = Grid.GetRow(element);
            this.Column = Grid.GetColumn(element);
            this.RowSpan = Grid.GetRowSpan(element);
            this.ColumnSpan = Grid.GetColumnSpan(element);
        }

        public void EnlargeElement()
        {
            int rowSpan = 0, columnSpan = 0;
            // A grid with two or fewer rows or columns is covered whole from cell 0,0; for
            // example, a 2x3 grid gives a 2-row, 3-column span.
            if (this.GridRows <= 2 || this.GridColumns <= 2)
            {
                rowSpan = this.GridRows;
                columnSpan = this.GridColumns;

                Grid.SetRow(this.UIElement, 0);
                Grid.SetColumn(this.UIElement, 0);
            }
            else
            {
                int row = 0, column = 0;
                rowSpan = this.GridRows >= this.maxRowsOnScreen ? this.maxRowsOnScreen - 1 : this.GridRows - 1;
                columnSpan = this.GridColumns >= this.maxColumnsOnScreen ? this.maxColumnsOnScreen - 1 : this.GridColumns - 1;

                // Example with 4 rows and a limit of 3: rowSpan is 2 and row = max(Row - 3 + 2,
                // 0), so Row 3 starts at row 2. With fewer rows than the limit, the span is
                // GridRows - 1 and only an element in the last row starts at row 1.
                if (this.GridRows >= this.maxRowsOnScreen)
                {
                    row = Math.Max(this.Row - this.maxRowsOnScreen + 2, 0);
                }
                else
                {
                    if (this.Row == this.GridRows - 1)
                    {
                        row = 1;
                    }
                }

                // An element in the last column, or one already spanning columns, starts at column
                // 1 instead of 0.
                if (this.Column == this.GridColumns - 1 || this.ColumnSpan > 1) 
                {
                    column = 1;
                }

                Grid.SetRow(this.UIElement, row);
                Grid.SetColumn(this.UIElement, column);
            }

            // Z-index 100 draws the element above siblings left at the default 0 while it covers
            // their cells.
            Panel.SetZIndex(this.UIElement, 100);
            Grid.SetRowSpan(this.UIElement, rowSpan);
            Grid.SetColumnSpan(this.UIElement, columnSpan);
        }

        /// <summary>
        /// The z-index is set to 0 here, not to whatever value the element had before enlarging.
        /// </summary>
        public void RestoreElement()
        {
            Grid.SetRow(this.UIElement, this.Row);
            Grid.SetColumn(this.UIElement, this.Column);
            Grid.SetRowSpan(this.UIElement, this.RowSpan);
            Grid.SetColumnSpan(this.UIElement, this.ColumnSpan);
            Panel.SetZIndex(this.UIElement, 0);
        }
    }
}
