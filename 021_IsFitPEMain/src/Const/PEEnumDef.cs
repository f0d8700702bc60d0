/*
 * Home page enums; LayoutMode values 1 to 6 are stored layout codes, not pane counts, since
 * VerticalSix is 5 and HorizontalSix is 6, and LayoutView tells the home page from an area page.
 */
namespace IsFitPEDef.Const
{
    /// <summary>
    /// 首页枚举定义
    /// </summary>
    public static class PEEnumDef
    {
        /// <summary>
        /// 格网布局模式；值即保存在 LayoutConfigModel.GridNum 中的布局格式
        /// </summary>
        public enum LayoutMode
        {
            OnlyOne = 1,
            VerticalTwo = 2,
            HorizontalThree = 3,
            HorizontalFour = 4,
            VerticalSix = 5,
            HorizontalSix = 6
        }

        /// <summary>
        /// 布局所属界面：首页或区域
        /// </summary>
        public enum LayoutView
        {
            Main,
            Area
        }
    }
}
