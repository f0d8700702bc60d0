/*
 * Supplies permission type names for a picker, building a new list on each read with the names
 * ordered by their enum values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IsFitDomain.Const;

namespace JalneLix.Model
{
    /// <summary>
    /// 权限类型的选项，下标即类型值（EnumDef.PermissionType）
    /// </summary>
    public static class PermissionTypeItem
    {
        public static List<string> PermissionTypes
        {
            get { return Enum.GetNames(typeof(EnumDef.PermissionType)).ToList(); }
        }
    }
}
