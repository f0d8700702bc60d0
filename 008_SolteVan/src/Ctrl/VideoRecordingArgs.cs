/*
 * Holds localized playback status strings, looked up once when PlayVideoMsg's statics are
 * initialized, and two EventArgs types: one carries a free-form type string and the other a
 * confirmed time.
 */
using System;

namespace SolteVan.Ctrl
{
    public class PlayVideoMsg
    {
        //图片加载中
        public static string PlayMsg = TelsaFen.Common.IsFitLanguageService.GetString("LNG_CustomKey230");
        //当前录像文件在后台播放
        public static string PlaybackMsg = TelsaFen.Common.IsFitLanguageService.GetString("LNG_CustomKey240");
    }

    public class VideoRecordingArgs : EventArgs
    {
        public string Type { get; set; }

        public VideoRecordingArgs(string type)
        {
            this.Type = type;
        }
    }

    public class ComfirmTimeArgs : EventArgs
    {
        public DateTime ComfirmTime { get; set; }
        public ComfirmTimeArgs(DateTime dt)
        {
            this.ComfirmTime = dt;
        }
    }
}
