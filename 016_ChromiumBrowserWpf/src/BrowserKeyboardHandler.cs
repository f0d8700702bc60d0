/*
 * Routes raw key-down events from CefSharp's pre-key stage to an optional delegate, which lets the
 * host decide for each key whether the browser still receives it. OnKeyEvent always reports the
 * key as unhandled, so the later key stage runs normally.
 */
using CefSharp;
using System;

namespace ChromiumBrowser.Wpf
{
    /// <summary>
    /// CefSharp浏览器组件键盘处理器
    /// </summary>
    public class BrowserKeyboardHandler : IKeyboardHandler
    {
        /// <summary>
        /// Optional hook: when it returns true, the key counts as handled at the pre-key stage and
        /// CefSharp does not pass it on to the page.
        /// </summary>
        public Func<BrowserKeyEventArgs, bool> OnBrowserKeyDown;
        /// <summary>
        /// Key事件处理函数默认实现
        /// </summary>
        public bool OnKeyEvent(IWebBrowser browserControl, IBrowser browser, KeyType type, int windowsKeyCode, int nativeKeyCode,
            CefEventFlags modifiers, bool isSystemKey)
        {
            return false;
        }
        /// <summary>
        /// 预处理Key事件处理函数默认实现
        /// </summary>
        /// <param name="isKeyboardShortcut"></param>
        public bool OnPreKeyEvent(IWebBrowser browserControl, IBrowser browser, KeyType type, int windowsKeyCode, int nativeKeyCode,
            CefEventFlags modifiers, bool isSystemKey, ref bool isKeyboardShortcut)
        {
            // Only RawKeyDown is forwarded. Key-up and char events, and key-downs when no delegate
            // is set, fall through to false, and isKeyboardShortcut is left unchanged.
            if (type == KeyType.RawKeyDown)
            {
                if (OnBrowserKeyDown != null)
                {
                    var arg = new BrowserKeyEventArgs(browserControl, browser, type, windowsKeyCode, nativeKeyCode, modifiers, isSystemKey);
                    return OnBrowserKeyDown(arg);
                }
            }
            return false;
        }
    }
}
