/*
 * Hosts video players and multi-series chart controls as tiles in a grid inside a horizontally
 * scrollable viewer. ShowVideo and ShowChart first look for a tile already showing the same item
 * and bring it forward. Otherwise CreateGridRowColumn picks the next cell, adding a row or column
 * as needed, and AddCtrl places the new tile. The first four tiles fill a two-by-two grid row by
 * row, and later tiles go in pairs down new columns on the right. When a tile closes or is merged
 * away, RemoveCtrl repacks the rest in the same order and trims the grid, and
 * ResetGridRowColumnSize recomputes column widths and scrolling.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using FenroRen.ObjM.VM;
using SolteVan.Ctrl;
using FenroRen.ObjM.Model;
using GARNOVIA.Common;
using SolteVan.Ctrl.VideoChart;

namespace PelvaTro.Ctrl
{
    /// <summary>
    /// 视频与曲线控件
    /// </summary>
     [System.ComponentModel.DesignTimeVisible(false)]
    public partial class ChartVideoCtrl : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// 鼠标移动事件
        /// </summary>
        public event MouseEventHandler OnCtrlMouseMove;

        /// <summary>
        /// 是否最大化
        /// </summary>
        public bool IsMaximize
        {
            get { return (bool)GetValue(IsMaximizeProperty); }
            set { SetValue(IsMaximizeProperty, value); }
        }
        /// <summary>
        /// Read by the layout methods to pick the column thresholds. No change callback is
        /// registered, so toggling it reflows nothing until the next resize, add or remove.
        /// </summary>
        public static readonly DependencyProperty IsMaximizeProperty =
            DependencyProperty.Register("IsMaximize", typeof(bool), typeof(ChartVideoCtrl), new PropertyMetadata(false));

        /// <summary>
        /// Raised with null event args only when a tile's own close leaves the grid empty; Clear
        /// and chart merges do not raise it.
        /// </summary>
        public event EventHandler CloseAllVideo;
        public ChartVideoCtrl()
        {
            InitializeComponent();
        }

        #region 事件
        private void brdMain_MouseEnter(object sender, MouseEventArgs e)
        {
      
        }

        private void brdMain_MouseLeave(object sender, MouseEventArgs e)
        {
        }

        /// <summary>
        /// The cast guards against other senders; the empty check runs even if nothing was removed.
        /// </summary>
        private void videoCtrl_VideoClosed(object sender, EventArgs e)
        {
            var ctrl = sender as PlayCtrl;
            if (ctrl != null)
            {
                RemoveCtrl(ctrl);
            }

            RaiseCloseEvent();
        }

        private void chartCtrl_ChartClosed(object sender, RoutedEventArgs e)
        {
            var ctrl = sender as MultiChartCtrl;
            if (ctrl != null)
            {
                RemoveCtrl(ctrl);
            }

            RaiseCloseEvent();
        }

        /// <summary>
        /// Fixed pixel column widths are derived from ActualWidth, so they must be recomputed
        /// whenever the control is resized.
        /// </summary>
        private void chartVideoCtrl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            ResetGridRowColumnSize();
        }
        #endregion

        /// <summary>
        /// Relays mouse moves from every chart tile, passing the chart as sender rather than this
        /// control.
        /// </summary>
        private void Ctrl_OnCtrlMouseMove(object sender, MouseEventArgs e)
        {
            if (OnCtrlMouseMove != null)
            {
                OnCtrlMouseMove(sender, e);
            }
        }

        /// <summary>
        /// A chart merged into another chart is removed and the grid repacked, but unlike a close
        /// this does not check for an empty grid or raise CloseAllVideo.
        /// </summary>
        void chartCtrl_MergeMultiChartCompleted(object sender, MergeMultiChartArgs e)
        {
            var ctrl = e.ChartCtrl;
            if (ctrl != null)
            {
                RemoveCtrl(ctrl);
            }
        }

        #region 功能
        /// <summary>
        /// 显示视频
        /// </summary>
        internal void ShowVideo(ObjMonitoredVM videoObj)
        {
            // The check also reactivates an existing tile, so showing the same video twice only
            // brings it forward.
            if (!IsVideoExsit(videoObj))
            {
                int rowIndex = 0;
                int columnIndex = 0;
                CreateGridRowColumn(out rowIndex, out columnIndex);

                var ctrl = new PlayCtrl();
                ctrl.VideoClosed += new EventHandler(videoCtrl_VideoClosed);
                ctrl.videoObj = videoObj;
                // mapSDK_channel and Id must parse as integers, or int.Parse and long.Parse throw.
                // A channel of zero or less falls back to Model.channel, e.g. "0" with channel 3
                // plays channel 3.
                int channel = int.Parse(videoObj.Model.mapSDK_channel);
                channel = channel > 0 ? channel : videoObj.Model.channel;
                ctrl.play(long.Parse(videoObj.Id), channel, 0);
                AddCtrl(ctrl, rowIndex, columnIndex);
            }
        }

        /// <summary>
        /// 显示视频曲线
        /// </summary>
        public void ShowChart(List<MeteInstance> lstMetes)
        {
            // Only the first measurement decides whether the chart is already shown, so the list
            // must hold at least one entry; an empty list makes the indexer throw.
            if (!IsChartExsit(lstMetes[0]))
            {
                int rowIndex = 0;
                int columnIndex = 0;
                CreateGridRowColumn(out rowIndex, out columnIndex);

                var ctrl = new MultiChartCtrl();
                ctrl.ChartClosed += new RoutedEventHandler(chartCtrl_ChartClosed);
                ctrl.OnCtrlMouseMove += new MouseEventHandler(Ctrl_OnCtrlMouseMove);
                ctrl.MergeMultiChartCompleted += new MultiChartCtrl.MergeMultiChartCompletedHandler(chartCtrl_MergeMultiChartCompleted);
                ctrl.PlayVideoChart(lstMetes);
                AddCtrl(ctrl, rowIndex, columnIndex);
                ctrl.SetCurrent();
            }
        }

        /// <summary>
        /// 获取第一个控件
        /// </summary>
        public Control GetFirstControl()
        {
            // The first child is cast with as, so a non-Control first child gives null; with no
            // tiles the host itself is returned.
            if (grdContent.Children.Count > 0)
            {
                return grdContent.Children[0] as Control;
            }
            else
            {
                return this;
            }
        }

        /// <summary>
        /// 清空数据
        /// </summary>
        public void Clear()
        {
            // Playback is stopped on each tile before the children are removed. Row and column
            // definitions are then dropped, so the next tile starts again at cell (0,0).
            foreach (var child in grdContent.Children)
            {
                if (child is PlayCtrl)
                {
                    ((PlayCtrl)child).StopPlay();
                }
                else if (child is MultiChartCtrl)
                {
                    ((MultiChartCtrl)child).StopPlay();
                }
            }

            svMainViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;
            grdContent.Children.Clear();
            grdContent.RowDefinitions.Clear();
            grdContent.ColumnDefinitions.Clear();
        }
        #endregion

        /// <summary>
        /// 关闭事件
        /// </summary>
        private void RaiseCloseEvent()
        {
            if (grdContent.Children.Count == 0)
            {
                if (CloseAllVideo != null)
                {
                    CloseAllVideo(this, null);
                }
            }
        }

        /// <summary>
        /// 创建行列
        /// </summary>
        private void CreateGridRowColumn(out int rowIndex, out int columnIndex)
        {
            rowIndex = 0;
            columnIndex = 0;
            int childrenCount = grdContent.Children.Count;
            int rowCount = GetRowCount(childrenCount);
            int columnCount = GetColumnCount(childrenCount);
            int rc = grdContent.RowDefinitions.Count;
            int cc = grdContent.ColumnDefinitions.Count;
            int trackr = (childrenCount + 1) % 2;
            int trackc = (childrenCount + 1) % 2;

            // Star width is the default, so columns share the view evenly until the threshold
            // below is passed.
            var gridLength = new GridLength(1, GridUnitType.Star);
            // From the fifth control on there are more than two columns. Each column then gets a
            // fixed width of just under half the view, so two columns show at a time and the rest
            // are reached by scrolling. When maximized, this starts at the ninth control (more
            // than four columns) with a quarter of the view.
            if (IsMaximize ? columnCount > 4 : columnCount > 2)
            {
                // For example, an ActualWidth of 1000 gives each column 498 px normally, or 248 px
                // when maximized.
                double gridLenght = this.ActualWidth / (IsMaximize ? 4 : 2) - 2;
                gridLength = new GridLength(gridLenght, GridUnitType.Pixel);
                svMainViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Visible;
            }
            // rowCount and columnCount are the sizes needed once the new tile is in, and each call
            // adds one tile, so at most one row and one column definition is added per call.
            if (rowCount > rc)
            {
                grdContent.RowDefinitions.Add(new RowDefinition());
            }
            if (columnCount > cc)
            {
                grdContent.ColumnDefinitions.Add(new ColumnDefinition());
            }
            // Every column, old and new, gets the same width, so existing tiles resize along with
            // the new one.
            ResetGirdColumnWidth(gridLength);

            // With n tiles already present and n below 4, the column is 1 - (n+1)%2 and the row is
            // 1 once n+1 exceeds 2: n=0 gives (0,0), n=1 (0,1), n=2 (1,0), n=3 (1,1). From n=4 on,
            // the column is the last one and the row alternates: n=4 gives (0,2), n=5 (1,2), n=6
            // (0,3).
            rowIndex = rowCount;
            if (childrenCount > 3)
            {
                columnIndex = columnCount - 1;
                rowIndex = 1 - trackr;
            }
            else
            {
                columnIndex = 1 - trackc;
                rowIndex = childrenCount + 1 > 2 ? 1 : 0;
            }
        }

        /// <summary>
        /// 重置列宽度
        /// </summary>
        private void ResetGirdColumnWidth(GridLength gridLength)
        {
            foreach (var col in grdContent.ColumnDefinitions)
            {
                col.Width = gridLength;
            }
        }

        /// <summary>
        /// 获取行数量
        /// </summary>
        private int GetRowCount(int ctrlCount)
        {
            // Two rows are used as soon as a third tile arrives, and the count never exceeds two.
            if (ctrlCount + 1 > 2)
            {
                return 2;
            }
            else
            {
                return 1;
            }
        }

        /// <summary>
        /// 获取列数量
        /// </summary>
        private int GetColumnCount(int ctrlCount)
        {
            // With one or two tiles there is one column per tile; beyond that the two rows share
            // ceil(tiles/2) columns, e.g. five tiles need three.
            if (ctrlCount + 1 > 2)
            {
                return Convert.ToInt32(Math.Ceiling((ctrlCount + 1) / 2.0));
            }
            else
            {
                return ctrlCount + 1;
            }
        }

        /// <summary>
        /// 该视频是否在显示窗口
        /// </summary>
        private bool IsVideoExsit(ObjMonitoredVM videoObj)
        {
            bool isExist = false;

            foreach (var child in grdContent.Children)
            {
                // Only PlayCtrl children carry a key; other children give an empty string and are
                // skipped.
                string key = GetVideoKey(child);
                if (!string.IsNullOrEmpty(key))
                {
                    // The key is built from Model.channel, not from the mapped channel used for
                    // playback in ShowVideo.
                    if (key.Equals(videoObj.Id + "-" + videoObj.Model.channel))
                    {
                        // A matching SingleVideoCtrl is replayed if timed out and then made
                        // current; the loop does not stop at a match, so every matching tile is
                        // handled.
                        if (child is SingleVideoCtrl)
                        {
                            var svc = (SingleVideoCtrl)child;
                            if (svc.IsTimeOut)
                            {
                                svc.Replay();
                            }
                            svc.SetCurrent();
                        }

                        isExist = true;
                    }
                }
            }

            return isExist;
        }

        private string GetVideoKey(object ctrl)
        {
            if (ctrl is PlayCtrl)
            {
                var pc = (PlayCtrl)ctrl;
                return pc.VideoKey;
            }

            return string.Empty;
        }

        /// <summary>
        /// 该曲线是否在显示窗口
        /// </summary>
        private bool IsChartExsit(MeteInstance mete)
        {
            bool isExist = false;

            foreach (var child in grdContent.Children)
            {
                var chart = child as MultiChartCtrl;
                if (chart != null)
                {
                    foreach (var data in chart.ChartDatas)
                    {
                        // The break leaves only the inner loop, so each chart holding this
                        // measurement is made current.
                        if (data.Key.Equals(mete.Obj.Id + "-" + mete.Id))
                        {
                            isExist = true;
                            ((MultiChartCtrl)child).SetCurrent();
                            break;
                        }
                    }
                }
            }

            return isExist;
        }

        /// <summary>
        /// 添加控件
        /// </summary>
        private void AddCtrl(UIElement ctrl, int rowIndex, int colIndex)
        {
            Grid.SetRow(ctrl, rowIndex);
            Grid.SetColumn(ctrl, colIndex);
            grdContent.Children.Add(ctrl);

            // Scrolling to the right end brings the new tile into view, since from the fifth tile
            // on every new one lands in the last column.
            if (svMainViewer.HorizontalScrollBarVisibility == ScrollBarVisibility.Visible)
            {
                svMainViewer.ScrollToRightEnd();
            }
        }

        /// <summary>
        /// 移除控件
        /// </summary>
        private void RemoveCtrl(Control ctrl)
        {
            int rowIndex = 0;
            int colIndex = 0;

            // If the control is not a child, nothing is removed, but the repacking and trimming
            // below still run.
            if (grdContent.Children.Contains(ctrl))
            {
                grdContent.Children.Remove(ctrl);
            }

            int index = 0;
            // Repacking follows the same order as CreateGridRowColumn: indices 0 to 3 go to (0,0),
            // (0,1), (1,0), (1,1), and a later index i goes to row i%2, column i/2, closing the
            // gap left by the removed tile.
            foreach (UIElement child in grdContent.Children)
            {
                if (index < 4)
                {
                    rowIndex = index < 2 ? 0 : 1;
                    colIndex = index % 2;
                }
                else
                {
                    if (index % 2 == 0)
                    {
                        rowIndex = 0;
                    }
                    else
                    {
                        rowIndex = 1;
                    }
                    colIndex = index / 2;
                }

                Grid.SetRow(child, rowIndex);
                Grid.SetColumn(child, colIndex);

                index++;
            }

            int childrenCount = grdContent.Children.Count;
            int rc = grdContent.RowDefinitions.Count;
            int cc = grdContent.ColumnDefinitions.Count;
            // At most one column is dropped per call, matching one removed tile. With 4 left from
            // 5, three columns exceed ceil(4/2)=2, so the last goes; with 3 left, ceil(1.5)=2
            // keeps two.
            if (childrenCount > 2)
            {
                if (cc > Math.Ceiling((childrenCount / 2.0)))
                {
                    grdContent.ColumnDefinitions.RemoveAt(cc - 1);
                }
            }
            else
            {
                // Two tiles or fewer need only one row, and one tile or none needs only one
                // column.
                if (childrenCount <= 2 && grdContent.RowDefinitions.Count > 1)
                {
                    grdContent.RowDefinitions.RemoveAt(1);
                }

                if (childrenCount < 2 && grdContent.ColumnDefinitions.Count > 1)
                {
                    grdContent.ColumnDefinitions.RemoveAt(1);
                }
            }

            ResetGridRowColumnSize();
        }

        /// <summary>
        /// 重置视图大小
        /// </summary>
        private void ResetGridRowColumnSize()
        {
            // Counts tiles already present, so more than 8 when maximized or more than 4 otherwise
            // switches to fixed widths of a quarter or half of ActualWidth minus 2 and shows the
            // scroll bar. Otherwise columns go back to star width and scrolling is disabled.
            int childCount = grdContent.Children.Count;
            GridLength gridLength = new GridLength(1, GridUnitType.Star);
            if (IsMaximize)
            {
                if (childCount > 8)
                {
                    double wid = this.ActualWidth / 4 - 2;
                    gridLength = new GridLength(wid, GridUnitType.Pixel);
                    svMainViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Visible;
                }
                else
                {
                    svMainViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;
                }
            }
            else
            {
                if (childCount > 4)
                {
                    double wid = this.ActualWidth / 2 - 2;
                    gridLength = new GridLength(wid, GridUnitType.Pixel);
                    svMainViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Visible;
                }
                else
                {
                    svMainViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;
                }
            }

            ResetGirdColumnWidth(gridLength);
        }
    }
}
