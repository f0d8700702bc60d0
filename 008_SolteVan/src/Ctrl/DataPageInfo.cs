/*
 * Holds paging state for a list view: each numeric setter stores the value and raises a change
 * notification by name, so bound views update. The numbers are not derived from one another here;
 * whoever loads the data fills TotalPage, TotalNum, StartNum and EndNum. QueryCondition,
 * IsCanceled and IsConditionCheckError are plain properties that raise no notification.
 */
using GARNOVIA.Common;

namespace SolteVan.Ctrl
{
    /// <summary>
    /// 分页信息：当前页、每页条数、总数及本页起止序号，DataPager 绑定显示
    /// </summary>
    public class DataPageInfo : CanNotifyPropertyChanged
    {
        private int currentPage;
        private int pageSize;
        private int totalPage;
        private int totalNum;
        private int startNum;
        private int endNum;

        /// <summary>
        /// 当前页（从1开始）
        /// </summary>
        public int CurrentPage
        {
            get { return currentPage; }
            // Values are stored as given with no range check, and the notification fires even when
            // the value is unchanged.
            set { currentPage = value; Notify("CurrentPage"); }
        }

        /// <summary>
        /// 每页条数
        /// </summary>
        public int PageSize
        {
            get { return pageSize; }
            set { pageSize = value; Notify("PageSize"); }
        }

        /// <summary>
        /// 总页数
        /// </summary>
        public int TotalPage
        {
            get { return totalPage; }
            set { totalPage = value; Notify("TotalPage"); }
        }

        /// <summary>
        /// 总条数，由加载数据的一方填写
        /// </summary>
        public int TotalNum
        {
            get { return totalNum; }
            set { totalNum = value; Notify("TotalNum"); }
        }

        /// <summary>
        /// 本页第一条的序号
        /// </summary>
        public int StartNum
        {
            get { return startNum; }
            set { startNum = value; Notify("StartNum"); }
        }

        /// <summary>
        /// 本页最后一条的序号
        /// </summary>
        public int EndNum
        {
            get { return endNum; }
            set { endNum = value; Notify("EndNum"); }
        }

        /// <summary>
        /// 查询条件
        /// </summary>
        public object QueryCondition { get; set; }

        /// <summary>
        /// 分页加载是否已取消
        /// </summary>
        public bool IsCanceled { get; set; }

        /// <summary>
        /// 查询条件检查出错时，丢弃本次加载的数据
        /// </summary>
        public bool IsConditionCheckError { get; set; }

        /// <summary>
        /// 设置每页条数，并回到第一页
        /// </summary>
        public void ResetPageNum(int pageNum)
        {
            // PageSize is set before CurrentPage, so listeners reacting to the page change already
            // see the new size; ResetPageNum(20) while on page 4 gives page 1 with 20 items per
            // page.
            this.PageSize = pageNum;
            this.CurrentPage = 1;
        }
    }
}
