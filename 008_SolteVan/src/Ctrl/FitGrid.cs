/*
 * Lays out UI elements in a Grid whose cells are Border wrappers, with the cell structure built by
 * a FitGridHelper instance. In Auto mode every add or remove gathers the contents of all cells and
 * rebuilds the whole grid sized to that count. In Fill and MainFill modes the grid is a fixed set
 * of cells, built from MaxRowsOnScreen times MaxColumnsOnScreen or from MaxCells, and elements are
 * put into or cleared out of existing cells. Changes to MaxCells or FillStyle go through a
 * dependency-property callback into OnPropertyChanged, which empties all cells and rebuilds the
 * layout; the row and column counts have no callback, so setting them alone rebuilds nothing.
 */
using TelsaFen.Common;
using SolteVan.Windows;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;

namespace SolteVan.Ctrl
{
    public class FitGrid : Grid
    {
        /// <summary>
        /// 窗口总个数 最多支持22个
        /// </summary>
        public static readonly DependencyProperty MaxCellsProperty =
           DependencyProperty.Register("MaxCells", typeof(int), typeof(FitGrid), new PropertyMetadata(6, OnPropertyChangedCallback));
       /// <summary>
       /// 填充方式 一个界面固定格式显示 还是全屏充满控件
       /// </summary>
        public static readonly DependencyProperty FillStyleProperty =
           DependencyProperty.Register("FillStyle", typeof(GridCell), typeof(FitGrid), new PropertyMetadata(GridCell.Auto, OnPropertyChangedCallback));
        /// <summary>
        /// 在界面上显示的行数
        /// </summary>
        public static readonly DependencyProperty MaxRowsOnScreenProperty =
           DependencyProperty.Register("MaxRowsOnScreen", typeof(int), typeof(FitGrid), new PropertyMetadata(6));
        /// <summary>
        /// 在界面上显示的列数
        /// </summary>
        public static readonly DependencyProperty MaxColumnsOnScreenProperty =
           DependencyProperty.Register("MaxColumnsOnScreen", typeof(int), typeof(FitGrid), new PropertyMetadata(6));

        public static readonly DependencyProperty IsMouseDoubleClickToEnlargeProperty =
           DependencyProperty.Register("IsMouseDoubleClickToEnlarge", typeof(bool), typeof(FitGrid), new PropertyMetadata(true));
        /// <summary>
        /// 移除控件的事件
        /// </summary>
        public delegate void RemoveElementHandler(object sender, RemoveElementEventArgs e);
        /// <summary>
        /// Raised with the Child of the cell being emptied, removed or replaced, so handlers
        /// receive the hosted element rather than its Border wrapper; the argument can be null when
        /// that cell was already empty.
        /// </summary>
        public event RemoveElementHandler RemoveElementEvent;
        /// <summary>
        /// 当控段位置改变的事件
        /// </summary>
        public delegate void PositionChangedHandler(object sender, PositionChangedEventArgs e);
        public event PositionChangedHandler PositionChangedEvent;
        /// <summary>
        /// 当前选定的元素事件
        /// </summary>
        public delegate void SelectedElementHandler(object sender, CurrentElementEventArgs e);
        public event SelectedElementHandler SelectedElementEvent;



        /// <summary>
        /// Builds the cell structure and places elements; created once in the constructor and used
        /// by every layout call of this control.
        /// </summary>
        private FitGridHelper gridHelper = null;


        public int MaxCells
        {
            get { return (int)GetValue(MaxCellsProperty); }
            set { SetValue(MaxCellsProperty, value); }
        }

        public GridCell FillStyle
        {
            get { return (GridCell)GetValue(FillStyleProperty); }
            set { SetValue(FillStyleProperty, value); }
        }
       

        public int MaxRowsOnScreen
        {
            get { return (int)GetValue(MaxRowsOnScreenProperty); }
            set { SetValue(MaxRowsOnScreenProperty, value); }
        }

        public int MaxColumnsOnScreen
        {
            get { return (int)GetValue(MaxColumnsOnScreenProperty); }
            set { SetValue(MaxColumnsOnScreenProperty, value); }
        }

        /// <summary>
        /// 是否鼠标双击放大控件
        /// </summary>
        public bool IsMouseDoubleClickToEnlarge
        {
            get { return (bool)GetValue(IsMouseDoubleClickToEnlargeProperty); }
            set { SetValue(IsMouseDoubleClickToEnlargeProperty, value); }
        }


        public FitGrid()
        {
            this.gridHelper = new FitGridHelper();
        }
        /// <summary>
        /// 改变主布局的划分
        /// </summary>
        /// <param name="maxCells"></param>
        public void ChangMainLayout(int maxCells)
        {
            // isEqual ends up true when the requested count differs from the current one, that is,
            // when setting MaxCells will itself fire the property callback.
            bool isEqual = true;
            if (this.MaxCells == maxCells)
            {
                isEqual = false;
            }
            // Switching to MainFill first means the MaxCells callback below takes the MainFill
            // branch of OnPropertyChanged; if FillStyle changes here, its own callback only clears
            // the cells because it arrives with the name FillStyle.
            this.FillStyle = GridCell.MainFill;
            this.MaxCells = maxCells;
            // WPF raises no callback when a value is set to what it already holds, so the rebuild
            // is forced here; either way the layout is rebuilt once, e.g. going from 9 to 9 still
            // recreates 9 cells.
            if (!isEqual)
            {
                this.OnPropertyChanged("MaxCells");
            }
        }
        /// <summary>
        /// 改变填充布局
        /// </summary>
        /// <param name="fillStyle"></param>
        /// <param name="maxRowsOnScreen"></param>
        /// <param name="maxColumnsOnScreen"></param>

        public void ChangFillLayout(GridCell fillStyle, int maxRowsOnScreen, int maxColumnsOnScreen)
        {
            // The whole method does nothing when style, rows and columns all match the current
            // values.
            if (this.FillStyle != fillStyle || this.MaxRowsOnScreen != maxRowsOnScreen || this.MaxColumnsOnScreen != maxColumnsOnScreen)
            {
                // Rows and columns have no callback but are read by OnPropertyChanged, so they
                // must be set before FillStyle for the rebuild to use the new size.
                this.MaxRowsOnScreen = maxRowsOnScreen;
                this.MaxColumnsOnScreen = maxColumnsOnScreen;
                bool isEqual = true;
                if (this.FillStyle == fillStyle)
                {
                    isEqual = false;
                }
                this.FillStyle = fillStyle;
                // Same pattern as ChangMainLayout: e.g. Fill 2x2 to Fill 3x3 leaves FillStyle
                // unchanged, so this manual call is what builds the 9 cells.
                if (!isEqual)
                {
                    this.OnPropertyChanged("FillStyle");
                }
            }


        }

        /// <summary>
        /// 向Grid中添加一个元素控件
        /// </summary>
        /// <param name="element"></param>
        public bool AddElement(UIElement element)
        {
            // Auto mode appends to the current contents and rebuilds the whole grid, so existing
            // elements may move to new cells; e.g. 3 hosted elements plus this one give a grid
            // built for 4.
            if (this.FillStyle == GridCell.Auto)
            {
                var lstElements = GetElements();
                lstElements.Add(element);
                return this.AddElements(lstElements);
            }
            else
            {
                this.gridHelper.AddElement(element);
                return true;
            }
        }

        public bool AddAt(UIElement element, int index)
        {
            // Auto mode has no fixed cells, so index is ignored and the element is appended.
            if (this.FillStyle == GridCell.Auto)
            {
                return this.AddElement(element);
            }
            else
            {
                return this.gridHelper.AddFillElement(element, index);
            }
        }

        /// <summary>
        /// 向Grid中添加一组元素
        /// </summary>
        /// <param name="lstElements"></param>
        public bool AddElements(List<UIElement> lstElements)
        {
            // The grid is sized from the list count, then the elements are handed to the helper in
            // list order.
            this.gridHelper.CreateGrid(this, lstElements.Count);
            for (int i = 1; i <= lstElements.Count; i++)
            {
                if (this.FillStyle == GridCell.Auto)
                {
                    this.gridHelper.AddElement(lstElements[i - 1]);
                }
                else
                {
                    this.gridHelper.AddElement(lstElements[i - 1]);
                }
            }

            // The nearest ScrollViewer ancestor, if any, scrolls vertically only when the rebuilt
            // grid has more rows than MaxRowsOnScreen; e.g. 8 rows with MaxRowsOnScreen 6 enables
            // Auto scrolling.
            var scroolViewer = TelsaFen.Common.VisualDependency.FindVisualParent<ScrollViewer>(this);
            if (scroolViewer != null)
            {
                if (this.RowDefinitions.Count > this.MaxRowsOnScreen)
                {
                    scroolViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
                }
                else
                {
                    scroolViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Disabled;
                }
            }
            return true;
        }
        /// <summary>
        /// 移除控件
        /// </summary>
        /// <param name="element"></param>
        public bool RemoveElement(UIElement element)
        {
            // Matches either the Border itself or the Border hosting the element.
            UIElement uiElement = FindDeleteElement(element);

            if (uiElement != null)
            {
                if (this.FillStyle == GridCell.Auto)
                {
                    // The Border is dropped before GetElements so the remaining contents are
                    // rebuilt without it; the event is raised afterwards with the removed Border's
                    // Child.
                    this.Children.Remove(uiElement);
                    var lstElements = GetElements();
                    this.AddElements(lstElements);
                    if (RemoveElementEvent != null)
                    {
                        RemoveElementEvent(this, new RemoveElementEventArgs((uiElement as Border).Child));
                    }
                }
                else//fitcell
                {
                    var border = uiElement as Border;
                    // Fixed layouts keep the cell and only empty it; the event fires before Child
                    // is cleared so handlers still get the element.
                    if (RemoveElementEvent != null)
                    {
                        RemoveElementEvent(this, new RemoveElementEventArgs(border.Child));
                    }
                    border.Child = null;

                    border.UpdateLayout();
                    border.InvalidateVisual();
                }
                return true;
            }
            else
            {
                // Returns false when no child of the grid is, or hosts, the element.
                return false;
            }
        }

        public void ReplaceElement(UIElement oldElement, UIElement newElement)
        {
            // The cell stays in place and receives newElement; RemoveElementEvent reports the old
            // content, no event is raised for the new one, and nothing happens when the old
            // element is not found.
            UIElement uiElement = FindDeleteElement(oldElement);

            if (uiElement != null)
            {
                Border border = uiElement as Border;
                if (RemoveElementEvent != null)
                {
                    RemoveElementEvent(this, new RemoveElementEventArgs(border.Child));
                }
                border.Child = newElement;
                border.UpdateLayout();
                border.InvalidateVisual();
            }
        }
        /// <summary>
        /// 移动控件位置时发生的事件
        /// </summary>
        /// <param name="args"></param>
        public void OnPositionChanged(PositionChangedEventArgs args)
        {
            if (PositionChangedEvent != null)
            {
                PositionChangedEvent(this, args);
            }
        }

        /// <summary>
        /// 移除指定索引的元素
        /// </summary>
        /// <param name="index"></param>
        public bool RemoveAt(int index)
        {
            // The index refers to Children, that is, to cells rather than to hosted elements.
            if (index < 0 || Children.Count == 0 || index >= Children.Count)
            {
                return false;
            }

            UIElement element = Children[index];
            // Delegates so the mode rules apply: Auto rebuilds the grid, fixed layouts leave an
            // empty cell.
            return this.RemoveElement(element);
        }

        public bool RealRemoveAt(int index)
        {
            if (index < 0 || Children.Count == 0 || index >= Children.Count)
            {
                return false;
            }

            Border border = Children[index] as Border;
            // Unlike RemoveAt, the cell itself leaves Children in every mode and nothing is
            // rebuilt; the event follows the removal and is skipped for a child that is not a
            // Border.
            Children.RemoveAt(index);

            if (border != null && RemoveElementEvent != null)
            {
                RemoveElementEvent(this, new RemoveElementEventArgs(border.Child));
            }
            
            return true;
        }

        /// <summary>
        /// 返回当前选择的显示控件
        /// </summary>
        public UIElement GetCurrentElement()
        {
            UIElement element = null;
            if (Children.Count > 0)
            {
                // A cell counts as selected when its Tag text is longer than one character; the
                // loop does not stop, so the last such cell wins.
                foreach (var children in Children)
                {
                    var border = (children as Border);
                    if (border.Tag != null && border.Tag.ToString().Length>1)
                    {
                        element = border.Child;
                    }
                }

                // With no selected cell, the first cell's content is used, which may be null if
                // that cell is empty; an empty grid returns null.
                if (element == null)
                {
                    var childBorder = Children[0] as Border;
                    if (null != childBorder)
                    {
                        element = childBorder.Child;
                    }
                }
            }
            return element;
        }

        /// <summary>
        /// 设置当前选择的控件
        /// </summary>
        public void SetCurrentElement(UIElement element)
        {
            // Highlighting is reset for all cells before marking the one hosting element; if no
            // cell hosts it, the current highlight stays.
            foreach (UIElement children in Children)
            {
                var border = children as Border;
                if (border.Child == element)
                {
                    this.gridHelper.SetAllBorderNormal();
                    this.gridHelper.SetCurrentBorderColor(border);
                }
            }
        }
        /// <summary>
        /// 设置当前选定的控件发生的事件
        /// </summary>
        /// <param name="args"></param>
        public void OnSelectedElement(CurrentElementEventArgs args)
        {
            if (SelectedElementEvent != null)
            {
                SelectedElementEvent(this, args);
            }
        }


        public int GetElementIndex(UIElement element)
        {
            // The position counts every child of the grid and matches either a Border or its
            // content; -1 when absent.
            int index = 0;
            foreach (UIElement children in Children)
            {
                var border = children as Border;
                if (element == border || border.Child == element)
                {
                    return index;
                }
                index++;
            }
            return -1;
        }

        public GridPosition GetElementPosition(UIElement element)
        {
            foreach (UIElement children in Children)
            {
                var border = children as Border;
                if (border.Child == element)
                {
                    // Row, column and spans come from the hosting Border's attached Grid values,
                    // since the element itself sits inside the Border; null when no cell hosts it.
                    GridPosition gridPosition = new GridPosition(element);
                    gridPosition.Row = Grid.GetRow(border);
                    gridPosition.Column = Grid.GetColumn(border);
                    gridPosition.RowSpan = Grid.GetRowSpan(border);
                    gridPosition.ColumnSpan = Grid.GetColumnSpan(border);

                    return gridPosition;
                }
            }
            return null;
        }



        /// <summary>
        /// 清除原有绘制的布局区域
        /// </summary>
        public void Clear()
        {
            // Empties every Border but keeps the cells and their row and column definitions, so
            // the layout stays visible and later adds can fill it.
            foreach (var children in Children)
            {
                if (children is Border)
                {
                    var border = (Border)children;
                    border.Child = null;
                }
            }
        }


        internal void OnPropertyChanged(string propertyName)
        {
            // Every change first empties all cells, including in Auto mode, where nothing is
            // rebuilt afterwards.
            this.Clear();
            // Fill rebuilds only for a FillStyle change, with rows times columns cells, e.g. 4 by
            // 3 gives 12; MainFill rebuilds only for a MaxCells change.
            if (FillStyle == GridCell.Fill)
            {
                if (propertyName == "FillStyle")
                {
                    int winCount = MaxRowsOnScreen * MaxColumnsOnScreen;
                    // Above 48 cells, e.g. 7 by 7 = 49, an error box is shown and the grid is left
                    // cleared but not rebuilt.
                    if (winCount > 48)
                    {
                        MsgBox.Error(TelsaFen.Common.IsFitLanguageService.GetString("LNG_CustomKey145"));
                        return;
                    }
                    this.gridHelper.CreateGrid(this, MaxRowsOnScreen * MaxColumnsOnScreen);
                }
            }
            else if (FillStyle == GridCell.MainFill)
            {
                if (propertyName == "MaxCells")
                {
                    
                    // MainFill accepts at most 22 cells; a larger count shows an error and leaves
                    // the existing cells empty.
                    if (MaxCells > 22)
                    {
                        MsgBox.Error(TelsaFen.Common.IsFitLanguageService.GetString("LNG_CustomKey146"));
                        return;
                    }
                    this.gridHelper.CreateGrid(this, MaxCells);
                }
            }
        }

        private void RestoreElements(List<UIElement> lstElements)
        {
            // Re-adds each element one by one; in Auto mode each call rebuilds the whole grid.
            if (lstElements.Count > 0)
            {
                foreach (var element in lstElements)
                {
                    AddElement(element);
                }
            }
        }



        private List<UIElement> GetElements()
        {
            // Collects hosted elements in Children order, skipping empty cells and any non-Border
            // child; this is the list Auto mode rebuilds from.
            List<UIElement> lstElements = new List<UIElement>();
            Border border = null;

            foreach (var item in Children)
            {
                border = item as Border;
                if (border != null && border.Child != null)
                {
                    lstElements.Add(border.Child);
                }
            }

            return lstElements;
        }

        private UIElement FindDeleteElement(UIElement element)
        {

            UIElement uiElement = null;
            // Returns the first child that is the element or a Border holding it; null when none
            // matches.
            foreach (UIElement item in Children)
            {
                if (item == element)
                {
                    uiElement = item;
                    break;
                }
                else if (item is Border)
                {
                    var border = (Border)item;
                    if (border.Child == element)
                    {
                        uiElement = item;
                        break;
                    }
                }
            }
            return uiElement;
        }

        private static void OnPropertyChangedCallback(DependencyObject dObj, DependencyPropertyChangedEventArgs e)
        {
            // Registered only for MaxCells and FillStyle; WPF invokes it just when the value
            // actually changes, which is why the Chang methods force the call for equal values.
            FitGrid ucImageView = dObj as FitGrid;

            if (ucImageView != null)
            {
                ucImageView.OnPropertyChanged(e.Property.Name);
            }
        }
    }
}
