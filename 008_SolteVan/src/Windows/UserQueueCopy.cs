/*
 * Static store for remembered login users and the remember-login setting, both read from the user
 * XML file. InitUserQueue must run first, because it creates xmlProcess and Users, which the other
 * members use. Users are ordered newest login first. Get picks the head once, caches it and moves
 * it to the end of the list. GetLoginControl builds an EasyLoginControl for that user or for a
 * given Id and keeps it in currentCtrl, which SettingVisible and CancelLogin act on. Save and
 * delete calls go straight to the XML store.
 */
using TelsaFen.Common;
using SolteVan.Ctrl;
using SolteVan.Helper;
using ICSharpCode.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace SolteVan.Windows
{
    /// <summary>
    /// 用户登录队列
    /// </summary>
    public static class UserQueueCopy
    {
        /// <summary>
        /// 用户信息xml读取、存储方式实例
        /// </summary>
        private static TelsaFen.Common.XMLProcess xmlProcess;

        public static RememberLogin RememberLogin { get; set; }
        /// <summary>
        /// 队列初始化，保留至少一条最近登录的信息
        /// </summary>
        public static void InitUserQueue()
        {
            // A new reader is created on every call, so later saves and deletes go to the file
            // named by GarnoViaXmlPath.UserXmlFilePath.
            xmlProcess = new TelsaFen.Common.XMLProcess(GarnoViaXmlPath.UserXmlFilePath);
            var users = xmlProcess.Read<LoginUserInfo>();

            //解决上次登录超级管理员信息不在users.xml中时，导致默认IP账号显示系统账户的问题
            var ip = PropertyService.Get("LoginIpAddress", "");
            var port = PropertyService.Get("LoginPort", "");
            var intPort = 0;
            // A port that does not parse as an integer is stored as "0"; for example, "8080" stays
            // "8080" and "abc" becomes "0".
            var isInt = int.TryParse(port, out intPort);
            // With zero or one stored users, an extra entry carrying the saved IP address and port
            // is added.
            if (users.Count <= 1)
            {
                users.Add(new LoginUserInfo { IpAddress = ip, Port = isInt ? port : "0" });
            }

            var rememberList = xmlProcess.Read<RememberLogin>();
            // With no stored setting, IsRemember defaults to 1; otherwise only the first stored
            // setting is used.
            if (rememberList.Count == 0)
            {
                RememberLogin = new RememberLogin { IsRemember = 1 };
            }
            else
            {
                RememberLogin = rememberList[0];
            }

            #region 保留最近登录的信息，当最近登录的为“超管账户”时存在上次登录的普通账户（切换到超管账户没有退出前不能修改普通账户的密码仅可登录查看）

            // Newest LoginTime first, so Users[0] is the most recent login.
            users = users.OrderByDescending(item => item.LoginTime).ToList();
            #endregion
            // Each call replaces Users with a new list instead of adding to the old one.
            Users = new List<LoginUserInfo>();
            if (users != null)
            {
                Users.AddRange(users);
            }
        }

        /// <summary>
        /// 获取登录队列
        /// </summary>
        public static List<LoginUserInfo> Users { get; set; }

        /// <summary>
        /// 处理队列
        /// </summary>
        /// <param name="user">登录成功的用户</param>
        public static void Add(LoginUserInfo user)
        {
            // Places the user at the head; an existing entry with the same Id is left in the list.
            Users.Insert(0, user);
        }

        /// <summary>
        /// Cache filled by the first Get call that finds users; later calls return it unchanged,
        /// even after Users changes.
        /// </summary>
        public static LoginUserInfo user = null;

        /// <summary>
        /// 取得队列最近登录的用户信息用于登录前页面的初始化，同时登录后用于移动到最后，使下一次优先显示上一次登录的界面
        /// </summary>
        public static LoginUserInfo Get()
        {
            // Example: Users [A, B, C] returns A and leaves [B, C, A]. An empty list returns null
            // and caches nothing.
            if (user == null && Users.Count > 0)
            {
                user = Users[0];
                foreach (var item in Users)
                {
                    if (item.Id.Equals(user.Id))
                    {
                        Users.Remove(item);
                        // Leaving the loop right after Remove avoids continuing a foreach over a
                        // list that has just been modified.
                        break;
                    }
                }
                Users.Insert(Users.Count, user);
            }
            return user;
        }

        public static bool SaveRememberLogin(RememberLogin rememberLogin)
        {
            return xmlProcess.Save(rememberLogin);
        }

        /// <summary>
        /// 保存信息
        /// </summary>
        public static bool SaveUser(LoginUserInfo user, RememberLogin rememberLogin)
        {
            return xmlProcess.Save(user,rememberLogin);
        }

        /// <summary>
        /// 删除信息
        /// </summary>
        public static bool DeleteUser(LoginUserInfo user)
        {
            return xmlProcess.Delete(user);
        }

        /// <summary>
        /// 根据队列中的队首获取登录控制器并返回，用于第一次显示
        /// </summary>
        public static EasyLoginControl GetLoginControl()
        {
            LoginUserInfo user = Get();

            if (user != null)
            {//队列不空使用队首
                // Keeps the new control in currentCtrl for SettingVisible and CancelLogin; an
                // empty queue yields a control for a blank LoginUserInfo.
                currentCtrl = new EasyLoginControl(user) { };
            }
            else
            {////队列为空使用默认值
                currentCtrl = new EasyLoginControl(new LoginUserInfo()) { };
            }

            return currentCtrl as EasyLoginControl;
        }

        /// <summary>
        /// 根据用户ID取得登录控制器并返回，用于第一次显示
        /// </summary>
        /// <param name="userId">上次登录的用户</param>
        public static EasyLoginControl GetLoginControl(string userId)
        {
            // The Id is matched with ==; an unknown Id falls back to a control for a blank
            // LoginUserInfo.
            var user = Users.Find(item => { return item.Id == userId; });
            if (user != null)
            {
                currentCtrl = new EasyLoginControl(user) { };
            }
            else
            {
                currentCtrl = new EasyLoginControl(new LoginUserInfo()) { };
            }

            return currentCtrl as EasyLoginControl;
        }

        /// <summary>
        /// 移除用户信息
        /// </summary>
        public static bool Remove(LoginUserInfo user)
        {
            foreach (LoginUserInfo a in Users)
            {
                // The first entry with the same Id is deleted from the XML store and the list; the
                // method returns at once, so the loop never continues after the change.
                if (a.Id.Equals(user.Id))
                {
                    DeleteUser(user);
                    Users.Remove(a);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 显示或隐藏当前登录控件的服务器地址、端口输入
        /// </summary>
        public static void SettingVisible(bool visible)
        {
            // Acts only when the current control is a LoginControl; otherwise nothing changes.
            LoginControl loginCtrl = currentCtrl as LoginControl;
            if (loginCtrl != null)
            {
                Visibility visibility = visible ? Visibility.Visible : Visibility.Collapsed;
                loginCtrl.tbkIpAddress.Visibility = visibility;
                loginCtrl.tbkPort.Visibility = visibility;
            }
        }

        public static void CancelLogin()
        {
            if (currentCtrl != null && currentCtrl is EasyLoginControl)
            {
                (currentCtrl as EasyLoginControl).CancelLogin();
            }
        }

        /// <summary>
        /// 当前登录用户控件
        /// </summary>
        static Control currentCtrl = null;

        /// <summary>
        /// 移动用户信息到每一位
        /// </summary>
        private static void MoveUserToLast(string userId)
        {
            // Moves the first entry with a matching Id to the end of the list, so it is offered
            // last; an unknown Id leaves the list unchanged.
            foreach (var item in Users)
            {
                if (item.Id.Equals(userId))
                {
                    Users.Remove(item);
                    Users.Insert(Users.Count, item);
                    return;
                }
            }
        }
    }
}
