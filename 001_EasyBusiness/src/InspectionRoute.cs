using Newtonsoft.Json;

namespace EasyBusiness
{
    /// <summary>
    /// 巡检线路的详细信息（inspection/route/...）；子线路在 ChildRoutes 中，
    /// Tag 是它在线路树中代表的对象（场景等）
    /// </summary>
    public class InspectionRoute : Route
    {
        [JsonIgnore]
        public object Tag { get; set; }
    }
}
