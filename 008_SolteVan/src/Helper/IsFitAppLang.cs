/*
 * Tracks the application's display language and swaps the localized resource dictionary at run
 * time. The static constructor reads the saved language name from the user XML, defaulting to
 * "Chinese". ApplyLang maps a name to a culture code and loads the matching XAML dictionary. It
 * replaces the nested merged dictionary whose Source contains "/Lang/", registers the new strings
 * with IsFitLanguageService, then saves the name, which updates LangName. GetDefaultResource loads
 * the dictionary for the current LangName without touching application resources.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Resources;

using TelsaFen.Common;

namespace SolteVan.Helper
{
    /// <summary>
    /// 应用程序语言
    /// </summary>
    public static class IsFitAppLang
    {
        /// <summary>
        /// Keys are lowercase language names; callers lowercase before lookup, and any unmapped
        /// name falls back to defaultLangCode.
        /// </summary>
        private static Dictionary<string, string> langResources = null;
        private static readonly string appLangUri = "/SolteVan;component/Resources/Lang/{0}.xaml";
        private static readonly string defaultLangCode = "zh-cn";

        /// <summary>
        /// 语言资源目录名称
        /// </summary>
        internal static readonly string LangResourceDirs = "/Lang/";

        /// <summary>
        /// 当前语言名称
        /// </summary>
        public static string LangName
        {
            get;
            set;
        }

        /// <summary>
        /// 是否为中文
        /// </summary>
        public static bool IsChinese
        {
            get
            {
                // The comparison is ordinal and case-insensitive, so "Chinese" and "CHINESE" both
                // count.
                return "chinese".Equals(IsFitAppLang.LangName, StringComparison.OrdinalIgnoreCase);
            }
        }

        static IsFitAppLang()
        {
            langResources = new Dictionary<string, string>();
            langResources.Add("english", "en-us");
            langResources.Add("chinese", "zh-cn");

            XMLProcess process = new XMLProcess(GarnoViaXmlPath.UserXmlFilePath);
            List<AppLang> userList = process.Read<AppLang>();
            // The first saved entry wins, kept exactly as stored; with none, "Chinese" is used.
            string res = string.Empty;
            if (userList.Count > 0)
                res = userList[0].Lang;
            else
                res = "Chinese";

            IsFitAppLang.LangName = res;
        }

        /// <summary>
        /// 应用程序语言
        /// </summary>
        public static void ApplyLang(string langName)
        {
            // For example, "English" lowercases to "english", maps to "en-us" and loads
            // /SolteVan;component/Resources/Lang/en-us.xaml, while an unmapped name such as
            // "french" loads zh-cn.
            string lang = defaultLangCode;
            if (langResources.ContainsKey(langName.ToLower()))
            {
                lang = langResources[langName.ToLower()];
            }
            Uri appLang = new Uri(string.Format(appLangUri, lang), UriKind.RelativeOrAbsolute);

            ResourceDictionary resDic = Application.LoadComponent(appLang) as ResourceDictionary;
            // Setting Source makes the new dictionary match the "/Lang/" search on the next call.
            resDic.Source = appLang;

            ResourceDictionary oldLang = Application.Current.Resources;
            if (oldLang.MergedDictionaries.Count > 0)
            {
                // Only dictionaries nested one level inside the application's merged dictionaries
                // are searched, and in each the first match is replaced in place. If none matches,
                // the new dictionary is still registered below but is not merged into the
                // application resources.
                foreach (ResourceDictionary resLangDic in oldLang.MergedDictionaries)
                {
                    for (int i = 0; i < resLangDic.MergedDictionaries.Count; i++)
                    {
                        ResourceDictionary curResDic = resLangDic.MergedDictionaries[i];
                        if (curResDic.Source.ToString().Contains(LangResourceDirs))
                        {
                            resLangDic.MergedDictionaries[i] = resDic;
                            break;
                        }
                    }
                }
            }

            Application.Current.Resources.Clear();
            Application.Current.Resources = oldLang;
            // IsChinese still reflects the previous LangName here, because SaveLang updates it
            // only afterwards, so the flag is taken from the new name.
            IsFitLanguageService.RegisterStrings(resDic, "chinese".Equals(langName, StringComparison.OrdinalIgnoreCase));

            // Saving after the swap means an exception earlier in this method leaves the stored
            // language unchanged.
            SaveLang(langName);
        }

        /// <summary>
        /// 获取默认的多语言资源
        /// </summary>
        public static ResourceDictionary GetDefaultResource()
        {
            string lang = defaultLangCode;
            // Uses the same name-to-code mapping as ApplyLang, driven by the current LangName.
            if (langResources.ContainsKey(IsFitAppLang.LangName.ToLower()))
            {
                lang = langResources[IsFitAppLang.LangName.ToLower()];
            }
            Uri appLang = new Uri(string.Format(appLangUri, lang), UriKind.RelativeOrAbsolute);
            try
            {
                ResourceDictionary resDic = Application.LoadComponent(appLang) as ResourceDictionary;
                resDic.Source = appLang;
                IsFitLanguageService.RegisterStrings(resDic, IsFitAppLang.IsChinese);
                return resDic;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 保存当前使用语言,并更新全局语言值
        /// </summary>
        private static void SaveLang(string langName)
        {
            XMLProcess process = new XMLProcess(GarnoViaXmlPath.UserXmlFilePath);

            AppLang model = new AppLang();
            model.Lang = langName;

            process.Save<AppLang>(model);

            // Updating LangName here is what changes IsChinese for later callers.
            LangName = langName;
        }
    }

    /// <summary>
    /// App语言类
    /// </summary>
    [XmlNodeAttribute("IsFitLang", "Lang")]
    public class AppLang
    {
        [XmlAttribute]
        public string Lang { get; set; }

        [XmlAttribute]
        public string Id
        {
            get { return "AppLang"; }
        }
    }
}
