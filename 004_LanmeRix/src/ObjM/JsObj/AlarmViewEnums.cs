using TelsaFen.Common;

namespace LanmeRix.ObjM.JsObj
{
    /// <summary>
    /// 告警等级，值与告警的 AlarmLevel 相同
    /// </summary>
    public enum ALARMLEVEL
    {
        One = 1,
        Two = 2,
        Three = 3,
        Four = 4
    }

    /// <summary>
    /// 告警视图的对象树：站点树或设备树
    /// </summary>
    public enum TREETYPE
    {
        [EnumDisplayName("站点")]
        Station,
        [EnumDisplayName("设备")]
        Device
    }
}
