/*
 * A borderless login window that hosts a login control inside a transition container. On load it
 * builds the user queue, shows the control for the queue's chosen user and subscribes to its
 * switch, close, user-click and minimise events. Closing runs an opacity and height animation.
 * When the animation ends the window either sets DialogResult or, when constructed with a
 * callback, reports the stored login result through the Closed event. After a successful login, a
 * small work area triggers a resolution prompt.
 */
using TelsaFen.Animation;
using SolteVan.Ctrl;
using SolteVan.Helper;
using Transitionals;
using Transitionals.Controls;
using Transitionals.Transitions;
using System;
using System.Windows;
using System.Windows.Media.Animation;

namespace SolteVan.Windows
{
    public partial class EasyLoginWindow : Window
    {
        public LoginType LoginType { get; set; }
        private Action<bool> windowClosedAction;
        /// <summary>
        /// Set from the login control in loginControl_LoginWindowClose and read only after the
        /// close animation, by AnimationCompleted and the Closed handler.
        /// </summary>
        private bool loginReslut = false;//记录登录结果，在动画结束后做判断

        public EasyLoginWindow()
        {
            // Defaults to a system login; this window does not read the value itself.
            this.LoginType = LoginType.SystemLogin;
            InitializeComponent();

            this.Loaded += (sender, e) =>
            {
                try
                {
                    this.Title = string.Empty;
                    // InitUserQueue must run before GetLoginControl, since it creates the XML
                    // reader and the Users list that GetLoginControl uses.
                    UserQueueCopy.InitUserQueue();
                    // The first control fades and grows in, while later user switches use
                    // RotateTransition.
                    this.transitonMaps.Transition = new FadeAndGrowTransition();
                    var loginCtrl = UserQueueCopy.GetLoginControl();
                    LoginControlInitEvent(loginCtrl);
                    this.transitonMaps.Content = loginCtrl;
                }
                catch (Exception ex)
                {
                    // Any failure while building the queue or the control is reported to the user
                    // with a localised message, and the window stays open.
                    MsgBox.Error(TelsaFen.Common.IsFitLanguageService.GetString("LNG_CustomKey279"), ex);
                }
            };

            this.MouseLeftButtonDown += (sender, e) =>
            {
                try
                {
                    // DragMove lets the window be moved by dragging anywhere on it. Its exceptions
                    // are only logged.
                    this.DragMove();
                }
                catch (Exception ex)
                {
                    TelsaFen.Common.LogHelper.Exception(this, ex);
                }
            };
        }
        /// <param name="onWindowClosed">窗口关闭并执行关闭动画后触发</param>
        public EasyLoginWindow(Action<bool> onWindowClosed)
            : this()
        {
            this.windowClosedAction = onWindowClosed;
            // The callback runs when the window has closed and receives loginReslut, which by then
            // has been set from the control.
            this.Closed += (sender, e) =>
            {
                if (this.windowClosedAction != null)
                {
                    this.windowClosedAction.Invoke(loginReslut);
                }
            };
        }

        /// <summary>
        /// 关闭窗口并显示动画
        /// </summary>
        void CloseWindow()
        {
            // Manual sizing stops the window from following its content, so the height animation
            // below can shrink it.
            this.SizeToContent = System.Windows.SizeToContent.Manual;

            AnimationHelper.DoublueAnimation(this.transitonMaps, UIElement.OpacityProperty, 1, 0.2, 0.4);//让背景地址及登录框隐藏
            // The height shrinks from its current value to 0, and AnimationCompleted runs when
            // this animation ends.
            AnimationHelper.DoublueAnimation(this, FrameworkElement.HeightProperty, this.ActualHeight, 0, 0.3, this.AnimationCompleted);
        }

        /// <summary>
        /// 执行关闭窗口动画完成后触发
        /// </summary>
        private void AnimationCompleted(object sender, EventArgs e)
        {
            // Only the callback-less form sets DialogResult, and only when no result has been set
            // yet.
            if (this.windowClosedAction == null)
            {
                if (!this.DialogResult.HasValue)
                {
                    this.DialogResult = loginReslut;
                }
            }
            this.Close();

            // The resolution check runs only after a successful login, once this window has been
            // closed.
            if (loginReslut)
            {
                CheckScreenResolution();
            }
        }

        private void CheckScreenResolution()
        {
            var screenSize = SystemParameters.WorkArea;
            // The prompt appears when the work area is under 1300 wide or under 650 high; for
            // example, a 1280×720 work area fails the width test.
            if (screenSize.Width < 1300 || screenSize.Height < 650)
            {
                if (ShowResolutionPrompt.IsShowPrompt())
                {
                    MsgDialog dialog = new MsgDialog();
                    dialog.MsgBoxImage = MessageBoxImage.Asterisk;
                    dialog.Message = TelsaFen.Common.IsFitLanguageService.GetString("LNG_CustomKey280");
                    dialog.IsShowNotTips = true;
                    // Choosing the dialog's "don't show" option calls ShowResolutionPrompt.Save,
                    // and IsShowPrompt gates the next prompt.
                    dialog.NotTipsClick += (s, a) =>
                    {
                        ShowResolutionPrompt.Save();
                    };
                    dialog.ShowDialog();
                }
            }
        }

        /// <summary>
        /// 登录控制器的事件初始化，确保控制器切换时事件的初始化
        /// </summary>
        private void LoginControlInitEvent(CommonLoginControl loginCtr)
        {
            // 初始化登录控制器的事件
            if (!loginCtr.IsRegistSwitchLogin)
            {
                // Each subscription is skipped when the control's matching IsRegist flag is
                // already true, so a control that is shown again does not get the same handler
                // twice.
                loginCtr.SwitchLoginHandler += new RoutedEventHandler(loginControl_SwitchLoginHandler);
            }
            if (!loginCtr.IsRegistCloseWindow)
            {
                loginCtr.CloseWindow += new RoutedEventHandler(loginControl_LoginWindowClose);
            }
            if (!loginCtr.IsRegistUserClick)
            {
                loginCtr.ExistUserClick += new RoutedEventHandler(loginCtr_ExistUserClick);
            }
            if (!loginCtr.IsRegistMinWindow)
            {
                loginCtr.MinWindow += new RoutedEventHandler(loginCtr_MinWindow);
            }
        }

        void loginCtr_MinWindow(object sender, RoutedEventArgs e)
        {
            this.WindowState = System.Windows.WindowState.Minimized;
        }

        void loginCtr_ExistUserClick(object sender, RoutedEventArgs e)
        {
            LoginUserItem item = e.Source as LoginUserItem;
            if (item != null)
            {
                LoginUserInfo user = item.DataContext as LoginUserInfo;

                LoginControl currCtrl = sender as LoginControl;
                LoginUserInfo currUser = currCtrl.DataContext as LoginUserInfo;

                // A click on the user who is already shown does nothing; any other user's control
                // replaces the current one.
                if (user.Id != currUser.Id)
                {
                    SwitchLoginUser(user);
                }
            }
        }

        //窗口关闭对话框
        private void loginControl_LoginWindowClose(object sender, RoutedEventArgs e)
        {
            var loginCtrl = sender as EasyLoginControl;
            if (loginCtrl != null)
            {
                // Only an EasyLoginControl supplies a result; otherwise loginReslut keeps its
                // earlier value, which starts as false.
                loginReslut = loginCtrl.LoginResult;
            }
            CloseWindow();
        }

        void loginControl_SwitchLoginHandler(object sender, RoutedEventArgs e)
        {
            SwitchLoginUser();
        }

        private void SwitchLoginUser(LoginUserInfo user = null)
        {
            // Switching always uses a rotate transition, unlike the fade-and-grow of the first
            // display.
            this.transitonMaps.Transition = new RotateTransition();
            // 按用户ID取得控制器对象
            EasyLoginControl loginCtr = null;
            if (user == null)
            {
                // Without a user, the queue's cached head user is used, since UserQueueCopy.Get
                // keeps returning the user it picked first.
                loginCtr = UserQueueCopy.GetLoginControl();
            }
            else
            {
                loginCtr = UserQueueCopy.GetLoginControl(user.Id);
            }
            if (loginCtr != null)
            {
                LoginControlInitEvent(loginCtr);
                this.transitonMaps.Content = loginCtr;
            }
        }
    }
}
