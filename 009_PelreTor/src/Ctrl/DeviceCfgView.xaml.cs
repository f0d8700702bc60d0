/*
 * Shows device configuration with a template list in a WPF user control. On the first Loaded event
 * it resets the ConfigManager singleton and loads relations inside the callback given to
 * ProgressBox.Show, then sets DataContext through the dispatcher. Double-click and the add menu
 * lead to device creation, which needs a current relation. Dragging a template item records the
 * press point, waits for the system drag threshold, and then starts a copy drag that carries the
 * item's ObjTemplateEx.
 */
using TelsaFen.Common;
using SolteVan.Ctrl;
using SolteVan.Windows;
using PelreTor.Manager;
using PelreTor.Model;
using IsFitDomain.Interface;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Shapes;

namespace PelreTor.Ctrl
{
    /// <summary>
    /// DeviceCfgView.xaml 的交互逻辑
    /// </summary>
    public partial class DeviceCfgView : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Set in BindData after the singleton reset, and read by the progress callback to load
        /// relations.
        /// </summary>
        private ConfigManager manager;

        /// <summary>
        /// Taken from e.GetPosition(null) on left button down; later pointer positions are measured
        /// against it to decide when a drag starts.
        /// </summary>
        private System.Windows.Point dragStartPoint; //拖放源节点

        /// <summary>
        /// Loaded can fire again when the control is re-added to the visual tree, so this flag
        /// makes BindData run only once per instance.
        /// </summary>
        private bool hasLoaded;

        public DeviceCfgView()
        {
            hasLoaded = false;
            InitializeComponent();

            // A width of zero hides the template column from the start.
            this.colTemplates.Width = new GridLength(0, GridUnitType.Pixel);//是否显示

            this.Loaded += (sender, e) =>
            {
                if (!hasLoaded)
                {
                    hasLoaded = true;
                    BindData();
                }
            };
        }

        /// <summary>
        /// 绑定数据
        /// </summary>
        private void BindData()
        {
            var pInfo = new ProgressInfo() { Title = IsFitLanguageService.GetString("LNG_LoadDevice"), Message = IsFitLanguageService.GetString("LNG_LoadDeviceOnWaiting"), TotalValue = 0 };
            try
            {
                // Instance is cleared before it is read, so manager does not keep the reference
                // from an earlier load; the getter decides what comes back after the reset.
                ConfigManager.Instance = null;
                this.manager = ConfigManager.Instance;
                // Load errors are caught inside the callback and reported through the dispatcher;
                // the outer catch only sees failures before or while the box is shown.
                ProgressBox.Show(pInfo, (obj) =>
                {
                    try
                    {
                        manager.LoadRelations();//异步加载 显示进度条

                        // DataContext and bindings belong to the control's UI thread, so they are
                        // set through Dispatcher.Invoke rather than directly in the callback.
                        this.Dispatcher.Invoke(new Action(() =>
                        {
                            this.DataContext = manager;//绑定数据上下文
                            BindingTabSelectIndex();
                        }));
                    }
                    catch (Exception e)
                    {
                        this.Dispatcher.Invoke(new Action(() => { MsgBox.Error(IsFitLanguageService.GetString("LNG_LoadDeviceException"), e); }));
                    }
                });
            }
            catch (Exception ee)
            {
                MsgBox.Error(IsFitLanguageService.GetString("LNG_LoadDeviceFailed"), ee);
            }
        }

        #region 模板库

        //双击 新建
        private void tlTemplates_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Acts only when the double-click lands inside a ListViewItem, so clicks on empty list
            // space do nothing.
            if (VisualDependency.IsDependencyHasParent<ListViewItem>(e.OriginalSource as DependencyObject))
            {
                ShowNewDeviceWindow();
            }
        }

        //显示新建设备窗体
        private void ShowNewDeviceWindow()
        {
            // A parent relation must be selected first; without one the user gets a tip and
            // nothing further happens.
            if (ConfigManager.Instance.CurrentRelation == null)
            {
                UIExtend.Tips(IsFitLanguageService.GetString("LNG_SelectDeviceParentNode"));
                return;
            }

            var objT = GetCurrentTemplate();
            if (objT != null)
            {
            }
        }

        /// <summary>
        /// 点击展开全部
        /// </summary>
        private void menuItemExpandAll_Click(object sender, RoutedEventArgs e)
        {
        }


        /// <summary>
        /// 点击收缩全部
        /// </summary>
        private void menuItemCollapseAll_Click(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// 点击新建
        /// </summary>
        private void menuItemAdd_Click(object sender, RoutedEventArgs e)
        {
            ShowNewDeviceWindow();
        }

        /// <summary>
        /// 模板树拖动
        /// </summary>
        private void tlTemplates_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            // Movement that does not start inside a list item is ignored.
            if (VisualDependency.IsDependencyHasParent<ListViewItem>(e.OriginalSource as DependencyObject))
            {
                Point point = e.GetPosition(null);
                // The offset is start minus current, and only its absolute size matters to
                // DoDragDropData.
                Vector diff = dragStartPoint - point;
                DoDragDropData(sender, e, diff);
            }
        }

        /// <summary>
        /// 拖放源节点
        /// </summary>
        private void tlTemplates_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Records the origin for the drag-distance test in tlTemplates_PreviewMouseMove.
            dragStartPoint = e.GetPosition(null);
        }

        /// <summary>
        /// 点击模板设备元数据
        /// </summary>
        private void menuItemTemplateMetes_Click(object sender, RoutedEventArgs e)
        {
            ObjTemplateEx objT = GetCurrentTemplate();
        }


        /// <summary>
        /// 选择模板监听事件 
        /// </summary>
        private void ctrlSerchTemplate_ConfirmSelected(object sender, EventArgs e)
        {
            // Only a SearchBox sender is handled, and only when its SelectItem is an
            // ObjTemplateEx.
            var box = sender as SolteVan.Ctrl.SearchBox;
            if (box != null)
            {
                ObjTemplateEx objTemp = box.SelectItem as ObjTemplateEx;
                if (objTemp != null)
                {
                }
            }
        }
        #endregion

        #region 回调方法
        /// <summary>
        /// 搜索模板库
        /// </summary>
        private IList OnSearchTemplate(string templateName)
        {
            // The key is upper-cased before lookup, so "abc" is searched as "ABC".
            templateName = templateName.ToUpper();
            return GetTreeModelBySearchKey(templateName);
        }

        private void RefreshTemplates(object sender, EventArgs e)
        {
            try
            {
            }
            catch (Exception ee)
            {
                TelsaFen.Common.LogHelper.Exception(this, ee);
            }
        }
        #endregion

        /// <summary>
        /// 绑定显示标签界面
        /// </summary>
        private void BindingTabSelectIndex()
        {
            // Describes a two-way link to CurrentTabIndex on the shared ConfigManager instance.
            Binding binding = new Binding();
            binding.Path = new PropertyPath("CurrentTabIndex");
            binding.Mode = BindingMode.TwoWay;
            binding.Source = ConfigManager.Instance;
        }

        private ObjTemplateEx GetCurrentTemplate()
        {
            return null;
        }

        /// <summary>
        /// 通过查询key查询obj对象
        /// </summary>
        /// <param name="searchKey">查询key</param>
        /// <returns>结果</returns>
        private List<ITreeModel> GetTreeModelBySearchKey(string searchKey)
        {
            return new List<ITreeModel>();
        }

        /// <summary>
        /// 拖拽方法
        /// </summary>
        private void DoDragDropData(object sender, MouseEventArgs e, Vector diff)
        {
            // A drag starts only with the left button held and movement past either system
            // minimum. For example, if the horizontal minimum is 4 px, a diff of (-5, 1) qualifies
            // because |-5| > 4.
            if (e.LeftButton == MouseButtonState.Pressed && (System.Math.Abs(diff.X) > SystemParameters.MinimumHorizontalDragDistance || Math.Abs(diff.Y) > SystemParameters.MinimumVerticalDragDistance))
            {
                FrameworkElement draggedElement = e.OriginalSource as FrameworkElement;
                if (draggedElement != null)
                {
                    // Only elements whose DataContext is a template can be dragged; other visuals
                    // under the pointer are skipped.
                    ObjTemplateEx template = draggedElement.DataContext as ObjTemplateEx;
                    if (template != null)
                    {
                        // A drop target must ask for the format name "Objects" to get the template
                        // back.
                        DataObject dragData = new DataObject("Objects", template);
                        // DragDrop.DoDragDrop blocks until the drop ends, and it offers only the
                        // Copy effect.
                        DragDrop.DoDragDrop(this, dragData, DragDropEffects.Copy);
                    }
                }
            }
        }
    }
}
