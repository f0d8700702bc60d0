/*
 * Edits a tree of permission records in WPF. LoadData fetches the flat list through
 * PermissionManager and builds an ObjPermission tree bound to the TreeView. Selecting a node shows
 * a copy of its record in the detail grid. The function bars and context menu add, delete, refresh
 * and save. Save treats a record with permissionId 0 as an add, calls the server first, and only
 * then updates the menu config and the local tree. A Menu node dragged onto a Module node is moved
 * under it and its parent change is sent as an edit. The obsPermissions collection is the shared
 * state that every lookup by id searches, so it must be loaded before detail, save or drag can
 * find parents.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using SolteVan.Ctrl;
using FenroRen.User.jsObj;
using FenroRen.User.Mananger;
using GARNOVIA.Common;
using SolteVan.Windows;
using System.Collections.ObjectModel;
using JalneLix.Model;
using System.Windows.Controls.Primitives;
using IsFitDomain.Interface;
using IsFitDomain.Const;
using TELSAFEN.JSONRPC;
using JalneLix.Manager;
using TelsaFen.Common;

namespace JalneLix
{
    /// <summary>
    /// Permissions.xaml 的交互逻辑
    /// </summary>
    public partial class Permissions : UserControl
    {
        /// <summary>
        /// Root collection of the tree, replaced by each LoadData. Every lookup by id (parent
        /// names, button items, focus after delete, menu config, drag) searches only this
        /// collection and its children, so new or moved nodes must be placed inside it to be found
        /// later.
        /// </summary>
        private ObservableCollection<ObjPermission> obsPermissions;
        /// <summary>
        /// Localized tip text. CheckPermission rejects a trimmed name equal to it, treating it as a
        /// name that was never typed in.
        /// </summary>
        private string permissionInputTipName =IsFitLanguageService.GetString("LNG_CustomKey2338");
      
        public Permissions()
        {
            this.InitializeComponent();
            // Init runs after InitializeComponent because it uses the named elements from the
            // XAML.
            this.Init();
        }

        private void Init()
        {
            // Rights are applied on every Loaded event, not in the constructor, so they take
            // effect once the control is in place and again if it is loaded anew.
            this.Loaded +=new RoutedEventHandler((sender, e) => { this.UserPermissionContrl(); });//控制权限

            this.BindComboBoxSource();
            // On the tree's bar F1 adds, F3 deletes and F4 reloads. On the detail bar F1 saves.
            funcBar.F1_Action = new Action(this.AddPermission);
            funcBar.F3_Action = new Action(this.DeletePermission);
            funcBar.F4_Action = new Action(this.RefreshPermission);
            funcDetailBar.F1_Action = new Action(this.Save);
            ControlExtend.RegisterMouseRightButtonDownFocus(tvPermissions);

            // The tree is filled in the constructor, before Loaded fires.
            this.LoadData();
        }

        /// <summary>
        /// 控制用户权限
        /// </summary>
        private void UserPermissionContrl()
        {
            // The full type name of PermissionsMenuCommand is passed as the key, together with
            // both function bars and the tree's context menu.
            PermissionManager.Instance.PermissionControl(typeof(PermissionsMenuCommand).FullName, new Control[] { this.funcBar, this.funcDetailBar, this.tvPermissions.ContextMenu });
        }

        /// <summary>
        /// Menu node picked up on left button down. While it is non-null a drag is under way;
        /// button up and the next button down both clear it.
        /// </summary>
        private ObjPermission moveOriginalPermission = null;

        private void tvPermissions_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (e.NewValue != null)
            {
                ObjPermission objPermission = e.NewValue as ObjPermission;
                if (objPermission != null)
                {
                    // A Clone of the record is bound, not the node's own record. After a
                    // successful edit, SavePermission copies the saved values back onto the node's
                    // record.
                    ShowPermissionDetail(objPermission.Permission.Clone<JsPermission>());
                }
            }
        }

        private void menuExpandAll_Click(object sender, RoutedEventArgs e)
        {
            ObjPermission.ExpandOrCollapseAllNode(this.obsPermissions, true);
        }

        private void menuCollapseAll_Click(object sender, RoutedEventArgs e)
        {
            ObjPermission.ExpandOrCollapseAllNode(this.obsPermissions, false);
        }

        private void menuItemAdd_Click(object sender, RoutedEventArgs e)
        {
            AddPermission();
        }

        private void menuItemADelete_Click(object sender, RoutedEventArgs e)
        {
            DeletePermission();
        }

        private void cmbDllName_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The DLL combo lists the keys of ClassInfos, so its items are IPermissionControlInfo.
            // Picking one loads that assembly's classes; clearing the selection empties the class
            // combo.
            IPermissionControlInfo dllfile = cmbDllName.SelectedItem as IPermissionControlInfo;
            if (dllfile != null)
            {
                this.cmbClassName.ItemsSource = SystemMenuManager.GetDllClass(dllfile.AssemblyName);
            }
            else
            {
                this.cmbClassName.ItemsSource = null;
            }
        }
        #region 绑定数据

        private void BindComboBoxSource()
        {
            // The same keys are looked up again in GetButtonItems, which matches one by
            // AssemblyName and indexes ClassInfos with it.
            this.cmbDllName.ItemsSource = SystemMenuManager.ClassInfos.Keys;
        }

        /// <summary>
        /// 模块加载数据
        /// </summary>
        private void LoadData()
        {
            this.cmbPermissionType.ItemsSource = PermissionTypeItem.PermissionTypes;
            List<JsPermission> lstPermissions = null;
            // The list is filled through ref. On an error the message is shown, but the tree below
            // is still rebuilt from whatever the list holds afterwards.
            SendError sendError = PermissionManager.Instance.LoadPermissions(ref lstPermissions);
            if (sendError != null)
            {
                MsgBox.Error(sendError);
            }
            // The whole tree is replaced, so the selection and expansion of the previous nodes are
            // lost. This is also how refresh works.
            this.obsPermissions = ObjPermission.CreatePermissionTree(lstPermissions);
            this.tvPermissions.ItemsSource = this.obsPermissions;
        }
        #endregion
        /// <summary>
        /// 增加权限
        /// </summary>
        private void AddPermission()
        {
            ObjPermission currentSelectedPermission = tvPermissions.SelectedItem as ObjPermission;
            // Button and Other nodes are treated as leaves, so adding under them only shows a tip.
            if (currentSelectedPermission != null && (currentSelectedPermission.Permission.type == (int)EnumDef.PermissionType.Button || currentSelectedPermission.Permission.type == (int)EnumDef.PermissionType.Other))
            {
                UIExtend.Tips(IsFitLanguageService.GetString("LNG_CustomKey2339"));
            }
            else
            {
                JsPermission jsPermission = null;
                if (currentSelectedPermission == null)
                {
                    // With nothing selected, a top-level Platform record is created with pid 0.
                    // GetParentName gives an empty parent path for pid 0.
                    jsPermission = new JsPermission { type = (int)EnumDef.PermissionType.Platform, pid = 0 };
                }
                else
                {
                    // The child's type is the parent's type plus one, so the PermissionType
                    // values must follow the tree levels in order. permissionId stays 0, which
                    // marks this as an add when it is saved.
                    jsPermission = new JsPermission { type = currentSelectedPermission.Permission.type + 1, pid = currentSelectedPermission.Permission.permissionId };
                }
                // The new record is only bound to the detail grid. Nothing reaches the server or
                // the tree until Save.
                ShowPermissionDetail(jsPermission);
            }
        }

        /// <summary>
        /// 删除权限
        /// </summary>
        private void DeletePermission()
        {
            ObjPermission currentSelectedPermission = tvPermissions.SelectedItem as ObjPermission;
            if (currentSelectedPermission == null)
            {
                UIExtend.Tips(IsFitLanguageService.GetString("LNG_CustomKey2340"));
                return;
            }
            if (MsgBox.Question(IsFitLanguageService.GetString("LNG_CustomKey2341")) == MessageBoxResult.Yes)
            {
                try
                {
                    // The server delete comes first. The local tree is changed only when it
                    // returns no error.
                    SendError sendError = PermissionManager.Instance.DeletePermission(currentSelectedPermission.Permission);
                    if (sendError == null)
                    {
                        this.DeleteLocalPermission(currentSelectedPermission);
                        // After removal, the former parent (found through the removed node's Pid)
                        // is selected and expanded.
                        this.SetPermissionFocus(currentSelectedPermission.Pid);
                    }
                    else
                    {
                        MsgBox.Error(sendError);
                    }
                }
                catch(Exception err)
                {
                    MsgBox.Error(IsFitLanguageService.GetString("LNG_CustomKey2342"),err);
                }
            }
        }

        /// <summary>
        /// 刷新权限
        /// </summary>
        private void RefreshPermission()
        {
            this.LoadData();
        }

        /// <summary>
        /// 删除本地权限
        /// </summary>
        /// <param name="objPermission"></param>
        private void DeleteLocalPermission(ObjPermission objPermission)
        {
            this.DeleteLocalPermission(this.obsPermissions, objPermission);
        }

        /// <summary>
        /// 删除本地权限
        /// </summary>
        /// <param name="obsPermissions"></param>
        /// <param name="objPermission"></param>
        private void DeleteLocalPermission(ObservableCollection<ObjPermission> obsPermissions, ObjPermission objPermission)
        {
            // Searches depth first by PermisionId. At the level that holds the match, the node is
            // removed and the method returns at once, so the foreach does not continue over the
            // collection it just changed.
            foreach (ObjPermission obj in obsPermissions)
            {
                if (obj.PermisionId == objPermission.PermisionId)
                {
                    obsPermissions.Remove(obj);
                    return;
                }
                // Only nodes that have children are searched further down.
                if (obj.Children.Count > 0)
                {
                    DeleteLocalPermission(obj.Children, objPermission);
                }
            }
        }

        /// <summary>
        /// 设置树型的焦点
        /// </summary>
        /// <param name="permissionId"></param>
        private void SetPermissionFocus(int permissionId)
        {
            ObjPermission objPermission = ObjPermission.GetPermissionById(this.obsPermissions, permissionId);
            if (objPermission != null)
            {
                objPermission.IsSelected = true;
                objPermission.IsExpanded = true;
            }
        }

        #region 权限保存处理

        private void Save()
        {
            // Validation runs before the confirmation question, so an invalid record never reaches
            // that question.
            if (CheckPermission())
            {
                this.SavePermission();
            }
        }

        private void SavePermission()
        {
            if (MsgBox.Question(IsFitLanguageService.GetString("LNG_CustomKey2343")) == MessageBoxResult.Yes)
            {
                // This is the record ShowPermissionDetail bound. It is null when no detail has
                // been shown yet, and then Save does nothing.
                JsPermission jsPermission = grdPermissionDetail.DataContext as JsPermission;
                if (jsPermission == null)
                {
                    return;
                }
                // Read at save time. For an add, it is the node the record was created under in
                // AddPermission. For an edit, it is the edited node itself.
                ObjPermission currentSelectedPermission = tvPermissions.SelectedItem as ObjPermission;
                SendError sendError = null;
                bool isAdd = false;
                // AddPermission leaves permissionId at 0, so 0 selects an add and any other value
                // selects an edit.
                if (jsPermission.permissionId == 0)
                {
                    isAdd = true;
                    sendError = PermissionManager.Instance.AddPermission(jsPermission);
                }
                else
                {
                    sendError = PermissionManager.Instance.EditPermission(jsPermission);
                }

                if (sendError == null)
                {
                    try
                    {
                        // The menu config is written only after the server call succeeded, and
                        // before the tree changes. If it throws, the tree is not updated and the
                        // error message is shown.
                        this.SaveSystemMenuInfo(jsPermission);
                        if (isAdd)
                        {
                            // The new node is created selected. It goes under the selected parent,
                            // which is expanded, or at the root when nothing was selected.
                            ObjPermission objPermission = new ObjPermission(jsPermission);
                            objPermission.IsSelected = true;
                            if (currentSelectedPermission != null)
                            {
                                currentSelectedPermission.IsExpanded = true;
                                currentSelectedPermission.Children.Add(objPermission);
                            }
                            else if (this.obsPermissions != null)
                            {
                                this.obsPermissions.Add(objPermission);
                            }
                        }
                        else
                        {
                            // For an edit, the node's displayed Name is set, and all record fields
                            // are copied onto the node's own record.
                            currentSelectedPermission.Name = jsPermission.name;
                            jsPermission.CopyPropertyValue<JsPermission>(currentSelectedPermission.Permission);
                        }
                    }
                    catch (Exception err)
                    {
                        MsgBox.Error(IsFitLanguageService.GetString("LNG_CustomKey2344"), err);
                    }
                }
                else
                {
                    MsgBox.Error(sendError);
                }
            }
        }

        /// <summary>
        /// 保存菜单配置信息
        /// </summary>
        /// <param name="jsPermission"></param>
        private void SaveSystemMenuInfo(JsPermission jsPermission)
        {
            // The config is saved only when the record's parent is found in the tree. The parent's
            // record is passed along with the child's.
            ObjPermission parentPermission = ObjPermission.GetPermissionById(this.obsPermissions, jsPermission.pid);
            if (parentPermission != null)
            {
                SystemMenuManager.SaveSystemMenuConfig(jsPermission, parentPermission.Permission);
            }
        }
        #endregion

        #region 权限详细信息的展现

        /// <summary>
        /// 显示权限详细信息
        /// </summary>
        /// <param name="jsPermission"></param>
        private void ShowPermissionDetail(JsPermission jsPermission)
        {
            // Clearing the DataContext first means the combo sources below are swapped while no
            // record is bound to the grid.
            this.grdPermissionDetail.DataContext = null;
            // The type combo stays disabled, because the type is fixed by where the node sits in
            // the tree.
            this.cmbPermissionType.IsEnabled = false;
            // DLL and class fields appear only for Menu. Platform, Module, Button and Other hide
            // them; any other type leaves their visibility as it was.
            if (jsPermission.type == (int)EnumDef.PermissionType.Platform || jsPermission.type == (int)EnumDef.PermissionType.Module || jsPermission.type == (int)EnumDef.PermissionType.Button || jsPermission.type == (int)EnumDef.PermissionType.Other)
            {
                this.cmbClassName.Visibility = Visibility.Collapsed;
                this.cmbDllName.Visibility = Visibility.Collapsed;
                this.tbkDLLName.Visibility = Visibility.Collapsed;
                this.tbkClassName.Visibility = Visibility.Collapsed;
            }
            else if (jsPermission.type == (int)EnumDef.PermissionType.Menu)
            {
                this.cmbClassName.Visibility = Visibility.Visible;
                this.cmbDllName.Visibility = Visibility.Visible;
                this.tbkDLLName.Visibility = Visibility.Visible;
                this.tbkClassName.Visibility = Visibility.Visible;
            }

            // Code choices follow the type. Platform and Module get ModuleItems and Menu gets
            // MenuItems. Button gets the UI names of the parent menu's class. Other keeps the
            // previous source.
            if (jsPermission.type == (int)EnumDef.PermissionType.Platform || jsPermission.type == (int)EnumDef.PermissionType.Module)
            {
                this.cmbPermissionCode.ItemsSource = SystemMenuManager.ModuleItems;
            }
            else if (jsPermission.type == (int)EnumDef.PermissionType.Menu)
            {
                this.cmbPermissionCode.ItemsSource = SystemMenuManager.MenuItems;
            }
            else if (jsPermission.type == (int)EnumDef.PermissionType.Button)
            {
                this.cmbPermissionCode.ItemsSource = this.GetButtonItems(jsPermission.pid);
            }

            this.grdPermissionDetail.DataContext = jsPermission;
            // The parent path is computed from the record's pid, not from the current selection.
            this.tbkParentName.Text = this.GetParentName(jsPermission.pid);
        }

        /// <summary>
        /// 获取按钮项
        /// </summary>
        /// <param name="pId"></param>
        /// <returns></returns>
        private List<MenuItemInfo> GetButtonItems(int pId)
        {
            // Stays empty when the parent is not in the tree, when its dllName matches no
            // ClassInfos key, or when its className is not in that assembly's list.
            List<MenuItemInfo> buttonItems = new List<MenuItemInfo>();
            ObjPermission parentPermission = ObjPermission.GetPermissionById(this.obsPermissions, pId);
            if (parentPermission != null)
            {
                IPermissionControlInfo dllfile = SystemMenuManager.ClassInfos.Keys.FirstOrDefault(item => item.AssemblyName == parentPermission.Permission.dllName);
                if (dllfile != null)
                {
                    IPermissionControlInfo classFile = SystemMenuManager.ClassInfos[dllfile].FirstOrDefault(item => item.ClassName == parentPermission.Permission.className);
                    if (classFile != null)
                    {
                        foreach (string uName in classFile.UINames)
                        {
                            // Each UI name serves as both Id and Lable of the code item.
                            MenuItemInfo item = new MenuItemInfo { Id = uName, Lable = uName };
                            buttonItems.Add(item);
                        }
                    }
                }
            }
            return buttonItems;
        }

        /// <summary>
        /// 获取上级权限的名称
        /// </summary>
        /// <param name="pId"></param>
        /// <returns></returns>
        private string GetParentName(int pId)
        {
            // Walks up through Pid lookups, putting each ancestor in front. Example: parent
            // "Orders" under module "Sales" under platform "ERP" gives "ERP->Sales->Orders". The
            // walk ends when a lookup returns null. A pid of 0 or less gives an empty string.
            string parentNames = string.Empty;
            if (pId > 0)
            {
           
                ObjPermission parentObj =ObjPermission.GetPermissionById(this.obsPermissions, pId);
                while(parentObj != null){
                    
                        if (string.IsNullOrEmpty(parentNames))
                        {
                            parentNames = parentObj.Permission.name;
                        }
                        else
                        {
                            parentNames = parentObj.Permission.name + "->" + parentNames;
                        }

                        parentObj = ObjPermission.GetPermissionById(this.obsPermissions, parentObj.Pid);
                }
            }
            return parentNames;
        }
        #endregion

        #region  验证
        /// <summary>
        /// 验证权限的合理性
        /// </summary>
        private bool CheckPermission()
        {
            // With no bound record the check passes, and SavePermission then returns at its own
            // null test.
            JsPermission jsPermission = grdPermissionDetail.DataContext as JsPermission;
            if (jsPermission != null)
            {
                if (string.IsNullOrEmpty(jsPermission.name.Trim()))
                {
                    UIExtend.Tips(IsFitLanguageService.GetString("LNG_CustomKey2345"));
                    txtPermissionName.Focus();
                    return false;
                }

                if (jsPermission.name.Trim() == permissionInputTipName)
                {
                    UIExtend.Tips(IsFitLanguageService.GetString("LNG_CustomKey2346"));
                    txtPermissionName.Focus();
                    return false;
                }

                if (string.IsNullOrEmpty(jsPermission.code.Trim()))
                {
                    UIExtend.Tips(IsFitLanguageService.GetString("LNG_CustomKey2347"));
                    cmbPermissionCode.Focus();
                    return false;
                }

                // Only Menu records must name a DLL and a class.
                if (jsPermission.type == (int)EnumDef.PermissionType.Menu)
                {
                    if (string.IsNullOrEmpty(jsPermission.dllName.Trim()))
                    {
                        UIExtend.Tips(IsFitLanguageService.GetString("LNG_CustomKey2348"));
                        cmbDllName.Focus();
                        return false;
                    }

                    if (string.IsNullOrEmpty(jsPermission.className.Trim()))
                    {
                        UIExtend.Tips(IsFitLanguageService.GetString("LNG_CustomKey2349"));
                        cmbDllName.Focus();
                        return false;
                    }
                }

                // Sibling names must differ. IsPermissionNameRepeat compares them with an exact,
                // case-sensitive Equals on the untrimmed name.
                if (IsPermissionNameRepeat(jsPermission))
                {
                    UIExtend.Tips(IsFitLanguageService.GetString("LNG_CustomKey2350"));
                    txtPermissionName.Focus();
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        ///验证同级权限是否重复
        /// </summary>
        /// <param name="jsPermission"></param>
        /// <returns></returns>
        private bool IsPermissionNameRepeat(JsPermission jsPermission)
        {
            // The selected node is the reference for finding siblings. For an add, the siblings
            // are its children. For an edit, they are the children of its parent, skipping the
            // record's own id.
            ObjPermission currentSelectedPermission = tvPermissions.SelectedItem as ObjPermission;
            if (currentSelectedPermission == null)
            {
                // With nothing selected, no check is made, so a new top-level Platform is not
                // compared with other roots.
                return false;
            }
            if (jsPermission.permissionId == 0)
            {
                List<ObjPermission> permissions = currentSelectedPermission.Children.ToList<ObjPermission>();
                foreach (ObjPermission obj in permissions)
                {
                    if (obj.Permission.permissionId != jsPermission.permissionId && obj.Permission.name.Equals(jsPermission.name))
                    {
                        return true;
                    }
                }
            }
            else
            {
                ObjPermission parentPermission = ObjPermission.GetPermissionById(this.obsPermissions, currentSelectedPermission.Pid);
                // An edited node whose parent is not in the tree, such as a root node, is not
                // checked.
                if (parentPermission != null)
                {
                    List<ObjPermission> permissions = parentPermission.Children.ToList<ObjPermission>();
                    foreach (ObjPermission obj in permissions)
                    {
                        if (obj.Permission.permissionId != jsPermission.permissionId && obj.Permission.name.Equals(jsPermission.name))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }
        #endregion

        /// <summary>
        /// 获取当前权限
        /// </summary>
        /// <returns></returns>
        private ObjPermission GetCurrentPermission()
        {
            return tvPermissions.SelectedItem as ObjPermission;
        }

        #region 拖放事件
        private void tvPermissions_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Only a Menu node can start a drag. Drag state left from an earlier press, such as
            // one released outside the tree, is cleared first.
            this.Cursor = null;
            this.moveOriginalPermission = null;
            if (this.moveOriginalPermission == null && e.LeftButton == MouseButtonState.Pressed)
            {
                ObjPermission objPermission = this.GetTreeItemPermission(e.OriginalSource);
                // Only a Menu node can be picked up as the drag source.
                if (objPermission != null && objPermission.Permission.type == (int)EnumDef.PermissionType.Menu)
                {
                    this.moveOriginalPermission = objPermission;
                }
            }
        }

        private void tvPermissions_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed && this.moveOriginalPermission != null)
            {
                ObjPermission objPermission = GetTreeItemPermission(e.OriginalSource);
                if (objPermission != null)
                {
                    // The cursor shows the drop target: SizeAll over a Module, which is the only
                    // valid target, and Wait over any other node.
                    if (objPermission.Permission.type == (int)EnumDef.PermissionType.Module)
                    {
                        this.Cursor = Cursors.SizeAll;
                    }
                    else
                    {
                        this.Cursor = Cursors.Wait;
                    }
                }
                // Marking the preview event handled keeps the tree's own mouse-move handling from
                // running while a drag is under way.
                e.Handled = true;
            }
        }

        private void tvPermissions_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (this.moveOriginalPermission != null)
            {
                ObjPermission objPermission = this.GetTreeItemPermission(e.OriginalSource);
                // Only a Module node accepts the drop. Any release with a drag under way resets
                // the cursor and the drag source.
                if (objPermission != null && objPermission.Permission.type == (int)EnumDef.PermissionType.Module)
                {
                    CopyMenuToModule(this.moveOriginalPermission, objPermission);
                }
                this.Cursor = null;
                this.moveOriginalPermission = null;
            }
        }

        /// <summary>
        /// 获取树形树项的权限对象
        /// </summary>
        /// <param name="source"></param>
        private ObjPermission GetTreeItemPermission(object source)
        {
            // Walks visual parents from the element hit to its TreeViewItem and returns that
            // item's bound ObjPermission. It returns null when the element is not inside any item.
            if (VisualDependency.IsDependencyHasParent<TreeViewItem>(source as DependencyObject))
            {
                TreeViewItem item = VisualDependency.FindVisualParent<TreeViewItem>(source as DependencyObject);
                return item.DataContext as ObjPermission;
            }return null;
        }

        /// <summary>
        /// 复制菜单到模块树上
        /// </summary>
        /// <param name="moveOriginalPermission"></param>
        /// <param name="copyToPermission"></param>
        private void CopyMenuToModule(ObjPermission moveOriginalPermission, ObjPermission copyToPermission)
        {
            //模块拖放自己，不做任何处理  
            if (moveOriginalPermission.PermisionId != copyToPermission.PermisionId)
            {
                // The old Pid is kept before it is overwritten, because it is needed to find the
                // old parent.
                int oldPid = moveOriginalPermission.Pid;
                moveOriginalPermission.Pid = copyToPermission.PermisionId;
                // The node is added to the new parent before it is removed from the old one. The
                // local tree changes before the server call, and if that call returns an error
                // only a message is shown.
                copyToPermission.Children.Add(moveOriginalPermission);
                copyToPermission.IsExpanded = true;
                moveOriginalPermission.IsSelected = true;
                ObjPermission oldParentPermission =ObjPermission.GetPermissionById(this.obsPermissions, oldPid);
                // Removal from the old parent, the pid update, the server edit and the menu config
                // all happen only when the old parent is found in the tree.
                if (oldParentPermission != null)
                {
                    oldParentPermission.Children.Remove(moveOriginalPermission);
                    // The record's pid is synced from the node's new Pid, so EditPermission sends
                    // the new parent.
                    moveOriginalPermission.Permission.pid = moveOriginalPermission.Pid;
                    SendError sendError = PermissionManager.Instance.EditPermission(moveOriginalPermission.Permission);
                    if (sendError == null)
                    {
                        // The menu config is saved again, now with the new Module as parent.
                        this.SaveSystemMenuInfo(moveOriginalPermission.Permission);
                    }
                    else
                    { 
                        MsgBox.Error(IsFitLanguageService.GetString("LNG_CustomKey2351") + sendError.ErrMessage);
                    }
                }
            }
        }

        #endregion
    }
}
