/*
 * Takes over file dialogs from CefSharp: returning true from OnFileDialog reports the dialog as
 * handled, so CefSharp does not show its own file chooser, and the callback is never touched here.
 */
using CefSharp;
using System.Collections.Generic;

namespace ChromiumBrowser.Wpf
{
    /// <summary>
    /// CefSharp浏览器组件对话框处理器
    /// </summary>
    public class BrowserDialogHandler : IDialogHandler
    {
        public bool OnFileDialog(IWebBrowser browserControl, IBrowser browser, CefFileDialogMode mode, string title, string defaultFilePath, List<string> acceptFilters, int selectedAcceptFilter, IFileDialogCallback callback)
        {
            return true;
        }
    }
}
