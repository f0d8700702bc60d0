/*
 * WPF helper extensions: opening windows owned by the current window, focusing and locating
 * TreeView items, numbering and inspecting DataGrid rows and cells, calling a method on an object
 * created by class name, and saving a control's rendering as a PNG. Cell lookup goes through
 * GetDataGridRow, which brings virtualized rows into existence by scrolling, and the TreeView
 * search expands nodes so their child containers can be reached. Several helpers depend on item
 * containers having been generated, so their results reflect only the rows or nodes the UI has
 * realized at call time.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Media.Animation;
using System.IO;
using System.Windows.Controls.Primitives;
namespace TelsaFen.Common
{
    public static class ControlExtend
    {
        #region Window扩展
        /// <summary>
        /// 扩展方法，为WPF Window类型添加ShowDialog的扩展方法（扩展方法要求类型为静态类）
        /// 此方法调用WPF的ShowDialog方法，首先对传入的Window对象进行设置，设置其拥有者为当前
        /// 激活的窗体、然后调用ShowDialog方法
        /// </summary>
        /// <param name="win">窗体对象</param>
        public static bool? ShowDialogExt(this Window win, bool bSetOwner = true)
        {
            // When bSetOwner is true the window is owned by GetCurrentActiveWindow's result before
            // showing; if that returns null the owner is left as it was.
            if (bSetOwner)
            {
                Window currWindow = GetCurrentActiveWindow();
                if (currWindow != null)
                {
                    win.Owner = currWindow;
                }
            }
            // ShowDialog blocks until the window closes and returns its DialogResult.
            return win.ShowDialog();
        }
        public static void ShowExt(this Window win, bool bSetOwner = true)
        {
            if (bSetOwner)
            {
                Window currWindow = GetCurrentActiveWindow();
                if (currWindow != null)
                {
                    win.Owner = currWindow;
                }
            }
            // Show returns at once; ownership keeps this window above its owner and closes it
            // together with the owner.
            win.Show();
        }
        /// <summary>
        /// 获得应用程序当前活动窗体，如果没有活动窗体，则返回主窗体
        /// </summary>
        /// <returns></returns>
        public static Window GetCurrentActiveWindow()
        {
            Window currWindow = null;
            if (Application.Current != null)
            {
                WindowCollection winCol = Application.Current.Windows;
                // The first window in collection order that is either Topmost or IsActive wins, so
                // an inactive Topmost window listed before the active one is chosen over it.
                foreach (Window win in winCol)
                {
                    if (win.Topmost)
                    {
                        currWindow = win;
                        break;
                    }
                    else if (win.IsActive)
                    {
                        currWindow = win;
                        break;
                    }
                }
                // Fallback is the first window in the collection; null comes back only when there
                // is no Application or no open window.
                if (currWindow == null && winCol.Count > 0)
                {
                    currWindow = winCol[0];
                }
            }
            return currWindow;
        }
        #endregion

        /// <summary>
        /// 添加右键单击后Treeview获得焦点处理
        /// </summary>
        /// <param name="tv"></param>
        public static void RegisterMouseRightButtonDownFocus(this TreeView tv)
        {
            if (tv != null)
            {
                // The tunneling Preview event is used so this handler runs before handlers on the
                // items themselves.
                tv.PreviewMouseRightButtonDown += new MouseButtonEventHandler(tv_PreviewMouseRightButtonDown);
            }
        }

        /// <summary>
        /// 注册数据网格绑定数据后附上行号
        /// </summary>
        /// <param name="dataGrid"></param>
        public static void RegisterLoadingRowEvent(this DataGrid dataGrid)
        {
            if (dataGrid != null)
            {
                // LoadingRow also fires when a virtualized row container is reused for another
                // item, so the header is recomputed from the row's current index; index 0 shows
                // "1".
                dataGrid.LoadingRow += (sender, e) =>
                {
                    if (e.Row != null)
                    {
                        e.Row.Header = (e.Row.GetIndex() + 1).ToString();
                    }
                };
            }
        }

        /// <summary>
        /// 改变焦点控件的焦点
        /// </summary>
       
        public static void MoveFocus(this UIElement uiElement)
        {
            if (uiElement != null)
            {
                // This call binds to UIElement's own MoveFocus instance method, not back to this
                // extension, because instance methods win over extensions with a matching
                // signature; focus goes to the next element in tab order.
                uiElement.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            }
        }

        /// <summary>
        ///根据TreeView的绑定源寻找节点，如果此节点为叶子节点则调用parentItem的递归查找，直到找到绑定源，返回此节点的TreeViewItem
        /// </summary>
        /// <param name="itemsControl">父TreeViewItem</param>
        /// <param name="itemBindSource">父TreeNode的绑定源</param>
        /// <returns></returns>
        public static TreeViewItem GetTreeViewItemBySource(ItemsControl itemsControl, object itemBindSource)
        {
            // Depth-first: this node is compared first, then each child in order, and the first
            // match is returned. A leaf tree node is compared too.
            if (itemsControl.HasItems || itemsControl is TreeViewItem)
            {
                if (itemsControl is TreeViewItem)
                {
                    // A node matches when its DataContext equals the target, so matching follows
                    // the bound object's Equals.
                    object bindSource = ((TreeViewItem)itemsControl).DataContext;
                    if (bindSource.Equals(itemBindSource))
                    {
                        return (TreeViewItem)itemsControl;
                    }
                }
                for (int i = 0; i < itemsControl.Items.Count; i++)
                {
                    // ContainerFromIndex gives null for children whose container is not yet
                    // generated; such children are skipped.
                    TreeViewItem child = itemsControl.ItemContainerGenerator.ContainerFromIndex(i) as TreeViewItem;
                    if (child != null)
                    {
                        // Expanding the child and applying its template lets its own children get
                        // containers for the recursive search; nodes expanded here stay expanded
                        // afterwards.
                        if (child.ItemContainerGenerator.Status != System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
                        {
                            child.IsExpanded = true;
                            child.InvalidateArrange();
                            child.InvalidateVisual();
                            child.ApplyTemplate();
                        }
                        TreeViewItem subNodecontainer = GetTreeViewItemBySource(child, itemBindSource);
                        if (subNodecontainer != null)
                        {
                            return subNodecontainer;
                        }
                    }
                }
            }

            return null;
        }


        public static void SendUIThreadNonBlock()
        {
            // Invoke waits until the dispatcher has run everything queued above Background
            // priority, such as layout and rendering; the empty delegate only marks that point in
            // the queue.
            Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Background, new ThreadStart(() =>
            {
            }));
        }

        /// <summary>
        /// 判断表格是否存在错误的情况（主要用于DataGrid是否存在输入不合法的情况）
        /// </summary>
        /// <param name="dg"></param>
        /// <returns></returns>
        public static bool IsRowsHasError(this DataGrid dg)
        {
            // Only rows with a generated container are checked; rows not realized because of
            // virtualization have no container and count as error-free.
            for (int i = 0; i < dg.Items.Count; i++)
            {
                DependencyObject target = dg.ItemContainerGenerator.ContainerFromIndex(i);
                if (target != null)
                {
                    if (Validation.GetHasError(target))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 判断表格是否存在错误的情况（主要用于DataGrid是否存在输入不合法的情况）
        /// </summary>
        /// <param name="itemsCtrl"></param>
        /// <returns></returns>
        public static bool IsRowsHasError(this ItemsControl itemsCtrl)
        {
            for (int i = 0; i < itemsCtrl.Items.Count; i++)
            {
                DependencyObject target = itemsCtrl.ItemContainerGenerator.ContainerFromIndex(i);
                if (target != null)
                {
                    if (Validation.GetHasError(target))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 从页面跳转到带参数新的页面
        /// </summary>
        /// <param name="params">参数</param>
        public static void UINavigate(
            string classFullName, 
            string methodName, 
            object[] @params
            )
        {
            try
            {
                // The object comes from ReflexHelper.CreateInstance by full class name; when that
                // yields null, or no public method of that name exists, the call does nothing.
                object uiobject = ReflexHelper.CreateInstance(classFullName);
                if (uiobject != null)
                {
                    System.Type viewType = uiobject.GetType();
                    // GetMethod finds public methods only and throws AmbiguousMatchException if
                    // the name is overloaded; @params must match the method's parameters in count
                    // and type or Invoke throws.
                    System.Reflection.MethodInfo mi = viewType.GetMethod(methodName);
                    if (mi != null)
                    {
                        mi.Invoke(uiobject, @params);
                    }
                }
                return ;
            }
            
            catch (Exception ex)
            {
                // Any failure, including exceptions from inside the invoked method wrapped in
                // TargetInvocationException, is passed on to the caller.
                throw ex;
            }

        }

        /// <summary>
        /// 右键按下时，使鼠标所在的TreeViewItem获得焦点
        /// </summary>
        /// <param name="sender">TreeView控件</param>
        /// <param name="e">MouseButtonEventArgs事件参数</param>
        private static void tv_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The nearest TreeViewItem that FindVisualParent returns for the clicked element takes
            // focus; Handled stops the press from routing further.
            System.Windows.Controls.TreeViewItem item = TelsaFen.Common.VisualDependency.FindVisualParent<TreeViewItem>(e.OriginalSource as DependencyObject);
            if (item != null)
            {
                item.Focus();
                e.Handled = true;
            }
        }

        /// <summary>
        /// 获得DataGrid中某个Cell
        /// </summary>
        /// <param name="dataGrid"></param>
        /// <param name="rowIndex"></param>
        /// <param name="columnIndex"></param>
        /// <returns></returns>
        public static DataGridCell GetDataGridCell(this DataGrid dataGrid, int rowIndex, int columnIndex)
        {
            
            DataGridRow rowContainer = GetDataGridRow(dataGrid, rowIndex);
            if (rowContainer != null)
            {
                DataGridCellsPresenter presenter = TelsaFen.Common.VisualDependency.FindVisualChildren<DataGridCellsPresenter>(rowContainer);
                if (presenter != null)
                {
                    DataGridCell cell = presenter.ItemContainerGenerator.ContainerFromIndex(columnIndex) as DataGridCell;
                    // A cell can be missing when its column is scrolled out of view; scrolling
                    // that row and column into view before retrying lets the cell container be
                    // created.
                    if (cell == null && columnIndex < dataGrid.Columns.Count)
                    {
                        dataGrid.ScrollIntoView(rowContainer, dataGrid.Columns[columnIndex]);
                        cell = (DataGridCell)presenter.ItemContainerGenerator.ContainerFromIndex(columnIndex);
                    }
                    return cell;
                }
            }
            return null;
        }

		/// <summary>
		/// 获得DataGrid中某个绑定数据对应的Row
		/// </summary>
		/// <param name="dataGrid"></param>
		/// <param name="rowIndex"></param>
		/// <returns></returns>
		public static DataGridRow GetDataGridRow(this DataGrid dataGrid, int rowIndex)
		{
            
			// A null container means the row is not realized; layout is updated and the item
			// scrolled into view so a retry can find it. Items[rowIndex] throws when rowIndex is
			// out of range.
			DataGridRow rowContainer = (DataGridRow)dataGrid.ItemContainerGenerator.ContainerFromIndex(rowIndex);
			if (rowContainer == null)
			{
				dataGrid.UpdateLayout();
				dataGrid.ScrollIntoView(dataGrid.Items[rowIndex]);
				rowContainer = (DataGridRow)dataGrid.ItemContainerGenerator.ContainerFromIndex(rowIndex);
			}
			else
			{
				// An existing row is only marked for re-render and re-arrange; the same container
				// object is returned.
				rowContainer.InvalidateVisual();
				rowContainer.InvalidateArrange();
			}
            
			return rowContainer;
		}

        #region 拷贝图片
        /// <summary>
        /// 拷贝控件图片到指定文件
        /// </summary>
        /// <param name="element"></param>
        /// <param name="saveFileName">png格式的完整文件名称</param>
        /// <returns></returns>
        public static bool CopyFromVisual(this FrameworkElement element, string saveFileName)
        {
            try
            {
                string dir = Path.GetDirectoryName(saveFileName);
                if (!Directory.Exists(dir))
                {
                    Directory.CreateDirectory(dir);
                }
                // FileMode.Create overwrites an existing file of the same name.
                FileStream outStream = new FileStream(saveFileName, FileMode.Create, FileAccess.Write);
                // The bitmap is 20 pixels wider and 60 taller than the element at 96 DPI; e.g. a
                // 300 by 200 element gives a 320 by 260 PNG.
                RenderTargetBitmap bmp = new RenderTargetBitmap((int)element.ActualWidth + 20, (int)element.ActualHeight + 60, 96, 96, PixelFormats.Pbgra32);

                bmp.Render(element);
                BitmapFrame frame = BitmapFrame.Create(bmp);
                PngBitmapEncoder pngEncoder = new PngBitmapEncoder();

                pngEncoder.Frames.Add(frame);
                pngEncoder.Save(outStream);
                outStream.Close();
                return true;
            }
            catch (Exception exp)
            {
                // Any failure is logged against the element and reported as false rather than
                // thrown.
                LogHelper.Exception(element, exp);
                return false;
            }
        }
        #endregion 
    }
}
