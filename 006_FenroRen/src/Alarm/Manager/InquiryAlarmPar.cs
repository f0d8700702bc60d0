/*
 * Holds the start and end positions of the history-alarm range to display, as two int properties
 * with no check between them.
 */
using System.Linq;

namespace FenroRen.Alarm.Manager
{
    public class InquiryAlarmPar
    {
        /// <summary>
        /// 显示历史告警的起始位置
        /// </summary>
        private int _from;
        /// <summary>
        /// 显示历史告警的结束位置
        /// </summary>
        private int _to;

        public int from { get { return _from; } set { _from = value; } }

        public int to { get { return _to; } set { _to = value; } }
    }
}
