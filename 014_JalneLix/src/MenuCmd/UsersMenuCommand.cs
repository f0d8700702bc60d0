/*
 * Menu command for user management; supplies the title, a new list of six function buttons plus
 * the search button on every read, and a new Users control each call.
 */
using System.Collections.Generic;

namespace JalneLix
{
    /// <summary>
    /// 用户管理（Users）
    /// </summary>
    public class UsersMenuCommand : JalneLixMenuCommand
    {
        protected override string Title
        {
            get { return "用户管理"; }
        }

        public override List<string> UINames
        {
            // 功能栏 F1~F6 与查询按钮
            get { return new List<string> { "btnF1", "btnF2", "btnF3", "btnF4", "btnF5", "btnF6", "btnSearch" }; }
        }

        protected override object CreateControl()
        {
            return new Users();
        }
    }
}
