/*
 * Sets up the home-page and area layout editors when the view is first loaded, filling each with
 * the layout configuration read by LayoutConfigHelper. Each list is copied into a
 * List<LayoutConfigModel> so that both editor panels receive the same base type.
 */
using System.Collections.Generic;
using PelvaTro.Interface;
using PelvaTro;
using System.Windows.Controls;
using System.Windows;
using IsFitPEMain.UI.Win;
using IsFitPEMain.Model;
using IsFitPEMain.UI.Ctrl;
using IsFitPEMain.Helper;
using System.ComponentModel;

namespace IsFitPEMain.UI.View
{
    /// <summary>
    /// HomeControlConfigView.xaml 的交互逻辑
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class HomeControlConfigView : UserControl
    {
        public HomeControlConfigView()
        {
            this.InitializeComponent();
            // Loaded can fire again each time the control re-enters the visual tree, so the flag
            // keeps Init to a single run.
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
            // 读取已保存的首页、区域布局（读不出时为 null）
            List<HomeLayoutConfigModel> homeConfigs = LayoutConfigHelper.ReadHomeConfigs();
            if (homeConfigs != null)
            {
                // The constructor copies the items into a new list of the base type, because a
                // List<HomeLayoutConfigModel> cannot be passed as a List<LayoutConfigModel>.
                ctrlHomeViewConfigOperatePanel.SetLayout(new List<LayoutConfigModel>(homeConfigs));
            }
            // The area layout is read and applied on its own, so a missing home file still lets
            // the area editor load.
            List<AreaStationLayoutConfigModel> areaConfigs = LayoutConfigHelper.ReadAreaViewConfigs();
            if (areaConfigs != null)
            {
                ctrlAreaViewConfigOperatePanel.SetLayout(new List<LayoutConfigModel>(areaConfigs));
            }
        }

        /// <summary>
        /// 绑定图片控件数据源
        /// </summary>
        private void BindChartCtrlDataContext()
        {
            List<IHomeCtrl> lstChartCtrls = new List<IHomeCtrl>();
            foreach (var item in grdHomeViewConfig.Children)
            {
            }
        }
    }
}
