/*
 * Implements CefSharp's find handler with an empty OnFindResult, so find-in-page results arrive
 * here and cause no action.
 */
using CefSharp;

namespace ChromiumBrowser.Wpf
{
    /// <summary>
    /// CefSharp浏览器组件查找处理器
    /// </summary>
    public class BrowserFindHandler : CefSharp.IFindHandler
    {
        public void OnFindResult(IWebBrowser browserControl, IBrowser browser, int identifier, int count, Rect selectionRect, int activeMatchOrdinal, bool finalUpdate)
        {

        }
    }
}
