/*
 * Plain pair of settable strings with no behaviour.
 */
namespace FenroRen.CFG
{
    /// <summary>
    /// 触发类型：值与其显示名称。
    /// </summary>
    public class JsTimerTypeModel
    {
        public string value { get; set; }

        public string name { get; set; }
    }
}
