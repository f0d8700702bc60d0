// Stand-in for the browser engine: the arguments of the events a browser raises.
using System;

namespace CefSharp
{
    public class AddressChangedEventArgs : EventArgs
    {
        public AddressChangedEventArgs(string address)
        {
            Address = address;
        }

        public string Address { get; }
    }

    public class TitleChangedEventArgs : EventArgs
    {
        public TitleChangedEventArgs(string title)
        {
            Title = title;
        }

        public string Title { get; }
    }

    public class ConsoleMessageEventArgs : EventArgs
    {
        public ConsoleMessageEventArgs(string message, string source, int line)
        {
            Message = message;
            Source = source;
            Line = line;
        }

        public string Message { get; }

        public string Source { get; }

        public int Line { get; }
    }

    public class IsBrowserInitializedChangedEventArgs : EventArgs
    {
        public IsBrowserInitializedChangedEventArgs(bool isBrowserInitialized)
        {
            IsBrowserInitialized = isBrowserInitialized;
        }

        public bool IsBrowserInitialized { get; }
    }

    public class FrameLoadStartEventArgs : EventArgs
    {
        public FrameLoadStartEventArgs(string url)
        {
            Url = url;
        }

        public string Url { get; }
    }

    /// <summary>
    /// Empty in this stub, while the CefSharp FrameLoadEndEventArgs carries the frame, its URL and
    /// the HTTP status code.
    /// </summary>
    public class FrameLoadEndEventArgs : EventArgs
    {
    }

    public class LoadErrorEventArgs : EventArgs
    {
        public LoadErrorEventArgs(string failedUrl, CefErrorCode errorCode, string errorText)
        {
            FailedUrl = failedUrl;
            ErrorCode = errorCode;
            ErrorText = errorText;
        }

        public string FailedUrl { get; }

        public CefErrorCode ErrorCode { get; }

        public string ErrorText { get; }
    }

    /// <summary>
    /// Empty in this stub, while the CefSharp version reports IsLoading, CanGoBack and
    /// CanGoForward.
    /// </summary>
    public class LoadingStateChangedEventArgs : EventArgs
    {
    }

    public class StatusMessageEventArgs : EventArgs
    {
    }
}
