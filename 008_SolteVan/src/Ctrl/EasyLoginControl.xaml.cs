/*
 * Runs a login form that keeps the typed password 3DES-encrypted in a LoginUserInfo bound as
 * DataContext. The login button or Enter validates the fields, then calls
 * UserManager.Instance.LoginEx on a background task, while a second task updates an
 * elapsed-seconds label once per second and LoginProcessHandler animates a progress bar. On
 * success the user and the remember choice are saved, post-login services run on the UI thread,
 * and CloseWindow is raised; the host reads the outcome from LoginResult. Header buttons are
 * forwarded to the host through the public events, and the IsRegist properties report whether
 * anyone subscribed.
 */
using FenroRen.ManagerBase;
using FenroRen.User.Mananager;
using FenroRen.User.Mananger;
using TelsaFen.Common;
using TelsaFen.Animation;
using SolteVan.Helper;
using SolteVan.Windows;
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Threading;
using System.IO;
using System.Windows.Threading;

namespace SolteVan.Ctrl
{
    /// <summary>
    /// Interaction logic for EasyLoginControl.xaml
    /// </summary>
    public partial class EasyLoginControl : UserControl, CommonLoginControl
    {
        /// <summary>
        /// Its Password holds the encrypted text, never the typed one, and Clear replaces the whole
        /// object.
        /// </summary>
        private LoginUserInfo userInfo;
        /// <summary>
        /// Encrypts each password change and decrypts just before LoginEx is called.
        /// </summary>
        TelsaFen.Common.Encrypt3DES encrypt3DES;
        /// <summary>
        /// Checkbox snapshot taken in DoLogin, so SaveLoginUserInfo can read it on the login task
        /// without touching the control.
        /// </summary>
        private bool isRememberPassword;
        /// <summary>
        /// Shown in the PasswordBox when a saved password exists; password_PasswordChanged ignores
        /// this exact text, so the stored encrypted value is kept instead of being replaced by the
        /// encryption of the placeholder.
        /// </summary>
        private string defualtPassword = "-1968564";

        /// <summary>
        /// Set by CancelLogin and reset at the start of every OnLogin; OnTaskLogin checks it after
        /// LoginEx returns and then skips messages, saving and closing.
        /// </summary>
        private bool isCancel;
        /// <summary>
        /// Blocks a second login while one runs; cleared when the task ends, throws, or no
        /// EasyLoginWindow is found.
        /// </summary>
        private bool isLogin = false;

        public event RoutedEventHandler SwitchLoginHandler;
        public event RoutedEventHandler CloseWindow;
        public event RoutedEventHandler ExistUserClick;
        public event RoutedEventHandler MinWindow;


        /// <summary>
        /// Raised by the header's settings button.
        /// </summary>
        public event EventHandler<EventArgs> OnTranferEvent;

        /// <summary>
        /// These flags return true only while a host is subscribed to the matching event.
        /// </summary>
        public bool IsRegistSwitchLogin
        {
            get
            {
                if (SwitchLoginHandler != null)
                {

                    return true;
                }
                    return false;
            }
        }
        public bool IsRegistCloseWindow
        {
            get
            {
                if (CloseWindow != null)
                {

                    return true;
                }
                return false;
            }
        }
        public bool IsRegistMinWindow
        {
            get
            {
                if (MinWindow != null)
                {

                    return true;
                }
                return false;
            }
        }

        public bool IsRegistUserClick
        {
            get
            {
                if (ExistUserClick != null)
                {

                    return true;
                }
                return false;
            }
        }

        public bool IsTranferWindow
        {
            get
            {
                if (OnTranferEvent != null)
                {

                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// False after the close button and true only after a successful login and save; it is set
        /// before CloseWindow fires so the handler can read it.
        /// </summary>
        public bool LoginResult { get; private set; }

        /// <summary>
        /// Private, so instances come only through the constructor that takes a user, which chains
        /// here before setting userInfo.
        /// </summary>
        private EasyLoginControl()
        {
            InitializeComponent();
            encrypt3DES = new TelsaFen.Common.Encrypt3DES("<ENCRYPT_3DES_KEY>");

            SqlManager.Instance.LoadSqlCache();           

            logintop.btnClose.Click += new RoutedEventHandler(btnClose_Click);
            logintop.btnMin.Click += new RoutedEventHandler(btnMin_Click);
            logintop.btnSet.Click += new RoutedEventHandler(btnSet_Click);
            // Focus is given to the user name box once the control is loaded.
            Loaded += (sender, e) => {                

                string version="";
                if (string.IsNullOrEmpty(SystemConfigs.VersionConfig))
                {
                    version = System.IO.File.GetLastWriteTime(this.GetType().Assembly.Location).ToString("yyyyMMdd");
                }                
                this.txtUserName.Focus();
            };

        }

        void btnSet_Click(object sender, RoutedEventArgs e)
        {
            if (this.OnTranferEvent!=null)
            {
                this.OnTranferEvent(this, e);
            }
        }

        void btnMin_Click(object sender, RoutedEventArgs e)
        {
            if (MinWindow != null)
            {
                MinWindow(this, e);
            }
        }



        /// <summary>
        /// userInfo must be set before InitUserName, which reads its Password.
        /// </summary>
        public EasyLoginControl(LoginUserInfo user)
            : this()
        {
            userInfo = user;
            DataContext = userInfo;
            InitUserName();
        }

        /// <summary>
        /// A non-empty saved Password shows the placeholder rather than real text, and the checkbox
        /// is checked only when the stored IsRemember equals 1.
        /// </summary>
        private void InitUserName()
        {
            if (!string.IsNullOrEmpty(userInfo.Password))
            {
                password.Password = defualtPassword;
            }
            if (UserQueueCopy.RememberLogin.IsRemember == 1)
            {
                chkRememberPassword.IsChecked = true;
            }
            else
            {
                chkRememberPassword.IsChecked = false;
            }
        }

        public void Clear()
        {
            var info = new LoginUserInfo();
            userInfo = info;
            DataContext = info;
            password.Password = string.Empty;
        }

        private void btnLogin_Click(object sender, RoutedEventArgs e)
        {
            DoLogin();
        }

        /// <summary>
        /// Both LoginResult and the event are set only when a host is subscribed.
        /// </summary>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            if (CloseWindow != null)
            {
                LoginResult = false;
                CloseWindow(this, null);
                
            }
        }

        private void btnSwitchUser_Click(object sender, RoutedEventArgs e)
        {
            var bth = e.Source as Button;          
        }

        /// <summary>
        /// Any text other than the placeholder is encrypted at once; typing "abc" stores
        /// encrypt3DES.Encrypt("abc") in userInfo.Password.
        /// </summary>
        private void password_PasswordChanged(object sender, RoutedEventArgs e)
        {
            var str = password.Password;
            if (!defualtPassword.Equals(str))
            {
                if (userInfo != null)
                {
                    userInfo.Password = encrypt3DES.Encrypt(str);
                }
            }
        }

        /// <summary>
        /// Enter on any field moves focus forward, then attempts login.
        /// </summary>
        private void Control_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                var endPoint = e.OriginalSource as UIElement;
                if (endPoint != null)
                {
                    endPoint.MoveFocus(new System.Windows.Input.TraversalRequest(System.Windows.Input.FocusNavigationDirection.Next));
                }
                DoLogin();
                
            }
        }

        /// <summary>
        /// Only sets a flag: the running LoginEx call goes on, but its outcome is ignored
        /// afterwards.
        /// </summary>
        public void CancelLogin()
        {
            isCancel = true;
        }

        /// <summary>
        /// Message and progress width are reset on every attempt, even when validation then fails.
        /// </summary>
        private void DoLogin()
        {
            isRememberPassword = (bool)chkRememberPassword.IsChecked;
            tbkMsg.Text = string.Empty;
            borderProgress.Width = 0;
            if (CheckForm())
            {
                OnLogin();
            }
        }

        private void OnLogin()
        {
            // A second click or Enter during a running login does nothing.
            if (isLogin) return;
            UserQueueCopy.CancelLogin();
            SysMsgBar.Instance.BeforeLogin();
            isCancel = false;
            isLogin = true;
            // Captured by both tasks; the timer loop runs until it is false, and OnTaskLogin's ref
            // parameter writes this same captured variable.
            bool isRunning = true;
            var time = 0;
            // Formats LNG_LoginTime with the elapsed count 0, 1, 2 and so on, one step per second,
            // marshalled to the UI thread at Send priority.
            var taskShow = new Task(() =>
            {
                while (isRunning)
                {
                    this.btnLogin.Dispatcher.Invoke(DispatcherPriority.Send, new Action(() =>
                    {
                        this.tbkLoginText.Text = string.Format(IsFitLanguageService.GetString("LNG_LoginTime"), time);
                    }));
                    time++;
                    Thread.Sleep(1000);
                }
            });
           
            taskShow.Start();
            // LoginType comes from the hosting window, so login only proceeds inside an
            // EasyLoginWindow; otherwise the flags are reset and the timer stops.
            var window = TelsaFen.Common.VisualDependency.FindVisualParent<Window>(this) as EasyLoginWindow;
            if (window==null)
            {
                  isRunning = false;
                  isLogin = false;
                  return;
            }                      
            // The previous session is logged off on the UI thread before the new attempt starts.
            FenroRen.User.Mananager.UserManager.Instance.LogOff();
            var task = new Task(new Action(() =>
            {
                try
                {
                    OnTaskLogin(ref isRunning,window);
                }
                catch (Exception ex)
                {
                    // A throw from the login stops the timer and unblocks a new attempt before the
                    // error is reported from the worker thread.
                    isRunning = false;
                    isLogin = false;
                    MsgBox.Error(IsFitLanguageService.GetString("LNG_LoginException"), ex);
                }

            }));
            task.Start();
        }

        /// <summary>
        /// Runs on the login task. SystemLogin trims every field while ConfigLogin passes them as
        /// stored, and the trailing boolean flags differ; any other LoginType leaves the result at
        /// -1, which is reported as a user or password error.
        /// </summary>
        private void OnTaskLogin(ref bool isRunning,EasyLoginWindow window)
        {
            int reuslt = -1;
            if (window.LoginType == LoginType.SystemLogin)
            {
                reuslt = UserManager.Instance.LoginEx(userInfo.UserName.Trim(), encrypt3DES.Decrypt(userInfo.Password.Trim()), LoginProcessHandler, userInfo.IpAddress.Trim(), Convert.ToInt32(userInfo.Port), true, false, true);
            }
            else if (window.LoginType == LoginType.ConfigLogin)
            {
                reuslt = UserManager.Instance.LoginEx(userInfo.UserName, encrypt3DES.Decrypt(userInfo.Password), LoginProcessHandler, userInfo.IpAddress, Convert.ToInt32(userInfo.Port), true, true, false);
            }           
            // Cleared before the cancel check, so a cancelled attempt still stops the timer and
            // allows a new login.
            isRunning = false;
            isLogin = false;
            if (isCancel)
            {
                return;
            }
            // Results below 1 count as failure; 0 or -1 shows the user-or-password message through
            // ShowMsg on the UI thread.
            if (reuslt <1)
            {
                this.Dispatcher.Invoke(new Action(() => {
                    var msg = "";
                    if (reuslt < 1)
                    {
                        msg = IsFitLanguageService.GetString("LNG_UserOrPasswordError");
                    }
                    else
                    {
                        msg = "unKnow";
                    }
                    ShowMsg(msg);
                }));
               
                return;
            }
            // Runs on the worker thread; if saving throws, the error is shown and the window stays
            // open with LoginResult unchanged.
            var result = SaveLoginUserInfo();
            if (result == false)
            {
                return;
            }
           
            // LoginResult is set before CloseWindow, so the host sees true.
            this.Dispatcher.Invoke(new Action(() => {
                LoginAfterService.AfterUserLogin();
                LoginResult = true;
                SysMsgBar.Instance.AfterLogin();
                if (CloseWindow != null)
                {
                    CloseWindow(this, null);
                }
            }));           
        }

        /// <summary>
        /// CurrentProcess is taken as a fraction of the full track borderProgress0: with a
        /// 300-pixel track and 0.5, the bar animates to 150 over 0.2 seconds. A product of zero or
        /// less gives no update, and at 1 or more the thread pauses 300 ms so the full bar is seen.
        /// </summary>
        private void LoginProcessHandler(object sender, ProcessEvent e)
        {
            // The handler runs on the login task, so the width is read on the UI thread.
            var width0 = this.Dispatcher.Invoke(new Func<double>(() => this.borderProgress0.ActualWidth));
            var newWidth = width0 * e.CurrentProcess;
            if (newWidth>0)
            {
                this.Dispatcher.Invoke(new Action(() => {
                    AnimationHelper.DoublueAnimation(this.borderProgress, WidthProperty, borderProgress.ActualWidth, newWidth, 0.2);
                }));
                if (e.CurrentProcess>=1)
                {
                    Thread.Sleep(300);
                }
                
            }            
        }

        #region private method

        /// <summary>
        /// 保存登录信息
        /// </summary>
        private bool SaveLoginUserInfo()
        {
            try
            {
                // The password is blanked unless remembered, so only a remembered login keeps the
                // encrypted password in the saved record; IsRemember is set to 1 only when
                // checked.
                userInfo.LoginTime = DateTime.Now;

                if (isRememberPassword == false)
                {
                    userInfo.Password = string.Empty;
                }
               
                var remember = new RememberLogin();
                if (isRememberPassword==true)
                {
                    remember.IsRemember = 1;
                }

                UserQueueCopy.SaveUser(userInfo, remember);
                return true;
            }
            catch (Exception ex)
            {
                // Returning false stops OnTaskLogin before the post-login steps.
                MsgBox.Error(IsFitLanguageService.GetString("LNG_SaveUserLoginException"), ex);
                return false;
            }
        }

        /// <summary>
        /// 表单检查
        /// </summary>
        /// <returns>验证是否通过</returns>
        private bool CheckForm()
        {
            // A null userInfo fails without any message.
            if (userInfo==null)
            {
                return false;
            }
            var result = CheckInput();
            if (result == false)
            {
                return result;
            }

            return true;
        }

        /// <summary>
        /// 检查输入
        /// </summary>
        /// <returns></returns>
        private bool CheckInput()
        {
            //检查用户名
            if (string.IsNullOrEmpty(txtUserName.Text))
            {
                // The name is checked before the password, so at most one tip appears, on the
                // empty field, which also takes focus.
                ShowMsg(txtUserName, IsFitLanguageService.GetString("LNG_InputUserName"));
                txtUserName.Focus();
                return false;
            }

            //检查密码
            if (string.IsNullOrEmpty(password.Password))
            {
                ShowMsg(password, IsFitLanguageService.GetString("LNG_InputPassword"));
                password.Focus();
                return false;
            }

          
            return true;
        }

        /// <summary>
        /// Falls back to a message box when the control is not inside a window.
        /// </summary>
        private void ShowMsg(string msg)
        {
            var win = Window.GetWindow(this);
            if (win != null)
            {
                win.Tips(msg);
            }
            else
            {
                MsgBox.Information(msg);
            }
        }

        private void ShowMsg(FrameworkElement element, string msg)
        {
            element.Tips(msg);
        }

        #endregion
    }
}
