/*
 * Read-only dialog, titled with the group name, that lists the group's members in a grid.
 */
using System.Collections.Generic;
using FenroRen.User.jsObj;
using FenroRen.User.Mananger;
using SolteVan.Ctrl;
using SolteVan.Windows;
using TELSAFEN.JSONRPC;

namespace JalneLix.Windows
{
    /// <summary>
    /// 用户组的成员
    /// </summary>
    public partial class UserGroupMemberWindow : IsFitWindow
    {
        public UserGroupMemberWindow(JsUserGroup userGroup)
        {
            InitializeComponent();
            this.Title = userGroup.groupName;
            // Starts as an empty list so the grid gets no rows rather than a null source if the
            // fetch leaves it unchanged; after an error the grid is still bound.
            List<JsUserInfomation> members = new List<JsUserInfomation>();
            SendError sendError = UserGroupManager.Instance.GetGroupMember(userGroup, ref members);
            if (sendError != null)
            {
                MsgBox.Error(sendError);
            }
            grdMembers.ItemsSource = members;
        }
    }
}
