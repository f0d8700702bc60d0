namespace PelreTor.Model
{
    /// <summary>
    /// 录像关系的连接方式：按视频流 Profile 或按通道
    /// </summary>
    public enum CONNECTTYPE
    {
        Profile,
        Channel
    }

    /// <summary>
    /// 站点中可选的视频流（VideoId 为 "对象Id-测点Id"）
    /// </summary>
    public class StationVideoModel
    {
        public int ObjId { get; set; }

        public int MeteId { get; set; }

        public string VideoId { get; set; }

        public string DisplayeName { get; set; }
    }

    /// <summary>
    /// 录像器通道与其关联的视频流（RelateId 为 "对象Id-测点Id"）
    /// </summary>
    public class ChannelRelateVideo
    {
        public int ChannelNo { get; set; }

        public int ObjId { get; set; }

        public int MeteId { get; set; }

        public string RelateId { get; set; }
    }

    public enum ErrorType
    {
        /// <summary>
        /// 视频流未配置录像
        /// </summary>
        Warning,

        /// <summary>
        /// 同一录像器的通道号重复
        /// </summary>
        Error
    }

    /// <summary>
    /// 通道配置的检查结果，MsgId 为视频流的 "对象Id-测点别名"
    /// </summary>
    public class ChannelConfigMsg
    {
        public string MsgId { get; set; }

        public ErrorType Type { get; set; }

        public string Msg { get; set; }

        public override string ToString()
        {
            return Msg;
        }
    }
}
