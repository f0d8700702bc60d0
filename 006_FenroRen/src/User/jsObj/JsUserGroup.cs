/*
 * Data contracts for user groups and their links to objects and permissions. The plural wrappers
 * carry a whole batch of link pairs so that one submission can send many of them, each pair
 * holding a group id and an object or permission id.
 */
using System.Collections.Generic;

namespace FenroRen.User.jsObj
{
    /// <summary>
    /// 用户组
    /// </summary>
    public class JsUserGroup
    {
        public int groupId { get; set; }

        public string groupName { get; set; }

        public int groupType { get; set; }

        public string groupExplain { get; set; }
    }

    /// <summary>
    /// 用户组关联的对象
    /// </summary>
    public class JsRelateObj
    {
        public int userGroupId { get; set; }

        public int objId { get; set; }
    }

    /// <summary>
    /// 一次提交的组关联对象
    /// </summary>
    public class JsRelateObjs
    {
        /// <summary>
        /// Not initialized, so it is null until the batch is assigned or deserialized.
        /// </summary>
        public List<JsRelateObj> ObjRelates { get; set; }
    }

    /// <summary>
    /// 用户或用户组关联的权限
    /// </summary>
    public class JsRelatePermission
    {
        public int userGroupId { get; set; }

        public int permissionId { get; set; }
    }

    /// <summary>
    /// 一次提交的组关联权限
    /// </summary>
    public class JsRelatePermissions
    {
        /// <summary>
        /// Not initialized either; a batch with no assigned list stays null, not empty.
        /// </summary>
        public List<JsRelatePermission> permissionRelates { get; set; }
    }
}
