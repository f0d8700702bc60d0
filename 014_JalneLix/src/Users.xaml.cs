/*
 * Lists users for the selected user group and filter text, and lets the user add, edit, delete,
 * re-password and link users to monitored items through function-bar keys. Init applies
 * permissions, wires the F1–F6 actions and the grid hooks, fills the group combo, and then loads
 * the grid. GetQueryConditon builds a JsUserInfomation filter into the page info, and
 * QueryUserData reads it back to fetch the rows. The grid selection is copied into
 * UserInfoManager.CurrentUserInfo, and most actions start from the selected row.
 */
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GARNOVIA.Common;
using FenroRen.Cache;
using FenroRen.User.jsObj;
using FenroRen.User.Mananger;
using SolteVan.Ctrl;
using SolteVan.Windows;
using TelsaFen.Common;
using IsFitDomain.Const;
using JalneLix.Windows;

namespace JalneLix
{
    /// <summary>
    /// Users.xaml 的交互逻辑
    /// </summary>
    public partial class Users:UserControl
    {
        public Users()
        {
            InitializeComponent();
            Init();
        }

        #region 抽象私有方法库

        private void Init()
        {
            // Permissions are applied first, so IsAdmin is read before InitEvent calls
            // UserInfoManager.ResetInstance.
            UserPermissionContrl();
            InitEvent();
            cmbUserGroup.ItemsSource = UserGroupManager.Instance.UserGroups;
            // GetQueryConditon reads the combo's SelectedItem, so the first group is selected
            // before the first load.
            if (UserGroupManager.Instance.UserGroups.Count > 0) cmbUserGroup.SelectedValue = UserGroupManager.Instance.UserGroups[0].Id;
            // Runs after InitEvent has set the grid's condition and data hooks.
            grdUsers.LoadData();
        }

        private void InitEvent()
        {
            // Each search rebuilds the filter from the current field values, because LoadData goes
            // through GetQueryConditon again.
            btnSearch.Click += (sender, e) => { grdUsers.LoadData(); };
            UserInfoManager.ResetInstance();
            funcBar.F1_Action = AddUser;
            funcBar.F2_Action = EditUser;
            funcBar.F3_Action = UpdatePassword;
            funcBar.F4_Action = DeleteUser;
            funcBar.F5_Action = RelateMonitored;
            funcBar.F6_Action = RelationPermission;
            // F6 is collapsed for every user, whether IsAdmin is true or not.
            funcBar.F6_Visibility = Visibility.Collapsed;
            grdUsers.OnPageCondition = GetQueryConditon;
            grdUsers.OnPageLoadData = QueryUserData;
        }

        private void UserPermissionContrl()
        {
            // Permission rules for funcBar and btnSearch are looked up by the full type name of
            // UsersMenuCommand.
            PermissionManager.Instance.PermissionControl(typeof (UsersMenuCommand).FullName,new Control[]{funcBar,btnSearch});
            // Non-admins lose F1 and F3–F6, and F2 (edit) keeps whatever visibility
            // PermissionControl left it.
            if(!UserInfoManager.Instance.IsAdmin)
            {
                funcBar.F1_Visibility = Visibility.Collapsed;
                funcBar.F3_Visibility = Visibility.Collapsed;
                funcBar.F4_Visibility = Visibility.Collapsed;
                funcBar.F5_Visibility = Visibility.Collapsed;
                funcBar.F6_Visibility = Visibility.Collapsed;
            }
        }

        #endregion
        #region 事件
        
        private void grdUsers_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            // Edit opens only when the clicked element has a DataGridRow ancestor, so a
            // double-click elsewhere in the grid does nothing.
            if (VisualDependency.IsDependencyHasParent<DataGridRow>(e.OriginalSource as DependencyObject))
                EditUser();
        }

        // 重置
        private void btnReset_Click(object sender,RoutedEventArgs e)
        {
            // Reset only clears the filters and reselects the first group; the grid is not
            // reloaded until the next search.
            txtUserName.Text = String.Empty;
            txtRelaName.Text = String.Empty;
            txtPhone.Text = String.Empty;
            if (UserGroupManager.Instance.UserGroups.Count > 0) cmbUserGroup.SelectedValue = UserGroupManager.Instance.UserGroups[0].Id;
        }

        private void btnUpdatePassword_Click(object sender, RoutedEventArgs e)
        {
            var wnd = new UpdatePasswordWindow(1);
            wnd.ShowDialogExt();
        }

        private void grdUsers_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var selectedUserInfo = grdUsers.SelectedItem as JsUserInfomation;
            // Within this control, the selection reaches UserInfoManager only through this
            // property; a null selection is stored as null.
            UserInfoManager.Instance.CurrentUserInfo = selectedUserInfo;
        } 
        #endregion
        #region 方法库

        /// <summary>
        /// QueryCondition must be the JsUserInfomation that GetQueryConditon stored, or the cast
        /// throws.
        /// </summary>
        private IEnumerable QueryUserData(DataPageInfo pageInfo)
        {
            pageInfo.TotalNum = 0;
            // pageInfo.TotalNum is set from the returned list's count, so the grid sees every
            // user that matches the condition as one page.
            var users = UserInfoManager.Instance.QueryUsers((JsUserInfomation)pageInfo.QueryCondition);
            if (users != null)
            {
                var userList = new ObservableCollection<JsUserInfomation>();
                userList.AddRange(users);
                pageInfo.TotalNum = users.Count;
                return userList;
            }

            // On a null result the user sees an error, and the grid gets null with TotalNum left
            // at 0.
            MsgBox.Error(IsFitLanguageService.GetString("LNG_CustomKey2364"));
            return null;
        }

        private void AddUser()
        {
            var wnd = new UserWindow(EnumDef.Mode.Add);
            var result = wnd.ShowDialogExt();
            // The nullable dialog result counts as false when null, so the list reloads only after
            // a confirmed add.
            if(result??false)
                grdUsers.LoadData();
        }

        private void EditUser()
        {
            var selectuser = grdUsers.SelectedItem as JsUserInfomation;
            if(selectuser==null)
            {
                UIExtend.Tips(IsFitLanguageService.GetString("LNG_CustomKey2365"));
                return;
            }

            var wnd = new UserWindow(EnumDef.Mode.Edit);
            // Unlike AddUser, the grid is not reloaded after the edit dialog closes.
            wnd.ShowDialogExt();
        }

        private void DeleteUser()
        {
            var selectItem = grdUsers.SelectedItem as JsUserInfomation;
            if(selectItem==null)
            {
                UIExtend.Tips(IsFitLanguageService.GetString("LNG_CustomKey2366"));
                return;
            }

            if(MsgBox.Question(IsFitLanguageService.GetString("LNG_CustomKey2367")) == MessageBoxResult.Yes)
            {
                // A null error string means the delete succeeded.
                var err = UserInfoManager.Instance.DeleteUser(selectItem);
                if(err==null)
                {
                    // The row is removed from the bound collection instead of reloading the grid,
                    // and only if that collection still contains it.
                    var itemsSource = (grdUsers.ItemsSource as IList);
                    if (itemsSource.Contains(selectItem)) itemsSource.Remove(selectItem);
                }
                else
                {
                    MsgBox.Error(err);
                }
            }
        }

        private void UpdatePassword()
        {
            var selectValue = grdUsers.SelectedItem as JsUserInfomation;
            if(selectValue==null)
            {
                UIExtend.Tips(IsFitLanguageService.GetString("LNG_CustomKey2369"));
                return;
            }

            var wnd = new UpdatePasswordWindow(0);
            wnd.ShowDialogExt();
        }

        private void RelateMonitored()
        {
            var selectedUser = grdUsers.SelectedItem as JsUserInfomation;
            // With no selection this returns silently, while edit, delete and password show a tip.
            if (selectedUser == null) return;
            // A groupId of 0 or less means the user has no group, so there is nothing to link.
            if (selectedUser.groupId <= 0)
            {
                UIExtend.Tips(IsFitLanguageService.GetString("LNG_CustomKey2370"));
                return;
            }
            // The dialog opens with its select-all and monitored checkboxes disabled.
            var wnd = new RelationMonitoredWindow(selectedUser) {chkSelectAll = {IsEnabled=false},ChkMonitoredIsEnable=false};
            wnd.ShowDialogExt();
        }

        private void RelationPermission()
        {
            var selectedUser = grdUsers.SelectedItem as JsUserInfomation;
            if (selectedUser == null) return;
            if (selectedUser.groupId <= 0)
            {
                UIExtend.Tips(IsFitLanguageService.GetString("LNG_CustomKey2371"));
                return;
            }

            var wnd = new RelatePermissionWindow(selectedUser);
            wnd.ShowDialogExt();
        }

        /// <summary>
        /// Always returns true; empty text fields become empty strings after Trim.
        /// </summary>
        private bool GetQueryConditon(DataPageInfo pageInfo)
        {
            var queryInfo = new JsUserInfomation();
            queryInfo.userName = txtUserName.Text.Trim();
            var userGroup = cmbUserGroup.SelectedItem as DataTreeItem;

            // For example, Id 5 with a null ObjSource filters by companyId 5, and Id 5 with
            // ObjSource set filters by groupId 5.
            if (System.Convert.ToInt32(userGroup.Id) > 0)
            {
                if (userGroup.ObjSource == null)
                {
                    queryInfo.companyId = System.Convert.ToInt32(userGroup.Id);
                }
                else
                {
                    queryInfo.groupId = System.Convert.ToInt32(userGroup.Id);
                }
            }
            else
            {
                // An Id of 0 or less limits non-super-admins to their own company, while super
                // admins get no company or group filter.
                if (!UserInfoManager.Instance.IsSuperAdmin)
                    queryInfo.companyId = UserInfoManager.Instance.LoginUserDetail.companyId;
            }
            queryInfo.realName = txtRelaName.Text.Trim();
            queryInfo.phone = txtPhone.Text.Trim();

            pageInfo.QueryCondition = queryInfo;
            return true;
        }

        #endregion
    }
}
