/*
 * Dialog that sets a new password for either the logged-in user or the selected user. The name is
 * fixed in the constructor, and confirm validates both boxes before sending the update.
 */
using System.Windows;
using FenroRen.User.Mananger;
using SolteVan.Ctrl;
using SolteVan.Windows;
using TELSAFEN.JSONRPC;
using TelsaFen.Common;

namespace JalneLix.Windows
{
    /// <summary>
    /// 修改密码：1 为登录用户自己的，0 为选中的用户（UserInfoManager.CurrentUserInfo）的
    /// </summary>
    public partial class UpdatePasswordWindow : IsFitWindow
    {
        private readonly string userName;

        public UpdatePasswordWindow(int passwordOwner)
        {
            InitializeComponent();
            // Only 1 selects the logged-in user; any other value uses CurrentUserInfo, which must
            // be set beforehand.
            this.userName = passwordOwner == 1 ? UserInfoManager.Instance.LoginUserDetail.userName : UserInfoManager.Instance.CurrentUserInfo.userName;
            tbkUserName.Text = this.userName;
            // Focus is set on Loaded because the box cannot take focus before the window is shown.
            this.Loaded += (sender, e) => { txtPassword.Focus(); };
        }

        private void btnConfirm_Click(object sender, RoutedEventArgs e)
        {
            // Both entries are trimmed, so a whitespace-only password counts as empty and
            // surrounding spaces are never saved.
            string password = txtPassword.Password.Trim();
            if (string.IsNullOrEmpty(password))
            {
                UIExtend.Tips(IsFitLanguageService.GetString("LNG_InputPassword"));
                txtPassword.Focus();
                return;
            }
            if (password != txtConfirmPassword.Password.Trim())
            {
                UIExtend.Tips("两次输入的密码不一致！");
                txtConfirmPassword.Focus();
                return;
            }
            SendError sendError = UserInfoManager.Instance.UpdatePassword(this.userName, password);
            if (sendError != null)
            {
                MsgBox.Error(sendError);
                return;
            }
            DialogResult = true;
        }
    }
}
