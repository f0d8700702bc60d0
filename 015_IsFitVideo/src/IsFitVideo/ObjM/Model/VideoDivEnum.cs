/*
 * Supported split-screen layouts, each value being its pane count, so casting 9 gives VideoDiv9.
 */
namespace IsFitVideo.ObjM.Model
{
    /// <summary>
    /// 视频画面分割：值为画面数（布局按钮的 Tag、轮巡的 Mode 直接转换为它）
    /// </summary>
    public enum VideoDivEnum
    {
        VideoDiv1 = 1,
        VideoDiv4 = 4,
        VideoDiv6 = 6,
        VideoDiv9 = 9,
        VideoDiv10 = 10,
        VideoDiv16 = 16,
        VideoDiv25 = 25,
        VideoDiv36 = 36
    }
}
