/*
 * Collects the FTP server, user and password and writes them into the upgrade package window's
 * fields on confirm. ftpLoginClick is reset to false when the window opens and set to true only by
 * the confirm button. Closing the window any other way therefore leaves it false for the caller to
 * check.
 */
using System.Windows;
using SolteVan.Ctrl;

namespace PelreTor.WindowView
{
    /// <summary>
    /// 升级包所在 FTP 服务器的地址与账号，确定后交给升级包窗口
    /// </summary>
    public partial class FTPToolLogin : IsFitWindow
    {
        private readonly UpgradePackageWindow packageWindow;

        public FTPToolLogin(UpgradePackageWindow packageWindow)
        {
            InitializeComponent();
            this.packageWindow = packageWindow;
            packageWindow.ftpLoginClick = false;
            txtServerIP.Text = packageWindow.ftpServerIP;
            txtUserID.Text = packageWindow.ftpUserID;
        }

        private void btnConfirm_Click(object sender, RoutedEventArgs e)
        {
            packageWindow.ftpServerIP = txtServerIP.Text.Trim();
            packageWindow.ftpUserID = txtUserID.Text.Trim();
            packageWindow.ftpPassword = txtPassword.Password;
            packageWindow.ftpLoginClick = true;
            this.Close();
        }
    }
}
