/*
 * Captures a split-screen grid and the play control selected in it at construction; later
 * selection changes are not reflected, and a non-PlayCtrl selection gives null.
 */
using SolteVan.Ctrl;

namespace IsFitVideo.Ctrls
{
    /// <summary>
    /// 全屏窗口放大的视频画面：分屏网格与打开全屏时其选中的播放控件
    /// </summary>
    public class VideoUC
    {
        public VideoUC(FitGrid grid)
        {
            this.fitGrid = grid;
            this.CurrentSingleVideoCtrl = grid.GetCurrentElement() as PlayCtrl;
        }

        public FitGrid fitGrid { get; private set; }

        public PlayCtrl CurrentSingleVideoCtrl { get; private set; }
    }
}
