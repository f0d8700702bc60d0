/*
 * Hosts a CefSharp WinForms browser inside a WPF user control. The first instance initializes Cef
 * for the whole process. Each instance then builds a ChromiumWebBrowser inside a hosted WinForms
 * panel, wires its events and keyboard handler, and shows a waiting overlay until a frame finishes
 * loading. Browser events can arrive on threads other than the UI thread, so they are re-raised
 * through the control's own events via Dispatcher.Invoke, some with converted argument types.
 * Public methods pass loads, script bindings and script execution to the inner browser, while
 * intercepted key codes drive reload, full screen and developer tools.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using CefSharp;
using CefSharp.WinForms;

namespace ChromiumBrowser.Wpf
{
    /// <summary>
    /// WpfChromBrowser.xaml 的交互逻辑
    /// </summary>
    public partial class WpfChromBrowser : UserControl
    {
        /// <summary>
        /// Each of these events is raised on the control's dispatcher thread, and only when at
        /// least one handler is attached at the moment the browser event fires.
        /// </summary>
        public event EventHandler<BrowserAddressChangedEventArgs> AddressChanged;
        public event EventHandler<BrowserConsoleMessageEventArgs> ConsoleMessage;
        public event EventHandler<IsInitializedChangedEventArgs> IsBrowserInitializedChanged;
        public event EventHandler<BrowserTitleChangedEventArgs> TitleChanged;
        public event EventHandler<FrameLoadEndEventArgs> FrameLoadEnd;
        public event EventHandler<FrameLoadStartEventArgs> FrameLoadStart;
        public event EventHandler<LoadingStateChangedEventArgs> LoadingStateChanged;
        public event EventHandler<StatusMessageEventArgs> StatusMessage;
        public event EventHandler<LoadErrorEventArgs> LoadError;

        /// <summary>
        /// Holds the last URL requested through the url constructor or LoadUrl. Key code 116
        /// reloads this value rather than the browser's current address.
        /// </summary>
        public String Url { get; set; }
        private bool isFullScreen = false;
        FullScreenWindow fullScreenWindow = null;
        /// <summary>
        /// Static, so Cef.Initialize is attempted once per process. If it returns false or throws,
        /// the flag stays false and the next instance tries again.
        /// </summary>
        private static bool isInitSetting = false;
        private static string defaultAddress = "about:blank";
        /// <summary>
        /// Taken from the "waiting" resource with an as-cast, so it is null when that resource is
        /// missing or is not a Storyboard; every use checks for null.
        /// </summary>
        private System.Windows.Media.Animation.Storyboard storyboard;
        private Queue<string> loadUrlQueue = new Queue<string>();

        /// <summary>
        /// Stays null if InitWebBrowser fails. The methods that check for null then do nothing;
        /// GetBrowser, ShowDevTools and the key handler do not check.
        /// </summary>
        private CefSharp.WinForms.ChromiumWebBrowser chromeBrowser;

        #region [Ctors]

        public WpfChromBrowser()
        {
            // Runs before any ChromiumWebBrowser is created, because CefSharp needs Cef
            // initialized first.
            InitCefBrowserSetting();

            // Creates the XAML elements (hostBrowser, hostWaiging, hostWpfElement, grdBrowser)
            // that InitWebBrowser and ShowWaiting use, so it must run before them.
            InitializeComponent();

            // Runs on the UI thread and can block construction while a message box is open or an
            // installer is running.
            InstallerCPP2013Redistributable();

            storyboard = this.Resources["waiting"] as Storyboard;

            if (chromeBrowser == null)
            {
                InitWebBrowser();
            }
        }

        /// <summary>
        /// 初始化 Cef设置
        /// </summary>
        private void InitCefBrowserSetting()
        {
            if (!isInitSetting)
            {
                CefSettings settings = new CefSettings();
                // Added to the settings passed to Cef.Initialize, so it applies to every browser
                // in the process.
                settings.CefCommandLineArgs.Add("enable-media-stream", "enable-media-stream");

                try
                {
                    if (CefSharp.Cef.Initialize(settings))
                    {
                        isInitSetting = true;
                    }
                }
                catch (Exception ex)
                {
                    // Logs the failure and continues; the browser creation that follows may then
                    // fail and show its own error box.
                    Console.WriteLine("Init CefWebBrowser setting failed," + ex.Message);
                }
            }
        }

        public WpfChromBrowser(string url)
            : this()
        {
            this.Url = url;
            if (this.chromeBrowser != null && !string.IsNullOrEmpty(url))
            {
                this.chromeBrowser.Load(url);
            }
        }

        #endregion

        #region [Event Handler]

        private void ChromeBrowser_LoadError(object sender, LoadErrorEventArgs e)
        {
            string errStr = "无法访问此网站</br>" + e.FailedUrl + "</br>" + e.ErrorText + "</br>" + e.ErrorCode.ToString();
            // Only these three connection errors replace the page with a local HTML message built
            // from the failed URL, error text and code. Any other error is forwarded to
            // subscribers only.
            if (e.ErrorCode == CefErrorCode.ConnectionTimedOut || e.ErrorCode == CefErrorCode.ConnectionRefused || e.ErrorCode == CefErrorCode.ConnectionFailed)
            {
                // defaultAddress is used as the URL the error HTML is shown under.
                this.chromeBrowser.LoadString(errStr, defaultAddress);
            }

            if (LoadError != null)
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    this.LoadError(sender, e);
                }));
            }
        }

        /// <summary>
        /// Hides the overlay before forwarding. This runs for every frame's load end, including
        /// child frames, whether or not anyone subscribes.
        /// </summary>
        private void ChromeBrowser_FrameLoadEnd(object sender, FrameLoadEndEventArgs e)
        {
            HideWaiting();
            if (FrameLoadEnd != null)
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    this.FrameLoadEnd(sender, e);
                }));
            }
        }

        private void ChromeBrowser_TitleChanged(object sender, TitleChangedEventArgs e)
        {
            if (TitleChanged != null)
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    // CefSharp's title argument is wrapped in the control's own argument type
                    // before it is raised.
                    BrowserTitleChangedEventArgs titleE = new BrowserTitleChangedEventArgs(e.Title);
                    this.TitleChanged(sender, titleE);
                }));
            }
        }

        private void ChromeBrowser_StatusMessage(object sender, StatusMessageEventArgs e)
        {
            if (StatusMessage != null)
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    this.StatusMessage(sender, e);
                }));
            }
        }

        private void ChromeBrowser_LoadingStateChanged(object sender, LoadingStateChangedEventArgs e)
        {
            if (LoadingStateChanged != null)
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    this.LoadingStateChanged(sender, e);
                }));
            }
        }

        private void ChromeBrowser_IsBrowserInitializedChanged(object sender, IsBrowserInitializedChangedEventArgs e)
        {
            if (IsBrowserInitializedChanged != null)
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    // Only the IsBrowserInitialized flag is carried into the control's argument
                    // type.
                    IsInitializedChangedEventArgs eE = new IsInitializedChangedEventArgs(e.IsBrowserInitialized);
                    this.IsBrowserInitializedChanged(sender, eE);
                }));
            }
        }

        private void ChromeBrowser_FrameLoadStart(object sender, FrameLoadStartEventArgs e)
        {
            if (!string.IsNullOrEmpty(e.Url) && e.Url.StartsWith("https", StringComparison.OrdinalIgnoreCase))
            {
                ChromeUtils.RegisterRemoteCertificateValidate();
            }
           
            if (FrameLoadStart != null)
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    this.FrameLoadStart(sender, e);
                }));
            }
        }

        private void ChromeBrowser_ConsoleMessage(object sender, ConsoleMessageEventArgs e)
        {
            if (ConsoleMessage != null)
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    // Only the message, source and line number are copied across.
                    BrowserConsoleMessageEventArgs messageE = new BrowserConsoleMessageEventArgs(e.Message, e.Source, e.Line);
                    this.ConsoleMessage(sender, messageE);
                }));
            }
        }

        private void ChromeBrowser_AddressChanged(object sender, AddressChangedEventArgs e)
        {
            if (AddressChanged != null)
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    BrowserAddressChangedEventArgs addE = new BrowserAddressChangedEventArgs(e.Address);
                    this.AddressChanged(sender, addE);
                }));
            }
        }
        #endregion

        #region [WebBrowser public methods and properties]

        /// <summary>
        /// 异步方式注册一个脚本-C#对象
        /// </summary>
        /// <param name="name">脚本中对象名称</param>
        /// <param name="objectToBind">C#对象实例</param>
        public void RegisterAsyncJsObject(string name, object objectToBind, bool camelCaseJavascriptNames = true)
        {
            // Does nothing if the browser failed to initialize. Bindings registered here reach the
            // page only through the inner browser's own registration rules.
            if (this.chromeBrowser != null)
            {
                this.chromeBrowser.RegisterAsyncJsObject(name, objectToBind, camelCaseJavascriptNames);
            }
        }

        /// <summary>
        /// 同步方式注册一个脚本-C#对象
        /// </summary>
        /// <param name="name">脚本中对象名称</param>
        /// <param name="objectToBind">C#对象实例</param>
        public void RegisterJsObject(string name, object objectToBind, bool camelCaseJavascriptNames = true)
        {
            if (this.chromeBrowser != null)
            {
                this.chromeBrowser.RegisterJsObject(name, objectToBind, camelCaseJavascriptNames);
            }
        }

        /// <summary>
        /// Must be called on the UI thread, because ShowWaiting touches WPF elements directly. The
        /// overlay stays up until the next FrameLoadEnd.
        /// </summary>
        public void LoadUrl(string url)
        {
            // Storing the URL first means a later key-code-116 reload returns to this address.
            this.Url = url;
            ShowWaiting();
            this.Dispatcher.Invoke(new Action(() =>
            {
                this.chromeBrowser.Load(url);
            }));
        }

        /// <summary>
        /// Requires a successfully created inner browser; chromeBrowser is null otherwise.
        /// </summary>
        public IBrowser GetBrowser()
        {
            return this.chromeBrowser.GetBrowser();
        }

        public ChromiumWebBrowser GetWebBrowser()
        {
            return this.chromeBrowser;
        }

        /// <summary>
        /// Runs in the main frame. scriptUrl and startLine are passed through unchanged with the
        /// code.
        /// </summary>
        public void ExecuteJavaScriptAsync(String code, String scriptUrl = "about:blank", Int32 startLine = 0)
        {
            this.GetBrowser().MainFrame.ExecuteJavaScriptAsync(code, scriptUrl, startLine);
        }

        #endregion

        #region [WebBrowser public methods]
        public void ShowDevTools()
        {
            chromeBrowser.ShowDevTools();
        }

        public void CloseBrowser()
        {
            // Any exception raised while disposing is swallowed. chromeBrowser keeps its reference
            // afterwards.
            try
            {
                chromeBrowser.Dispose();
                chromeBrowser.Dispose();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Has the same effect as CloseBrowser.
        /// </summary>
        public void Exist()
        {
            CloseBrowser();
        }
        #endregion

        #region [Internal logic]
        /// <summary>
        /// 初始化 web 浏览器
        /// </summary>
        private void InitWebBrowser()
        {
            try
            {
                // The WinForms browser needs a WinForms parent, so a panel filling hostBrowser is
                // created to contain it.
                System.Windows.Forms.Panel webPanel = new System.Windows.Forms.Panel();
                webPanel.Dock = System.Windows.Forms.DockStyle.Fill;
                hostBrowser.Child = webPanel;

                // Supplies a fallback address when no URL has been set. This is always the case
                // when called from the constructor.
                if (string.IsNullOrEmpty(Url))
                    Url = "https://www.baidu.com/";

                chromeBrowser = new ChromiumWebBrowser(Url);

                // Events and handlers are attached before the control is added to the panel, so
                // events from the start of the browser's life reach the handlers.
                RegisterEvent();

                ImplementHandler();

                webPanel.Controls.Add(chromeBrowser);
                ChromeDependProcess.AddChromeBrowser(chromeBrowser);

                ShowWaiting();
            }
            catch (Exception ex)
            {
                // Any failure here is reported in a modal box with the stack trace, and
                // chromeBrowser may stay null.
                string msg = "Init chromium browser failed.\r\n" + ex.Message + "\r\n" + ex.StackTrace;
                MessageBox.Show(msg, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
            }

        }

        /// <summary>
        /// 安装3Dvcredist2013组件
        /// </summary>
        private void InstallerCPP2013Redistributable()
        {
            string installFileName = "vcredist2013_x86.exe";
            string betherProgramName = "Microsoft Visual C++ 2013 Redistributable (x86)";
            string path = AppDomain.CurrentDomain.BaseDirectory;
            // The check runs on every construction, so the prompt can appear once per new control
            // while the entry is missing.
            if (!IsProgramInstall(betherProgramName))
            {
                if (MessageBox.Show("检测到系统缺少3D显示的相关组件，是否进行安装?", "确认", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    //安装 visual3D 分发环境
                    var fileName = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, installFileName);
                    // If the user accepts but the installer file is not in the base directory,
                    // nothing happens and no message is shown.
                    if (System.IO.File.Exists(fileName))
                        InstallProgram(path, installFileName);
                }
            }
        }

        /// <summary>
        /// 安装程序
        /// </summary>
        /// <param name="path"></param>
        /// <param name="fileName"></param>
        private void InstallProgram(string path, string fileName)
        {
            ProcessStartInfo processStartInfo = new ProcessStartInfo();
            processStartInfo.UseShellExecute = true;
            processStartInfo.WorkingDirectory = path;
            // The installer is given by name and found relative to the working directory, which is
            // the application base directory.
            processStartInfo.FileName = fileName;
            // The runas verb needs UseShellExecute, which asks for elevation. If the user
            // declines, Process.Start throws, and the installation is skipped.
            processStartInfo.Verb = "runas";
            try
            {
                Process process = Process.Start(processStartInfo);
                // Blocks the calling UI thread until the installer exits.
                process.WaitForExit();
            }
            catch (System.ComponentModel.Win32Exception)
            {
            }
        }

        /// <summary>
        /// 检测 是否安装程序
        /// </summary>
        /// <param name="programName"></param>
        /// <returns></returns>
        private bool IsProgramInstall(string programName)
        {
            string releaseType = null;
            object displayName = null;
            object uninsStr = null;
            object rtypeObj = null;
            Microsoft.Win32.RegistryKey reg = null;
            Microsoft.Win32.RegistryKey subReg = null;
            try
            {
                // Reads the machine-wide uninstall list. If the key is missing, subReg is null,
                // the enumeration throws, and the method returns false through the empty catch.
                subReg = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(@"Software\Microsoft\Windows\CurrentVersion\Uninstall");
                foreach (string keyName in subReg.GetSubKeyNames())
                {
                    reg = subReg.OpenSubKey(keyName);
                    displayName = reg.GetValue("DisplayName");
                    uninsStr = reg.GetValue("UninstallString");
                    rtypeObj = reg.GetValue("ReleaseType");

                    //过滤发行版类型为更新的软件
                    bool isPass = false;
                    if (rtypeObj != null)
                    {
                        releaseType = rtypeObj.ToString();
                        // Entries marked as updates are skipped, so only a main product entry can
                        // produce a match.
                        if (releaseType == "Security Update" || releaseType == "Update")
                        {
                            isPass = true;
                        }
                    }
                    // An entry counts only if it has both a DisplayName and an UninstallString.
                    // The name test is a case-sensitive substring match: for example, "Foo Runtime
                    // (x86) - 1.0" contains "Foo Runtime (x86)" and returns true.
                    if (!isPass && displayName != null && uninsStr != null)
                    {
                        if (displayName.ToString().Contains(programName))
                        {
                            return true;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                if (subReg != null)
                {
                    subReg.Close();
                }
            }

            // Reached when no entry matched or when any registry error occurred.
            return false;

        }

        /// <summary>
        /// 注册 事件
        /// </summary>
        private void RegisterEvent()
        {
            // Called once per inner browser. Each subscription routes a browser event to the
            // forwarding handlers above.
            this.chromeBrowser.FrameLoadEnd += new EventHandler<FrameLoadEndEventArgs>(this.ChromeBrowser_FrameLoadEnd);
            this.chromeBrowser.LoadError += new EventHandler<LoadErrorEventArgs>(this.ChromeBrowser_LoadError);
            this.chromeBrowser.AddressChanged += new EventHandler<AddressChangedEventArgs>(this.ChromeBrowser_AddressChanged);
            this.chromeBrowser.ConsoleMessage += new EventHandler<ConsoleMessageEventArgs>(this.ChromeBrowser_ConsoleMessage);
            this.chromeBrowser.FrameLoadStart += new EventHandler<FrameLoadStartEventArgs>(this.ChromeBrowser_FrameLoadStart);
            this.chromeBrowser.IsBrowserInitializedChanged += new EventHandler<IsBrowserInitializedChangedEventArgs>(this.ChromeBrowser_IsBrowserInitializedChanged);
            this.chromeBrowser.LoadingStateChanged += new EventHandler<LoadingStateChangedEventArgs>(this.ChromeBrowser_LoadingStateChanged);
            this.chromeBrowser.StatusMessage += new EventHandler<StatusMessageEventArgs>(this.ChromeBrowser_StatusMessage);
            this.chromeBrowser.TitleChanged += new EventHandler<TitleChangedEventArgs>(this.ChromeBrowser_TitleChanged);
        }

        private void ImplementHandler()
        {
            BrowserKeyboardHandler keybrdHandler = new BrowserKeyboardHandler();
            // The keyboard handler calls back into OnBrowserKeyDown, which returns true for the
            // keys this control takes over.
            keybrdHandler.OnBrowserKeyDown = OnBrowserKeyDown;
            this.chromeBrowser.KeyboardHandler = keybrdHandler;

            //Geolocation handler
            this.chromeBrowser.GeolocationHandler = new BrowserGeolocationHandler();
        }

        private void ReloadUrl()
        {
            // Loads again only when fewer than two processes with this name are running, counted
            // across the whole machine.
            Process[] browserProcesses = Process.GetProcessesByName("CefSharp.BrowserSubprocess");
            if (browserProcesses.Length < 2)
            {
                LoadUrl(this.Url);
            }
        }

        /// <summary>
        /// Key codes are compared as raw integers. Only 116, 121 and 122 return true; 123 opens
        /// developer tools but still returns false.
        /// </summary>
        private bool OnBrowserKeyDown(BrowserKeyEventArgs args)
        {
            //判断按键F5
            if (args.WindowsKeyCode == 116)
            {
                //刷新
                this.chromeBrowser.Load(this.Url);
                // The browser is loaded directly on the calling thread, unlike the full-screen
                // branch, which is marshalled to the dispatcher.
                return true;
            }

            if (args.WindowsKeyCode == 121)
            {
                // Returns true with no other action.
                return true;
            }
            if (args.WindowsKeyCode == 122)
            {
                // Marshalled with Invoke because it creates and controls a WPF window. The
                // isFullScreen flag is read and written only on the dispatcher thread.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    if (!isFullScreen)
                    {
                        isFullScreen = true;
                        ShowFullWindow();
                    }
                    else
                    {
                        // The second press uses the window saved by ShowFullWindow and clears the
                        // flag, so the next press creates a new window.
                        this.fullScreenWindow.ExitFullPlay();
                        isFullScreen = false;
                    }

                    // Returns focus to the inner browser after either toggle.
                    SetBrowserFocus();
                }));
                return true;
            }
            if (args.WindowsKeyCode == 123)
            {
                chromeBrowser.ShowDevTools();
            }
            return false;
        }

        private void SetBrowserFocus()
        {
            ((IWebBrowser)this.chromeBrowser).Focus();
        }

        private void ShowWaiting()
        {
            // A z-order of 100 puts the overlay above the browser host; HideWaiting sets it back
            // to 0.
            this.hostWaiging.Visibility = Visibility.Visible;
            Panel.SetZIndex(this.hostWaiging, 100);
            if (this.storyboard != null)
            {
                // The animation start is queued with BeginInvoke, so it begins after the current
                // dispatcher work rather than immediately.
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    this.storyboard.Begin();
                }));
            }

            // Forces the hosted element to repaint now, rather than waiting for the next paint
            // cycle.
            hostWpfElement.Invalidate();
            hostWpfElement.Refresh();
        }

        private void HideWaiting()
        {
            // Wrapped in an action because FrameLoadEnd can call this method from a non-UI thread.
            Action action = () =>
            {
                Panel.SetZIndex(this.hostWaiging, 0);
                this.hostWaiging.Visibility = Visibility.Hidden;
                if (this.storyboard != null)
                {
                    this.storyboard.Stop();
                }
                SetBrowserFocus();
            };
            // On the UI thread the overlay is hidden at once. Otherwise the work is queued with
            // BeginInvoke, so the browser's thread is not blocked.
            if (this.Dispatcher.CheckAccess())
            {
                action();
            }
            else
            {
                this.Dispatcher.BeginInvoke(new Action(() =>
                {
                    action();
                }));
            }
        }

        private void ShowFullWindow()
        {
            // Each entry into full screen creates a new window around grdBrowser; the reference is
            // kept so the next toggle can exit it.
            fullScreenWindow = new FullScreenWindow(this.grdBrowser);
            fullScreenWindow.Show();
        }


        private void UpdateUI()
        {
            // Invoking an empty delegate at Background priority waits until work queued at higher
            // priorities, such as layout and rendering, has been processed.
            Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, new ThreadStart(() =>
            {
            }));
        }
        #endregion
    }
}
