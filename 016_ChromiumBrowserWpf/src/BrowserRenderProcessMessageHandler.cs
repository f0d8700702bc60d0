/*
 * Render-process message handler with empty callbacks for JavaScript context creation and focused
 * DOM node changes, so neither notification causes any action here.
 */
using CefSharp;

namespace ChromiumBrowser.Wpf
{
    /// <summary>
    /// CefSharp浏览器组件进程消息处理器
    /// </summary>
    public class BrowserRenderProcessMessageHandler : IRenderProcessMessageHandler
    {
        public void OnContextCreated(IWebBrowser browserControl, IBrowser browser, IFrame frame)
        {
        }

        public void OnFocusedNodeChanged(IWebBrowser browserControl, IBrowser browser, IFrame frame, IDomNode node)
        {

        }
    }
}
