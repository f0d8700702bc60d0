// Stand-in for the video player library's Windows Forms player (namespace Vlc.DotNet.Forms):
// a blank surface with no decoder behind it, so nothing it is asked to play ever opens.
using System;
using Vlc.DotNet.Core.Interops.Signatures;

namespace Vlc.DotNet.Forms
{
    public class VlcControl : System.Windows.Forms.Control
    {
        /// <summary>
        /// 播放器当前状态
        /// </summary>
        public MediaStates State { get; private set; }

        /// <summary>
        /// 播放媒体；没有解码器，媒体打不开，状态变为 Error
        /// </summary>
        public void Play(Uri uri)
        {
            this.State = MediaStates.Error;
        }
    }
}
