/*
 * A video chart has a current flag and can be told to play a given camera, replay, stop or become
 * current.
 */
namespace SolteVan.Ctrl
{
    public interface IVideoChart
    {
        bool IsCurrent { get; set; }
        /// <summary>
        /// 播放曲线视频指定的摄像机
        /// </summary>
        /// <param name="mete">预计展示的摄像机</param>
        void PlayVideoChart(FenroRen.ObjM.Model.MeteInstance mete);
        void Replay();
        void StopPlay();
        void SetCurrent();

    }
}
