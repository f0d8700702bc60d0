/*
 * Dialog that shows the permission tree with one user group's or one user's permissions checked,
 * and saves the checked set. Each constructor fetches that owner's related permissions and hands
 * them to ShowPermissions, which builds the tree through RelationManager. The confirm handler
 * collects the checked ids and saves them through the group or user manager. Exactly one of
 * userGroup and userInfo is set, and it picks the save path.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using FenroRen.User.jsObj;
using FenroRen.User.Mananger;
using JalneLix.Manager;
using JalneLix.Model;
using SolteVan.Ctrl;
using SolteVan.Windows;
using TELSAFEN.JSONRPC;

namespace JalneLix.Windows
{
    /// <summary>
    /// 为用户组（或用户）勾选关联的权限
    /// </summary>
    public partial class RelatePermissionWindow : IsFitWindow
    {
        private readonly JsUserGroup userGroup;
        private readonly JsUserInfomation userInfo;
        private ObservableCollection<ObjPermission> permissionTree;

        public RelatePermissionWindow(JsUserGroup userGroup)
        {
            InitializeComponent();
            this.userGroup = userGroup;
            List<JsRelatePermission> relatePermissions = null;
            SendError sendError = UserGroupManager.Instance.GetGroupRelatePermissions(userGroup.groupId, ref relatePermissions);
            this.ShowPermissions(sendError, relatePermissions);
        }

        public RelatePermissionWindow(JsUserInfomation userInfo)
        {
            InitializeComponent();
            this.userInfo = userInfo;
            List<JsRelatePermission> relatePermissions = null;
            SendError sendError = UserInfoManager.Instance.GetUerPermissions(userInfo.userId, ref relatePermissions);
            this.ShowPermissions(sendError, relatePermissions);
        }

        private void ShowPermissions(SendError sendError, List<JsRelatePermission> relatePermissions)
        {
            // The tree is built only if the fetch succeeded; after a fetch error permissionTree
            // stays null and the view gets no items.
            sendError = sendError ?? RelationManager.GetPermissionTree(relatePermissions, out this.permissionTree);
            if (sendError != null)
            {
                MsgBox.Error(sendError);
            }
            tvPermissions.ItemsSource = this.permissionTree;
        }

        private void btnConfirm_Click(object sender, RoutedEventArgs e)
        {
            // Without a loaded tree there is nothing to save, so confirm does nothing and the
            // dialog stays open.
            if (this.permissionTree == null)
            {
                return;
            }
            List<int> permissionIds = RelationManager.GetCheckedPermissionIds(this.permissionTree);
            SendError sendError;
            if (this.userGroup != null)
            {
                sendError = UserGroupManager.Instance.SaveRelatePermission(permissionIds
                    .Select(id => new JsRelatePermission { userGroupId = this.userGroup.groupId, permissionId = id }).ToList());
            }
            else
            {
                // The user branch parses userId as an integer, so a non-numeric id throws
                // FormatException here.
                sendError = UserInfoManager.Instance.SaveUserPermission(int.Parse(this.userInfo.userId), permissionIds);
            }
            if (sendError != null)
            {
                MsgBox.Error(sendError);
                return;
            }
            DialogResult = true;
        }
    }
}
