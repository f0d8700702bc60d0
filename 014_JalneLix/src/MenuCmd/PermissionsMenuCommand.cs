/*
 * Menu command for permission management; supplies the title, a new list of the buttons it uses on
 * every read, and a new Permissions control on each CreateControl call.
 */
using System.Collections.Generic;

namespace JalneLix
{
    /// <summary>
    /// 权限管理（Permissions）
    /// </summary>
    public class PermissionsMenuCommand : JalneLixMenuCommand
    {
        protected override string Title
        {
            get { return "权限管理"; }
        }

        public override List<string> UINames
        {
            // 树功能栏 F1（增加）、F3（删除）、F4（刷新），详细信息功能栏 F1（保存）
            get { return new List<string> { "btnF1", "btnF3", "btnF4" }; }
        }

        protected override object CreateControl()
        {
            return new Permissions();
        }
    }
}
