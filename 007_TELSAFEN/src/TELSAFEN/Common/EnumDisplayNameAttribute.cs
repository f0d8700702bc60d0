/*
 * Attribute that holds a fixed display text for an enum member; each field can carry at most one,
 * and the text cannot change after construction.
 */
using System;

namespace TelsaFen.Common
{
    /// <summary>
    /// 枚举成员的显示名称
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public class EnumDisplayNameAttribute : Attribute
    {
        public EnumDisplayNameAttribute(string displayName)
        {
            this.DisplayName = displayName;
        }

        public string DisplayName { get; private set; }
    }
}
