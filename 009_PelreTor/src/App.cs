/*
 * Starts the application. It shows a login dialog set to the config login type and shuts down if
 * the dialog is not confirmed. Otherwise it opens the main window.
 */
using System;
using System.Windows;
using SolteVan.Helper;
using SolteVan.Windows;

namespace PelreTor
{
    /// <summary>
    /// 设备配置工具的启动：以配置登录方式登录服务器，成功后打开主窗口
    /// </summary>
    public class App : Application
    {
        [STAThread]
        public static int Main()
        {
            return new App().Run();
        }

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            // 登录窗口关闭时程序不结束，直到主窗口打开
            this.ShutdownMode = ShutdownMode.OnExplicitShutdown;
            // 登录窗口的文字取自皮肤合并的语言字典，先用默认皮肤
            GarnoViaAppSkin.ApplyDefualtSkin();
            EasyLoginWindow login = new EasyLoginWindow { LoginType = LoginType.ConfigLogin };
            if (login.ShowDialog() != true)
            {
                this.Shutdown();
                return;
            }
            this.MainWindow = new MainWindow();
            // From here on, closing the main window ends the process and Run returns.
            this.ShutdownMode = ShutdownMode.OnMainWindowClose;
            this.MainWindow.Show();
        }
    }
}
