/*
 * Contract for a video screen: its channel, its play state and the image that frames are drawn
 * into.
 */
using System.Windows.Controls;
using FenroRen.ObjM.Model;

namespace FenroRen.GUI.CTRL
{
    /// <summary>
    /// 播放视频的画面
    /// </summary>
    public interface IVideoScreen
    {
        VideoChannel VideoChannel { get; set; }

        bool currentPlayState { get; set; }

        /// <summary>
        /// 画面上显示视频帧的图像
        /// </summary>
        Image GetImageForPlay();
    }
}
