/*
 * Lets the user pick one home-page control from every IHomeCtrl implementation found by
 * reflection, each shown as a HomeControlModel in lstConfigControls. The window sizes itself from
 * the screen work area, shares one PEStatisChartManager as DataContext with all preview controls,
 * and greys out any entry whose title matches a control that SetSelectContorl says is already in
 * use. A double-click or the confirm button keeps the selected entry only if it is still enabled,
 * stores it in SelectCtrl, and closes the dialog with a true result.
 */
using System.Collections.Generic;
using PelvaTro.Interface;
using System.Windows.Controls;
using TelsaFen.Common;
using IsFitPEMain.Model;
using System.Windows;
using System.Windows.Input;

namespace IsFitPEMain.UI.Win
{
    /// <summary>
    /// 主页个性化配置控件窗口
    /// </summary>
    public partial class SelectConfigControlWindow : SolteVan.Ctrl.IsFitWindow
    {
        public static SelectConfigControlWindow Instance
        {
            get
            {
                // Each access builds a new window, which also reloads every control through
                // reflection.
                return new SelectConfigControlWindow();
            }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        public SelectConfigControlWindow()
        {
            this.InitializeComponent();
            // The height leaves 50 units of the work area free.
            this.Height = SystemParameters.WorkArea.Height - 50;
            // Example: a work area 1366 wide is not above 1500 but is above 1000, so the width
            // becomes 1050.
            if (SystemParameters.WorkArea.Width > 1500)
            {
                this.Width = 1570;
            }
            else if (SystemParameters.WorkArea.Width > 1000)
            {
                this.Width = 1050;
            }
            else
            {
                this.Width = 530;
            }
            this.LoadControl();
        }

        /// <summary>
        /// 所选控件
        /// </summary>
        public HomeControlModel SelectCtrl { get; set; }

        /// <summary>
        /// 设置已选中控件
        /// </summary>
        public void SetSelectContorl(List<IHomeCtrl> lstSelectControls)
        {
            List<HomeControlModel> lstModel =
                    this.lstConfigControls.ItemsSource as List<HomeControlModel>;
            if (lstModel != null && lstSelectControls != null)
            {
                foreach (var model in lstModel)
                {
                    // Matching is by Title only, so two different controls with the same title
                    // count as the same entry.
                    IHomeCtrl ctrl = lstSelectControls.Find((IHomeCtrl item) =>
                        {
                            return item.Title == ((IHomeCtrl)model.CtrlContent).Title;
                        });
                    if (ctrl != null)
                    {
                        // Disabled entries are rejected by SelectControl, so a control already
                        // placed in another slot cannot be chosen again.
                        model.CtrlContent.IsEnabled = false;
                        model.CtrlContent.Opacity = 0.3;
                    }
                }
            }
        }

        /// <summary>
        /// 加载控件
        /// </summary>
        private void LoadControl()
        {
            PEStatisChartManager chartManager = new PEStatisChartManager();
            this.DataContext = chartManager;
            List<IHomeCtrl> lstChartCtrls = new List<IHomeCtrl>();
            // Each object found is cast to Control below, so every IHomeCtrl implementation is
            // expected to be a WPF Control.
            List<object> lstobjCtrls = TelsaFen.Common.ReflexHelper.GetObjectByInterface(typeof(IHomeCtrl));//获取控件对象
            if (lstobjCtrls != null)
            {
                List<HomeControlModel> lstCtrlModles = new List<HomeControlModel>();
                foreach (var item in lstobjCtrls)
                {
                    HomeControlModel model = new HomeControlModel((Control)item);
                    if (item is IHomeCtrl)
                    {
                        ((Control)item).DataContext = chartManager;
                        ((Control)item).Width = 500;
                        lstChartCtrls.Add((IHomeCtrl)item);
                    }
                    lstCtrlModles.Add(model);
                }
                this.lstConfigControls.ItemsSource = lstCtrlModles;//本地Asembly中的控件
            }
        }

        private void ListBoxItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            this.SelectControl();
        }

        private void btnConfirm_Click(object sender, RoutedEventArgs e)
        {
            this.SelectControl();
        }

        /// <summary>
        /// 选择控件
        /// </summary>
        private void SelectControl()
        {
            HomeControlModel model = this.lstConfigControls.SelectedItem as HomeControlModel;
            // Entries greyed out by SetSelectContorl fail the IsEnabled check, and the dialog
            // stays open.
            if (model != null && model.CtrlContent.IsEnabled)
            {
                this.SelectCtrl = model;
                // Setting DialogResult closes the modal window and makes ShowDialog return true to
                // the caller.
                this.DialogResult = true;
            }
        }
    }
}
