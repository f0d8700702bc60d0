namespace PelreTor.Model
{
    /// <summary>
    /// 监控关系 之 类型
    /// </summary>
    public enum RelationType : byte
    {
        /// <summary>
        /// 显示
        /// </summary>
        View = 1,

        /// <summary>
        /// 连接
        /// </summary>
        Connection = 2,

        /// <summary>
        /// 视频
        /// </summary>
        Video = 3,

        /// <summary>
        /// 存储
        /// </summary>
        Storage = 4
    }
}
