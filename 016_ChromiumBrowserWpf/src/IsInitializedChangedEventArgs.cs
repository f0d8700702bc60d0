/*
 * Carries the browser's new initialized flag to handlers of an event raised when that flag
 * changes, fixed at construction.
 */
using System;

namespace ChromiumBrowser.Wpf
{
    /// <summary>
    /// 是否初始化标志变化时传递标志状态参数的事件参数类
    /// </summary>
    public class IsInitializedChangedEventArgs : EventArgs
    {
        public bool IsBrowserInitialized { get; }
        public IsInitializedChangedEventArgs(bool isBrowserInitialized)
        {
            IsBrowserInitialized = isBrowserInitialized;
        }
    }
}
