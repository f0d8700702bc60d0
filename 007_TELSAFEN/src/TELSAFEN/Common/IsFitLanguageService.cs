/*
 * A process-wide string table for localization. RegisterStrings merges string entries from a WPF
 * resource dictionary into a shared dictionary, and GetString reads from it. Both take the same
 * lock. Lookups fall back to the key, so strings shown before registration are the raw keys.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows;

namespace TelsaFen.Common
{
    /// <summary>
    /// 多语言服务：保存已注册语言资源中的字符串，按键取值
    /// </summary>
    public static class IsFitLanguageService
    {
        private static readonly Dictionary<string, string> strings = new Dictionary<string, string>();

        /// <summary>
        /// 当前语言是否为中文
        /// </summary>
        public static bool IsChinese { get; private set; } = true;

        /// <summary>
        /// 注册语言资源中的字符串，同名的键取后注册的值
        /// </summary>
        public static void RegisterStrings(ResourceDictionary resources, bool isChinese)
        {
            // The language flag is updated even when no resources are given.
            IsChinese = isChinese;
            if (resources == null)
            {
                return;
            }
            // The lock serializes writes with concurrent lookups on the shared dictionary.
            lock (strings)
            {
                foreach (DictionaryEntry entry in resources)
                {
                    // Entries whose key or value is not a string are skipped. A later registration
                    // overwrites an existing key.
                    if (entry.Key is string key && entry.Value is string value)
                    {
                        strings[key] = value;
                    }
                }
            }
        }

        /// <summary>
        /// 取键对应的字符串，未注册的键原样返回
        /// </summary>
        public static string GetString(string key)
        {
            if (key == null)
            {
                return null;
            }
            lock (strings)
            {
                string value;
                // For example, an unregistered "Title" returns "Title".
                return strings.TryGetValue(key, out value) ? value : key;
            }
        }
    }
}
