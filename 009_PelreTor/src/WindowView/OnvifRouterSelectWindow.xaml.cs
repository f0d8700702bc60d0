/*
 * Shows a list of JsVideoOnvifRouter items in a modal picker and hands the chosen one back to the
 * caller. The constructor fills the list from a copy of the caller's list and preselects the first
 * row. A double-click on a row or the confirm button runs SelectOnvifRouter, which stores the
 * choice in ConfigVideoProfile and sets DialogResult.
 */
using FenroRen.ObjM.JsObj;
using TelsaFen.Common;
using SolteVan.Ctrl;
using SolteVan.Windows;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace PelreTor.WindowView
{
    /// <summary>
    /// OnvifRouterSelectWindow.xaml 的交互逻辑
    /// </summary>
    public partial class OnvifRouterSelectWindow : IsFitWindow
    {
        public JsVideoOnvifRouter ConfigVideoProfile { get; private set; }
 
        List<JsVideoOnvifRouter> lstCanSelectOnvifRouter = null;

        /// <summary>
        /// 执行该操作的视频通道token
        /// </summary>
        string videoProfileToken = null;
        public OnvifRouterSelectWindow()
        {
            InitializeComponent();
        }

        public OnvifRouterSelectWindow(List< JsVideoOnvifRouter> lstOnvifRouter,
            JsVideoOnvifRouter haveCfgOnvifRouter,
            string videoProfileToken):this()
        {
            this.videoProfileToken = videoProfileToken;
            if (lstOnvifRouter != null)
            {
                // The list shown is a new list, so later adds or removals in the caller's list do
                // not change the rows; the items themselves are the same objects.
                lstCanSelectOnvifRouter = new List<JsVideoOnvifRouter>(lstOnvifRouter);
                lstVideoOnvifRouters.ItemsSource = lstCanSelectOnvifRouter;
                lstVideoOnvifRouters.SelectedIndex = 0;
            }

           
        }

        private void lstVideoOnvifRouters_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Acts only when the helper reports a ListViewItem for the clicked element, so a
            // double-click on empty list space does not confirm.
            if (VisualDependency.IsDependencyHasParent<ListViewItem>(e.OriginalSource as DependencyObject))
            {
                SelectOnvifRouter();
            }
        }

        private void btnConfirm_Click(object sender, RoutedEventArgs e)
        {
            SelectOnvifRouter();
        }

        private void SelectOnvifRouter()
        {
            JsVideoOnvifRouter selected = lstVideoOnvifRouters.SelectedItem as JsVideoOnvifRouter;

            if (selected == null)
            {
                UIExtend.Tips(IsFitLanguageService.GetString("LNG_SelectConfigProfile"));
                return;
            }

            // ConfigVideoProfile is set only on a successful pick. Setting DialogResult to true
            // closes a window opened with ShowDialog and makes that call return true.
            ConfigVideoProfile = selected;
            this.DialogResult = true;
        }
    }
}
