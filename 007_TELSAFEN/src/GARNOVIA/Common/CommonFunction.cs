using System.Collections.Generic;

namespace GARNOVIA.Common
{
    /// <summary>
    /// 公共辅助函数
    /// </summary>
    public static class CommonFunction
    {
        /// <summary>
        /// 依次加入集合（ObservableCollection 没有 AddRange）
        /// </summary>
        public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            foreach (T item in items)
            {
                collection.Add(item);
            }
        }
    }
}
