/*
 * Holds one page of query results together with a total count of matching items.
 */
using System.Collections.Generic;

namespace IsFitDomain.Common
{
    public class PageQueryResult<T>
    {
        public int maxCount { get; set; }
        public List<T> data { get; set; }
    }
}
