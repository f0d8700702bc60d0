/*
 * Holds one chart entry as a key, a display name and an integer count, all exposed through plain
 * get/set properties.
 */
namespace FenroRen.Alarm.JsObj
{
    /// <summary>
    /// 图表统计中饼图数据对象
    /// </summary>
    public class JsStatisticsChartData
    {
        private string _key;
        private string _name;
        private int _value;
        public string key { get { return _key; } set { _key = value; } }
        public string name { get { return _name; } set { _name = value; } }
        public int value { get { return _value; } set { _value = value; } }

        public JsStatisticsChartData()
        {
            // The key starts empty and the value at zero, but name is left null until it is
            // assigned.
            key = string.Empty;
            value = 0;
        }
    }
}
