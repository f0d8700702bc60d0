namespace EasyBusiness {
    using TelsaFen.Common;

    /// <summary>
    /// 错误等级
    /// </summary>
    public enum ErrorLevel {
        /// <summary>
        /// 正常
        /// </summary>
        [EnumDisplayName("正常")]
        Normal = 0,
        /// <summary>
        /// 严重
        /// </summary>
        [EnumDisplayName("严重")]
        Serious = 1,
        /// <summary>
        /// 重要
        /// </summary>
        [EnumDisplayName("重要")]
        Important = 2,
        /// <summary>
        /// 一般
        /// </summary>
        [EnumDisplayName("一般")]
        Common = 3,
    }

    /// <summary>
    /// 审核状态
    /// </summary>
    public enum AuditStatus {
        /// <summary>
        /// 未审核
        /// </summary>
        [EnumDisplayName("未审核")]
        NO = 0,
        /// <summary>
        /// 智能审核
        /// </summary>
        [EnumDisplayName("智能审核")]
        Intelligence = 1,
        /// <summary>
        /// 人工审核
        /// </summary>
        [EnumDisplayName("人工审核")]
        Artificial = 2,
    }

    /// <summary>
    /// 巡检间隔
    /// </summary>
    public enum InspectInterval {
        /// <summary>
        /// 每天定时巡检
        /// </summary>
        [EnumDisplayName("每天定时巡检")]
        Daily = 1,
        /// <summary>
        /// 巡检一次
        /// </summary>
        [EnumDisplayName("巡检一次")]
        Once = 2,
    }
}
