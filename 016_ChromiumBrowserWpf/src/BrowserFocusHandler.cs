/*
 * Focus handler whose only effect is in OnSetFocus: returning true tells CefSharp to cancel the
 * browser taking focus, and the other two callbacks do nothing.
 */
using CefSharp;

namespace ChromiumBrowser.Wpf
{
    /// <summary>
    ///CefSharp浏览器组件焦点处理器
    /// </summary>
    public class BrowserFocusHandler : IFocusHandler
    {
        public void OnGotFocus()
        {
        }

        public bool OnSetFocus(CefFocusSource source)
        {
            return true;
        }

        public void OnTakeFocus(bool next)
        {
        }
    }
}
