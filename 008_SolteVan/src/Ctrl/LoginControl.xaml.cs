/*
 * Login panel for a WPF window: it lists remembered users, collects address, port, user name and
 * password, and runs the login on background tasks while a seconds counter and a progress bar
 * update on the UI thread. userInfo.Password holds only encrypted text, which is decrypted just
 * for the LoginEx call. A login runs DoLogin, then CheckForm, then OnLogin, then OnTaskLogin. On
 * success it saves the user, calls LoginAfterService.AfterUserLogin and raises CloseWindow. The
 * isLogin, isCancel and isRunning flags are shared between the UI thread and the login tasks.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Threading;
using ICSharpCode.Core;
using FenroRen.Files;
using FenroRen.ObjM.Model;
using FenroRen.User.Mananger;
using FenroRen.User.Mananager;
using TelsaFen.Animation;
using TelsaFen.Common;
using SolteVan.Helper;
using SolteVan.Windows;
using Timer = System.Threading.Timer;
using System.Threading.Tasks;
using System.IO;
namespace SolteVan.Ctrl
{
    /// <summary>
    /// LoginControl.xaml 的交互逻辑
    /// </summary>
    public partial class LoginControl : UserControl
    {
        #region XAML 语法属性
        /// <summary>
        /// The host window subscribes to these events; the IsRegist properties below report whether
        /// any handler is attached.
        /// </summary>
        public event RoutedEventHandler SwitchLoginHandler;
        public event RoutedEventHandler CloseWindow;
        public event RoutedEventHandler ExistUserClick;
        public bool IsRegistSwitchLogin
        {
            get
            {
                if (SwitchLoginHandler != null)
                    return true;
                return false;
            }
        }
        public bool IsRegistCloseWindow
        {
            get
            {
                if (CloseWindow != null)
                    return true;
                return false;
            }
        }
        public bool IsRegistUserClick
        {
            get
            {
                if (ExistUserClick != null)
                    return true;
                return false;
            }
        }
        /// <summary>
        /// Set true only after a successful login and user save; set false when the close button
        /// raises CloseWindow.
        /// </summary>
        public bool LoginResult { get; private set; }
        /// <summary>
        /// Each default is read from LoginProperty once, when the property is registered; Title
        /// takes LoginTitle with its spaces removed.
        /// </summary>
        public static readonly DependencyProperty CompanyNameProperty = DependencyProperty.Register("CompanyName", typeof(string), typeof(LoginControl),
            new PropertyMetadata(LoginProperty.CompanyName));
        public string CompanyName
        {
            get { return (string)GetValue(CompanyNameProperty); }
            set { SetValue(CompanyNameProperty, value); }
        }
        public static readonly DependencyProperty LoginTitleProperty = DependencyProperty.Register("LoginTitle", typeof(string), typeof(LoginControl),
            new PropertyMetadata(LoginProperty.LoginTitle));
        public string LoginTitle
        {
            get { return (string)GetValue(LoginTitleProperty); }
            set { SetValue(LoginTitleProperty, value); }
        }
        public static readonly DependencyProperty TitleProperty = DependencyProperty.Register("Title", typeof(string), typeof(LoginControl),
            new PropertyMetadata(LoginProperty.LoginTitle.Replace(" ", "")));
        public string Title
        {
            get { return (string)GetValue(TitleProperty); }
            set { SetValue(TitleProperty, value); }
        }
        public string LoginIcon
        {
            get { return LoginProperty.LoginIconUri; }
        }
        #endregion
        private LoginUserInfo userInfo;
        private Encrypt3DES encrypt3DES;
        private bool isRememberPassword;
        /// <summary>
        /// Fixed text placed in the password box to stand for a stored password. PasswordChanged
        /// ignores it, so the encrypted password already in userInfo is kept unchanged.
        /// </summary>
        private string defualtPassword = "-1968564";
        private bool isCancel;
        private bool isLogin;
        /// <summary>
        /// Reached only through the LoginUserInfo constructor. On Loaded it shows
        /// SystemConfigs.VersionConfig or, when that is empty, the assembly file's last write date
        /// in yyyyMMdd form.
        /// </summary>
        private LoginControl()
        {
            InitializeComponent();
            encrypt3DES = new Encrypt3DES("ENCRYPT_KEY_PLACEHOLDER");
            BindLoginUserInfo();
            SqlManager.Instance.LoadSqlCache();
            this.Loaded += (sender, e) =>
            {
                if (string.IsNullOrEmpty(SystemConfigs.VersionConfig))
                {
                    string newTime = System.IO.File.GetLastWriteTime(this.GetType().Assembly.Location).ToString("yyyyMMdd");
                    tbkVersion.Text = string.Format(IsFitLanguageService.GetString("LNG_VersionNumber1"), newTime);
                }
                else
                {
                    tbkVersion.Text = SystemConfigs.VersionConfig;
                }
                txtUserName.Focus();
                // Puts the caret after any pre-filled user name.
                txtUserName.SelectionStart = string.IsNullOrEmpty(txtUserName.Text) ? 0 : txtUserName.Text.Length;
            };
        }
        public LoginControl(LoginUserInfo user)
            : this()
        {
            userInfo = user;
            this.DataContext = userInfo;
            // A non-empty Password here is already encrypted, so the box shows the marker text
            // instead of the real value.
            if (!string.IsNullOrEmpty(userInfo.Password))
            {
                password.Password = defualtPassword;
            }
            // 记住密码
            if (UserQueueCopy.RememberLogin.IsRemember == 1)
            {
                chkRememberPassword.IsChecked = true;
            }
            else
            {
                chkRememberPassword.IsChecked = false;
            }
        }
        /// <summary>
        /// Replaces the bound user with a new empty one and clears the password box.
        /// </summary>
        public void Clear()
        {
            LoginUserInfo user = new LoginUserInfo();
            userInfo = user;
            this.DataContext = user;
            password.Password = string.Empty;
        }
        /// <summary>
        /// Removes the first list item whose user Id matches; a null user removes nothing. The
        /// switch-user popup closes once the list is empty.
        /// </summary>
        public void RemoveExistUser(LoginUserInfo user)
        {
            foreach (object obj in spUserListPanel.Children)
            {
                LoginUserItem item = obj as LoginUserItem;
                if (item != null)
                {
                    LoginUserInfo userInfo = item.DataContext as LoginUserInfo;
                    if (user != null && userInfo.Id.Equals(user.Id))
                    {
                        spUserListPanel.Children.Remove(item);
                        break;
                    }
                }
            }
            if (spUserListPanel.Children.Count == 0)
            {
                pppSwitchUser.IsOpen = false;
            }
        }
        /// <summary>
        /// A click in the right-hand 30 pixels of the button toggles the login popup instead of
        /// logging in.
        /// </summary>
        private void btnLogin_Click(object sender, RoutedEventArgs e)
        {
            if (OpenUserPopup(btnLogin, pppLogin))
            {
                return;
            }
            DoLogin();
        }
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            if (CloseWindow != null)
            {
                LoginResult = false;
                CloseWindow(this, null);
            }
        }
        private void item_UserClick(object sender, RoutedEventArgs e)
        {
            if (ExistUserClick != null)
            {
                ExistUserClick(this, e);
                pppSwitchUser.IsOpen = false;
            }
        }
        private void btnSwitchUser_Click(object sender, RoutedEventArgs e)
        {
            // The switch-user action runs only for a click outside the popup zone of the button.
            Button btn = e.Source as Button;
            if (btn != null)
            {
                if (OpenUserPopup(btn, pppSwitchUser))
                {
                    return;
                }
                if (SwitchLoginHandler != null)
                {
                    SwitchLoginHandler(this, null);
                }
            }
        }
        /// <summary>
        /// Each change encrypts the whole box text into userInfo.Password, so the plain password is
        /// never stored in userInfo.
        /// </summary>
        private void password_PasswordChanged(object sender, RoutedEventArgs e)
        {
            string pwd = password.Password;
            if (!defualtPassword.Equals(pwd) && userInfo != null)
            {
                userInfo.Password = encrypt3DES.Encrypt(pwd);
            }
        }
        private void Control_KeyDown(object sender, KeyEventArgs e)
        {
            // Enter from any control moves focus to the next element and then starts a login.
            if (e.Key == Key.Return)
            {
                if (e.OriginalSource is UIElement)
                {
                    (e.OriginalSource as UIElement).MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                }
                DoLogin();
            }
        }
        private void btnSetting_Click(object sender, RoutedEventArgs e)
        {
            // The IP address row's visibility serves as the current state of the settings area, so
            // each click flips it.
            if (tbkIpAddress.Visibility == Visibility.Collapsed)
            {
                SettingVisible(true);
                return;
            }
            SettingVisible(false);
        }
        /// <summary>
        /// Only marks the login as cancelled: OnTaskLogin still waits for LoginEx but then skips
        /// the result handling.
        /// </summary>
        public void CancelLogin()
        {
            isCancel = true;
        }
        private void SettingVisible(bool bVisible)
        {
            UserQueueCopy.SettingVisible(bVisible);
        }
        /// <summary>
        /// Returns true when the pointer is in the right 30 pixels of the button. Example: with a
        /// width of 120, any X of 90 or more counts. The switch-user popup opens only when users
        /// are listed, but true is still returned if it stays closed.
        /// </summary>
        private bool OpenUserPopup(Button btn, Popup ppp)
        {
            double width = 30;
            double clickX = btn.ActualWidth;
            if (Mouse.GetPosition(btn).X >= (clickX - width))
            {
                if (!ppp.IsOpen)
                {
                    if (ppp.Name.Equals("pppSwitchUser"))
                    {
                        if (spUserListPanel.Children.Count > 0)
                        {
                            ppp.IsOpen = true;
                        }
                    }
                    else
                    {
                        ppp.IsOpen = true;
                    }
                }
                else
                {
                    ppp.IsOpen = false;
                }
                return true;
            }
            return false;
        }
        private void DoLogin()
        {
            // Reads the remember-password choice at click time and clears the old message and the
            // progress bar before validating.
            isRememberPassword = chkRememberPassword.IsChecked.Value;
            tbkMsg.Text = string.Empty;
            borderProgress.Width = 0;
            if (CheckForm())
            {
                OnLogin();
            }
        }
        private void OnLogin()
        {
            // isLogin blocks a second login while one is running; OnTaskLogin or the exception
            // handler resets it.
            if (isLogin)
            {
                return;
            }
            UserQueueCopy.CancelLogin();
            SysMsgBar.Instance.BeforeLogin();
            isCancel = false;
            isLogin = true;
            bool isRunning = true;
            int seconds = 0;
            // Updates the elapsed-seconds text once a second at Send priority until the login task
            // sets isRunning to false.
            Task taskLogin1 = new Task(() =>
            {
                while (isRunning)
                {
                    btnLogin.Dispatcher.Invoke(DispatcherPriority.Send, new Action(() =>
                    {
                        tbkLoginText.Text = string.Format(IsFitLanguageService.GetString("LNG_LoginTime"), seconds);
                    }));
                    seconds++;
                    Thread.Sleep(1000);
                }
            });
            taskLogin1.Start();
            // LoginType comes from the hosting EasyLoginWindow, so the panel must sit inside that
            // window type.
            EasyLoginWindow window = VisualDependency.FindVisualParent<Window>(this) as EasyLoginWindow;
            if (null == window)
            {
                return;
            }
            // Logs off any current session before starting the new login.
            UserManager.Instance.LogOff();
            Task taskLogin = new Task(() =>
            {
                try
                {
                    // isRunning is a local captured by both lambdas, so setting it through ref
                    // here also stops the seconds loop.
                    OnTaskLogin(ref isRunning, window);
                }
                catch (Exception ex)
                {
                    // Any exception, such as a non-numeric port in Convert.ToInt32, resets both
                    // flags and shows an error.
                    isRunning = false;
                    isLogin = false;
                    MsgBox.Error(IsFitLanguageService.GetString("LNG_LoginException"), ex);
                }
            });
            taskLogin.Start();
        }
        private void OnTaskLogin(ref bool isRunning, EasyLoginWindow window)
        {
            // SystemLogin trims the user name and the encrypted password before use, ConfigLogin
            // passes them unchanged, and both trim the address. If neither type matches, ret stays
            // -1 and the login fails.
            int ret = -1;
            if (window.LoginType == LoginType.SystemLogin)
            {
                ret = UserManager.Instance.LoginEx(userInfo.UserName.Trim(),
                    encrypt3DES.Decrypt(userInfo.Password.Trim()),
                    new EventHandler<FenroRen.ManagerBase.ProcessEvent>(LoginProcessHandler),
                    userInfo.IpAddress.Trim(),
                    Convert.ToInt32(userInfo.Port),
                    true, false, true);
            }
            else if (window.LoginType == LoginType.ConfigLogin)
            {
                ret = UserManager.Instance.LoginEx(userInfo.UserName,
                    encrypt3DES.Decrypt(userInfo.Password),
                    new EventHandler<FenroRen.ManagerBase.ProcessEvent>(LoginProcessHandler),
                    userInfo.IpAddress.Trim(),
                    Convert.ToInt32(userInfo.Port),
                    true, true, false);
            }
            // The flags are reset before the cancel check, so a cancelled login still lets a new
            // one start.
            isRunning = false;
            isLogin = false;
            if (isCancel)
            {
                return;
            }
            // A result below 1 counts as failure and shows the user-or-password message on the UI
            // thread.
            if (ret < 1)
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    string warmMsg = "";
                    if (ret < 1)
                    {
                        warmMsg = IsFitLanguageService.GetString("LNG_UserOrPasswordError");
                    }
                    else
                    {
                        warmMsg = "unKnow";
                    }
                    ShowMsg(warmMsg);
                }));
                return;
            }
            // A failed save leaves the window open; SaveLoginUserInfo has already shown the error.
            if (!SaveLoginUserInfo())
            {
                return;
            }
            // The rest touches UI and window state, so it runs on the dispatcher thread.
            this.Dispatcher.Invoke(new Action(() =>
            {
                LoginAfterService.AfterUserLogin();
                LoginResult = true;
                SysMsgBar.Instance.AfterLogin();
                if (CloseWindow != null)
                {
                    CloseWindow(this, null);
                }
            }));
        }
        private void LoginProcessHandler(object sender, FenroRen.ManagerBase.ProcessEvent e)
        {
            // CurrentProcess scales the full track width. Example: a track of 200 and a progress
            // of 0.5 animate the bar to 100 over 0.2 seconds.
            double width0 = borderProgress0.ActualWidth;
            double width = width0 * e.CurrentProcess;
            if (width > 0)
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    AnimationHelper.DoublueAnimation(borderProgress
                        , WidthProperty
                        , borderProgress.ActualWidth
                        , width
                        , 0.2);
                }));
                // At full progress the handler waits 300 ms, so the last animation has time to
                // show before LoginEx returns.
                if (e.CurrentProcess >= 1)
                {
                    Thread.Sleep(300);
                }
            }
        }
        /// <summary>
        /// Stamps the login time and drops the password when it is not to be remembered. The
        /// remember flag is set only when checked; otherwise it keeps the new RememberLogin's
        /// value.
        /// </summary>
        private bool SaveLoginUserInfo()
        {
            try
            {
                userInfo.LoginTime = DateTime.Now;
                if (!isRememberPassword)
                {
                    userInfo.Password = string.Empty;
                }
                RememberLogin rem = new RememberLogin();
                if (isRememberPassword)
                {
                    rem.IsRemember = 1;
                }
                UserQueueCopy.SaveUser(userInfo, rem);
                return true;
            }
            catch (Exception ex)
            {
                MsgBox.Error(IsFitLanguageService.GetString("LNG_SaveUserLoginException"), ex);
                return false;
            }
        }
        /// <summary>
        /// Returns false without any message when no user is bound.
        /// </summary>
        private bool CheckForm()
        {
            if (userInfo == null)
            {
                return false;
            }
            if (!CheckInput())
            {
                return false;
            }
            if (!CheckValidate())
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Checks the text boxes in order: address, user name, then password. The first empty field
        /// gets focus and a message, so only one problem is reported at a time.
        /// </summary>
        private bool CheckInput()
        {
            if (string.IsNullOrEmpty(txtIpAddress.Text))
            {
                ShowMsg(IsFitLanguageService.GetString("LNG_InputIpAddress"));
                txtIpAddress.Focus();
                return false;
            }
            if (string.IsNullOrEmpty(txtUserName.Text))
            {
                ShowMsg(IsFitLanguageService.GetString("LNG_InputUserName"));
                txtUserName.Focus();
                return false;
            }
            if (string.IsNullOrEmpty(password.Password))
            {
                ShowMsg(IsFitLanguageService.GetString("LNG_InputPassword"));
                password.Focus();
                return false;
            }
            return true;
        }
        private bool CheckValidate()
        {
            return true;
        }
        /// <summary>
        /// The message text is inserted into the LNG_WarmPrompt format string.
        /// </summary>
        private void ShowMsg(string msg)
        {
            tbkMsg.Text = string.Format(IsFitLanguageService.GetString("LNG_WarmPrompt"), msg);
        }
        private void BindLoginUserInfo()
        {
            spUserListPanel.Children.Clear();
            // Users without an address get no list item.
            foreach (LoginUserInfo user in UserQueueCopy.Users)
            {
                if (!string.IsNullOrEmpty(user.IpAddress))
                {
                    LoginUserItem item = new LoginUserItem(user);
                    item.UserClick += item_UserClick;
                    spUserListPanel.Children.Add(item);
                }
            }
            // Address and port come from saved properties; each falls back to an empty string when
            // the property is not set.
            txtIpAddress.Text = PropertyService.Get<string>("LoginIpAddress", "");
            txtPort.Text = PropertyService.Get<string>("LoginPort", "");
            // The settings text changes when there are no saved users or the first one has no user
            // name.
            if (UserQueueCopy.Users.Count == 0 || (UserQueueCopy.Users.Count > 0 && string.IsNullOrEmpty(UserQueueCopy.Users[0].UserName)))
            {
                tbkSettingText.Text = IsFitLanguageService.GetString("LNG_SettingDown");
            }
        }
    }
}
