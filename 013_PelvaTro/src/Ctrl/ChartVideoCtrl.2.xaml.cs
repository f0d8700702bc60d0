/*
 * Shows video players and multi-channel trend charts side by side in a grid of at most two rows
 * inside a scroll viewer. ShowVideo and ShowChart first look for an open item with the same key
 * and focus it instead of adding a duplicate. Otherwise CreateGridRowColumn grows the grid by at
 * most one row and one column and picks a cell, and then AddCtrl inserts the control. Closing or
 * merging a control goes through RemoveCtrl, which repacks the remaining children and trims
 * surplus definitions. ResetGridRowColumnSize switches columns between star and fixed pixel
 * widths, and CloseAllVideo fires once the last player or chart closes itself.
 */
using FenroRen.ObjM.Model;
using FenroRen.ObjM.VM;
using SolteVan.Ctrl;
using SolteVan.Ctrl.VideoChart;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;

namespace PelvaTro.Ctrl
{
    /// <summary>
    /// 录像和趋势容器
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class ChartVideoCtrl : UserControl
    {
        #region 属性
        /// <summary>
        /// 全屏属性（最大化整个添加项目时，每列控件宽度应是1/4）
        /// </summary>
        public bool IsMaximize
        {
            get { return (bool)GetValue(IsMaximizeProperty); }
            set { SetValue(IsMaximizeProperty, value); }
        }
        /// <summary>
        /// The property has no change callback, so toggling it re-lays out nothing by itself. The
        /// new width rule takes effect on the next add, remove or size change.
        /// </summary>
        public static readonly DependencyProperty IsMaximizeProperty =
            DependencyProperty.Register("IsMaximize", typeof(bool), typeof(ChartVideoCtrl), new PropertyMetadata(false));
        #endregion

        #region 自定义事件
        /// <summary>
        /// 鼠标移动事件
        /// </summary>
        public event MouseEventHandler OnCtrlMouseMove;
        /// <summary>
        /// 关闭所有事件
        /// </summary>
        public event EventHandler CloseAllVideo;
        #endregion

        #region 构造函数
        public ChartVideoCtrl()
        {
            InitializeComponent();
        }
        #endregion

        #region 事件处理
        private void brdMain_MouseEnter(object sender, MouseEventArgs e)
        {
        }

        private void brdMain_MouseLeave(object sender, MouseEventArgs e)
        {
        }

        private void videoCtrl_VideoClosed(object sender, EventArgs e)
        {
            PlayCtrl videoCtrl = sender as PlayCtrl;
            if (videoCtrl != null)
            {
                RemoveCtrl(videoCtrl);
            }
            // This runs even when the sender is not a PlayCtrl. It raises CloseAllVideo only if
            // the grid is now empty.
            RaiseCloseEvent();
        }

        private void chartCtrl_ChartClosed(object sender, RoutedEventArgs e)
        {
            MultiChartCtrl chartCtrl = sender as MultiChartCtrl;
            if (chartCtrl != null)
            {
                RemoveCtrl(chartCtrl);
            }
            RaiseCloseEvent();
        }

        /// <summary>
        /// Fixed column widths derive from ActualWidth, so they are recomputed on every resize.
        /// </summary>
        private void chartVideoCtrl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            ResetGridRowColumnSize();
        }

        private void Ctrl_OnCtrlMouseMove(object sender, MouseEventArgs e)
        {
            if (OnCtrlMouseMove != null)
            {
                OnCtrlMouseMove(sender, e);
            }
        }

        /// <summary>
        /// This removes the chart carried in the event arguments, not the sender. Unlike the close
        /// handlers, it never raises CloseAllVideo, even when the grid ends up empty.
        /// </summary>
        private void chartCtrl_MergeMultiChartCompleted(object sender, MergeMultiChartArgs e)
        {
            MultiChartCtrl chartCtrl = e.ChartCtrl;
            if (chartCtrl != null)
            {
                RemoveCtrl(chartCtrl);
            }
        }
        #endregion
        #region 内部方法

        internal void ShowVideo(ObjMonitoredVM videoObj)
        {
            // When a match exists, IsVideoExsit has already focused it, and replayed it if it
            // timed out, so nothing new is added.
            if (!IsVideoExsit(videoObj))//如果视频不存在
            {
                int rowIndex = 0, colIndex = 0;
                // This must run before AddCtrl, because it sizes the grid from the child count
                // that does not yet include the new control.
                CreateGridRowColumn(out rowIndex, out colIndex);
                PlayCtrl videoCtrl = new PlayCtrl();
                videoCtrl.VideoClosed += new EventHandler(videoCtrl_VideoClosed);
                videoCtrl.videoObj = videoObj;
                // int.Parse throws on a non-numeric mapped channel. A mapped channel of 0 or less
                // falls back to Model.channel, so "0" with channel 3 plays channel 3. The
                // duplicate key in IsVideoExsit is built from Model.channel in either case.
                int sdkChannel = int.Parse(videoObj.Model.mapSDK_channel);
                sdkChannel = sdkChannel > 0 ? sdkChannel : videoObj.Model.channel;
                // long.Parse throws if the object Id is not numeric.
                videoCtrl.play(long.Parse(videoObj.Id), sdkChannel, 0);
                AddCtrl(videoCtrl, rowIndex, colIndex);
            }
        }

        public void ShowChart(List<MeteInstance> lstMetes)
        {
            // Only the first mete is checked for duplicates, and an empty list throws on index 0.
            if (!IsChartExsit(lstMetes[0]))
            {
                int rowIndex = 0, colIndex = 0;
                CreateGridRowColumn(out rowIndex, out colIndex);
                MultiChartCtrl multiChartCtrl = new MultiChartCtrl();
                multiChartCtrl.ChartClosed += new RoutedEventHandler(chartCtrl_ChartClosed);
                multiChartCtrl.OnCtrlMouseMove += new MouseEventHandler(Ctrl_OnCtrlMouseMove);
                multiChartCtrl.MergeMultiChartCompleted += new MultiChartCtrl.MergeMultiChartCompletedHandler(chartCtrl_MergeMultiChartCompleted);
                multiChartCtrl.PlayVideoChart(lstMetes);
                AddCtrl(multiChartCtrl, rowIndex, colIndex);
                multiChartCtrl.SetCurrent();
            }
        }

        /// <summary>
        /// Falls back to the container itself when the grid is empty. A first child that is not a
        /// Control yields null.
        /// </summary>
        public Control GetFirstControl()
        {
            if (grdContent.Children.Count > 0)
            {
                return grdContent.Children[0] as Control;
            }
            return this;
        }

        /// <summary>
        /// Stops playback on every player and chart before removing them. It then drops all row and
        /// column definitions, so the next add starts from a fresh one-by-one grid. It does not
        /// raise CloseAllVideo.
        /// </summary>
        public void Clear()
        {
            foreach (var ctrl in grdContent.Children)
            {
                if (ctrl is PlayCtrl)
                {
                    ((PlayCtrl)ctrl).StopPlay();
                }
                else if (ctrl is MultiChartCtrl)
                {
                    ((MultiChartCtrl)ctrl).StopPlay();
                }
            }
            svMainViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;
            grdContent.Children.Clear();
            grdContent.RowDefinitions.Clear();
            grdContent.ColumnDefinitions.Clear();
        }
        #endregion

        #region 组件方法
        private void RaiseCloseEvent()
        {
            // Fires only once no children remain, and passes null as the event args.
            if (grdContent.Children.Count == 0)
            {
                if (CloseAllVideo != null)
                {
                    CloseAllVideo.Invoke(this, null);
                }
            }
        }

        /// <summary>
        /// 创建容器行和列
        /// </summary>
        /// <param name="rowIndex"></param>
        /// <param name="columnIndex"></param>
        private void CreateGridRowColumn(out int rowIndex, out int columnIndex)
        {
            rowIndex = 0;
            columnIndex = 0;

            // ctrlCount is the number already shown, so the new control becomes number ctrlCount +
            // 1.
            int ctrlCount = grdContent.Children.Count;
            // The size needed for ctrlCount + 1 controls is 1×1 for 1 control, 1×2 for 2, 2×2 for
            // 3 or 4, and 2×3 for 5 or 6.
            int newRowCount = GetRowCount(ctrlCount);  //所需行数
            int newColumnCount = GetColumnCount(ctrlCount);//所需列数
            int currentRowCount = grdContent.RowDefinitions.Count; //当前最大行数
            int currentColumnCount = grdContent.ColumnDefinitions.Count;//当前最大列数

            int singleRowAddIndex = (ctrlCount + 1) % 2;//单行添加时的时候（0:上面，1：下面）
            int singleColumnAddIndex = (ctrlCount + 1) % 2; //单列添加时候（0:左边，1：右边）

            GridLength gridLength = new GridLength(1, GridUnitType.Star);
            // From three columns (five controls) on, columns get a fixed width of half the view,
            // so two columns fit and the rest scroll horizontally. When maximized, this starts at
            // five columns (nine controls) with a quarter of the view.
            if (IsMaximize ? newColumnCount > 4 : newColumnCount > 2)
            {
                double columnWidth = this.ActualWidth / (IsMaximize ? 4 : 2) - 2;
                gridLength = new GridLength(columnWidth, GridUnitType.Pixel);
                svMainViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Visible;
            }
            // At most one row and one column are added per call. That is enough, because going
            // from n to n + 1 controls never needs more than one extra of each.
            if (newRowCount > currentRowCount)//添加行
            {
                grdContent.RowDefinitions.Add(new RowDefinition());
            }
            if (newColumnCount > currentColumnCount)//添加列
            {
                grdContent.ColumnDefinitions.Add(new ColumnDefinition());
            }
            // The width is reapplied to every column, existing ones included, so all columns
            // always share one width.
            ResetGirdColumnWidth(gridLength);

            // This is only a starting value, because both branches below overwrite rowIndex.
            rowIndex = newRowCount;
            // From the fifth control on, controls fill the newest column top then bottom. For
            // example, ctrlCount 4 gives column 2 row 0, and ctrlCount 5 gives column 2 row 1.
            if (ctrlCount > 3)
            {
                columnIndex = newColumnCount - 1;
                rowIndex = 1 - singleRowAddIndex;
            }
            else
            {
                // The first four controls fill a 2×2 block row by row: ctrlCount 0, 1, 2 and 3
                // give cells (0,0), (0,1), (1,0) and (1,1).
                columnIndex = 1 - singleColumnAddIndex;
                rowIndex = ctrlCount + 1 > 2 ? 1 : 0;//确保第一和第二个控件时，处于同一行
            }
        }

        private void ResetGirdColumnWidth(GridLength gridLength)
        {
            foreach (ColumnDefinition columnItem in grdContent.ColumnDefinitions)
            {
                columnItem.Width = gridLength;
            }
        }

        /// <summary>
        /// 获取容器所需行数
        /// </summary>
        /// <param name="ctrlCount"></param>
        /// <returns></returns>
        private int GetRowCount(int ctrlCount)
        {
            // Rows are capped at two, and any further controls add columns instead.
            if (ctrlCount + 1 > 2)
            {
                return 2; //大于2个时为2行
            }
            else
            {
                return 1;
            }
        }

        /// <summary>
        /// 获取容器所需列数
        /// </summary>
        /// <param name="ctrlCount"></param>
        /// <returns></returns>
        private int GetColumnCount(int ctrlCount)
        {
            if (ctrlCount + 1 > 2)
            {
                // Each column holds two controls, rounded up, so 5 controls need 3 columns, 6 need
                // 3 and 7 need 4.
                return Convert.ToInt32(Math.Ceiling((ctrlCount + 1) / 2.0));
            }
            else
            {
                return ctrlCount + 1;
            }
        }

        /// <summary>
        /// The loop does not stop at the first match. Every child with the key is handled, and the
        /// result is true if any of them matched.
        /// </summary>
        private bool IsVideoExsit(ObjMonitoredVM videoObj)
        {
            bool isExsit = false;
            foreach (var ctrl in grdContent.Children)
            {
                string videoKey = GetVideoKey(ctrl);
                if (!string.IsNullOrEmpty(videoKey) &&
                    videoKey.Equals(videoObj.Id + "-" + videoObj.Model.channel))
                {
                    if (ctrl is SingleVideoCtrl)
                    {
                        SingleVideoCtrl videoCtrl = (SingleVideoCtrl)ctrl;
                        if (videoCtrl.IsTimeOut)
                        {
                            videoCtrl.Replay();
                        }
                        videoCtrl.SetCurrent();
                    }
                    else if (ctrl is PlayCtrl)
                    {
                        PlayCtrl playCtrl = (PlayCtrl)ctrl;
                    }
                    isExsit = true;
                }
            }
            return isExsit;
        }

        /// <summary>
        /// 获取视频名称，如果是单个视频控件，取到objID,如果是连续视频，去媒体节点ID
        /// </summary>
        /// <param name="ctrl"></param>
        /// <returns></returns>
        private string GetVideoKey(object ctrl)
        {
            // Only PlayCtrl children yield a key. Any other child gets an empty string and so
            // never matches.
            if (ctrl is PlayCtrl)
            {
                PlayCtrl videoCtrl = (PlayCtrl)ctrl;
                return videoCtrl.VideoKey;
            }
            return string.Empty;
        }

        /// <summary>
        /// Charts are keyed by Obj.Id and mete Id joined with a hyphen. The break leaves only the
        /// inner loop, so every chart holding the key is focused.
        /// </summary>
        private bool IsChartExsit(MeteInstance mete)
        {
            bool isExsit = false;
            //遍历所有图形控件，有相同话，将焦点定位到相同图像控件，没有则创建多通道对象
            foreach (var ctrl in grdContent.Children)
            {
                MultiChartCtrl multiChartCtrl = ctrl as MultiChartCtrl;
                if (multiChartCtrl != null)
                {
                    foreach (var model in multiChartCtrl.ChartDatas)
                    {
                        if (model.Key.Equals(mete.Obj.Id + "-" + mete.Id))
                        {
                            isExsit = true;
                            ((MultiChartCtrl)ctrl).SetCurrent();
                            break;
                        }
                    }
                }
            }
            return isExsit;
        }

        /// <summary>
        /// 添加容器到指定行列
        /// </summary>
        /// <param name="ctrl"></param>
        /// <param name="rowIndex"></param>
        /// <param name="colIndex"></param>
        private void AddCtrl(UIElement ctrl, int rowIndex, int colIndex)
        {
            Grid.SetRow(ctrl, rowIndex);
            Grid.SetColumn(ctrl, colIndex);
            grdContent.Children.Add(ctrl);
            // When columns overflow, the viewer scrolls to the right end so the newest column is
            // visible.
            if (svMainViewer.HorizontalScrollBarVisibility == ScrollBarVisibility.Visible)
            {
                svMainViewer.ScrollToRightEnd();
            }
        }

        /// <summary>
        /// 移除容器引发布局重算
        /// </summary>
        /// <param name="ctrl"></param>
        private void RemoveCtrl(Control ctrl)
        {
            int rowIndex = 0;
            int colIndex = 0;
            // A control that is not in the grid is skipped, but the repack and trim below still
            // run.
            if (grdContent.Children.Contains(ctrl))
            {
                grdContent.Children.Remove(ctrl);
            }
            int count = 0;
            // Survivors are repacked in order using the same cell pattern CreateGridRowColumn
            // uses, which closes the gap. For example, removing the first of five moves the old
            // second to (0,0) and the old fifth from (0,2) to (1,1).
            foreach (var item in grdContent.Children)
            {
                if (count < 4)
                {
                    rowIndex = count < 2 ? 0 : 1;
                    colIndex = count % 2;
                }
                else
                {
                    if (count % 2 == 0)
                    {
                        rowIndex = 0;
                    }
                    else
                    {
                        rowIndex = 1;
                    }
                    colIndex = count / 2;
                }
                Grid.SetRow((UIElement)item, rowIndex);
                Grid.SetColumn((UIElement)item, colIndex);
                count++;
            }

            int ctrlCount = grdContent.Children.Count;
            int rCount = grdContent.RowDefinitions.Count;
            int cCount = grdContent.ColumnDefinitions.Count;

            if (ctrlCount > 2)//行数从大于2头开始，列数为一直为2列开始
            {
                // Only the last column is dropped, and at most one, because removing one control
                // lowers the needed ceil(n/2) by at most one. For example, going from 5 to 4
                // controls leaves 3 columns against 2 needed, so one is removed.
                if (cCount > Math.Ceiling(ctrlCount / 2.0))//删除列
                {
                    grdContent.ColumnDefinitions.RemoveAt(cCount - 1);
                }
            }
            else//若是单行单列，取消最后一个行列限制
            {
                // With two controls left the second row goes, and with one left the second column
                // goes too. This leaves the 1×2 or 1×1 layout that CreateGridRowColumn would have
                // built.
                if (ctrlCount <= 2 && grdContent.RowDefinitions.Count > 1)
                {
                    grdContent.RowDefinitions.RemoveAt(1);
                }

                if (ctrlCount < 2 && grdContent.ColumnDefinitions.Count > 1)
                {
                    grdContent.ColumnDefinitions.RemoveAt(1);
                }
            }
            ResetGridRowColumnSize();
        }

        /// <summary>
        /// Uses the same thresholds as CreateGridRowColumn, counted in controls. More than 4
        /// controls (more than 8 when maximized) means three (or five) or more columns, each fixed
        /// at a half (or a quarter) of ActualWidth minus 2 pixels, with the scrollbar shown.
        /// Otherwise columns share the width by star sizing and horizontal scrolling is disabled.
        /// </summary>
        private void ResetGridRowColumnSize()
        {
            int ctrlCount = grdContent.Children.Count;
            GridLength gridLength = new GridLength(1, GridUnitType.Star);
            if (IsMaximize)
            {
                if (ctrlCount > 8)
                {
                    double columnWidth = this.ActualWidth / 4 - 2;
                    gridLength = new GridLength(columnWidth, GridUnitType.Pixel);
                    svMainViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Visible;
                }
                else
                {
                    svMainViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;
                }
            }
            else if (ctrlCount > 4)
            {
                // For example, an ActualWidth of 800 gives columns of 398 pixels each.
                double columnWidth = this.ActualWidth / 2 - 2;
                gridLength = new GridLength(columnWidth, GridUnitType.Pixel);
                svMainViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Visible;
            }
            else
            {
                svMainViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;
            }
            ResetGirdColumnWidth(gridLength);
        }
        #endregion
    }
}
