/*
 * Input format checks and a reflection-based property copy. Each validator returns false on null
 * rather than throwing. The phone, telephone and email checks use anchored regular expressions,
 * and the URL check uses Uri parsing limited to http and https.
 */
using System;
using System.Reflection;
using System.Text.RegularExpressions;

namespace GARNOVIA.Common
{
    /// <summary>
    /// 公共辅助函数：输入格式校验、属性复制
    /// </summary>
    public static partial class CommonFunction
    {
        /// <summary>
        /// 把 source 的可读写公共属性值复制到 target
        /// </summary>
        public static void CopyPropertyValue<T>(this T source, T target)
        {
            // Uses the properties of the static type T, not the runtime type, so a derived object
            // passed as its base type copies only the base properties. The copy is shallow:
            // reference-type values end up shared by both objects.
            foreach (PropertyInfo property in typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                // Indexers and read-only or write-only properties are skipped, because GetValue
                // and SetValue with no index would fail on them.
                if (property.CanRead && property.CanWrite && property.GetIndexParameters().Length == 0)
                {
                    property.SetValue(target, property.GetValue(source, null), null);
                }
            }
        }

        /// <summary>
        /// 电子邮箱，如 name@example.com
        /// </summary>
        public static bool IsEmail(this string text)
        {
            // In .NET, \w matches Unicode letters and digits, so non-ASCII local parts pass. At
            // least one dot is required after the @, so "a@host" fails.
            return text != null && Regex.IsMatch(text, @"^[\w.+-]+@[\w-]+(\.[\w-]+)+$");
        }

        /// <summary>
        /// 手机号码：1 开头的 11 位数字
        /// </summary>
        public static bool IsPhone(string text)
        {
            return text != null && Regex.IsMatch(text, @"^1\d{10}$");
        }

        /// <summary>
        /// 固定电话：可带区号（0 开头 3~4 位）与分机号，如 010-12345678、12345678-123
        /// </summary>
        public static bool IsTelephone(string text)
        {
            // "010-12345678" matches area code 010, a hyphen and 8 digits. "12345678-123" matches
            // with no area code and extension 123. A 6-digit number fails.
            return text != null && Regex.IsMatch(text, @"^(0\d{2,3}-?)?\d{7,8}(-\d{1,6})?$");
        }

        /// <summary>
        /// http/https 网址
        /// </summary>
        public static bool IsUrl(string text)
        {
            Uri uri;
            // Relative strings and null make TryCreate fail. Absolute URIs with other schemes,
            // such as ftp, are rejected.
            return Uri.TryCreate(text, UriKind.Absolute, out uri) && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
        }
    }
}
