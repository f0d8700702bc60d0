/*
 * Holds patrol state for video: whether a patrol is running, exposed read-only by Partoling, and
 * the index of the video now playing.
 */
using IsFitVideo.ObjM.JsObj;
using IsFitVideo.ObjM.Model;
using System.Windows.Forms;

namespace IsFitVideo
{
    public class VideoPatrolManager
    {
        private VideoPatrolManager m_Instance;

        /// <summary>
        /// Creates the held instance on first read and returns that same one afterward.
        /// </summary>
        public VideoPatrolManager Instance
        {
            get 
            {
                if (m_Instance == null)
                {
                    m_Instance = new VideoPatrolManager();
                }
                return m_Instance;
            }
        }

        public bool Partoling
        {
            get 
            {
                return this.isPartoling;
            }
        }
        //当前播放的下标
        int startIndex;
        //巡检状态
        bool isPartoling;

        public VideoPatrolManager()
        {
        }
    }
}
