/*
 * Shows an existing control full screen by moving it out of its parent Grid into this borderless,
 * maximized, topmost window, and puts it back when full screen ends. SetUserCtrl records the
 * direct parent Grid and the control's index there, then moves the control. ExitFullPlay reverses
 * the move at the same index before closing. A double click on the content or the Escape key ends
 * full screen. parentGrid and nPosition are the state shared between the move and its reversal.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ChromiumBrowser.Wpf
{
    /// <summary>
    /// FullScreenWindow.xaml 的交互逻辑
    /// </summary>
    public partial class FullScreenWindow : Window
    {
        /// <summary>
        /// 用属性封装别的UI控件类USerControl
        /// </summary>
        private FrameworkElement userCtrl = null;
        /// <summary>
        /// 记录用户别的UI控件类USerControl的父Grid控件对象
        /// </summary>
        private Grid parentGrid = null;
        /// <summary>
        /// 记录用户别的UI控件类USerControl在父Grid控件对应的Children属性中的下标位置
        /// </summary>
        private int nPosition = 0;
        /// <summary>
        /// If the control is null, or its direct parent is not a Grid, the window still opens full
        /// screen but nothing is moved into it.
        /// </summary>
        public FullScreenWindow(FrameworkElement ctrl)
        {
            this.InitializeComponent();
            WindowState = WindowState.Maximized;
            WindowStyle = WindowStyle.None;
            this.Topmost = true;
            SetUserCtrl(ctrl);
        }
        private void SetUserCtrl(FrameworkElement ctrl)
        {
            if (ctrl != null)
            {
                userCtrl = ctrl;
                // Index trace: when the control is the third child of its Grid, the loop stops
                // with nCount at 2, and ExitFullPlay later inserts it back at index 2 between its
                // former neighbours.
                int nCount = 0;
                //搜索控件对应的Grid容器对象，记录下父控件及下标位置
                parentGrid = GetParentGrid(ctrl);
                // The control has to leave its old Grid before it joins grdMain. A WPF element can
                // have only one logical parent, and adding it while it is still attached throws.
                if (parentGrid != null)
                {
                    //搜索当前控件在Grid容器中对应的Children属性中的下标位置
                    foreach (UIElement item in parentGrid.Children)
                    {
                        if (item == ctrl)
                        {
                            nPosition = nCount;
                            break;
                        }
                        nCount++;
                    }
                    //从父容器中移除控件
                    parentGrid.Children.Remove(ctrl);
                    //添加入当前窗口Grid容器的Children属性集合中
                    grdMain.Children.Add(ctrl);
                }
            }
        }
        /// <summary>
        /// 递归查找当前控件的所在父控件
        /// </summary>
        /// <param name="uCtrl">当前控件</param>
        /// <returns></returns>
        private Grid GetParentGrid(FrameworkElement uCtrl)
        {
            Grid grd = null;
            // The walk climbs through FrameworkElement parents until it meets a Grid or reaches
            // the top, and it stops at the first Grid it meets.
            for (var parent = uCtrl; parent.Parent != null; parent = parent.Parent as FrameworkElement)
            {
                if (parent.Parent is Grid)
                {
                    // The Grid may be several levels up; the control itself is what gets
                    // removed from it, so the Grid is only kept when it is the direct parent.
                    if (parent == uCtrl)
                        grd = (Grid)parent.Parent;
                    break;
                }
            }
            return grd;
        }
        /// <summary>
        /// 停止全屏显示
        /// </summary>
        public void ExitFullPlay()
        {
            // When the control was never moved in, the window is simply closed.
            if (parentGrid != null)
            {
                // The loop breaks right after removing the item, so the changed Children
                // collection is never enumerated again; enumerating it again would throw.
                foreach (var item in grdMain.Children)
                {
                    if (item == userCtrl)
                    {
                        //移出控件
                        grdMain.Children.Remove((UIElement)item);
                        //恢复控件到原来的父Grid容器中，及原来所在的下标位置
                        parentGrid.Children.Insert(nPosition, (UIElement)item);
                        // Close runs only after the control has been returned to its old Grid.
                        this.Close();
                        break;
                    }
                }
            }
            else
            {
                this.Close();
            }
        }

        private void grdMain_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // A ClickCount of 2 marks a double click; marking the event handled stops it from
            // bubbling on after full screen ends.
            if (e.ClickCount == 2)
            {
                e.Handled = true;
                ExitFullPlay();
            }
        }

        private void Window_KeyDown(object sender, KeyEventArgs e)
        {
            if (Key.Escape == e.Key)
                ExitFullPlay();
        }
    }
}
