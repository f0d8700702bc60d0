namespace FenroRen.ObjM.Manager
{
    /// <summary>
    /// 视频类
    /// </summary>
    public class IsVideo
    {
        /// <summary>
        /// 是否视频
        /// </summary>
        public bool isVideo { get; set; }

        /// <summary>
        /// 视频编号
        /// </summary>
        public int meteNo { get; set; }

        /// <summary>
        /// 视频meteId
        /// </summary>
        public string meteId { get; set; }

        /// <summary>
        /// 视频名字
        /// </summary>
        public string optionName { get; set; }

        /// <summary>
        /// meteNo starts at -1, a value below any real number, so an unfilled option can be told
        /// apart from one numbered 0.
        /// </summary>
        public IsVideo()
        {
            this.meteNo = -1;
            this.isVideo = false;
        }
    }
}
