/*
 * Data contract for one permission record, whose pid ties a control permission to its menu. Every
 * new instance defaults its string fields to empty and its systemCode to the current system, so it
 * is listed by that system.
 */
namespace FenroRen.User.jsObj
{
    /// <summary>
    /// 权限：type 1 模块，2 菜单（className 为界面类），控件权限经 pid 挂在菜单下，code 为控件名或标签
    /// </summary>
    public class JsPermission
    {
        public int permissionId { get; set; }

        /// <summary>
        /// Parent permission id that hangs a control permission under its menu permission.
        /// </summary>
        public int pid { get; set; }

        public int type { get; set; }

        public string code { get; set; } = string.Empty;

        public string name { get; set; } = string.Empty;

        public string className { get; set; } = string.Empty;

        public string dllName { get; set; } = string.Empty;

        public string comment { get; set; } = string.Empty;

        /// <summary>
        /// 所属系统编号：新建的权限属本程序的系统（PermissionManager.SystemCode），服务器按它列出
        /// </summary>
        public string systemCode { get; set; } = Mananger.PermissionManager.SystemCode;
    }
}
