/*
 * Shows the home statistics page: on first load it applies the saved home layout to grdStatisView
 * through GridViewLayout, then prepares its controls and refreshes them. The refresh control
 * raises manual and automatic refresh events, both of which collect the IHomeCtrl controls through
 * GetHomeCtrl. GetHomeCtrl also turns on double-click handling for each control it returns.
 */
using System;
using System.Collections.Generic;
using PelvaTro.Interface;
using SolteVan.Ctrl;
using System.Windows.Controls;
using System.Windows;
using IsFitPEMain.UI.Ctrl;
using IsFitPEMain.Model;
using IsFitPEMain.Helper;
using IsFitPEMain.UI.Win;
using TelsaFen.Common;
using System.ComponentModel;
using SolteVan.Windows;

namespace IsFitPEMain.UI.View
{
    /// <summary>
    /// PEMainView.xaml 的交互逻辑
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class PEMainView : UserControl
    {
        public PEMainView()
        {
            this.InitializeComponent();
            // The hasLoaded guard keeps layout and refresh to one run, even though WPF can raise
            // Loaded more than once.
            this.Loaded += new RoutedEventHandler((object sender, RoutedEventArgs e) =>
            {
                if (!hasLoaded)
                {
                    hasLoaded = true;
                    this.Init();
                }
            });
        }

        private bool hasLoaded = false;
        /// <summary>
        /// 初始化加载
        /// </summary>
        private void Init()
        {
            List<HomeLayoutConfigModel> lstConfigs = LayoutConfigHelper.ReadHomeConfigs();//读取默认布局文件

            // A null or empty configuration list leaves grdStatisView in whatever layout it
            // already has, and nothing is applied.
            if (lstConfigs != null && lstConfigs.Count > 0)
            {
                GridViewLayout gridViewLayout = new GridViewLayout(grdStatisView);
                // GridViewLayout takes the base type, so the home configs are copied into a
                // List<LayoutConfigModel>.
                List<LayoutConfigModel> configs = new List<LayoutConfigModel>();
                configs.AddRange(lstConfigs);
                gridViewLayout.SetConfigLayout(configs);
            }

            // Runs after the layout is applied, so the controls it looks for are the ones the
            // layout placed.
            this.SetRefreshVisible();
            //刷新数据
            this.RefreshData();
        }

        public void OnClosed()
        {
        }

        private void ctrlRefresh_RefreshEvent(object sender, EventArgs e)
        {
            this.RefreshData();
        }

        private void ctrlRefresh_AutoRefreshEvent(object sender, EventArgs e)
        {
            // BeginInvoke puts the work in the view's dispatcher queue and returns at once, so the
            // controls are read on the UI thread whatever thread raised the event.
            this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    List<IHomeCtrl> lstChartCtrl = this.GetHomeCtrl();
                    if (lstChartCtrl.Count > 0)
                    {
                    }
                }));
        }

        /// <summary>
        /// 设置刷新图标是否显示
        /// </summary>
        private void SetRefreshVisible()
        {
            List<IHomeCtrl> lstChartCtrl = this.GetHomeCtrl();
            if (lstChartCtrl.Count > 0)
            {
                foreach (var item in lstChartCtrl)
                {
                    if (!string.IsNullOrEmpty(item.Title))
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// data
        /// </summary>
        private void RefreshData()
        {
            List<IHomeCtrl> lstChartCtrl = this.GetHomeCtrl();
            if (lstChartCtrl.Count > 0)
            {

            }
        }

        private List<IHomeCtrl> GetHomeCtrl()
        {
            List<IHomeCtrl> lstHomeCtrl = new List<IHomeCtrl>();
            List<Control> lstControls = this.GetControls();
            foreach (var item in lstControls)
            {
                if (item is IHomeCtrl)
                {
                    // Each match gets IsEnabledMouseDoubleClick set to true, so every call to this
                    // method enables double-click again on all returned controls.
                    var dataCtrl = item.DataContext;
                    ((IHomeCtrl)item).IsEnabledMouseDoubleClick = true;
                    lstHomeCtrl.Add((IHomeCtrl)item);
                }
            }
            return lstHomeCtrl;
        }

        private List<Control> GetControls()
        {
            List<Control> lstControls = new List<Control>();
            foreach (var item in grdStatisView.Children)
            {
            }
            return lstControls;
        }
    }
}
