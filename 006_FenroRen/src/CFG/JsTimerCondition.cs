/*
 * Plain settable fields with the same names and types as JsTimerModel, so values can be copied
 * field by field between the two.
 */
namespace FenroRen.CFG
{
    /// <summary>
    /// 定时任务的编辑条件：编辑窗口读写的字段，与 JsTimerModel 同义。
    /// </summary>
    public class JsTimerCondition
    {
        public string id { get; set; }

        public string name { get; set; }

        public string type { get; set; }

        public string schedule_type { get; set; }

        public string schedule { get; set; }

        public int initialDelay { get; set; }

        public int enable { get; set; }
    }
}
