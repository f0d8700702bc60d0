namespace SolteVan.Windows
{
    /// <summary>
    /// 独立窗体的登录
    /// </summary>
    public enum LoginType
    {
        /// <summary>
        /// 系统默认登录
        /// </summary>
        SystemLogin = 1,
        /// <summary>
        /// 视频配置登录
        /// </summary>
        ConfigLogin = 2
    }
}

namespace SolteVan.Ctrl
{
    /// <summary>
    /// Stored as a byte. The values start at 1, so 0 is not a defined mode.
    /// </summary>
    public enum PlayModel : byte
    {
        /// <summary>
        /// 播放中
        /// </summary>
        Playing = 1,
        /// <summary>
        /// 回放中
        /// </summary>
        Playback = 2,
        /// <summary>
        /// Pause of live playing, as opposed to PlaybackPause.
        /// </summary>
        VideoPause = 3,
        //回放暂停
        PlaybackPause = 4,
        //回放逐帧
        PlaybackFrame = 5,

        PlaybackStop = 6

    };
}
