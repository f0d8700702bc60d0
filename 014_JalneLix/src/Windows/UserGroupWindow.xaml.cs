/*
 * Dialog that adds a new user group or renames the current one, chosen by the mode given to the
 * constructor. Init builds a fresh group or a clone of UserGroupManager.Instance.CurrentUserGroup
 * and binds it to the form. The confirm handler checks that the name is not empty and not a
 * duplicate. SaveData then checks the login user's rights, asks for confirmation and sends the add
 * or edit through UserGroupManager. After a successful edit the values are copied back into
 * CurrentUserGroup, and the window closes with DialogResult true.
 */
using FenroRen.User.jsObj;
using FenroRen.User.Mananger;
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using SolteVan.Ctrl;
using IsFitDomain.Const;
using TelsaFen.Common;
using SolteVan.Windows;
using GARNOVIA.Common;

namespace JalneLix.Windows
{
    /// <summary>
    /// UserGroupWindow.xaml 的交互逻辑
    /// </summary>
    public partial class UserGroupWindow : IsFitWindow
    {
        /// <summary>
        /// The constructor replaces this value, and Init and SaveData branch on it; any value other
        /// than Add or Edit leaves userGroup unset.
        /// </summary>
        private EnumDef.Mode mode = EnumDef.Mode.Add;
        private JsUserGroup userGroup;

        public UserGroupWindow(EnumDef.Mode mode)
        {
            InitializeComponent();
            this.mode = mode;
            // Init runs after InitializeComponent because it writes to txtGroupName.
            Init();

            // Focus is deferred to Loaded so the text box is in the visual tree when it is
            // focused.
            this.Loaded += (sender, e) =>
            {
                SetFocus();
            };
        }
        /// <summary>
        /// 初始化组
        /// </summary>
        private void Init()
        {
            if (mode == EnumDef.Mode.Add)
            {
                this.Title = IsFitLanguageService.GetString("LNG_CustomKey2501");//添加用户组
                userGroup = new JsUserGroup { groupName = string.Empty };
            }
            else if (mode == EnumDef.Mode.Edit)
            {
                this.Title = IsFitLanguageService.GetString("LNG_CustomKey2502");//修改用户组
                // Edits land on this copy, not on the shared CurrentUserGroup, which only changes
                // after a successful save.
                userGroup = SerializableObject.Clone<JsUserGroup>(UserGroupManager.Instance.CurrentUserGroup);
            }
            this.DataContext = userGroup;
            this.txtGroupName.Text = userGroup.groupName;
            //如果为管理员，或者超级管理员则不能修改组
            if (userGroup.groupName.ToLower().Equals("superadmin") || userGroup.groupType == (int)EnumDef.GroupType.SuperAdmin)
            {
                // The super-admin group keeps its name locked; it is matched either by the name
                // "superadmin" in any letter case or by its group type.
                txtGroupName.IsEnabled = false;
            }
        }

        private void SetFocus()
        {
            txtGroupName.Focus();
            // Places the caret after the last character, e.g. after the third one for a
            // three-character name.
            txtGroupName.SelectionStart = userGroup.groupName.Length;
        }

        /// <summary>
        /// 确定按钮单击时，进行验证及保存操作
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnConfirm_Click(object sender, RoutedEventArgs e)
        {
            // An empty name is rejected here, before the duplicate lookup, so LoadGroups is never
            // queried with an empty name.
            if (string.IsNullOrEmpty(userGroup.groupName))
            {
                UIExtend.Tips(IsFitLanguageService.GetString("LNG_CustomKey2503"));
                txtGroupName.Focus();
                return;
            }
            if (IsGroupNameExist())
            {
                 UIExtend.Tips(IsFitLanguageService.GetString("LNG_CustomKey2505"));
                 txtGroupName.Focus();
                return;
            }
           
            SaveData();
        }

        /// <summary> 
        /// 添加或编辑一个用户组
        /// </summary>
        private void SaveData()
        {
            // A login named ADMIN in any letter case skips the rights check; every other login
            // needs group type 1 or 2, so type 0 or type 3 and above is refused.
            if (UserInfoManager.Instance.LoginUserDetail.userName.ToUpper() != "ADMIN")
            {
                if (UserInfoManager.Instance.LoginUserDetail.groupType == 0 || UserInfoManager.Instance.LoginUserDetail.groupType > 2)
                {
                    UIExtend.Tips("普通用户无法修改组信息！");
                    return;
                }
            }
            if (MsgBox.Question(IsFitLanguageService.GetString("LNG_CustomKey2506")) !=  MessageBoxResult.Yes)
                return;
            try
            {
                TELSAFEN.JSONRPC.SendError err = null;
                if (mode == EnumDef.Mode.Add)//添加
                {
                    // New groups are always created as normal-user groups, whatever groupType held
                    // before.
                    userGroup.groupType = (int)EnumDef.GroupType.NormalUser;
                    err = UserGroupManager.Instance.AddGroup(userGroup);
                }
                else if (mode == EnumDef.Mode.Edit)//修改
                {
                    err = UserGroupManager.Instance.EditGroup(userGroup);
                }
                if (err == null)
                {
                    if (mode != EnumDef.Mode.Add)
                    {
                        CommonFunction.CopyPropertyValue<JsUserGroup>(userGroup, UserGroupManager.Instance.CurrentUserGroup);
                    }
                    // Sets the manager's UserGroups to null after a successful change, so it no
                    // longer holds the list from before the save.
                    UserGroupManager.Instance.UserGroups = null;
                    DialogResult = true;
                }
                else
                {
                    MsgBox.Error(err);
                }
            }
            catch (Exception ex)
            {
                MsgBox.Error(IsFitLanguageService.GetString("LNG_CustomKey2507"), ex);
            }
        }

        /// <summary>
        /// 判断组名是否存在
        /// </summary>
        /// <returns></returns>
        private bool IsGroupNameExist()
        {
            // A clash needs an exact, case-sensitive name match and a different groupId, so in
            // Edit mode the group's own record does not count: editing id 5 named ops against a
            // result of id 5 ops gives false, while id 7 ops gives true.
            List<JsUserGroup> list = UserGroupManager.Instance.LoadGroups(userGroup.groupName);
            if (list != null)
            {
                foreach (var item in list)
                {
                    // 验证组名
                    if (item.groupName == userGroup.groupName && item.groupId != userGroup.groupId)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
