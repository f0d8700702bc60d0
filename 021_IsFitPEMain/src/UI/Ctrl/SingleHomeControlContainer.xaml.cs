/*
 * Hosts one slot of the customizable home page, which holds at most one IHomeCtrl child in
 * grdContainer next to an add button. The add button and the add menu item open
 * SelectConfigControlWindow, after it is given the controls that sibling containers in the same
 * parent Grid already hold so those entries appear greyed out. A confirmed choice is cloned and
 * put into the grid in place of any earlier control, and the add button is hidden. Deleting asks
 * the user first, then removes the control and shows the add button again.
 */
using System.Collections.Generic;
using PelvaTro.Interface;
using IsFitPEMain.UI.Win;
using IsFitPEMain.Model;
using System.Windows.Controls;
using System.Windows;
using System.ComponentModel;
using TelsaFen.Common;
using SolteVan.Windows;

namespace IsFitPEMain.UI.Ctrl
{
    /// <summary>
    /// 单个主页控件容器
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class SingleHomeControlContainer : UserControl
    {
        /// <summary>
        /// 自定义控件
        /// </summary>
        public IHomeCtrl CustomCtrl
        {
            get
            {
                // Returns the first child that implements IHomeCtrl, or null when the slot is
                // empty or holds only other elements.
                foreach (var item in grdContainer.Children)
                {
                    if (item is IHomeCtrl)
                    {
                        return (IHomeCtrl)item;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Read from DataContext each time, so it is null whenever the DataContext is not a
        /// PEStatisChartManager.
        /// </summary>
        private PEStatisChartManager chartManager
        {
            get
            {
                return DataContext as PEStatisChartManager;
            }
        }
        /// <summary>
        /// 构造函数
        /// </summary>
        public SingleHomeControlContainer()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// 添加自定义控件
        /// </summary>
        public void AddCustomControl(Control ctrl)
        {
            if (ctrl != null)
            {
                // Hiding the add button before the swap keeps it from showing while a control
                // fills the slot.
                btnAddCotrol.Visibility = System.Windows.Visibility.Collapsed;
                //如果存在把原来控件移除
                this.RemoveCustomControl();
                grdContainer.Children.Add(ctrl);
            }
        }

        /// <summary>
        /// 移除 自定义控件
        /// </summary>
        public void RemoveCustomControl()
        {
            foreach (var item in grdContainer.Children)
            {
                if (item is IHomeCtrl)
                {
                    grdContainer.Children.Remove((Control)item);
                    // The break ends the enumeration right after the Remove call; going on to the
                    // next item after changing Children would make the enumerator throw.
                    break;
                }
            }
        }

        /// <summary>
        /// 添加自定义控件
        /// </summary>
        private void AddCustomControl(Control ctrl, PEStatisChartManager chartManager)
        {
            if (ctrl != null)
            {
                // Same swap as the public overload: at most one IHomeCtrl child stays in the grid
                // afterwards.
                btnAddCotrol.Visibility = System.Windows.Visibility.Collapsed;

                //如果存在把原来控件移除
                foreach (var item in grdContainer.Children )
                {
                    if (item is IHomeCtrl)
                    {
                        grdContainer.Children.Remove((Control)item);
                        break;
                    }
                }

                List<IHomeCtrl> lstCtrl = new List<IHomeCtrl>();
                lstCtrl.Add((IHomeCtrl)ctrl);
                grdContainer.Children.Add(ctrl);
            }
        }

        private void btnAddCotrol_Click(object sender, RoutedEventArgs e)
        {
            this.ShowSelectControl();
        }
        private void ShowSelectControl()
        {
            // Excluded choices are collected before the window is built so they can be greyed out
            // in its list.
            List<IHomeCtrl> lstSelectControls = GetSelectControl();
            // Instance creates a new window on every access, so each dialog starts with a fresh
            // list of controls.
            SelectConfigControlWindow window = SelectConfigControlWindow.Instance;
            window.SetSelectContorl(lstSelectControls);
            bool? res = window.ShowDialogExt(true);
            // A null result (window closed) or a missing selection leaves the slot unchanged.
            if (res == true && window.SelectCtrl != null)
            {
                // Clone makes sure the grid gets a new control, while the instance shown in the
                // selection list stays in that window.
                this.AddCustomControl(((IHomeCtrl)window.SelectCtrl.CtrlContent).Clone(), chartManager);
            }
        }

        private List<IHomeCtrl> GetSelectControl()
        {
            List<IHomeCtrl> lstSelectControls = new List<IHomeCtrl>();
            //获取其他区域已选择控件
            Grid parent = this.Parent as Grid;
            if (parent != null)
            {
                foreach (var item in parent.Children)
                {
                    // This container is also a child of the same parent, so its own current
                    // control is included and greyed out too.
                    if (item is SingleHomeControlContainer)
                    {
                        if (((SingleHomeControlContainer)item).CustomCtrl != null)
                            lstSelectControls.Add(((SingleHomeControlContainer)item).CustomCtrl);
                    }
                }
            }
            return lstSelectControls;
        }
        private void miAdd_Click(object sender, RoutedEventArgs e)
        {
            this.ShowSelectControl();
        }

        private void miDelete_Click(object sender, RoutedEventArgs e)
        {
            if (grdContainer.Children.Count > 0)
            {
                foreach (var item in grdContainer.Children)
                {
                    // The question is only asked for IHomeCtrl children; answering No moves on to
                    // the next child instead of removing anything.
                    if (item is IHomeCtrl && MsgBox.Question(IsFitLanguageService.GetString("LNG_CustomKey1870")) == MessageBoxResult.Yes)
                    {
                        grdContainer.Children.Remove((Control)item);
                        // The slot is empty again, so the add button is shown once more.
                        btnAddCotrol.Visibility = System.Windows.Visibility.Visible;
                        break;
                    }
                }
            }
        }
    }

}
