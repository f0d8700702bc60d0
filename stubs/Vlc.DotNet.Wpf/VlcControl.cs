// Stand-in for the video player library's WPF player (namespace Vlc.DotNet.Wpf): hosts the
// Windows Forms player, which the callers reach through MediaPlayer.
using System.Windows.Forms.Integration;

namespace Vlc.DotNet.Wpf
{
    public class VlcControl : WindowsFormsHost
    {
        public VlcControl()
        {
            this.MediaPlayer = new Vlc.DotNet.Forms.VlcControl();
            this.Child = this.MediaPlayer;
        }

        /// <summary>
        /// 承载的播放器
        /// </summary>
        public Vlc.DotNet.Forms.VlcControl MediaPlayer { get; }
    }
}
