/*
 * Carries one console message from the browser to event handlers, with its text, its source and
 * its line number, all fixed at construction.
 */
using CefSharp;
using System;

namespace ChromiumBrowser.Wpf
{
    /// <summary>
    /// 在Chromium控件控制台输出时传递输出消息的事件
    /// </summary>
    public class BrowserConsoleMessageEventArgs : EventArgs
    {
        public int Line { get; }
        public string Message { get; }
        public string Source { get; }
        /// <summary>
        /// The arguments run message, source, line, which is not the order of the properties, so
        /// callers must pass the line number last.
        /// </summary>
        public BrowserConsoleMessageEventArgs(string message, string source, int line)
        {
            Line = line;
            Message = message;
            Source = source;
        }
    }
}
