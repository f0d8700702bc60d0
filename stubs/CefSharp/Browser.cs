// Stand-in for the browser engine: the browser, frame and page types that its handlers receive.
namespace CefSharp
{
    public interface IWebBrowser
    {
        bool Focus();
    }

    public interface IBrowser
    {
        IFrame MainFrame { get; }
    }

    public interface IFrame
    {
        void ExecuteJavaScriptAsync(string code, string scriptUrl, int startLine);
    }

    public interface IDomNode
    {
    }

    public class DownloadItem
    {
    }

    public interface IBeforeDownloadCallback
    {
    }

    public interface IDownloadItemCallback
    {
    }

    public interface IFileDialogCallback
    {
    }

    public interface IGeolocationCallback
    {
    }

    /// <summary>
    /// Area of a find match on the page.
    /// </summary>
    public struct Rect
    {
    }
}
