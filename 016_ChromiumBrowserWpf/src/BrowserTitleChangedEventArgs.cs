/*
 * Carries a browser's new page title to handlers of a title-change event, as a string fixed at
 * construction.
 */
using CefSharp;
using System;

namespace ChromiumBrowser.Wpf
{
    /// <summary>
    /// 标题变化时,传递标题参数的事件
    /// </summary>
    public class BrowserTitleChangedEventArgs : EventArgs
    {
        public string Title { get; }
        public BrowserTitleChangedEventArgs(string title)
        {
            Title = title;
        }
    }
}
