/*
 * Shows a video board for pick-type metes. The player gets its mini style once, at construction.
 * After that, each data context change plays the current MeteInstance model, or stops playback
 * when there is none, and StopPlay lets a caller stop the player from outside.
 */
using SolteVan.Ctrl;
using FenroRen.Template.Model;

namespace ElvaDor.Board.Ctrls
{
    [System.ComponentModel.DesignTimeVisible(false)]
    public partial class VideoBoard : BaseBoardContent
    {
        public VideoBoard()
        {
            this.InitializeComponent();

            // The mini style is set once here, not on each data context change.
            this.ctrlVideoPlayer.SetMiniStyle();

            this.DataContextChanged += new System.Windows.DependencyPropertyChangedEventHandler(VideoBoard_DataContextChanged);
        }

        public override FenroRen.Template.Model.METETYPE MeteType
        {
            get { return FenroRen.Template.Model.METETYPE.PICK; }
        }

        public override string CtrlName
        {
            get
            {
                return "视频";
            }
        }

        private void VideoBoard_DataContextChanged(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            if (this.MeteInstance != null)
            {
                ctrlVideoPlayer.PlayVideoChart(MeteInstance.Model);
            }
            else
            {
                ctrlVideoPlayer.StopPlay();
            }
        }

        /// <summary>
        /// 停止播放
        /// </summary>
        public void StopPlay()
        {
            ctrlVideoPlayer.StopPlay();
        }
    }
}
