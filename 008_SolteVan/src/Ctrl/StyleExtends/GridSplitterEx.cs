/*
 * Collapses and restores the grid column or row beside a GridSplitter through two commands that
 * take the splitter as parameter. The splitter's Uid picks the neighbour: LEFT or UP targets the
 * preceding track, and anything else targets the following one. Collapsing saves the track's
 * GridLength per splitter and sets it to 0 px; restoring puts the saved GridLength back. The arrow
 * angles on the splitter's BRD_Part border hold the expanded/collapsed state. The Reset methods
 * re-apply that state without toggling it, and the extension methods find this object as the
 * DataContext of a Grid located from the splitter.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using System.Windows.Controls;
using GARNOVIA.Common;
using TelsaFen.Common;
using IsFitDomain.Common;
using System.Windows;
using Microsoft.Win32;

namespace SolteVan.Ctrl.StyleExtends
{
    /// <summary>
    /// Splitter state lives in two places: the arrow angles sit on the splitter's "BRD_Part"
    /// border, and the saved size sits in this instance, kept per splitter.
    /// </summary>
    public class GridSplitterEx : CanNotifyPropertyChanged
    {
        #region IsFitEx静态实例
        /// <summary>
        /// Each read creates a new instance, so every binding to Instance gets its own dictionary
        /// of saved sizes.
        /// </summary>
        public static GridSplitterEx Instance
        {
            get
            {
                return new GridSplitterEx();
            }
        }

        #endregion
        #region 左右收起命令
        /// <summary>
        /// Created once per instance on first read; the same command object is returned afterwards.
        /// </summary>
        RelayCommand _ExpandedCommand;
        public ICommand LeftRightExpandedCommand
        {
            get
            {
                if (_ExpandedCommand == null)
                    _ExpandedCommand = new RelayCommand((param) => this.OnLeftRightExpandedCommandExecute(param));

                return _ExpandedCommand;
            }
        }

        #endregion
        #region 上下收起命令
        RelayCommand _UpDownExpandedCommand;
        public ICommand UpDownExpandedCommand
        {
            get
            {
                if (_UpDownExpandedCommand == null)
                    _UpDownExpandedCommand = new RelayCommand((param) => this.OnUpDownExpandedCommandExecute(param));

                return _UpDownExpandedCommand;
            }
        }
        /// <summary>
        /// Holds the size saved on each splitter's last collapse, for rows and columns alike.
        /// </summary>
        Dictionary<GridSplitter, GridLengthEx> expandGridLength = new Dictionary<GridSplitter, GridLengthEx>();
        /// <summary>
        /// 收起命令执行，支持GridContainer容器展开工具
        /// </summary>
        /// <param name="param">展开命令中的参数： GridSplitter,需要在GridSplitter中增加Uid,格式：LEFT+RIGHT+UP+DOWN+数字</param>
        internal void OnLeftRightExpandedCommandExecute(object param)
        {
            // Does nothing unless param is a GridSplitter whose direct parent is a Grid.
            GridSplitter splitter = param as GridSplitter;
            if (splitter != null)
            {
                Grid layoutRoot = splitter.Parent as Grid;
                if (layoutRoot != null)
                {
                    // The splitter's template must contain a Border named BRD_Part, because
                    // dirAngle is used below without a null check.
                    GridSplitterDirectionAngle dirAngle = ContentDataContext(splitter);
                    string uid = splitter.Uid;
                    int columnIndex = Grid.GetColumn(splitter);
                    // A splitter in column 0 is ignored.
                    if (columnIndex > 0)
                    {
                        ColumnDefinition columnDef = null;
                        // Example: a splitter in column 2 with Uid "LEFT1" acts on column 1. With
                        // "RIGHT1" it acts on column 3, or on nothing if the grid has only 3
                        // columns.
                        if (uid.Contains("LEFT"))
                        {
                            columnDef = layoutRoot.ColumnDefinitions[columnIndex - 1];
                        }
                        else
                        {
                            if (layoutRoot.ColumnDefinitions.Count > columnIndex + 1)
                            {
                                columnDef = layoutRoot.ColumnDefinitions[columnIndex + 1];
                            }
                        }
                        if (columnDef != null)
                        {
                            // An angle of 0 means expanded, so this branch collapses. The other
                            // branch restores and needs a size already saved for this splitter,
                            // since the dictionary is indexed without ContainsKey.
                            if (dirAngle.LeftImageAngle == 0)
                            {
                                // Saved before the width is zeroed so the original GridLength (for
                                // example 2*) is kept and restored with its unit rather than as
                                // pixels.
                                expandGridLength[splitter] = new GridLengthEx(columnDef);
                                dirAngle.LeftImageAngle = 180;
                                dirAngle.RightImageAngle = 0;

                                columnDef.Width = new GridLength(0, GridUnitType.Pixel);
                            }
                            else
                            {
                                columnDef.Width = expandGridLength[splitter].GridColumnWidth;
                                dirAngle.LeftImageAngle = 0;
                                dirAngle.RightImageAngle = 180;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// GridSplitter重置
        /// </summary>
        internal void ResetLeftRightExpanded(GridSplitter splitter)
        {
            // Unlike the command, this does not toggle; it forces the column to match the current
            // angles. At angle 0 the saved width is put back, otherwise the width is set to 0. It
            // acts only after a collapse has stored a size for this splitter.
            if (splitter != null)
            {
                Grid layoutRoot = splitter.Parent as Grid;
                if (layoutRoot != null && expandGridLength.ContainsKey(splitter))
                {
                    GridSplitterDirectionAngle dirAngle = ContentDataContext(splitter);
                    string uid = splitter.Uid;
                    int columnIndex = Grid.GetColumn(splitter);
                    if (columnIndex > 0)
                    {
                        ColumnDefinition columnDef = null;
                        if (uid.Contains("LEFT"))
                        {
                            columnDef = layoutRoot.ColumnDefinitions[columnIndex - 1];
                        }
                        else
                        {
                            if (layoutRoot.ColumnDefinitions.Count > columnIndex + 1)
                            {
                                columnDef = layoutRoot.ColumnDefinitions[columnIndex + 1];
                            }
                        }
                        if (columnDef != null)
                        {
                            if (dirAngle.LeftImageAngle == 0)
                            {
                                dirAngle.LeftImageAngle = 0;
                                dirAngle.RightImageAngle = 180;

                                columnDef.Width = expandGridLength[splitter].GridColumnWidth;
                            }
                            else
                            {
                                columnDef.Width = new GridLength(0, GridUnitType.Pixel);
                                dirAngle.LeftImageAngle = 180;
                                dirAngle.RightImageAngle = 0;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 收起命令执行，支持GridContainer容器展开工具
        /// </summary>
        /// <param name="param">展开命令中的参数： GridSplitter,需要在GridSplitter中增加Uid,格式：LEFT+RIGHT+UP+DOWN+数字</param>
        internal void OnUpDownExpandedCommandExecute(object param)
        {
            // Row counterpart of OnLeftRightExpandedCommandExecute. columnIndex holds the
            // splitter's row from Grid.GetRow, and UP selects the row above.
            GridSplitter splitter = param as GridSplitter;
            if (splitter != null)
            {
                Grid layoutRoot = splitter.Parent as Grid;
                if (layoutRoot != null)
                {
                    GridSplitterDirectionAngle dirAngle = ContentDataContext(splitter);
                    string uid = splitter.Uid;
                    int columnIndex = Grid.GetRow(splitter);
                    if (columnIndex > 0)
                    {
                        RowDefinition rowDef = null;
                        if (uid.Contains("UP"))
                        {
                            rowDef = layoutRoot.RowDefinitions[columnIndex - 1];
                        }
                        else
                        {
                            if (layoutRoot.RowDefinitions.Count > columnIndex + 1)
                            {
                                rowDef = layoutRoot.RowDefinitions[columnIndex + 1];
                            }
                        }
                        if (rowDef != null)
                        {
                            if (dirAngle.UpImageAngle == 0)
                            {
                                // The current height is saved before being set to 0 px so the
                                // restore branch can reapply the original GridLength.
                                expandGridLength[splitter] = new GridLengthEx(rowDef);
                                rowDef.Height = new GridLength(0, GridUnitType.Pixel);
                                dirAngle.UpImageAngle = 180;
                                dirAngle.DownImageAngle = 0;
                            }
                            else
                            {
                                // When no size has been saved, the row and the angles are left
                                // unchanged, so the splitter keeps reading as collapsed.
                                if (expandGridLength.ContainsKey(splitter))
                                {
                                    rowDef.Height = expandGridLength[splitter].GridRowHeight;
                                    dirAngle.UpImageAngle = 0;
                                    dirAngle.DownImageAngle = 180;
                                }
                            }
                        }
                    }
                }
            }
        }
        internal void ResetUpDownExpanded(GridSplitter splitter)
        {
            if (splitter != null)
            {
                Grid layoutRoot = splitter.Parent as Grid;
                // Nothing happens until this splitter's collapse has saved a size.
                if (layoutRoot != null && expandGridLength.ContainsKey(splitter))
                {
                    GridSplitterDirectionAngle dirAngle = ContentDataContext(splitter);
                    string uid = splitter.Uid;
                    int columnIndex = Grid.GetRow(splitter);
                    if (columnIndex > 0)
                    {
                        RowDefinition rowDef = null;
                        if (uid.Contains("UP"))
                        {
                            rowDef = layoutRoot.RowDefinitions[columnIndex - 1];
                        }
                        else
                        {
                            if (layoutRoot.RowDefinitions.Count > columnIndex + 1)
                            {
                                rowDef = layoutRoot.RowDefinitions[columnIndex + 1];
                            }
                        }
                        if (rowDef != null)
                        {
                            // Matches the row to the angles without toggling: an angle of 0
                            // restores the saved height, and any other angle zeroes it.
                            if (dirAngle.UpImageAngle == 0)
                            {
                                rowDef.Height = expandGridLength[splitter].GridRowHeight;
                                dirAngle.UpImageAngle = 0;
                                dirAngle.DownImageAngle = 180;
                            }
                            else
                            {
                                rowDef.Height = new GridLength(0, GridUnitType.Pixel);
                                dirAngle.UpImageAngle = 180;
                                dirAngle.DownImageAngle = 0;
                            }
                        }
                    }
                }
            }
        }
        #endregion
        public GridSplitterEx()
        {
        }

        private void GridSplitter_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void BeginAnimation(ContentElement i_element, DependencyProperty dp, GridLength fromValue, GridLength toVaule)
        {
            GridLengthAnimation animationGridLength = new GridLengthAnimation();
            animationGridLength.From = fromValue;
            animationGridLength.To = toVaule;
            animationGridLength.Duration = new Duration(TimeSpan.FromSeconds(0.3));
            i_element.BeginAnimation(dp, animationGridLength);
        }

        /// <summary>
        /// Returns the angle object already in BRD_Part's DataContext, or creates one and attaches
        /// it there. State therefore lives on the visual and is shared by every GridSplitterEx that
        /// handles this splitter. Returns null when no BRD_Part border is found.
        /// </summary>
        public static GridSplitterDirectionAngle ContentDataContext(GridSplitter grdSplitter)
        {
            GridSplitterDirectionAngle dirAngle = null;
            Border part = VisualDependency.FindControlByName<Border>(grdSplitter, "BRD_Part");
            if (part != null)
            {
                if (part.DataContext is GridSplitterDirectionAngle)
                {
                    dirAngle = (GridSplitterDirectionAngle)part.DataContext;
                }
                else
                {
                    dirAngle = new GridSplitterDirectionAngle();
                    part.DataContext = dirAngle;
                }
            }
            return dirAngle;
        }

    }
    public static class GridSplitterMethods
    {
        /// <summary>
        /// The Grid that VisualDependency.FindVisualChildren returns for the splitter must carry a
        /// GridSplitterEx as its DataContext; otherwise nothing happens. A Uid containing LEFT or
        /// RIGHT resets a column, and any other Uid resets a row.
        /// </summary>
        public static void Reset(this GridSplitter gridSplitter)
        {
            string uid = gridSplitter.Uid;
            Grid layoutRoot = VisualDependency.FindVisualChildren<Grid>(gridSplitter);
            if (layoutRoot != null)
            {
                GridSplitterEx gridSplitterQtEx = layoutRoot.DataContext as GridSplitterEx;
                if (gridSplitterQtEx != null)
                {
                    if (uid.Contains("LEFT") || uid.Contains("RIGHT"))
                    {
                        gridSplitterQtEx.ResetLeftRightExpanded(gridSplitter);
                    }
                    else
                    {
                        gridSplitterQtEx.ResetUpDownExpanded(gridSplitter);
                    }
                }
            }
        }
        /// <summary>
        /// Sets UpImageAngle to the opposite of the wanted state and then runs the toggle. True
        /// sets 180, so the toggle restores the saved height. False sets 0, so the toggle collapses
        /// the row. If no height was saved, expanding leaves UpImageAngle at 180 and the row
        /// unchanged. dirAngle is read before the grid lookup, so BRD_Part must exist.
        /// </summary>
        public static void ExpenderUpDown(this GridSplitter gridSplitter,bool isExpender)
        {
            GridSplitterDirectionAngle dirAngle = GridSplitterEx.ContentDataContext(gridSplitter);
            Grid layoutRoot = VisualDependency.FindVisualChildren<Grid>(gridSplitter);
            if (layoutRoot != null)
            {
                GridSplitterEx gridSplitterQtEx = layoutRoot.DataContext as GridSplitterEx;
                if (gridSplitterQtEx != null)
                {
                    if(isExpender)
                    {
                        dirAngle.UpImageAngle =180;
                    }
                    else
                    {
                        dirAngle.UpImageAngle = 0;
                    }
                    gridSplitterQtEx.OnUpDownExpandedCommandExecute(gridSplitter);
                }
            }
        }
    }
}
