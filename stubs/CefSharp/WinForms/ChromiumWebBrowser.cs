// Stand-in for the browser engine's Windows Forms control: a blank area that fetches and renders
// nothing and runs no script. Loading an address reports the load the way the engine does
// (address changed, frame load start, frame load end), so the host's waiting state ends.
using System;
using System.Windows.Forms;

namespace CefSharp.WinForms
{
    public class ChromiumWebBrowser : Control, IWebBrowser
    {
        private readonly BlankBrowser browser = new BlankBrowser();
        private bool isBrowserInitialized;

        public ChromiumWebBrowser(string address)
        {
            Address = address;
        }

        public event EventHandler<FrameLoadEndEventArgs> FrameLoadEnd;
        public event EventHandler<LoadErrorEventArgs> LoadError;
        public event EventHandler<AddressChangedEventArgs> AddressChanged;
        public event EventHandler<ConsoleMessageEventArgs> ConsoleMessage;
        public event EventHandler<FrameLoadStartEventArgs> FrameLoadStart;
        public event EventHandler<IsBrowserInitializedChangedEventArgs> IsBrowserInitializedChanged;
        public event EventHandler<LoadingStateChangedEventArgs> LoadingStateChanged;
        public event EventHandler<StatusMessageEventArgs> StatusMessage;
        public event EventHandler<TitleChangedEventArgs> TitleChanged;

        public string Address { get; private set; }

        public IKeyboardHandler KeyboardHandler { get; set; }

        public IGeolocationHandler GeolocationHandler { get; set; }

        /// <summary>
        /// The browser starts when the control first gets its window, then loads the address
        /// given to the constructor.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            if (!isBrowserInitialized)
            {
                isBrowserInitialized = true;
                IsBrowserInitializedChanged?.Invoke(this, new IsBrowserInitializedChangedEventArgs(true));
                Load(Address);
            }
        }

        /// <summary>
        /// Key presses go to the keyboard handler first; a true answer consumes the key.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            bool isKeyboardShortcut = false;
            if (KeyboardHandler != null && KeyboardHandler.OnPreKeyEvent(this, browser, KeyType.RawKeyDown, e.KeyValue, e.KeyValue, CefEventFlags.None, false, ref isKeyboardShortcut))
            {
                e.Handled = true;
                return;
            }
            base.OnKeyDown(e);
        }

        public void Load(string url)
        {
            Address = url;
            AddressChanged?.Invoke(this, new AddressChangedEventArgs(url));
            FrameLoadStart?.Invoke(this, new FrameLoadStartEventArgs(url));
            FrameLoadEnd?.Invoke(this, new FrameLoadEndEventArgs());
        }

        /// <summary>
        /// The html is not rendered; the load is reported under the given address.
        /// </summary>
        public void LoadString(string html, string url)
        {
            Load(url);
        }

        /// <summary>
        /// No script engine runs here, so no object is bound.
        /// </summary>
        public void RegisterJsObject(string name, object objectToBind, bool camelCaseJavascriptNames)
        {
        }

        public void RegisterAsyncJsObject(string name, object objectToBind, bool camelCaseJavascriptNames)
        {
        }

        public IBrowser GetBrowser()
        {
            return browser;
        }

        /// <summary>
        /// There are no developer tools without the engine.
        /// </summary>
        public void ShowDevTools()
        {
        }

        private class BlankBrowser : IBrowser
        {
            public IFrame MainFrame { get; } = new BlankFrame();
        }

        /// <summary>
        /// The blank page runs no script.
        /// </summary>
        private class BlankFrame : IFrame
        {
            public void ExecuteJavaScriptAsync(string code, string scriptUrl, int startLine)
            {
            }
        }
    }
}
