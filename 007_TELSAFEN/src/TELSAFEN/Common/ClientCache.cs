/*
 * Keeps BitmapImage objects in a static thread-safe dictionary keyed by string; Add stores one and
 * Get returns it or null on a miss, and once the count passes 500 an Add first drops 100 entries.
 */
using System.Collections.Generic;
using System.Windows.Media.Imaging;
using System.Collections.Concurrent;

namespace TelsaFen.Common
{
    public class ClientCache
    {

        /// <summary>
        /// 图片资源缓存
        /// </summary>
        public static class ImageSourceCache
        {
            private static readonly int cacheCount = 500;//内存缓存最大限制

            static ConcurrentDictionary<string, BitmapImage> dicSourceCache = new ConcurrentDictionary<string, BitmapImage>();

            public static bool Add(string key, BitmapImage bitmapImage)
            {
                // The count is checked before inserting, so the store can hold 501 entries and the
                // next Add cuts it to 401; a duplicate key keeps the stored image and returns
                // false.
                if (dicSourceCache.Count > cacheCount)
                {
                    RemoveImageCache();
                }
                return dicSourceCache.TryAdd(key, bitmapImage);
            }

            public static BitmapImage Get(string key)
            {
                BitmapImage result = null;
                dicSourceCache.TryGetValue(key, out result);
                return result;
            }

            /// <summary>
            /// 删除 前100
            /// </summary>
            private static void RemoveImageCache()
            {
                List<string> removeKeys = new List<string>();

                int num = 0;

                // The first 100 keys in enumeration order are removed, and ConcurrentDictionary
                // does not enumerate in insertion order, so which images go cannot be predicted.
                foreach (string key in dicSourceCache.Keys)
                {
                    if (num < 100)
                    { removeKeys.Add(key); }
                    num++;
                }
                BitmapImage bitmapImage = null;
                foreach (string key in removeKeys)
                {
                    dicSourceCache.TryRemove(key, out bitmapImage);
                }
            }
        }
    }
}
