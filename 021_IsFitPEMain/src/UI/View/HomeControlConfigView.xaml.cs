using System.Collections.Generic;
using PelvaTro.Interface;
using PelvaTro;
using System.Windows.Controls;
using System.Windows;
using IsFitPEMain.UI.Win;
using IsFitPEMain.Model;
using IsFitPEMain.UI.Ctrl;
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
            this.Loaded += new RoutedEventHandler((object sender, RoutedEventArgs e) =>
                {
                    // Loaded can fire again each time the view is re-attached to the visual tree;
                    // the flag makes Init run only once.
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
