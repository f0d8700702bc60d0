/*
 * Marks a member with a flag saying whether it is ignored and kept out of configuration display.
 */
using System;

namespace IsFitDomain.Attribute
{
    public class IgnoreConfigurationAttribute : System.Attribute
    {
        /// <summary>
        /// 是否忽略，不显示在配置
        /// </summary>
        public bool IsIgnore { get; set; }

        public IgnoreConfigurationAttribute(bool isIgnore)
        {
            this.IsIgnore = isIgnore;
        }

    }
}
