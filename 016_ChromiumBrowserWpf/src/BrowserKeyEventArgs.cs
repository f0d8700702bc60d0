/*
 * Bundles every argument of one CefSharp key callback into a single object, so it can be handed to
 * one delegate, as the keyboard handler does for raw key-down events. All properties have public
 * setters, so a receiver may change them after construction.
 */
using CefSharp;
using System;

namespace ChromiumBrowser.Wpf
{
    /// <summary>
    /// 浏览器组件控制的键盘事件参数
    /// </summary>
    public class BrowserKeyEventArgs : EventArgs
    {
        public IWebBrowser BrowserControl { get; set; }

        public IBrowser Browser { get; set; }

        public KeyType KeyType { get; set; }

        /// <summary>
        /// Windows virtual key code, as opposed to the platform-native code in the next property.
        /// </summary>
        public int WindowsKeyCode { get; set; }

        public int NativeKeyCode { get; set; }

        public CefEventFlags Modifiers { get; set; }

        public bool IsSystemKey { get; set; }

        public BrowserKeyEventArgs(IWebBrowser browserControl, IBrowser browser, KeyType type, int windowsKeyCode, int nativeKeyCode,
            CefEventFlags modifiers, bool isSystemKey)
        {
            BrowserControl = browserControl;
            Browser = browser;
            KeyType = type;
            WindowsKeyCode = windowsKeyCode;
            NativeKeyCode = nativeKeyCode;
            Modifiers = modifiers;
            IsSystemKey = isSystemKey;
        }
    }
}
