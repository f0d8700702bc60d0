/*
 * Nests small enums for edit actions, permission levels and user group kinds.
 */
namespace IsFitDomain.Const
{
    public class EnumDef
    {

        public enum Mode : byte
        {
            /// <summary>
            /// Edit actions start at 1, so 0 is not a valid member.
            /// </summary>
            Add = 0x01,
            Edit = 0x02,
            Delete = 0x03,
        }

        public enum PermissionType : byte
        {
            /// <summary>
            /// These members have no explicit values, so they run from 0 to 4 in declared order.
            /// </summary>
            Platform, Module, Menu, Button, Other  //Platform:平台  Module:模块  Menu:区域  Button:按钮  Other:其它
        }

        /// <summary>
        /// 用户组类型：1 超级管理员，2 管理员，其它为普通用户
        /// </summary>
        public enum GroupType
        {
            SuperAdmin = 1,
            NormalUser = 3,
        }
    }
}
