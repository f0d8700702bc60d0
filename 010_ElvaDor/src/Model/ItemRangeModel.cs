/*
 * Plain data holder for where a panel is placed: its top-left corner, its cell's start point and
 * its size. It has no logic.
 */
namespace ElvaDor.Model
{
    /// <summary>
    /// 面板摆放范围：面板左上角、所在格子的起点和面板大小
    /// </summary>
    public class ItemRangeModel
    {
        public double Left { get; set; }

        public double Top { get; set; }

        public double StartX { get; set; }

        public double StartY { get; set; }

        public double Width { get; set; }

        public double Height { get; set; }
    }
}
