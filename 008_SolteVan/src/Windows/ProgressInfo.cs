/*
 * Holds the title, message, total and completed amounts for a progress display, and raises a
 * change notification by property name on each update. The completed amount changes only through
 * IncreaseProgress. IncreaseProgress adds atomically, so several worker threads can report steps
 * without losing counts.
 */
using System.Threading;
using GARNOVIA.Common;

namespace SolteVan.Windows
{
    /// <summary>
    /// 进度信息：ProgressBox 绑定显示标题、消息与进度
    /// </summary>
    public class ProgressInfo : CanNotifyPropertyChanged
    {
        private string title;
        private string message;
        private int totalValue;
        private int currentValue;

        /// <summary>
        /// 标题
        /// </summary>
        public string Title
        {
            get { return title; }
            set { title = value; Notify("Title"); }
        }

        /// <summary>
        /// 提示消息
        /// </summary>
        public string Message
        {
            get { return message; }
            set { message = value; Notify("Message"); }
        }

        /// <summary>
        /// 总量，0 表示总量未知
        /// </summary>
        public int TotalValue
        {
            get { return totalValue; }
            set { totalValue = value; Notify("TotalValue"); }
        }

        /// <summary>
        /// 已完成量
        /// </summary>
        public int CurrentValue
        {
            get { return currentValue; }
        }

        /// <summary>
        /// 已完成量增加 step（可在后台线程调用）
        /// </summary>
        public void IncreaseProgress(int step)
        {
            Interlocked.Add(ref currentValue, step);
            // The notification is raised on the calling thread, after the atomic add.
            Notify("CurrentValue");
        }
    }
}
