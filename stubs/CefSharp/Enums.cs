// Stand-in for the browser engine: the enums its handlers and events carry.
using System;

namespace CefSharp
{
    public enum KeyType
    {
        RawKeyDown,
        KeyDown,
        KeyUp,
        Char
    }

    [Flags]
    public enum CefEventFlags
    {
        None = 0
    }

    public enum CefFocusSource
    {
        FocusSourceNavigation,
        FocusSourceSystem
    }

    public enum CefFileDialogMode
    {
        Open,
        OpenMultiple,
        OpenFolder,
        Save
    }

    /// <summary>
    /// Network error codes of a failed load.
    /// </summary>
    public enum CefErrorCode
    {
        None = 0,
        ConnectionRefused = -102,
        ConnectionFailed = -104,
        ConnectionTimedOut = -118
    }
}
