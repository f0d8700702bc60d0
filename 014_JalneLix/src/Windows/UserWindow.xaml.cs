/*
 * Dialog that adds a user or edits the current one, depending on the mode passed in. Init creates
 * an empty user or clones UserInfoManager.Instance.CurrentUserInfo, and in Edit mode it hides the
 * password fields and locks the group. On confirm, CheckForm validates the fields and also fills
 * password and passwordExpiry. SavaData then asks for confirmation, applies a rights check when
 * someone else's record is edited, and calls AddUser or EditUser on UserInfoManager. A successful
 * edit is copied back into CurrentUserInfo, and the dialog closes with DialogResult true.
 */
using FenroRen.Cache;
using FenroRen.User.jsObj;
using SolteVan.Ctrl;
using TelsaFen.Common;
using IsFitDomain.Const;
using FenroRen.User.Mananger;
using FenroRen.User.Mananager;
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using SolteVan.Windows;
using GARNOVIA.Common;

namespace JalneLix.Windows
{
    /// <summary>
    /// UserWindow.xaml 的交互逻辑
    /// </summary>
    public partial class UserWindow : IsFitWindow
    {
        private EnumDef.Mode mode;
        private JsUserInfomation userInfo;

        public UserWindow(EnumDef.Mode mode)
        {
            InitializeComponent();
            this.mode = mode;
            // Init must follow InitializeComponent because it sets named controls such as
            // cmbUserGroup and txtUserName.
            Init();
            this.Loaded += (sender, e) =>
            {
                SetFocus();
            };
        }

        /// <summary>
        /// 初始化
        /// </summary>
        private void Init()
        {
            if (mode == EnumDef.Mode.Add)
            {
                this.Title = IsFitLanguageService.GetString("LNG_CustomKey2486");//添加用户
                userInfo = new JsUserInfomation { userName = string.Empty };
            }
            else if (mode == EnumDef.Mode.Edit)
            {
                this.Title = IsFitLanguageService.GetString("LNG_CustomKey2489");
                // The form edits this copy; CurrentUserInfo changes only after EditUser succeeds.
                userInfo = SerializableObject.Clone<JsUserInfomation>(UserInfoManager.Instance.CurrentUserInfo);
                //不能修改密码
                tbkPassword.Visibility = Visibility.Collapsed;
                txtPassword.Visibility = Visibility.Collapsed;
                tbkPasswordTips.Visibility = Visibility.Collapsed;
                // In Edit mode no password can be entered and the group cannot be changed, and
                // CheckForm sends an empty password for edits.
                cmbUserGroup.IsEnabled = false;
            }
            cmbUserGroup.ItemsSource = UserGroupManager.Instance.UserGroups;
            this.DataContext = userInfo;
            this.txtUserName.Text = userInfo.userName;

        }

        private void SetFocus()
        {
            txtUserName.Focus();
            // Puts the caret at the end of the existing name, e.g. position 5 for a five-character
            // name.
            txtUserName.SelectionStart = userInfo.userName.Length;
        }
        /// <summary>
        /// 确定时，进行判断及保存操作 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnConfirm_Click(object sender, RoutedEventArgs e)
        {
            // CheckForm must run first because, besides validating, it sets userInfo.password and
            // passwordExpiry, which SavaData then sends.
            if(CheckForm())
                SavaData();
        }
        /// <summary>
        /// 保存
        /// </summary>
        private void SavaData()
        {
            if (MsgBox.Question(IsFitLanguageService.GetString("LNG_CustomKey2490")) == MessageBoxResult.Yes)
            {
                TELSAFEN.JSONRPC.SendError err = null;
                if (mode == EnumDef.Mode.Add)//添加
                {
                    if (userInfo != null)
                    {
                        err = UserInfoManager.Instance.AddUser(userInfo);
                        // Runs right after AddUser and passes groupId and userId converted to
                        // strings.
                        UserInfoManager.Instance.AddUserSaveUserDevRela(userInfo.groupId.ToString(), userInfo.userId.ToString());
                    }
                }
                else if (mode == EnumDef.Mode.Edit)//修改
                {
                    if (userInfo != null)
                    {
                        // Editing one's own record, where UserManager.Instance.UserId equals
                        // userId, skips the rights check. Otherwise a login named ADMIN in any
                        // letter case passes, and other logins need group type 1 or 2; type 0 or
                        // type 3 and above gets a tip and nothing is saved.
                        if (UserManager.Instance.UserId != userInfo.userId)
                        {
                            if (UserInfoManager.Instance.LoginUserDetail.userName.ToUpper() != "ADMIN")
                            {
                                if (UserInfoManager.Instance.LoginUserDetail.groupType == 0 || UserInfoManager.Instance.LoginUserDetail.groupType > 2)
                                {
                                    UIExtend.Tips("普通用户无法修改非自身信息！");
                                    return;
                                }
                            }
                        }
                    }
                    err = UserInfoManager.Instance.EditUser(userInfo);
                }
                if (err == null)
                {
                    if (mode != EnumDef.Mode.Add)
                    {
                        // Refreshes groupName from the selected combo item's Name before copying
                        // all properties back into CurrentUserInfo.
                        DataTreeItem dti = cmbUserGroup.SelectedItem as DataTreeItem;
                        if (dti != null)
                        {
                            userInfo.groupName = dti.Name;
                        }
                        CommonFunction.CopyPropertyValue<JsUserInfomation>(userInfo, UserInfoManager.Instance.CurrentUserInfo);
                    }
                    DialogResult = true;
                }
                else
                {
                    MsgBox.Error(err);
                }
            }
        }
        /// <summary>
        /// 检验表单
        /// </summary>
        /// <returns></returns>
        private bool CheckForm()
        {
            // The bound fields start empty, not null (JsUserInfomation).
            if (string.IsNullOrEmpty(userInfo.userName.Trim()))
            {
                UIExtend.Tips(IsFitLanguageService.GetString("LNG_UserNameCannotEmpty"));
                txtUserName.Focus();
                return false;
            }
            if (string.IsNullOrEmpty(userInfo.realName.Trim()))
            {
                UIExtend.Tips(IsFitLanguageService.GetString("LNG_CustomKey2492"));
                txtRealName.Focus();
                return false;
            }
            if (string.IsNullOrEmpty(userInfo.phone.Trim()))
            {
                UIExtend.Tips(IsFitLanguageService.GetString("LNG_CustomKey2493"));
                txtPhone.Focus();
                return false;
            }
            // Email is optional: a blank or whitespace-only value passes, and only a non-blank
            // value must satisfy IsEmail.
            if (!string.IsNullOrEmpty(userInfo.email.Trim()) && !userInfo.email.Trim().IsEmail())
            {
                UIExtend.Tips(IsFitLanguageService.GetString("LNG_CustomKey2453"));
                txtEmail.Focus();
                return false;
            }
            DataTreeItem dti = cmbUserGroup.SelectedItem as DataTreeItem;
            // A selected item without ObjSource counts as no group chosen.
            if (dti == null || dti.ObjSource == null)
            {
                UIExtend.Tips(IsFitLanguageService.GetString("LNG_CustomKey2494"));
                cmbUserGroup.Focus();
                return false;
            }
            // groupId follows the combo's selected node (bound in the XAML); it must be an id of 1
            // or more.
            if (userInfo.groupId < 1)
            {
                UIExtend.Tips(IsFitLanguageService.GetString("LNG_CustomKey2495"));
                cmbUserGroup.Focus();
                return false;
            }
            if (mode == EnumDef.Mode.Add)//添加
            {
                // The password is trimmed from the PasswordBox, and the expiry is set to midnight
                // three months ahead, before the empty check runs, so both fields are already
                // written even when the check fails.
                userInfo.password = txtPassword.Password.Trim();
                userInfo.passwordExpiry = DateTime.Now.AddMonths(3).ToString("yyyy-MM-dd 00:00:00");
                if (string.IsNullOrEmpty(userInfo.password.Trim()))
                {
                    UIExtend.Tips(IsFitLanguageService.GetString("LNG_CustomKey2496"));
                    txtPassword.Focus();
                    return false;
                }
            }
            else //修改
            {
                // Edits never send a password. passwordExpiry flips: an empty value becomes
                // midnight three months ahead, and any existing value is cleared to empty.
                userInfo.password = string.Empty;
                if (string.IsNullOrEmpty(userInfo.passwordExpiry))
                {
                    userInfo.passwordExpiry = DateTime.Now.AddMonths(3).ToString("yyyy-MM-dd 00:00:00");
                }
                else
                {
                    userInfo.passwordExpiry = string.Empty;
                }
            }
            // The name uniqueness query to UserInfoManager runs last, only after every local check
            // has passed.
            if (UserInfoManager.Instance.IsUserNameExist(userInfo))
            {
                UIExtend.Tips(IsFitLanguageService.GetString("LNG_CustomKey2497"));
                txtUserName.Focus();
                return false;
            }
            return true;
        }
    }
}
