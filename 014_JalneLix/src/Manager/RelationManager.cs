/*
 * Static helpers that turn a user group's server relations into checkable lists for the UI and
 * write the checked ones back. Calls go through UserGroupManager and PermissionManager and return
 * the first SendError, null meaning success. Monitored objects come from the ObjCfgManager cache
 * and are matched to relations by id as text; permissions are built into a tree and walked
 * depth-first by Flatten.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using FenroRen.ObjM.Manager;
using FenroRen.ObjM.VM;
using FenroRen.User.jsObj;
using FenroRen.User.Mananger;
using JalneLix.Model;
using TELSAFEN.JSONRPC;

namespace JalneLix.Manager
{
    /// <summary>
    /// 用户组与监控对象、权限的关联
    /// </summary>
    public static class RelationManager
    {
        /// <summary>
        /// 登录用户可见的全部监控对象（按编号），组已关联的为勾选
        /// </summary>
        public static SendError GetRelateMonitoreds(int groupId, out List<ObjRelateMonitored> relateMonitoreds)
        {
            // The out list is created first, so callers get an empty list, not null, when the
            // request fails.
            relateMonitoreds = new List<ObjRelateMonitored>();
            List<JsRelateObj> relateObjs = null;
            SendError sendError = UserGroupManager.Instance.GetGroupRelateObjs(groupId, ref relateObjs);
            if (sendError != null)
            {
                return sendError;
            }
            // Server ids are numbers and cached ids strings, so both are compared as text.
            HashSet<string> relatedIds = new HashSet<string>(relateObjs.Select(item => item.objId.ToString()));
            Dictionary<string, ObjMonitoredVM> objs = ObjCfgManager.Instance.ObjWorthCache;
            // With no cache the list stays empty and the call still succeeds.
            if (objs != null)
            {
                // Sorting by length then text orders numeric ids numerically, e.g. "9" before
                // "10", as long as they have no leading zeros.
                foreach (ObjMonitoredVM obj in objs.Values.OrderBy(item => item.Id.Length).ThenBy(item => item.Id))
                {
                    relateMonitoreds.Add(new ObjRelateMonitored(obj.Model) { IsChecked = relatedIds.Contains(obj.Id) });
                }
            }
            return null;
        }

        /// <summary>
        /// 保存组关联的监控对象（勾选的），组内用户的监控对象随之更新为组的
        /// </summary>
        public static SendError SaveRelateMonitoreds(int groupId, IEnumerable<ObjRelateMonitored> relateMonitoreds)
        {
            List<JsRelateObj> group = new List<JsRelateObj> { new JsRelateObj { userGroupId = groupId } };
            // The ?? chain runs the second delete only if the first returned no error; both old
            // relation sets are cleared before saving so unchecked objects drop out.
            SendError sendError = UserGroupManager.Instance.delRelateObjs(group) ?? UserGroupManager.Instance.delGroupUsersRelateObjs(group);
            if (sendError != null)
            {
                return sendError;
            }
            // Ids must parse as int, otherwise int.Parse throws FormatException; an empty
            // selection leaves the group with no relations.
            List<JsRelateObj> relateObjs = relateMonitoreds.Where(item => item.IsChecked)
                .Select(item => new JsRelateObj { userGroupId = groupId, objId = int.Parse(item.ObjMonitored.Id) }).ToList();
            // Copying to the group's users runs only after the group's own relations were saved
            // without error.
            return UserGroupManager.Instance.SaveRelateObjs(relateObjs) ?? UserGroupManager.Instance.SaveGroupUsesRelateObjs(groupId.ToString());
        }

        /// <summary>
        /// 全部系统权限的树，relatePermissions 中的为勾选
        /// </summary>
        public static SendError GetPermissionTree(List<JsRelatePermission> relatePermissions, out ObservableCollection<ObjPermission> permissionTree)
        {
            List<JsPermission> permissions = null;
            SendError sendError = PermissionManager.Instance.LoadPermissions(ref permissions);
            // The tree is built even when loading failed, and that error is only returned at the
            // end.
            permissionTree = ObjPermission.CreatePermissionTree(permissions);
            // With null relations the IsChecked flags keep the values the tree was created with.
            if (relatePermissions != null)
            {
                HashSet<int> relatedIds = new HashSet<int>(relatePermissions.Select(item => item.permissionId));
                foreach (ObjPermission permission in Flatten(permissionTree))
                {
                    permission.IsChecked = relatedIds.Contains(permission.PermisionId);
                }
            }
            return sendError;
        }

        /// <summary>
        /// 树中勾选的权限编号
        /// </summary>
        public static List<int> GetCheckedPermissionIds(IEnumerable<ObjPermission> permissionTree)
        {
            return Flatten(permissionTree).Where(item => item.IsChecked).Select(item => item.PermisionId).ToList();
        }

        /// <summary>
        /// Yields each node before its children, depth-first, so every level of the tree is
        /// visited.
        /// </summary>
        private static IEnumerable<ObjPermission> Flatten(IEnumerable<ObjPermission> permissions)
        {
            foreach (ObjPermission permission in permissions)
            {
                yield return permission;
                foreach (ObjPermission child in Flatten(permission.Children))
                {
                    yield return child;
                }
            }
        }
    }
}
