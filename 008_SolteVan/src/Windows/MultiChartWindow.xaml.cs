/*
 * Shows up to nine video chart controls at once in a grid that is laid out again whenever a chart
 * is added or removed. PlayVideoChart drops the measuring points that an existing chart already
 * shows, adds one new chart control for the rest, rebuilds the grid through SetGridControl and
 * then starts playback on the new control. A chart that closes itself or finishes merging is
 * removed, and the remaining charts are laid out again. Closing the window stops playback in every
 * chart.
 */
using FenroRen.ObjM.Model;
using SolteVan.Ctrl;
using SolteVan.Ctrl.VideoChart;
using System;
using System.Windows;

namespace SolteVan.Windows
{
    /// <summary>
    /// MultiChartWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MultiChartWindow : IsFitWindow
    {
        public MultiChartWindow()
        {
            InitializeComponent();

            Closed += MultiChartWindow_Closed;

            // The window opens at two thirds of the work area's width and height, e.g. 1200 by 800
            // for a 1800 by 1200 work area.
            this.Width = SystemParameters.WorkArea.Width * 2 / 3;
            this.Height = SystemParameters.WorkArea.Height * 2 / 3;
        }

        #region Events

        void MultiChartWindow_Closed(object sender, EventArgs e)
        {
            // Stops every chart so that none keeps playing after the window is gone.
            StopPlay();
        }

        void newChartCtrl_MergeMultiChartCompleted(object sender, MergeMultiChartArgs e)
        {
            var chartCtrl = e.ChartCtrl;
            RemoveChartCtrl(chartCtrl);
        }

        void chartCtrl_ChartClosed(object sender, RoutedEventArgs e)
        {
            var chartCtrl = sender as MultiChartCtrl;
            if (chartCtrl != null)
            {
                RemoveChartCtrl(chartCtrl);
            }
        }

        #endregion

        /// <summary>
        /// 移除一个MultiChartCtrl控件
        /// </summary>
        /// <param name="chartCtrl"></param>
        private void RemoveChartCtrl(MultiChartCtrl chartCtrl)
        {
            if (chartCtrl == null)
                return;

            if (grdChartContent.Children.Contains(chartCtrl))
            {
                grdChartContent.Children.Remove(chartCtrl);
            }

            // The remaining charts are collected in their current order, and SetGridControl lays
            // them out for the smaller count. For example, removing one of four leaves three, and
            // the third then spans the bottom row.
            var lstUiTemps = new System.Collections.Generic.List<UIElement>();
            foreach (var child in grdChartContent.Children)
            {
                if (child is MultiChartCtrl)
                {
                    lstUiTemps.Add(child as UIElement);
                }
            }

            SetGridControl(lstUiTemps);
        }

        /// <summary>
        /// 停止播放
        /// </summary>
        private void StopPlay()
        {
            foreach (var child in grdChartContent.Children)
            {
                if (child is MultiChartCtrl)
                {
                    (child as MultiChartCtrl).StopPlay();
                }
            }
        }

        #region Public Method

        /// <summary>
        /// 播放单个测点的视频图谱
        /// </summary>
        /// <param name="mete"></param>
        public void PlayVideoChart(MeteInstance mete)
        {
            // Wraps the single point in a fresh list, since GetNotPlayMetes removes items from the
            // list it is given.
            PlayVideoChart(new System.Collections.Generic.List<MeteInstance>() { mete });
        }

        /// <summary>
        /// 播放视频图谱
        /// </summary>
        /// <param name="lstMetes"></param>
        public void PlayVideoChart(System.Collections.Generic.List<MeteInstance> lstMetes)
        {
            // GetNotPlayMetes removes already shown points from lstMetes itself, so the lstMetes
            // later passed to PlayChart holds only the new ones.
            var notPlayMetes = GetNotPlayMetes(lstMetes);
            if (notPlayMetes.Count == 0)
                return;
            // Nine is the largest count that ChartRowColumnModel has a layout for.
            if (grdChartContent.Children.Count >= 9)
            {
                MsgBox.Information(TelsaFen.Common.IsFitLanguageService.GetString("LNG_CustomKey282"));
                return;
            }

            // Both handlers lead to RemoveChartCtrl, so a closed or merged chart gives up its
            // cell.
            MultiChartCtrl newChartCtrl = new MultiChartCtrl() { CanMaximize = false };
            newChartCtrl.MergeMultiChartCompleted += newChartCtrl_MergeMultiChartCompleted;
            newChartCtrl.ChartClosed += chartCtrl_ChartClosed;

            var lstUiTemps = new System.Collections.Generic.List<UIElement>();
            foreach (UIElement child in grdChartContent.Children)
            {
                lstUiTemps.Add(child);
            }
            lstUiTemps.Add(newChartCtrl);

            SetGridControl(lstUiTemps);

            PlayChart(newChartCtrl, lstMetes);
        }

        /// <summary>
        /// 设置控件设置
        /// </summary>
        /// <param name="lstUiTemps"></param>
        private void SetGridControl(System.Collections.Generic.List<UIElement> lstUiTemps)
        {
            // The panel is emptied first, because AddControl adds every control again in its new
            // cell.
            grdChartContent.Children.Clear();

            var currentChildrenCount = lstUiTemps.Count;

            var rowCoulmCtrl = new ChartRowColumnModel(grdChartContent, currentChildrenCount);

            // Starts at 1 because AddControl's special cases use 1-based positions.
            var index = 1;
            foreach (System.Windows.Controls.Control ctrl in lstUiTemps)
            {
                rowCoulmCtrl.AddControl(ctrl, index);
                index++;
            }
        }

        private void PlayChart(MultiChartCtrl newChartCtrl, System.Collections.Generic.List<MeteInstance> lstMetes)
        {
            lstMetes.ForEach((mete) =>
                {
                    newChartCtrl.PlayVideoChart(mete);
                }
                );
        }

        private System.Collections.Generic.List<MeteInstance> GetNotPlayMetes(System.Collections.Generic.List<MeteInstance> lstMetes)
        {
            var lstTemps = new System.Collections.Generic.List<MeteInstance>();
            MultiChartCtrl mutil;
            foreach (var child in grdChartContent.Children)
            {
                mutil = child as MultiChartCtrl;
                if (mutil != null && mutil.ChartDatas != null)
                {
                    foreach (var chatModel in mutil.ChartDatas)
                    {
                        foreach (var mete in lstMetes)
                        {
                            // A chart's data key is the object id and the point id joined by a
                            // hyphen, so a point counts as playing when some chart holds that key.
                            // After a match the inner loop stops, so one key adds at most one
                            // point.
                            if (chatModel.Key.Equals(mete.Obj.Id + "-" + mete.Id))
                            {
                                lstTemps.Add(mete);
                                break;
                            }
                        }
                    }
                }
            }

            // Removal happens after the loops, so lstMetes stays unchanged while it is being
            // enumerated.
            lstTemps.ForEach((mete) =>
                {
                    lstMetes.Remove(mete);
                }
                );

            return lstMetes;
        }

        #endregion

    }
}
