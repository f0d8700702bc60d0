/*
 * Runs the login flow as soon as the view is built: the static Init picks the resource language
 * that matches the app language name and sets the remote manager version, then OnLogin shows a
 * modal login window. A cancelled login with no earlier success ends the process. A successful one
 * adds the system message and tool bars, loads the data source cache, starts linkage handling and
 * subscribes to alarm changes. LoadLocalLangRes swaps the app's language resource dictionary for
 * the one matching the current language and registers its strings with IsFitLanguageService.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

using SolteVan.Helper;
using SolteVan.Ctrl;
using IsFitPEMain.UI.Win;
using IsFitPEMain.Model;
using TelsaFen.Common;
using FenroRen.ManagerBase;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Gui;
using ICSharpCode.SharpDevelop;
using FenroRen.User.Mananager;
using FenroRen.Cache;
using FenroRen.Alarm.JsObj;
using FenroRen.Alarm.Manager;
using System.ComponentModel;
using DorreVo.Manager;
using SolteVan.Windows;

namespace IsFitPEMain.UI.View
{
    /// <summary>
    /// UserLoginView.xaml 的交互逻辑
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class UserLoginView : UserControl
    {
        Dictionary<string, string> langResources = new Dictionary<string, string>();
        public UserLoginView()
        {
            this.InitializeComponent();
            // Init must come before OnLogin so the login window is shown in the chosen language.
            Init();
            this.OnLogin();
        }

        private bool hasLoginSuccess = false;//已经登录成功


        /// <summary>
        /// 初始化
        /// </summary>
        private static void Init()
        {
            foreach (var language in LanguageService.Languages)
            {
                // The match ignores case, and when several entries match, the last one sets the
                // language.
                if (language.Name.Equals(IsFitAppLang.LangName, StringComparison.OrdinalIgnoreCase))
                    ResourceService.Language = language.Code;
            }
            ManagerRemote.Version = "2.0";
        }
        /// <summary>
        /// Alarm changed
        /// </summary>
        private static void Instance_AlarmChangedEvent(int alarmCount, JsAlarm alarm)
        {
            // Forwards each alarm count change to the shared system message bar.
            SysMsgBar.Instance.OnAlarmChanged(alarmCount, alarm);//System alarm 
        }

        private void LoadLocalLangRes()
        {
            langResources["english"] = "en-us";
            langResources["chinese"] = "zh-cn";
            // zh-cn is the fallback for any language name that is not in the table.
            string curLang = "zh-cn";
            if (langResources.ContainsKey(IsFitAppLang.LangName.ToLower()))
                curLang = langResources[IsFitAppLang.LangName.ToLower()];
            string uriFormatString = "/IsFitPEMain;component/Resources/Lang/{0}.xaml";
            Uri uri = new Uri(String.Format(uriFormatString, curLang), UriKind.RelativeOrAbsolute);
            ResourceDictionary resDict = Application.LoadComponent(uri) as ResourceDictionary;
            // The Source is set so a later swap can find this dictionary again by the "/Lang/"
            // part of its path.
            resDict.Source = uri;
            //  替换资源
            ResourceDictionary appRes = Application.Current.Resources;
            if (appRes.MergedDictionaries.Count > 0)
            {
                foreach (var item in appRes.MergedDictionaries)
                {
                    // Only the first "/Lang/" dictionary inside each top-level merged dictionary
                    // is replaced.
                    for (int i = 0; i < item.MergedDictionaries.Count; i++)
                    {
                        ResourceDictionary langTemp = item.MergedDictionaries[i];
                        if (langTemp.Source.ToString().Contains("/Lang/"))
                        {
                            item.MergedDictionaries[i] = resDict;
                            break;
                        }
                    }
                }
            }
            Application.Current.Resources.Clear();
            Application.Current.Resources = appRes;
            //添加到多语言服务中
            IsFitLanguageService.RegisterStrings(resDict, IsFitAppLang.IsChinese);
        }

        /// <summary>
        /// 登录
        /// </summary>
        private void OnLogin()
        {
            EasyLoginWindow easyLoginWindow = new EasyLoginWindow();
            bool? loginRes = easyLoginWindow.ShowDialog();
            // A false result ends the process only if no login has succeeded, judged by both this
            // view's flag and UserManager; any other result, null included, is treated as success.
            if (loginRes == false)
            {
                if (!hasLoginSuccess && !UserManager.Instance.IsLoginSucc)
                {
                    Environment.Exit(0);//退出程序
                }
            }
            else
            {
                hasLoginSuccess = true;
                //显示系统公告栏
                WorkbenchSingleton.AddSystemMsgBar(SysMsgBar.Instance);
                //显示系统工具栏
                WorkbenchSingleton.AddSystemToolBar(SysToolBar.Instance);

                DataSourceCache.InitDataSourceCache();
                LinkageManager.Instance.Init();  //初始化告警通知管理
                AlarmManager.Instance.AlarmChangedEvent += Instance_AlarmChangedEvent;
                //登录成功并且登录不是第一次登录成功
                if (UserManager.Instance.IsResetLogin)
                {
                    WorkbenchSingleton.ResetMenuOnLogin();//重置菜单
                }
            }
        }
    }
}
