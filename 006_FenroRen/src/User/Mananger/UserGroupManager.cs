/*
 * Manages user groups and what they are linked to. Group records, members and device relations
 * live in a local SQLite store. Each method there takes a named SQL template from SqlManager's
 * cache, fills its placeholders with string.Format (escaping text through EscapeSql) and runs it
 * through SqliteOper. Permission relations and AddRelateObjs go through the base class's remote
 * protocol calls instead. SQL methods return null on success and turn exceptions into NetErr,
 * while remote methods return NetErr as the request left it. UserGroups lazily builds a tree list
 * of groups headed by an "All" node.
 */
using FenroRen.CFG;
using FenroRen.Cache;
using FenroRen.ManagerBase;
using FenroRen.User.jsObj;
using System;
using System.Collections.Generic;
using System.Text;

namespace FenroRen.User.Mananger
{
    /// <summary>
    /// 用户组管理
    /// </summary>
    public class UserGroupManager : ManagerRemote
    {
        /// <summary>
        /// Created on first access. ResetInstance clears it, so the next access builds a manager
        /// with no cached UserGroups.
        /// </summary>
        private static UserGroupManager instance = null;
        public static UserGroupManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new UserGroupManager();
                }
                return instance;
            }
        }

        public static void ResetInstance()
        {
            instance = null;
        }

        private JsUserGroup currentUserGroup;
        public JsUserGroup CurrentUserGroup
        {
            get { return currentUserGroup; }
            // Each assignment calls Notify with the property name, even when the value is
            // unchanged.
            set
            {
                currentUserGroup = value;
                Notify("CurrentUserGroup");
            }
        }

        private List<DataTreeItem> userGroups;
        public List<DataTreeItem> UserGroups
        {
            get
            {
                // Built once on first read. Assigning null through the setter makes the next read
                // rebuild it from the database.
                if (userGroups == null)
                {
                    userGroups = GetTreeGroups();
                }
                return userGroups;
            }
            set
            {
                userGroups = value;
            }
        }


        public UserGroupManager()
        {
        }

        /// <summary>
        /// Doubles each single quote so a value can sit inside a quoted SQL literal; for example,
        /// O'Brien becomes O''Brien. Null passes through as null. Numbers formatted into templates
        /// do not go through this method.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        #region 用户组管理
        /// <summary>
        /// 装载用户组
        /// </summary>
        /// <param name="IdOrName">-1调用跟直接-1的逻辑不一样</param>
        /// <returns></returns>
        public List<JsUserGroup> LoadGroups(string IdOrName)
        {
            TelsaFen.Common.LogHelper.Info(this, "getjsUserGroupDateS1:" + DateTime.Now.ToString("yyyyMMddHHmmss"));
            string sql = "select 1 ret";
            // When the template is found, its {0} placeholder is replaced by the escaped IdOrName.
            SqlManager.Instance.SQLdefineCache.TryGetValue("GetGroupByIdorName", out sql);
            if (!string.IsNullOrEmpty(sql))
            {
                sql = string.Format(sql, EscapeSql(IdOrName));
            }
            TelsaFen.Common.LogHelper.Info(this, "getjsUserGroupDateS2:" + DateTime.Now.ToString("yyyyMMddHHmmss"));
            List<JsUserGroup> lstUserGroup = SqliteOper.Instance.GetLstFromDB<JsUserGroup>(sql);
            TelsaFen.Common.LogHelper.Info(this, "getjsUserGroupDateS3:" + DateTime.Now.ToString("yyyyMMddHHmmss"));
            return lstUserGroup;
        }

        /// <summary>
        /// 新增用户组
        /// </summary>
        /// <param name="userGroup"></param>
        /// <returns></returns>
        public TELSAFEN.JSONRPC.SendError AddGroup(JsUserGroup userGroup)
        {
            try
            {
                int groupId = userGroup.groupId;
                string groupName = userGroup.groupName;
                int groupType = userGroup.groupType;
                string groupExplain = userGroup.groupExplain;
                long retId = 0;
                string sql = string.Empty;
                // CreateUserGroup takes {0} the escaped name, {1} the type and {2} the escaped
                // explanation. groupId is not formatted in.
                SqlManager.Instance.SQLdefineCache.TryGetValue("CreateUserGroup", out sql);

                if (!string.IsNullOrEmpty(sql))
                {
                    sql = string.Format(sql, EscapeSql(groupName), groupType, EscapeSql(groupExplain));
                    retId = SqliteOper.Instance.Fun().RunCmd(sql);
                }

                // Returns null once the command runs without throwing, and also when no template
                // is found.
                return null;
            }
            catch (Exception exp)
            {
                // The exception is wrapped in a SendError, stored in NetErr so later reads see it,
                // and returned.
                NetErr = new TELSAFEN.JSONRPC.SendError(exp);
                return NetErr;
            }
        }

        /// <summary>
        /// 编辑用户组
        /// </summary>
        /// <param name="userGroup"></param>
        /// <returns></returns>
        public TELSAFEN.JSONRPC.SendError EditGroup(JsUserGroup userGroup)
        {
            try
            {
                int groupId = userGroup.groupId;
                string groupName = userGroup.groupName;
                int groupType = userGroup.groupType;
                string groupExplain = userGroup.groupExplain;
                long retId = 0;
                string sql = string.Empty;
                SqlManager.Instance.SQLdefineCache.TryGetValue("UpdateUserGroup", out sql);

                if (!string.IsNullOrEmpty(sql))
                {
                    // UpdateUserGroup takes {0} the id, {1} the escaped name, {2} the type and {3}
                    // the escaped explanation; the template must use this same order.
                    sql = string.Format(sql, groupId, EscapeSql(groupName), groupType, EscapeSql(groupExplain));
                    retId = SqliteOper.Instance.Fun().RunCmd(sql);
                }

                return null;
            }
            catch (Exception exp)
            {
                NetErr = new TELSAFEN.JSONRPC.SendError(exp);
                return NetErr;
            }
        }
        /// <summary>
        /// 删除用户组
        /// </summary>
        /// <param name="userGroup"></param>
        /// <returns></returns>
        public TELSAFEN.JSONRPC.SendError DeleteGroup(JsUserGroup userGroup)
        {
            try
            {
                int groupId = userGroup.groupId;
                
            
                long retId = 0;
                string sql = string.Empty;
                SqlManager.Instance.SQLdefineCache.TryGetValue("delUserGroupByGid", out sql);
        
                if (!string.IsNullOrEmpty(sql))
                {
                    // Deletes by group id alone, placed at {0}.
                    sql = string.Format(sql, groupId);
                    retId = SqliteOper.Instance.Fun().RunCmd(sql);
                }

                return null;
            }
            catch (Exception exp)
            {
                NetErr = new TELSAFEN.JSONRPC.SendError(exp);
                return NetErr;
            }
        }
        #endregion

        #region 用户组中包含用户设置
        /// <summary>
        /// 根据用户组编号获取拥有的人
        /// </summary>
        /// <param name="userGroup"></param>
        /// <param name="lstUsers"></param>
        /// <returns></returns>
        public TELSAFEN.JSONRPC.SendError GetGroupMember(JsUserGroup userGroup, ref List<JsUserInfomation> lstUsers)
        {
            try
            {

                string sql = string.Empty;
                SqlManager.Instance.SQLdefineCache.TryGetValue("GetUserByUserGroupID", out sql); 

                if (!string.IsNullOrEmpty(sql))
                {
                    // {0} is the group id. The query result replaces lstUsers through ref; a
                    // failure before that point leaves lstUsers untouched and is returned as
                    // NetErr.
                    sql = string.Format(sql, userGroup.groupId);
                }

           
                List<JsUserInfomation> lstUserGroup = SqliteOper.Instance.GetLstFromDB<JsUserInfomation>(sql);
                lstUsers = lstUserGroup;
                return null;
            }
            catch (Exception exp)
            {
                NetErr = new TELSAFEN.JSONRPC.SendError(exp);
                return NetErr;
            }
        }
        #endregion

        #region 用户组中关联对象设置
        /// <summary>
        /// 获取此用户群关联的设备集合
        /// </summary>
        /// <param name="groupId"></param>
        /// <param name="lstUserObjs"></param>
        /// <returns></returns>
        public TELSAFEN.JSONRPC.SendError GetGroupRelateObjs(int groupId, ref List<JsRelateObj> lstUserObjs)
        {
            try
            {


                string sql = string.Empty;
                SqlManager.Instance.SQLdefineCache.TryGetValue("GetGroupDeviceByGid", out sql);

                if (!string.IsNullOrEmpty(sql))
                {
                    sql = string.Format(sql, groupId);
                }


                List<JsRelateObj> lstUserGroup = SqliteOper.Instance.GetLstFromDB<JsRelateObj>(sql);
                // An empty result becomes a new empty list. A null result would throw at Count and
                // be reported through the catch, so on success the caller gets a non-null list.
                if (lstUserGroup.Count > 0)
                {
                    lstUserObjs = lstUserGroup;
                }
                else
                {
                    lstUserObjs = new List<JsRelateObj>();
                }
                return null;
            }
            catch (Exception exp)
            {
                NetErr = new TELSAFEN.JSONRPC.SendError(exp);
                return NetErr;
            }
        }

        #region 用户组关联权限
        /// <summary>
        /// 获取此用户群关联的
        /// </summary>
        /// <param name="groupId"></param>
        /// <param name="lstUserPermissions"></param>
        /// <returns></returns>
        public TELSAFEN.JSONRPC.SendError GetGroupRelatePermissions(int groupId, ref List<JsRelatePermission> lstUserPermissions)
        {
            // A remote read. For example, groupId 5 with SystemCode "CS_Base_System" requests
            // USERGROUP_RESOURCE + "Permissions/5?SystemCode=CS_Base_System", so
            // PermissionManager.SystemCode should be set first.
            lstUserPermissions = GetProtocol<object, List<JsRelatePermission>>(CFG.ParamManager.USERGROUP_RESOURCE + "Permissions/" + groupId + "?SystemCode=" + PermissionManager.SystemCode);
            return NetErr;
        }

        /// <summary>
        /// 保存群的关联权限
        /// </summary>
        /// <param name="lstRelatePermissions"></param>
        /// <returns></returns>
        public TELSAFEN.JSONRPC.SendError SaveRelatePermission(List<JsRelatePermission> lstRelatePermissions)
        {
            // The list is wrapped in JsRelatePermissions as permissionRelates and sent through
            // EditProtocol to the "RelatePermission" path.
            JsRelatePermissions userObjs = new JsRelatePermissions()
            {
                permissionRelates=lstRelatePermissions
            };

            EditProtocol<JsRelatePermissions, string>(CFG.ParamManager.USERGROUP_RESOURCE + "RelatePermission", userObjs);
            return NetErr;
        }


        #endregion
        /// <summary>
        /// 删除群的关联设备
        /// </summary>
        /// <param name="lstRelateObjs"></param>
        /// <returns></returns>
        public TELSAFEN.JSONRPC.SendError delRelateObjs(List<JsRelateObj> lstRelateObjs)
        {
            try
            {
                // An empty list does nothing and returns null.
                if (lstRelateObjs.Count > 0)
                {
                    string sql = string.Empty;
                    SqlManager.Instance.SQLdefineCache.TryGetValue("delGroupDeviceRela", out sql);

                    // Only the first element's userGroupId is formatted into the template, at {0};
                    // the other elements do not affect the command.
                    JsRelateObj p = lstRelateObjs[0];
                    int objId = p.objId;
                    int userGroupId = p.userGroupId;
                    long retId = -1;

                    if (!string.IsNullOrEmpty(sql))
                    {
                        sql = string.Format(sql, userGroupId);
                        retId = SqliteOper.Instance.Fun().RunCmd(sql);
                    }
                }
                return null;
            }
            catch (Exception exp)
            {
                NetErr = new TELSAFEN.JSONRPC.SendError(exp);
                return NetErr;
            }
        }

        /// <summary>
        /// 保存群的关联设备
        /// </summary>
        /// <param name="lstRelateObjs"></param>
        /// <returns></returns>
        public TELSAFEN.JSONRPC.SendError SaveRelateObjs(List<JsRelateObj> lstRelateObjs)
        {
            try
            {
                if (lstRelateObjs.Count > 0)
                {
                    string sql = string.Empty;
                    string sqlOri = string.Empty;
                    SqlManager.Instance.SQLdefineCache.TryGetValue("SaveGroupDeviceRela", out sqlOri);
                    sql = sqlOri;
                    // Runs one insert per element, with {0} the element's userGroupId and {1} its
                    // objId. An exception leaves the loop, so later elements are not run, and
                    // NetErr is returned.
                    foreach (JsRelateObj  p in lstRelateObjs)
                    {
                        int objId = p.objId;
                        int userGroupId = p.userGroupId;
                        long retId = 0;

                        // Without the template the loop still runs but issues nothing, and null is
                        // still returned.
                        if (!string.IsNullOrEmpty(sqlOri))
                        {
                            sql = string.Format(sqlOri, p.userGroupId, objId);
                            retId = SqliteOper.Instance.Fun().RunCmd(sql);
                        }

                    }
                }
                return null;
            }
            catch (Exception exp)
            {
                NetErr = new TELSAFEN.JSONRPC.SendError(exp);
                return NetErr;
            }
        }

         /// <summary>
        /// 删除群下面的用户对应的设备
        /// </summary>
        /// <param name="lstRelateObjs"></param>
        /// <returns></returns>
        public TELSAFEN.JSONRPC.SendError delGroupUsersRelateObjs(List<JsRelateObj> lstRelateObjs)
        {
            try
            {
                if (lstRelateObjs.Count > 0)
                {
                    string sql = string.Empty;
                    SqlManager.Instance.SQLdefineCache.TryGetValue("DelGroupUserDeviceRela", out sql);

                    // Same pattern as delRelateObjs but with the DelGroupUserDeviceRela template:
                    // only the first element's userGroupId is formatted in, at {0}.
                    JsRelateObj p = lstRelateObjs[0];
                    int objId = p.objId;
                    int userGroupId = p.userGroupId;
                    long retId = -1;

                    if (!string.IsNullOrEmpty(sql))
                    {
                        sql = string.Format(sql, userGroupId);
                        retId = SqliteOper.Instance.Fun().RunCmd(sql);
                    }

                }
                return null;
            }
            catch (Exception exp)
            {
                NetErr = new TELSAFEN.JSONRPC.SendError(exp);
                return NetErr;
            }
           
        }

        /// <summary>
        /// 保存群下面的人员对应的设备
        /// </summary>
        /// <param name="groupId"></param>
        /// <returns></returns>
        public TELSAFEN.JSONRPC.SendError SaveGroupUsesRelateObjs(string groupId)
        {
            try
            {
                // A null or empty groupId does nothing. Otherwise the escaped id fills {0} of
                // SaveGroupUserDeviceRela.
                if (!string.IsNullOrEmpty(groupId))
                {
                    string sql = string.Empty;
                    string sqlOri = string.Empty;
                    SqlManager.Instance.SQLdefineCache.TryGetValue("SaveGroupUserDeviceRela", out sqlOri);
                    sql = sqlOri;
                    long retId = 0;

                    if (!string.IsNullOrEmpty(sqlOri))
                    {
                        sql = string.Format(sqlOri, EscapeSql(groupId));
                        retId = SqliteOper.Instance.Fun().RunCmd(sql);
                    }
                }
                return null;
            }
            catch (Exception exp)
            {
                NetErr = new TELSAFEN.JSONRPC.SendError(exp);
                return NetErr;
            }
        }

        /// <summary>
        /// 保存群的关联设备
        /// </summary>
        /// <param name="lstRelateObjs"></param>
        /// <returns></returns>
        public TELSAFEN.JSONRPC.SendError AddRelateObjs(List<JsRelateObj> lstRelateObjs)
        {
            // Unlike SaveRelateObjs, this sends the list to the server, wrapped as ObjRelates, to
            // the "addRelateObj" path through EditProtocol, and reports the base class's NetErr.
            JsRelateObjs userObjs = new JsRelateObjs()
            {
                ObjRelates=lstRelateObjs
            };

            EditProtocol<JsRelateObjs, string>(CFG.ParamManager.USERGROUP_RESOURCE + "addRelateObj", userObjs);
            return NetErr;
        }


        #endregion


        #region 用户组数据集合 赞时作废
        /// <summary>
        /// 构造登录用户的组集合
        /// </summary>
        /// <returns></returns>
        private Dictionary<int, JsUserGroup> GetLoginUserGroups()
        {
            // Loads with "-1" and keys the groups by groupId; when ids repeat, the first row wins.
            List<JsUserGroup> lstGroup = LoadGroups("-1");
            Dictionary<int, JsUserGroup> dicGroups = new Dictionary<int, JsUserGroup>();
            if (lstGroup.Count > 0)
            {
                foreach (JsUserGroup p in lstGroup)
                {
                    if (!dicGroups.ContainsKey(p.groupId))
                    {
                        dicGroups.Add(p.groupId, p);
                    }
                }
            }

            return dicGroups;
        }

        /// <summary>
        /// 初始化树形结构数据
        /// </summary>
        /// <returns></returns>
        private List<DataTreeItem> GetTreeGroups()
        {
            List<DataTreeItem> lstGroups = new List<DataTreeItem>();
            Dictionary<int, JsUserGroup> dicGroups = GetLoginUserGroups();

            // The first node is the "All" root, with id "0", a localized label and no group
            // object. Each group then follows as a node whose id is the groupId as text, whose
            // label is the groupName and whose data is the JsUserGroup itself.
            lstGroups.Add(new DataTreeItem(null, "0", TelsaFen.Common.IsFitLanguageService.GetString("LNG_All"), null, DataTreeType.UserGroup));
            if (dicGroups.Count > 0)
            {
               
                DataTreeItem item;
                foreach (JsUserGroup ug in dicGroups.Values)
                {
                    item = new DataTreeItem(null, ug.groupId.ToString(), ug.groupName, ug, DataTreeType.UserGroup);
                    lstGroups.Add(item);
                }
            }

            return lstGroups;
        }
        #endregion
    }
}
