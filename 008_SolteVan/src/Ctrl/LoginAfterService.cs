/*
 * Runs the steps that follow a login or a logoff. After login it builds a LoginUserCompanyInfo and
 * passes it to any UserLoginSuccess subscriber. When a company is logged in, the data comes from
 * that company: both logos are first copied into the local images folder, and the names, icon file
 * names and version are saved to the config XML and to SystemConfigs.Config. With no company, only
 * the names come from SystemConfigs and nothing is saved. Logoff logs the user manager off and
 * stops all video channels.
 */
using ICSharpCode.Core;
using FenroRen.User.Mananger;
using FenroRen.User.Mananager;
using TelsaFen.Common;
using SolteVan.Helper;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace SolteVan.Ctrl
{
    public static class LoginAfterService
    {
        /// <summary>
        /// 登录后回调，传递窗体标题、图标；用于更新系统界面
        /// </summary>
        public static Action<LoginUserCompanyInfo> UserLoginSuccess;
        /// <summary>
        /// 注销登录
        /// </summary>
        public static void Logoff()
        {
            UserManager.Instance.LogOff();
            FenroRen.ObjM.Model.VideoChannel.StopAllVideo();
        }
        /// <summary>
        /// 登录成功后更新公司信息并通知界面
        /// </summary>
        public static void AfterUserLogin()
        {
            if (UserInfoManager.Instance.LoginUserCompany != null)
            {
                // Each logo becomes a full local path under the images folder, or an empty string
                // when the company has no URL for it.
                string companyLogo = DownLoadImg(UserInfoManager.Instance.LoginUserCompany.companyLogo);
                string winLogo = DownLoadImg(UserInfoManager.Instance.LoginUserCompany.winLogo);

                LoginUserCompanyInfo companyInfo = new LoginUserCompanyInfo();
                companyInfo.CompanyIcon = companyLogo;
                companyInfo.WinIcon = winLogo;
                companyInfo.SystemName = UserInfoManager.Instance.LoginUserCompany.systemName;
                companyInfo.CompanyName = UserInfoManager.Instance.LoginUserCompany.name;
                // The config is saved before subscribers run, so SystemConfigs.Config already
                // holds the new values inside the callback.
                SaveUserConfig(companyInfo);
                if (UserLoginSuccess != null)
                {
                    UserLoginSuccess(companyInfo);
                }
            }
            else
            {
                if (UserLoginSuccess != null)
                {
                    // No company: icons stay null and nothing is written to the config file.
                    LoginUserCompanyInfo companyInfo = new LoginUserCompanyInfo();
                    companyInfo.SystemName = SystemConfigs.SystemNameConfig;
                    companyInfo.CompanyName = SystemConfigs.CompanyNameConfig;
                    UserLoginSuccess(companyInfo);
                }
            }
        }
        /// <summary>
        /// Fills a new SystemConfigInfo, so an empty name leaves that field as the new object has
        /// it rather than keeping an earlier saved value. Icons keep only the file name, because
        /// DownLoadImg puts every logo in the same images folder.
        /// </summary>
        private static void SaveUserConfig(LoginUserCompanyInfo companyInfo)
        {
            SystemConfigInfo info = new SystemConfigInfo();
            if (!string.IsNullOrEmpty(companyInfo.SystemName))
            {
                info.SystemName = companyInfo.SystemName;
            }
            if (!string.IsNullOrEmpty(companyInfo.CompanyName))
            {
                info.CompanyName = companyInfo.CompanyName;
            }
            if (!string.IsNullOrEmpty(companyInfo.CompanyIcon))
            {
                info.CompanyIcon = System.IO.Path.GetFileName(companyInfo.CompanyIcon);
            }
            else
            {
                info.CompanyIcon = string.Empty;
            }
            if (!string.IsNullOrEmpty(companyInfo.WinIcon))
            {
                info.WinIcon = System.IO.Path.GetFileName(companyInfo.WinIcon);
            }
            else
            {
                info.WinIcon = string.Empty;
            }
            // Reads LoginUserCompany directly; AfterUserLogin calls this method only after
            // checking that LoginUserCompany is not null.
            if (!string.IsNullOrEmpty(FenroRen.User.Mananger.UserInfoManager.Instance.LoginUserCompany.systemVer))
            {
                info.Version = FenroRen.User.Mananger.UserInfoManager.Instance.LoginUserCompany.systemVer;
            }
            // If the XML write throws, the error is logged and SystemConfigs.Config keeps its
            // previous object.
            try
            {
                XMLProcess xml = new XMLProcess(GarnoViaXmlPath.ConfigXmlFilePath);
                xml.Save(info);
                SystemConfigs.Config = info;
            }
            catch (Exception exp)
            {
                LogHelper.Exception(companyInfo, exp);
            }
        }
        private static string DownLoadImg(string fileUrl)
        {
            string fileName = string.Empty;
            if (!string.IsNullOrEmpty(fileUrl))
            {
                string f1 = System.IO.Path.GetFileName(fileUrl);
                string f2 = System.IO.Path.GetDirectoryName(fileUrl).Replace("\\upload", "");
                string f3 = System.IO.Path.Combine(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "images"), f1);// 保存到本地
                fileName = f3;
                if (!System.IO.File.Exists(f3))
                {
                    //本地不存在时下载图片
                    FenroRen.Files.FilesManager.Instance.DownloadFile(f2, f1, f3);
                }
            }
            return fileName;
        }

        public static Func<List<string>> GetSystemMenuClass;
    }
    /// <summary>
    /// Data handed to UserLoginSuccess; the icon properties hold full local paths, or are empty or
    /// null when there is none.
    /// </summary>
    public class LoginUserCompanyInfo
    {
        public string CompanyIcon { get; set; }
        public string SystemName { get; set; }
        public string CompanyName { get; set; }
        public string WinIcon { get; set; }
    }
}
