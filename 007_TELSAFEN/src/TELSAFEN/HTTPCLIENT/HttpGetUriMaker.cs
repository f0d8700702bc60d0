/*
 * Builds an escaped query string from a request object. Null gives an empty string, and a string
 * is returned unchanged. A JObject, a dictionary, or any other object's public properties and then
 * fields each become name=value pairs, joined with "&". For example, new { a = 1, b = "x y" }
 * gives "a=1&b=x%20y".
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace TELSAFEN.HTTPCLIENT
{
    /// <summary>
    /// 把 GET 请求的参数对象转成查询串（不含开头的 ?）
    /// </summary>
    public static class HttpGetUriMaker
    {
        public static string MakeUpParam<T>(T obj)
        {
            if (obj == null)
            {
                return string.Empty;
            }
            // A string argument is taken as a ready-made query and is not escaped.
            if (obj is string)
            {
                return obj as string;
            }
            List<string> pairs = new List<string>();
            if (obj is JObject)
            {
                foreach (JProperty property in (obj as JObject).Properties())
                {
                    // JSON nulls are skipped. A string token gives its raw text without quotes,
                    // while nested objects or arrays give their JSON text.
                    AddPair(pairs, property.Name, property.Value.Type == JTokenType.Null ? null : property.Value.ToString());
                }
            }
            else if (obj is IDictionary)
            {
                foreach (DictionaryEntry entry in (IDictionary)obj)
                {
                    // Keys use ToString; a null value drops the pair.
                    AddPair(pairs, entry.Key.ToString(), entry.Value);
                }
            }
            else
            {
                // Indexers are skipped because GetValue without an index would throw on them.
                foreach (PropertyInfo property in obj.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
                {
                    if (property.CanRead && property.GetIndexParameters().Length == 0)
                    {
                        AddPair(pairs, property.Name, property.GetValue(obj, null));
                    }
                }
                foreach (FieldInfo field in obj.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                {
                    AddPair(pairs, field.Name, field.GetValue(obj));
                }
            }
            return string.Join("&", pairs);
        }

        private static void AddPair(List<string> pairs, string name, object value)
        {
            // Null values are omitted entirely rather than sent as empty.
            if (value == null)
            {
                return;
            }
            // A DateTime becomes, for example, "2000-01-02 03:04:05"; other values use their
            // ToString.
            string text = value is DateTime ? ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss") : value.ToString();
            // Both the name and the value are percent-escaped, so spaces become %20 and "&"
            // becomes %26.
            pairs.Add(Uri.EscapeDataString(name) + "=" + Uri.EscapeDataString(text));
        }
    }
}
