/*
 * Row actions for the user list; each receives the row object, and the edit and reset actions set
 * it as the manager's current user before opening their window.
 */
using System.Windows;
using FenroRen.User.jsObj;
using FenroRen.User.Mananger;
using IsFitDomain.Const;
using JalneLix.Windows;
using SolteVan.Windows;
using TelsaFen.Common;
using TELSAFEN.JSONRPC;

namespace JalneLix
{
    /// <summary>
    /// 用户列表行上的操作：修改、重置密码、删除（行对象为 JsUserInfomation）
    /// </summary>
    public class UsersVM
    {
        public void EditUser(object user)
        {
            UserInfoManager.Instance.CurrentUserInfo = user as JsUserInfomation;
            new UserWindow(EnumDef.Mode.Edit).ShowDialogExt();
        }

        public void ResetPassword(object user)
        {
            // Set before creating the window because UpdatePasswordWindow with 0 reads
            // CurrentUserInfo.userName in its constructor.
            UserInfoManager.Instance.CurrentUserInfo = user as JsUserInfomation;
            new UpdatePasswordWindow(0).ShowDialogExt();
        }

        public void DeleteUser(object user)
        {
            if (MsgBox.Question(IsFitLanguageService.GetString("LNG_CustomKey2367")) == MessageBoxResult.Yes)
            {
                // A direct cast, so a row of another type throws here, unlike the as-casts above
                // that yield null.
                SendError err = UserInfoManager.Instance.DeleteUser((JsUserInfomation)user);
                if (err != null)
                {
                    MsgBox.Error(err);
                }
            }
        }
    }
}
