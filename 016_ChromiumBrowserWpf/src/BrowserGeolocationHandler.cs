/*
 * Geolocation handler for CefSharp that ignores cancel notifications and answers every permission
 * request with true.
 */
using CefSharp;

namespace ChromiumBrowser.Wpf
{
    /// <summary>
    /// CefSharp浏览器组件地理定位处理器
    /// </summary>
    public class BrowserGeolocationHandler : IGeolocationHandler
    {
        /// <summary>
        /// 取消定位权限命令
        /// </summary>
        public void OnCancelGeolocationPermission(IWebBrowser browserControl, IBrowser browser, int requestId)
        {
        }

        /// <summary>
        /// 请求定位权限
        /// </summary>
        public bool OnRequestGeolocationPermission(IWebBrowser browserControl, IBrowser browser, string requestingUrl, int requestId, IGeolocationCallback callback)
        {
            // Returning true keeps the request waiting on its callback instead of cancelling it at
            // once, and this method does not invoke that callback.
            return true;
        }
    }
}
