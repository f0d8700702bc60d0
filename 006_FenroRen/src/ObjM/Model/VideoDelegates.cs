/*
 * Callback signatures for video playback: stream statistics, errors with a code and text, a retry
 * request after a stall, and extra decoder data.
 */
namespace FenroRen.ObjM.Model
{
    /// <summary>
    /// 码率、帧率、丢包率
    /// </summary>
    public delegate void VideoInfoNotifyDelegate(int bitRate, int frameRate, double lostRate);

    public delegate void VideoErrorDelegate(int errorCode, string errorText);

    /// <summary>
    /// 视频停滞后重新请求
    /// </summary>
    public delegate void VideoRetryDelegate();

    /// <summary>
    /// 视频附加信息（解码器回调的数据、类型、长度）
    /// </summary>
    public delegate void VideoAdditionComeDelegate(byte[] buffer, int type, int size);
}
