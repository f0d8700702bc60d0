/*
 * Extends the WPF DataGrid with row-number headers, a right-click copy menu for cell text, a
 * header right-click popup of check boxes that shows or hides string-headed columns, arrow-key
 * focus movement, and an optional waiting overlay. Column choices move from the popup's check
 * boxes into column Visibility. When the popup closes after a change, the checked columns are
 * serialized to JSON and stored as a user parameter, keyed by the hosting UserControl or Window
 * type name plus this grid's Name. On the first Loaded the same key is queried on a background
 * task, and any stored list is applied on the UI thread. The popup, its StackPanel of check boxes
 * and the loaded parameter are kept in fields and reused, so the check boxes reflect the Columns
 * present when the popup was first built.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows;
using System.ComponentModel;
using System.Windows.Media;
using TelsaFen.Common;
using System.Windows.Data;
using System.Windows.Input;
using System.Threading.Tasks;
using System.Windows.Threading;
using FenroRen.User.Mananager;
using FenroRen.User.jsObj;


namespace SolteVan.Ctrl
{
    public class DataGridEx : DataGrid
    {
        /// <summary>
        /// Defaults to true. When true, OnLoadingRow and RefreshRowNo write the 1-based item index
        /// into each row header, so the item at index 4 shows "5".
        /// </summary>
        public static readonly DependencyProperty IsShowRowNoProperty = DependencyProperty.Register("IsShowRowNo", typeof(bool), 
                                typeof(DataGridEx), new PropertyMetadata(true));
        public bool IsShowRowNo
        {
            get
            {
                return (bool)GetValue(IsShowRowNoProperty);
            }
            set
            {
                SetValue(IsShowRowNoProperty, value);
            }
        }

        /// <summary>
        /// 是否允许复制单元格
        /// </summary>
        public static readonly DependencyProperty IsCopyCellTextProperty = DependencyProperty.Register("IsCopyCellText", typeof(bool), 
                typeof(DataGridEx), new PropertyMetadata(false));
        /// <summary>
        /// Checked first in DoCopyText, so when this and IsCopyRowText are both true only the cell
        /// path runs.
        /// </summary>
        public bool IsCopyCellText
        {
            get
            {
                return (bool)GetValue(IsCopyCellTextProperty);
            }
            set
            {
                SetValue(IsCopyCellTextProperty, value);
            }
        }

        /// <summary>
        /// 是否允许复制行
        /// </summary>
        public static readonly DependencyProperty IsCopyRowTextProperty = DependencyProperty.Register("IsCopyRowText", typeof(bool), 
                 typeof(DataGridEx), new PropertyMetadata(false));
        /// <summary>
        /// Read by DoCopyText only when IsCopyCellText is false.
        /// </summary>
        public bool IsCopyRowText
        {
            get
            {
                return (bool)GetValue(IsCopyRowTextProperty);
            }
            set
            {
                SetValue(IsCopyRowTextProperty, value);
            }
        }

        /// <summary>
        /// 是否允许列筛选
        /// </summary>
        public static readonly DependencyProperty IsFilterColumnProperty = DependencyProperty.Register("IsFilterColumn", typeof(bool), 
                typeof(DataGridEx), new PropertyMetadata(false));
        /// <summary>
        /// Gates both opening the header popup and the stored-settings query. That query runs once,
        /// on the first Loaded, so turning this on later does not load stored settings.
        /// </summary>
        public bool IsFilterColumn
        {
            get
            {
                return (bool)GetValue(IsFilterColumnProperty);
            }
            set
            {
                SetValue(IsFilterColumnProperty, value);
            }
        }

        /// <summary>
        /// 是否只刷新界面中平显示的ITEM（大数据大概5000行 WIN7时明显）  
        /// </summary>
        public static readonly DependencyProperty IsOnlyRefreshVisualItemProperty = DependencyProperty.Register("IsOnlyRefreshVisualItem", typeof(bool),
                typeof(DataGridEx), new PropertyMetadata(false));
        /// <summary>
        /// Read only through RegisterScrollEvent during OnApplyTemplate, so it must be true before
        /// the template is applied for ScrollItemChanged to be raised.
        /// </summary>
        public bool IsOnlyRefreshVisualItem
        {
            get
            {
                return (bool)GetValue(IsOnlyRefreshVisualItemProperty);
            }
            set
            {
                SetValue(IsOnlyRefreshVisualItemProperty, value);
            }
        }

        /// <summary>
        /// Relays the scroll helper's event with the helper's own sender and arguments.
        /// </summary>
        public event Helper.ScrollItemChangedEventHandler ScrollItemChanged;

        private StackPanel spColumns;
        /// <summary>
        /// Combined with the hash code of the parameter name to form the stored paramType, e.g.
        /// "DGColumnSet_" followed by the hash of "OrderView-dgList".
        /// </summary>
        private static string userParamType = "DGColumnSet_";//标记当前DataGrid，用于用户列 设置筛选 的 用户参数 类型 
        /// <summary>
        /// Set by a successful load or by the first save. A later save fills in that same instance
        /// again rather than creating a new one.
        /// </summary>
        private JsUserParam userColumnParams = null;//标记当前DataGrid，用于用户列 设置筛选 的 用户参数 
        /// <summary>
        /// Written on each right-click of a cell TextBlock and read by every cell copy menu.
        /// Whichever menu is clicked therefore copies the text of the last right-clicked cell.
        /// </summary>
        private string currentCellText;
        /// <summary>
        /// Created on the first header right-click. Its Tag is a bool flag: false at creation, set
        /// true by any check box click, and read in popup_Closed to decide whether to save.
        /// </summary>
        private Popup filterColumnPopup;
        /// <summary>
        /// Loaded can fire again when the grid is re-added to the visual tree, and this flag keeps
        /// the stored-settings query to a single run.
        /// </summary>
        private bool isLoaded;
        /// <summary>
        /// Created lazily by ShowWaiting inside the "GRD_Park" grid. It stays null when that grid
        /// is not found, which makes HideWaiting a no-op.
        /// </summary>
        private WaitingBox waitingBox;
        /// <summary>
        /// The null check in RegisterScrollEvent keeps a re-applied template from subscribing a
        /// second helper.
        /// </summary>
        private Helper.ViewScrollEventRegister viewScrollEventRegister;

        static DataGridEx()
        {
            // Points the default style key at DataGrid, so this control picks up the standard
            // DataGrid style instead of needing one of its own.
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(DataGridEx), new FrameworkPropertyMetadata(typeof(DataGrid)));
        }
        public DataGridEx() 
        {
            Init();
        }

        private void Init()
        {
            // The handlers are attached to the grid itself. The left-button handler uses the
            // Preview (tunnelling) event so it runs before cells or headers see the press.
            MouseRightButtonDown += DataGridEx_MouseRightButtonDown;
            PreviewMouseLeftButtonDown += DataGridEx_PreviewMouseLeftButtonDown;
            MouseLeave += DataGridEx_MouseLeave;
            Loaded += DataGridEx_Loaded;
            GotFocus += DataGridEx_GotFocus;
            PreviewKeyDown += DataGridEx_PreviewKeyDown;
        }
             
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // This is the only place the scroll helper gets registered.
            RegisterScrollEvent();
        }

        protected override void OnLoadingRow(DataGridRowEventArgs e)
        {
            base.OnLoadingRow(e);
            if (e.Row != null)
            {
                if (IsShowRowNo)
                {
                    // Rows are recycled under virtualization, so the header is rewritten every
                    // time a container is loaded for an item, e.g. index 0 gives "1".
                    e.Row.Header = (e.Row.GetIndex() + 1).ToString();
                }               
            }
        }
        protected override void OnUnloadingRow(DataGridRowEventArgs e)
        {
            base.OnUnloadingRow(e);
            // After a row unloads, e.g. when an item is removed, the remaining realized rows can
            // carry stale numbers, so every realized container is renumbered.
            RefreshRowNo();
        }


        #region 滚轮事件处理
        /// <summary>
        /// 注册滚轮事件
        /// </summary>
        private void RegisterScrollEvent()
        {
            if (IsOnlyRefreshVisualItem)
            {
                if (viewScrollEventRegister == null)
                {
                    viewScrollEventRegister = new Helper.ViewScrollEventRegister(this);
                    // The null check lets the helper fire safely when nobody has subscribed to
                    // ScrollItemChanged.
                    viewScrollEventRegister.ScrollItemChanged += 
                        (sender, e) => { if (ScrollItemChanged != null) { ScrollItemChanged(sender, e); } };
                }
            }
        }
        #endregion

        #region public

        /// <summary>
        /// Replaces all sort descriptions on the default view of ItemsSource, with the first
        /// argument as the primary key. A null or empty array leaves the current sorting untouched.
        /// </summary>
        public void SortView(params SortDescription[] sortItems)
        {
            if (sortItems != null && sortItems.Length > 0)
            {
                ICollectionView cv = CollectionViewSource.GetDefaultView(ItemsSource);
                // The view can be null, e.g. before ItemsSource is set, and then nothing is
                // sorted.
                if (cv != null)
                {
                    cv.SortDescriptions.Clear();
                    foreach (var item in sortItems)
                    {
                        cv.SortDescriptions.Add(item);
                    }
                }
            }
        }

        #endregion
        
        #region 事件处理

        
        private void DataGridEx_Loaded(object sender, RoutedEventArgs e)
        {
            if (!isLoaded)
            {//首次加载
                // Set before loading so a repeated Loaded never starts a second query.
                isLoaded = true;
                LoadConfigColoumn();
            }
        }
        /// <summary>
        /// 右键时，判断右键的是行还是列名
        /// 是行：且允许复制，则弹出复制框
        /// 是列名：且允许列筛选，则弹出列窗口
        /// </summary>
        private void DataGridEx_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Any open popup closes first, so a right-click on a row dismisses it and a header
            // right-click reopens it at the new mouse point.
            CloseFilterPopup();
            //是行
            if (VisualDependency.IsDependencyHasParent<DataGridRow>(e.OriginalSource as DependencyObject))
            {
                // The row test runs before the header test, so a right-click inside any row takes
                // the copy path.
                DoCopyText(e);
            }
            else
            {//是列名
                // The header test is made only when the click was not inside a row.
                if (VisualDependency.IsDependencyHasParent<System.Windows.Controls.Primitives.DataGridColumnHeader>(e.OriginalSource as DependencyObject))
                {
                    DoFilterColumn(e);
                }
            }
        }        
        /// <summary>
        /// 左键点击时，如果弹出了列筛选弹窗，则关闭（点击其他地方时关闭）
        /// </summary>
        private void DataGridEx_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Runs in the tunnelling phase, so the popup closes before any cell or header handles
            // the press.
            CloseFilterPopup();
        }
        /// <summary>
        /// 鼠标离开DataGrid范围的时，关闭 弹窗
        /// </summary>
        private void DataGridEx_MouseLeave(object sender, MouseEventArgs e)
        {
            // The popup closes only when the point lies outside the grid's rectangle, e.g. X = -3
            // or Y greater than ActualHeight. A leave reported while the point is still inside the
            // bounds keeps it open.
            Point p = e.GetPosition(this);
            // 当手动点击弹出窗口中的内容时 不能隐藏
            if (p.X < 0 || p.Y < 0 || p.X > this.ActualWidth || p.Y > this.ActualHeight)
            {
                CloseFilterPopup();
            }
        }

        /// <summary>
        /// 复制列菜单单击
        /// </summary>
        private void cellMenuItem_Click(object sender, RoutedEventArgs e)
        {
            // A null or empty text leaves the clipboard as it was.
            if (!string.IsNullOrEmpty(currentCellText))
            {
                Clipboard.SetDataObject(currentCellText);
            }
        }

        /// <summary>
        /// 列筛选弹出窗口 关闭时处理
        /// </summary>
        private void popup_Closed(object sender, EventArgs e)
        {
            if (filterColumnPopup != null)
            {
                // The cast yields null for anything that is not a bool, which counts as
                // unmodified.
                bool? isModified = filterColumnPopup.Tag as bool?;
                if (isModified != null && isModified.Value)
                {
                    // Saving happens only on close, so several check box clicks during one open
                    // produce a single save.
                    SaveColumnConfig();
                }
            }
        }
        /// <summary>
        /// 选择的列
        /// </summary>
        private void chkColounm_Click(object sender, RoutedEventArgs e)
        {
            // Marks the click handled so it does not bubble further.
            e.Handled = true;
            CheckBox ck = sender as CheckBox;
            if (ck != null && ck.Tag != null)
            {
                DataGridColumn opColumn = ck.Tag as DataGridColumn;
                if (opColumn != null)
                {
                    // Flags the popup as modified so that its next close persists the settings.
                    filterColumnPopup.Tag = true;
                    // A default CheckBox is two-state, so after a click IsChecked is true or
                    // false.
                    if (ck.IsChecked.Value)
                    {
                        opColumn.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        opColumn.Visibility = Visibility.Collapsed;
                    }
                }
            }
        }

        /// <summary>
        /// 聚焦时，如果是单元格中含有TemplateColumn的，默认聚焦第一个
        /// </summary>
        private void DataGridEx_GotFocus(object sender, RoutedEventArgs e)
        {
            // Only cells of template columns are redirected. Focusing the inner control raises
            // GotFocus again with that control as OriginalSource, which is not a DataGridCell, so
            // the redirect does not repeat.
            if (e.OriginalSource is DataGridCell)
            {
                DataGridCell dc = (DataGridCell)e.OriginalSource;
                if (dc.Column is DataGridTemplateColumn)
                {
                    Control opCtrl = VisualDependency.FindVisualChildren<Control>(dc);
                    if (opCtrl != null)
                    {
                        if (opCtrl.Focusable)
                        {
                            opCtrl.Focus();
                            if (opCtrl is TextBox)
                            {
                                TextBox tb = (TextBox)opCtrl;
                                if (!string.IsNullOrEmpty(tb.Text))
                                {
                                    // Puts the caret after the last character, e.g. at 3 for
                                    // "abc", instead of selecting or starting at the front.
                                    tb.SelectionStart = tb.Text.Length;
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 预览按键
        /// </summary>
        private void DataGridEx_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            var item = e.OriginalSource as FrameworkElement;
            // Arrow keys from DataGridCells are left to the grid's own navigation. Other elements,
            // such as editors inside template cells, get their focus moved in the key's direction.
            if (item != null &&
                !(item is DataGridCell))
            {
                switch (e.Key)
                {
                    case Key.Down:
                        item.MoveFocus(new TraversalRequest(FocusNavigationDirection.Down));
                        break;
                    case Key.Up:
                        item.MoveFocus(new TraversalRequest(FocusNavigationDirection.Up));
                        break;
                    case Key.Left:
                        item.MoveFocus(new TraversalRequest(FocusNavigationDirection.Left));
                        break;
                    case Key.Right:
                        item.MoveFocus(new TraversalRequest(FocusNavigationDirection.Right));
                        break;
                    default:
                        break;
                }
            }
        }

        #endregion

        #region 人员登记的 相关接口
       
        /// <summary>
        /// 显示 加载中提示信息
        /// </summary>
        public void ShowWaiting()
        {
            // Adding to a panel's Children has to happen on the UI thread. Invoke blocks until the
            // box is created, so the check below sees the result.
            if (waitingBox == null)
            {
                Action createWaitingBox = () =>
                {
                    Grid grd = VisualDependency.FindControlByName<Grid>(this, "GRD_Park");
                    if (grd != null)
                    {
                        waitingBox = new WaitingBox();
                        grd.Children.Add(waitingBox);
                    }
                };
                if (this.Dispatcher.CheckAccess())
                {
                    createWaitingBox();
                }
                else
                {
                    this.Dispatcher.Invoke(createWaitingBox);
                }
            }

            // When "GRD_Park" was not found, nothing is shown and the next call tries the lookup
            // again.
            if (waitingBox != null)
            {
                waitingBox.ShowWaiting();
            }
        }

        /// <summary>
        /// 隐藏 加载中提示信息
        /// </summary>
        public void HideWaiting()
        {
            // Does nothing until ShowWaiting has created the box.
            if (waitingBox != null)
            {
                waitingBox.HideWaiting();
            }
        }
       
        #endregion

        #region 左键+右键：复制、筛选

        /// <summary>
        /// 执行复制操作
        /// </summary>
        private void DoCopyText(MouseButtonEventArgs e)
        {
            //是否允许单单元格复制
            if (IsCopyCellText == true)
            {
                // If the click landed on something other than a TextBlock, e.g. empty cell area,
                // tbk is null and no menu is attached.
                TextBlock tbk = e.OriginalSource as TextBlock;
                // Nothing is copied yet. The text is recorded and a menu attached, and the
                // clipboard is written only when that menu's item is clicked.
                CopyCellTextToClipBoard(tbk);                
            }
            else
            {
                //是否允许整行复制
                if (IsCopyRowText == true)
                {
                    CopyRowTextToClipBoard();
                }
            }
        }
        /// <summary>
        /// 执行筛选列窗口操作
        /// </summary>
        private void DoFilterColumn(MouseButtonEventArgs e)
        {
            //是否显示筛选列窗口
            if (IsFilterColumn == true)
            {
                UIElement columnElement = e.OriginalSource as UIElement;//UIElement                        
                ShowFilterPopup(columnElement);
            }
        }

        #endregion

        #region 列筛选处理      
     
        private void ShowFilterPopup(UIElement colElement)
        {
            // The popup and its check boxes are built once. Columns added later get no check box.
            if (filterColumnPopup == null)
            {
                filterColumnPopup = CreateFilterColumnPopup();
            }
            filterColumnPopup.PlacementTarget = this;
            // Opens at the cursor position, relative to this grid.
            filterColumnPopup.Placement = System.Windows.Controls.Primitives.PlacementMode.MousePoint;
            filterColumnPopup.IsOpen = true;
        }

        /// <summary>
        /// 创建筛选窗口
        /// </summary>
        private Popup CreateFilterColumnPopup()
        {
            var popup = new Popup();
            // Caps the height. The ScrollViewer inside then scrolls long column lists.
            popup.MaxHeight = 400;
            popup.Closed += popup_Closed;
            popup.AllowsTransparency = false;
            popup.Child = CreateFilterColumns();
            popup.PopupAnimation = System.Windows.Controls.Primitives.PopupAnimation.Slide;
            popup.Tag = false;
            // With StaysOpen true the popup does not close on outside clicks by itself.
            // CloseFilterPopup, called from the grid's mouse handlers, closes it.
            popup.StaysOpen = true;
            return popup;
        }
        /// <summary>
        /// 创建筛选列的项
        /// </summary>
        private Border CreateFilterColumns()
        {
            // TryFindResource returns null for a missing key. The "as Color?" also yields null
            // when the resource has another type, such as a Brush, and then the fallback colour is
            // used.
            Color? borderColor = Application.Current.TryFindResource("BorderLightColor") as Color?;
            if (borderColor == null)
                borderColor = Colors.Black;
            Color? backColor = Application.Current.TryFindResource("ControlBackground") as Color?;
            if (backColor == null)
                backColor = Colors.WhiteSmoke;
            Border border = new Border();
            border.BorderThickness = new Thickness(1);
            border.Margin = new Thickness(0);
            border.Padding = new Thickness(0);
            border.Background = new SolidColorBrush(backColor.Value);
            border.BorderBrush = new SolidColorBrush(borderColor.Value);

            spColumns = new StackPanel();
            spColumns.Orientation = System.Windows.Controls.Orientation.Vertical;
            spColumns.VerticalAlignment = System.Windows.VerticalAlignment.Top;
            spColumns.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            spColumns.Margin = new Thickness(10, 2, 20, 8);

            foreach (DataGridColumn col in this.Columns)
            {
                // Only columns with string headers get a check box. The same columns are the only
                // ones SetColumnVisible touches, so other columns keep their declared visibility.
                if (col.Header is string)
                {
                    CheckBox checkBox = new CheckBox();
                    checkBox.Content = col.Header;
                    // Hidden and Collapsed columns both start unchecked.
                    checkBox.IsChecked = col.Visibility == Visibility.Visible ? true : false;
                    // The column in Tag is read by chkColounm_Click and GetParamValue.
                    checkBox.Tag = col;
                    checkBox.Click += new RoutedEventHandler(chkColounm_Click);
                    checkBox.Margin = new Thickness(1, 6, 1, 0);
                    spColumns.Children.Add(checkBox);
                }
            }
            ScrollViewer sv = new ScrollViewer();
            sv.Content = spColumns;
            sv.HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;
            sv.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
            border.Child = sv;
            return border;
        }
        /// <summary>
        /// 关闭筛选Popup
        /// </summary>
        private void CloseFilterPopup()
        {
            if (filterColumnPopup != null
                 && filterColumnPopup.IsOpen
                )
            {
                // Closing raises popup_Closed, which saves if the modified flag is set.
                filterColumnPopup.IsOpen = false;
            }
        }
        #endregion
        #region 复制
      
        /// <summary>
        /// 复制单元格内容
        /// </summary>
        private void CopyCellTextToClipBoard(TextBlock tbk)
        {
            if (tbk != null)
            {
                currentCellText = tbk.Text;
                // A menu is attached only once per TextBlock. It is attached during the button
                // press, before WPF opens context menus on release, so it shows for this same
                // click.
                if (tbk.ContextMenu == null)
                {
                    tbk.ContextMenu = GetCellContextMenu();
                }
            }
        }
        /// <summary>
        /// 复制当前行所有数据
        /// </summary>
        private void CopyRowTextToClipBoard()
        {
        }
        /// <summary>
        /// 复制单元格右键菜单
        /// </summary>
        private ContextMenu GetCellContextMenu()
        {
            ContextMenu cellMenu = new ContextMenu();
            // The item text comes from the language service key "LNG_Copy".
            MenuItem copyCellMenuItem = new MenuItem() { Header = IsFitLanguageService.GetString("LNG_Copy") };
            copyCellMenuItem.Click += cellMenuItem_Click;
            cellMenu.Items.Add(copyCellMenuItem);
            return cellMenu;
        }
        #endregion
        #region 列筛选保存、加载
        /// <summary>
        /// 保存列设置
        /// </summary>
        private void SaveColumnConfig()
        {
            if (userColumnParams == null)
            {
                userColumnParams = new JsUserParam();
            }
            userColumnParams.paramName = GetUserParamName();
            // Rebuilt from the current name on every save, so moving the grid to another host type
            // or renaming it changes the key.
            userColumnParams.paramType = userParamType + userColumnParams.paramName.GetHashCode();
            userColumnParams.paramValue = GetParamValue();
            // Saving is skipped when serialization produced null or empty text.
            if (!string.IsNullOrEmpty(userColumnParams.paramValue))
            {
                JsUserParam jsParam = UserManager.Instance.SetUserParam(userColumnParams, "-1");
                // A null result from SetUserParam is treated as a failed save and shown as a
                // localized error.
                if (jsParam == null)
                {
                    SolteVan.Windows.MsgBox.Error(TelsaFen.Common.IsFitLanguageService.GetString("LNG_CustomKey141"));
                }
            }
        }

        /// <summary>
        /// 异步加载列配置
        /// </summary>
        private void LoadConfigColoumn()
        {
            if (IsFilterColumn)
            {                
                string paramName = GetUserParamName();
                // Empty only when the grid has no Name and neither a UserControl nor a Window was
                // found above it, since a host always adds "TypeName-".
                if (string.IsNullOrEmpty(paramName))
                {
                    return;
                }
                string paramType = userParamType + paramName.GetHashCode();
                // The query runs off the UI thread. Columns must be changed on the UI thread, so
                // the result is marshalled back with Invoke at Send, the highest dispatcher
                // priority.
                Task tsk = new Task(() =>
                {
                    try
                    {
                        List<JsUserParam> lstUserParam = new List<JsUserParam>();
                        UserManager.Instance.QueryUserParams(paramType, out lstUserParam);
                        if (lstUserParam != null && lstUserParam.Count > 0)
                        {
                            // Only the first returned parameter is used. It is kept so that a
                            // later save sends this same instance back.
                            userColumnParams = lstUserParam[0];
                            if (!string.IsNullOrEmpty(userColumnParams.paramValue))
                            {
                                // A failed query or deserialization lands in the empty catch, and
                                // the columns keep their declared visibility.
                                List<Helper.DataGridColumnSet> lstColumnSet = SerializableObject.DeserializeObject<List<Helper.DataGridColumnSet>>(userColumnParams.paramValue);
                                if (lstColumnSet != null && lstColumnSet.Count > 0)
                                {
                                    this.Dispatcher.Invoke(DispatcherPriority.Send, new Action(() =>
                                    {
                                        SetColumnVisible(lstColumnSet);
                                    }));
                                }
                            }
                        }
                    }
                    catch
                    {

                    }
                });
                tsk.Start();
            }
        }
       
        /// <summary>
        /// 设置从配置加载的列信息
        /// </summary>
        /// <param name="lstColumnSet">从配置加载的列信息</param>
        private void SetColumnVisible(List<Helper.DataGridColumnSet> lstColumnSet)
        {
            // Each string-headed column is shown when its header text matches some stored
            // ColumnText and collapsed otherwise, e.g. stored ["Name","Age"] with columns Name,
            // Age and Phone collapses Phone.
            bool isFind = false;
            foreach (DataGridColumn col in this.Columns)
            {
                if (col.Header is string)
                {
                    isFind = false;
                    foreach (Helper.DataGridColumnSet colSet in lstColumnSet)
                    {
                        if (col.Header.ToString() == colSet.ColumnText.ToString())
                        {
                            col.Visibility = Visibility.Visible;
                            isFind = true;
                            break;
                        }
                    }
                    if (!isFind)
                    {
                        col.Visibility = Visibility.Collapsed;
                    }
                }
            }
        }

        /// <summary>
        /// 获取要保存的用户参数名称
        /// </summary>
        private string GetUserParamName()
        {
            // A UserControl host is preferred, and a Window is searched only when no UserControl
            // is found, e.g. grid "dgList" inside a UserControl of type OrderView gives
            // "OrderView-dgList".
            string paramName = this.Name;
            Window opWindow = null;
            UserControl opUserControl = VisualDependency.FindVisualParent<UserControl>(this);
            if (opUserControl == null)
            {
                opWindow = VisualDependency.FindVisualParent<Window>(this);
            }
            if (opWindow != null)
            {
                paramName = opWindow.GetType().Name + "-" + paramName;
            }
            else if (opUserControl != null)
            {
                paramName = opUserControl.GetType().Name + "-" + paramName;
            }
            return paramName;
        }
        /// <summary>
        /// 获取 要保存的用户参数值
        /// </summary>
        private string GetParamValue()
        {
            // Built from the popup's check boxes, not from Columns. Each checked box adds its
            // column's current DisplayIndex and header text. When the popup was never created,
            // spColumns is null and an empty list is serialized.
            List<Helper.DataGridColumnSet> lstColumnSet = new List<Helper.DataGridColumnSet>();
            if (spColumns != null)
            {
                foreach (var opCtrl in spColumns.Children)
                {
                    if (opCtrl is CheckBox)
                    {
                        CheckBox checkBox = (CheckBox)opCtrl;
                        if (checkBox.IsChecked.Value && checkBox.Tag is DataGridColumn)
                        {
                            DataGridColumn col = (DataGridColumn)checkBox.Tag;
                            Helper.DataGridColumnSet colSet = new Helper.DataGridColumnSet();
                            colSet.DisplayIndex = col.DisplayIndex;
                            colSet.ColumnText = col.Header.ToString();
                            lstColumnSet.Add(colSet);
                        }
                    }
                }
            }

            return SerializableObject.ToJsonString(lstColumnSet);
        }
        #endregion
        
        /// <summary>
        /// 刷新数据项的数字信息
        /// </summary>
        private void RefreshRowNo()
        {
            if (IsShowRowNo)
            {
                if (Items != null)
                {
                    // ContainerFromIndex returns null for rows that are not realized, so under
                    // virtualization only visible rows are renumbered. The loop still walks every
                    // item on each unload, and a failure on one row is ignored so the rest still
                    // get numbered.
                    for (int i = 0; i < Items.Count; i++)
                    {
                        try
                        {
                            DataGridRow row = this.ItemContainerGenerator.ContainerFromIndex(i) as DataGridRow;
                            if (row != null)
                            {
                                row.Header = (row.GetIndex() + 1).ToString();
                            }
                        }
                        catch
                        {
                        }
                    }
                }
            }
        }
    }
}
