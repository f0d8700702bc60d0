namespace IsFitDomain.Interface
{
    /// <summary>
    /// Members are get-only, so each report type sets these values in its own implementation.
    /// </summary>
    public interface IIsFitReport
    {
        /// <summary>
        /// 1-检验记录 2-模版报表
        /// </summary>
        int ReportCategory { get; }
        /// <summary>
        /// 报表类名称
        /// </summary>
        string ClassName { get; }
        /// <summary>
        /// 父亲ID
        /// </summary>
        string PId { get; }
        /// <summary>
        /// 报表名称
        /// </summary>
        string ReportName { get; }
        /// <summary>
        /// 报表相对位置
        /// </summary>
        string ReportFile { get; }
        /// <summary>
        /// 顺序
        /// </summary>
        int SortNub { get; }
    }
}
