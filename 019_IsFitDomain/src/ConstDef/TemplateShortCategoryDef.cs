/*
 * Holds short template category names; most values equal their identifiers, but 电池组 holds "电池".
 */
namespace IsFitDomain.ConstDef
{
    public class TemplateShortCategoryDef
    {
        public const string 空调 = "空调";
        public const string 开关电源 = "开关电源";
        public const string FSU = "FSU";
        public const string 球机 = "球机";
        public const string 烟雾 = "烟雾";
        public const string 烟尘 = "烟尘";
        public const string 温度 = "温度";
        public const string 湿度 = "湿度";
        public const string 红外 = "红外";
        /// <summary>
        /// The identifier and the value differ here; code that matches text must use "电池".
        /// </summary>
        public const string 电池组 = "电池";
        public const string 智能电表 = "智能电表";
        public const string 高压配电 = "高压配电";
        public const string 低压交流配电 = "低压交流配电";
        public const string 电表 = "电表";
    }
}
