/*
 * Plain data holder with no behaviour; triggerType and timerId are the keys from which the display
 * fields are looked up.
 */
namespace FenroRen.CFG
{
    /// <summary>
    /// 定时规则：由触发类型与定时器触发。triggerTypeStr、triggerName 为显示用的名称，
    /// 由触发类型列表和定时器列表填入。
    /// </summary>
    public class JsRuleModel
    {
        public string ruleName { get; set; }

        public string triggerType { get; set; }

        public string triggerTypeStr { get; set; }

        public string timerId { get; set; }

        public string triggerName { get; set; }
    }
}
