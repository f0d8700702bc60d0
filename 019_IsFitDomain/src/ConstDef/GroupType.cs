namespace IsFitDomain.ConstDef
{
    /// <summary>
    /// 用户组类型
    /// </summary>
    public class GroupType
    {
        /// <summary>
        /// 超级管理员
        /// </summary>
        public const int SuperAdmin = 1;

        /// <summary>
        /// 管理员
        /// </summary>
        public const int Admin = 2;

        /// <summary>
        /// 普通用户
        /// </summary>
        public const int OrdinaryUser = 3;
    }
}
