/*
 * Holds one collection that is created once and never replaced, so a view bound to
 * VideoFileDownloadExList sees each download added to it.
 */
using System.Collections.ObjectModel;

namespace EasyPEVideo.Model
{
    /// <summary>
    /// 下载管理页的数据：本视图发起的所有录像下载
    /// </summary>
    public class VideoFileDownloadExVM
    {
        private readonly ObservableCollection<VideoFileDownloadEx> m_VideoFileDownloadExList = new ObservableCollection<VideoFileDownloadEx>();

        public ObservableCollection<VideoFileDownloadEx> VideoFileDownloadExList
        {
            get { return m_VideoFileDownloadExList; }
        }
    }
}
