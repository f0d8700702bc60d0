/*
 * Plain data holder with three settable properties; nothing is checked, so any of them may be
 * null.
 */
using System;

namespace IsFitDomain.Common
{
    /// <summary>
    /// 界面事件转成命令时交给命令的参数：事件的发送者、事件参数和绑定的命令参数
    /// </summary>
    public class ExCommandParameter
    {
        public object Sender { get; set; }

        public EventArgs Args { get; set; }

        public object Parameter { get; set; }
    }
}
