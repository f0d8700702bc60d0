using System.Collections.Generic;

namespace IsFitDomain.Interface
{
    /// <summary>
    /// 权限控件操作类
    /// </summary>
    public interface IPermissionControlInfo
    {
        /// <summary>
        /// 类全名，包含命名空间
        /// </summary>
        string ClassName { get; }
        /// <summary>
        /// 类显示名称
        /// </summary>
        string ClassDisplayName { get; }
        /// <summary>
        /// 类所在程序集名称
        /// </summary>
        string AssemblyName { get; }
        /// <summary>
        /// 类所在程序集显示名称
        /// </summary>
        string AssemblyDisplayName { get; }
        /// <summary>
        /// The list comes back through a getter only, but callers can still change its contents.
        /// </summary>
        List<string> UINames { get; }
    }
}
