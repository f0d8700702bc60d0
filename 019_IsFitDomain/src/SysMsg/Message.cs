namespace IsFitDomain.SysMsg
{
    /// <summary>
    /// 消息类
    /// </summary>
    public class Message
    {
        /// <summary>
        /// 消息代码
        /// </summary>
        public int Code { get; set; }

        /// <summary>
        /// 消息名称
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// 消息内容
        /// </summary>
        public string Info { get; set; }

        /// <summary>
        /// 英文信息
        /// </summary>
        public string EnInfo { get; set; }
    }
}
