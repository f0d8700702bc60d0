/*
 * Load handler whose four callbacks are all empty, so none of them acts on any notification. They
 * cover frame load start and end, load errors and loading-state changes.
 */
using CefSharp;

namespace ChromiumBrowser.Wpf
{
    /// <summary>
    /// CefSharp浏览器组件加载处理器
    /// </summary>
    public class BrowserLoadHandler : ILoadHandler
    {
        public void OnFrameLoadEnd(IWebBrowser browserControl, FrameLoadEndEventArgs frameLoadEndArgs)
        {
        }

        public void OnFrameLoadStart(IWebBrowser browserControl, FrameLoadStartEventArgs frameLoadStartArgs)
        {

        }

        public void OnLoadError(IWebBrowser browserControl, LoadErrorEventArgs loadErrorArgs)
        {
        }

        public void OnLoadingStateChange(IWebBrowser browserControl, LoadingStateChangedEventArgs loadingStateChangedArgs)
        {
        }
    }
}
