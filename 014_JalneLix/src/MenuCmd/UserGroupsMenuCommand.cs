/*
 * Menu command for user group management; supplies the title, a new list of five button names on
 * every read, and a new UserGroups control on each CreateControl call.
 */
using System.Collections.Generic;

namespace JalneLix
{
    /// <summary>
    /// 用户组管理（UserGroups）
    /// </summary>
    public class UserGroupsMenuCommand : JalneLixMenuCommand
    {
        protected override string Title
        {
            get { return "用户组管理"; }
        }

        public override List<string> UINames
        {
            // 功能栏上有功能的按钮 F1~F3、F5、F6
            get { return new List<string> { "btnF1", "btnF2", "btnF3", "btnF5", "btnF6" }; }
        }

        protected override object CreateControl()
        {
            return new UserGroups();
        }
    }
}
