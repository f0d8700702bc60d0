using System.Windows;
using System.Windows.Controls;

namespace DynamicDraw
{
    /// <summary>
    /// 设计器中两点之间的连线
    /// </summary>
    public class Connection : Control
    {
        /// <summary>
        /// 起点
        /// </summary>
        public Point AnchorPositionSource { get; set; }

        /// <summary>
        /// 终点
        /// </summary>
        public Point AnchorPositionSink { get; set; }
    }
}
