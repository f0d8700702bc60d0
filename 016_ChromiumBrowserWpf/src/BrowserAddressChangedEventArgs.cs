/*
 * Carries a browser's new address to handlers of an address-change event, as a string fixed at
 * construction.
 */
using CefSharp;
using System;

namespace ChromiumBrowser.Wpf
{
    /// <summary>
    /// 地址变化时,传递地址参数的事件
    /// </summary>
    public class BrowserAddressChangedEventArgs : EventArgs
    {
        public string Address { get; }
        public BrowserAddressChangedEventArgs(string address)
        {
            Address = address;
        }
    }
}
