/*
 * Home page colors for alarm levels 1 to 4, red through blue, with sky blue for any other level;
 * they are static readonly because Color is a struct and cannot be const.
 */
using System.Windows.Media;

namespace IsFitPEDef.Const
{
    /// <summary>
    /// 首页常量定义
    /// </summary>
    public static class PEConstDef
    {
        /// <summary>
        /// 告警等级颜色，与告警栏、告警列表的等级颜色相同
        /// </summary>
        public static class AlarmLevelColor
        {
            public static readonly Color Level1 = Colors.Red;
            public static readonly Color Level2 = Colors.Orange;
            public static readonly Color Level3 = Colors.Yellow;
            public static readonly Color Level4 = Colors.Blue;
            public static readonly Color Other = Colors.SkyBlue;
        }
    }
}
