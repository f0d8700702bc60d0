/*
 * Code-behind for the download list page; it only loads its XAML, and the list binds to the
 * DataContext.
 */
using System.Windows.Controls;

namespace EasyPEVideo.UI.Ctrl
{
    /// <summary>
    /// 下载管理页：列出 DataContext（VideoFileDownloadExVM）中的下载及其进度
    /// </summary>
    public partial class VideoFileDownloadListCtrl : UserControl
    {
        public VideoFileDownloadListCtrl()
        {
            InitializeComponent();
        }
    }
}
