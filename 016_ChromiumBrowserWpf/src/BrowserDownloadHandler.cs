using CefSharp;

namespace ChromiumBrowser.Wpf
{
    /// <summary>
    /// CefSharp浏览器组件下载处理器
    /// </summary>
    public class BrowserDownloadHandler : IDownloadHandler
    {
        /// <summary>
        /// 下载时默认执行函数
        /// </summary>
        /// <param name="browser"></param>
        /// <param name="downloadItem"></param>
        /// <param name="callback"></param>
        public void OnBeforeDownload(IBrowser browser, DownloadItem downloadItem, IBeforeDownloadCallback callback)
        {

        }
        /// <summary>
        /// 下载更新时默认执行函数
        /// </summary>
        /// <param name="browser"></param>
        /// <param name="downloadItem"></param>
        /// <param name="callback"></param>
        public void OnDownloadUpdated(IBrowser browser, DownloadItem downloadItem, IDownloadItemCallback callback)
        {

        }
    }
}
