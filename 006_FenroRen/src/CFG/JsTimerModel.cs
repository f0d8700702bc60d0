namespace FenroRen.CFG
{
    /// <summary>
    /// 定时任务：一行定时器列表。schedule_type 为 simple（间隔）、point（时间点，"s M H 日 月 周"）
    /// 或 cron，schedule 为对应的值；enable 为 0 表示暂停。
    /// </summary>
    public class JsTimerModel
    {
        public string id { get; set; }

        public string name { get; set; }

        /// <summary>
        /// System 或 Device
        /// </summary>
        public string type { get; set; }

        public string schedule_type { get; set; }

        public string schedule { get; set; }

        public int initialDelay { get; set; }

        public int enable { get; set; }
    }
}
