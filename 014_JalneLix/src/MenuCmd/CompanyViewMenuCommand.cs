/*
 * Menu command that opens the company management view and lists its add, edit, delete and search
 * buttons for permission control.
 */
using System.Collections.Generic;
using JalneLix.Ctrl.Company;

namespace JalneLix
{
    /// <summary>
    /// 公司管理（CompanyView）
    /// </summary>
    public class CompanyViewMenuCommand : JalneLixMenuCommand
    {
        protected override string Title
        {
            get { return "公司管理"; }
        }

        public override List<string> UINames
        {
            // A new list on each read, so one caller's changes are not seen by others.
            get { return new List<string> { "btnAdd", "btnEdit", "btnDelete", "btnSearch" }; }
        }

        protected override object CreateControl()
        {
            return new CompanyView();
        }
    }
}
