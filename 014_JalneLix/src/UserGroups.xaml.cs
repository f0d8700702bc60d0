/*
 * Backs the user-group management view: the function bar's keys start add, edit, delete,
 * member-list and monitored-relation actions, and the grid fetches its rows through two callbacks.
 * On each load the grid first calls GetQueryCondition, which packs the typed name, a group id (set
 * only for non-administrators) and paging values into QueryCondition. It then calls
 * QueryGroupData, which fills a cached SQL definition from that condition and reads JsUserGroup
 * rows from SQLite. The selected row drives the edit, delete, member and relation actions and is
 * also published to UserGroupManager.Instance.CurrentUserGroup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using FenroRen.User.Mananger;
using System.Linq;
using System.Collections.ObjectModel;
using FenroRen.User.jsObj;
using FenroRen.ManagerBase;
using TelsaFen.Common;
using IsFitDomain.Const;
using SolteVan.Ctrl;
using TELSAFEN;
using TELSAFEN.JSONRPC;
using JalneLix.Windows;
using SolteVan.Windows;

namespace JalneLix
{
    /// <summary>
    /// 用户组管理
    /// </summary>
    public partial class UserGroups : UserControl
    {
        #region 界面加载

        public UserGroups()
        {
            // InitializeComponent must run first, because InitEvent loads the grid at once and
            // GetQueryCondition reads txtGroupName during that load.
            InitializeComponent();
            DataContext = UserGroupManager.Instance;
            InitEvent();
            // Runs after the first load. The query is still limited for non-administrators,
            // because GetQueryCondition checks IsAdmin itself.
            UserPermissionContrl();
        }

        private void InitEvent()
        {
            funcBar.F1_Action = AddUserGroup;
            funcBar.F2_Action = EditUserGroup;
            funcBar.F3_Action = DeleteUserGroup;
            funcBar.F5_Action = SearchGroupMember;
            funcBar.F6_Action = RelationMonitored;
            funcBar.F7_Visibility = System.Windows.Visibility.Collapsed;
            grdUserGroup.OnPageCondition = GetQueryCondition;
            // The grid calls OnPageCondition before OnPageLoadData, so QueryGroupData always finds
            // the condition object built by GetQueryCondition.
            grdUserGroup.OnPageLoadData = QueryGroupData;

            //查询
            grdUserGroup.LoadData();
        }

        /// <summary>
        /// 用户权限
        /// </summary>
        private void UserPermissionContrl()
        {
            PermissionManager.Instance.PermissionControl(typeof(UserGroupsMenuCommand).FullName, funcBar);

            //如果不是超级管理员组，则隐藏操作按钮
            if (!UserInfoManager.Instance.IsAdmin)
            {
                // Hides the whole bar for non-administrators, whatever PermissionControl left
                // visible on it.
                funcBar.Visibility = Visibility.Collapsed;
            }
        }

        #endregion
            
        #region 查询

        /// <summary>
        /// grdUserGroup_MouseDoubleClick 查询网格双击
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void grdUserGroup_MouseDoubleClick(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // Editing starts only when the double click came from inside a DataGridRow, so clicks
            // on headers or empty grid space are ignored.
            if (VisualDependency.IsDependencyHasParent<DataGridRow>(e.OriginalSource as DependencyObject))
            {
                EditUserGroup();
            }
        }

        /// <summary>
        /// btnSearch_Click 按钮查询点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnSearch_Click(object sender, RoutedEventArgs e)
        {
            // Reloading runs GetQueryCondition again, so the current text in the name box is
            // picked up.
            grdUserGroup.LoadData();
        }

        /// <summary>
        /// btnReset_Click 重置按钮点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnReset_Click(object sender, RoutedEventArgs e)
        {
            //清空组名
            txtGroupName.Clear();
        }

        /// <summary>
        /// grdUserGroup_SelectionChanged 网格行选中变化事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void grdUserGroup_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            JsUserGroup jsobj = grdUserGroup.SelectedItem as JsUserGroup;
            // A click on an empty area or a non-group item makes the cast give null, which clears
            // CurrentUserGroup.
            UserGroupManager.Instance.CurrentUserGroup = jsobj;
        }

        /// <summary>
        /// QueryGroupData 查询用户组信息
        /// </summary>
        /// <param name="pageInfo"></param>
        /// <returns></returns>
        private IEnumerable QueryGroupData(DataPageInfo pageInfo)
        {
            // The lookup result replaces this default. Formatting below runs only if the lookup
            // leaves a non-empty string.
            string sql = "select 1 ret";
            SqlManager.Instance.SQLdefineCache.TryGetValue("GetGroupByIdorName", out sql);

            if (!string.IsNullOrEmpty(sql))
            {
                // The group placeholder takes the group id put into QueryCondition by
                // GetQueryCondition for a non-administrator, else the typed name, else "-1" for
                // every group.
                dynamic condition = pageInfo.QueryCondition;
                // Example: a non-administrator in group 5 gives "5". An administrator who typed
                // O'Neil gives "O''Neil", because single quotes are doubled before being placed
                // into the SQL text.
                sql = string.Format(sql, condition.groupId > 0 ? condition.groupId.ToString() : string.IsNullOrEmpty(condition.groupName) ? "-1" : condition.groupName.Replace("'", "''"));
            }

            List<JsUserGroup> lstUserGroup = SqliteOper.Instance.GetLstFromDB<JsUserGroup>(sql);

            // Only a non-empty result is wrapped in an ObservableCollection. This is the
            // collection that DeleteUserGroup later treats as an IList.
            if (lstUserGroup.Count > 0)
            {
                return new ObservableCollection<JsUserGroup>(lstUserGroup);
            }

            // With no rows, the total count is reset to zero and null is returned instead of an
            // empty collection.
            pageInfo.TotalNum = 0;
            return null;
        }

        /// <summary>
        /// GetQueryCondition 设置查询条件
        /// </summary>
        /// <param name="pageInfo"></param>
        /// <returns></returns>
        private bool GetQueryCondition(DataPageInfo pageInfo)
        {
            string groupName = txtGroupName.Text.Trim();
            int groupId = 0;

            if (!UserInfoManager.Instance.IsAdmin)
            {
                groupId = UserInfoManager.Instance.LoginUserDetail.groupId;
            }

            // QueryGroupData reads groupId and groupName through dynamic. If these property names
            // change, the lookup fails only at run time.
            var condition = new
            {
                groupName,
                groupId,
                pageInfo.PageSize,
                PageIndex = pageInfo.CurrentPage,
            };

            pageInfo.QueryCondition = condition;

            // Always returns true, so every load goes on to QueryGroupData.
            return true;
        }

        #endregion

        #region 功能菜单

        /// <summary>
        /// 查询选中分组下的用户成员
        /// </summary>
        private void SearchGroupMember()
        {
            JsUserGroup jsobj = grdUserGroup.SelectedItem as JsUserGroup;
            if (jsobj != null)
            {
                var frmGroupMember = new UserGroupMemberWindow(jsobj);
                // Passing true to ShowDialogExt opens the member window as a dialog for the
                // selected group. Nothing opens when no row is selected.
                frmGroupMember.ShowDialogExt(true);
            }
        }

        /// <summary>
        /// 增加用户分组
        /// </summary>
        private void AddUserGroup()
        {
            UserGroupWindow frmUserGroup = new UserGroupWindow(EnumDef.Mode.Add);
            bool? isResult = frmUserGroup.ShowDialogExt(true);

            // The grid reloads only when the dialog returned true. False or null leaves it
            // unchanged.
            if (isResult.GetValueOrDefault() && isResult.HasValue)
            {
                grdUserGroup.LoadData();
            }
        }

        /// <summary>
        /// 修改用户分组
        /// </summary>
        private void EditUserGroup()
        {
            JsUserGroup jsobj = grdUserGroup.SelectedItem as JsUserGroup;
            if (jsobj != null)
            {
                // The group is not passed to the window. The selection handler has already put the
                // selected row into UserGroupManager.Instance.CurrentUserGroup.
                var frmGroup = new UserGroupWindow(EnumDef.Mode.Edit);
                frmGroup.ShowDialogExt(true);
            }
        }

        #endregion

        #region 删除分组

        /// <summary>
        /// 删除选定组
        /// </summary>
        private void DeleteUserGroup()
        {
            JsUserGroup jsobj = grdUserGroup.SelectedItem as JsUserGroup;
            if (jsobj == null)
            {
                UIExtend.Tips(IsFitLanguageService.GetString("LNG_CustomKey2381"));
                return;
            }

            //默认组-超级管理员，不能被删除
            if (jsobj.groupName.ToLower().Equals("superadmin"))
            {
                // The superadmin group is refused in any letter case, because the name is
                // lower-cased before comparison.
                UIExtend.Tips(IsFitLanguageService.GetString("LNG_CustomKey2382"));
                return;
            }

            MessageBoxResult ret = MsgBox.Question(IsFitLanguageService.GetString("LNG_CustomKey2383"));
            if (ret != MessageBoxResult.Yes)
            {
                return;
            }

            //判断该组下是否有成员
            List<JsUserInfomation> lstJsUserInformation = new List<JsUserInfomation>();

            // Members are collected into the list through ref. Any member blocks the deletion, and
            // this check runs only after the user has confirmed.
            UserGroupManager.Instance.GetGroupMember(jsobj, ref lstJsUserInformation);
            if (lstJsUserInformation.Count > 0)
            {
                UIExtend.Tips(IsFitLanguageService.GetString("LNG_GroupHaveMembers"));
                return;
            }

            SendError ret1 = UserGroupManager.Instance.DeleteGroup(jsobj);
            // A non-null SendError means the delete failed. It is shown, and the grid and
            // relations are left untouched.
            if (ret1 != null)
            {
                MsgBox.Error(ret1);
                return;
            }

            var groups = grdUserGroup.ItemsSource as IList;
            // The row is removed from the bound collection in place, so the grid updates without a
            // new query. The Contains check avoids removing a row that is not there.
            if (groups.Contains(jsobj))
            {
                groups.Remove(jsobj);
            }
            List<JsRelateObj> delRelations = new List<JsRelateObj>();
            // objId 0 together with the group id identifies the relation records of this group
            // that are passed to delRelateObjs.
            JsRelateObj relationObj = new JsRelateObj() { objId = 0, userGroupId = jsobj.groupId };
            delRelations.Add(relationObj);
            UserGroupManager.Instance.delRelateObjs(delRelations);
            // The manager's UserGroups is set to null once the group and its relations are
            // removed.
            UserGroupManager.Instance.UserGroups = null;
        }

        #endregion

        #region 权限分配

        /// <summary>
        /// 为用户组分配权限
        /// </summary>
        private void RelatePermission()
        {
            JsUserGroup jsobj = grdUserGroup.SelectedItem as JsUserGroup;
            if (jsobj != null)
            {
                // Opens the permission window for the selected group. Nothing happens when no row
                // is selected.
                var frmGroup = new RelatePermissionWindow(jsobj);
                frmGroup.ShowDialogExt(true);
            }
        }

        /// <summary>
        /// 分配操作员关系
        /// </summary>
        private void RelationMonitored()
        {
            JsUserGroup jsobj = grdUserGroup.SelectedItem as JsUserGroup;
            if (jsobj != null)
            {
                // Opens the monitored-relation window for the selected group. Nothing happens when
                // no row is selected.
                var frmGroup = new RelationMonitoredWindow(jsobj);
                frmGroup.ShowDialogExt(true);
            }
        }

        #endregion
    }
}
