/*
 * Copies and converts objects through Newtonsoft.Json. Clone round-trips an object through a JSON
 * string, and the collection overload clones each element that way. ToJsonString and
 * DeserializeObject wrap single conversions, logging failures through LogHelper and returning null
 * or default(T).
 */
using Newtonsoft.Json;
using System;
using System.Collections.ObjectModel;

namespace TelsaFen.Common
{
    public static class SerializableObject
    {
        /// <summary>
        /// 克隆
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static T Clone<T>(this object obj)
        {
            // Only what the serializer writes is copied, by default public properties and fields,
            // and T may differ from obj's type; failures are not caught here.
            string json = JsonConvert.SerializeObject(obj);
            return JsonConvert.DeserializeObject<T>(json);
        }
        /// <summary>
        /// 序列化为JSON字符串
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static string ToJsonString(this object obj)
        {
            try
            {
                return JsonConvert.SerializeObject(obj);
            }
            catch (Exception ex)
            {
                LogHelper.Exception(ex);
                return null;
            }
        }
        /// <summary>
        /// 反序列化
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="json"></param>
        /// <returns></returns>
        public static T DeserializeObject<T>(string json)
        {
            // A null string returns default(T) without calling the serializer.
            if (json == null) return default(T);
            try
            {
                return JsonConvert.DeserializeObject<T>(json);
            }
            catch (Exception ex)
            {
                LogHelper.Exception(ex);
                return default(T);
            }
        }

        /// <summary>
        ///  集合克隆
        /// </summary>
        public static ObservableCollection<T> Clone<T>(this ObservableCollection<T> obs)
        {
            ObservableCollection<T> list = new ObservableCollection<T>();
            foreach (var item in obs)
            {
                // Each element is cloned on its own, so the new collection shares no item objects
                // with the source.
                list.Add(Clone<T>((object)item));
            }
            return list;
        }


    }
}
