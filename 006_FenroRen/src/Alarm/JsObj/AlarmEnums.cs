namespace FenroRen.Alarm.JsObj
{
    /// <summary>
    /// 告警过滤规则条件：区域、设备、单元、告警级别
    /// </summary>
    public enum ALARM_FILTER_CONDITION
    {
        AREA = 0,
        DEVICE = 1,
        METE = 2,
        LEVEL = 3
    }

    /// <summary>
    /// 过滤规则运行状态
    /// </summary>
    public enum ALARM_FILTER_STATE
    {
        BEGIN = 0,
        STOP = 1
    }

    /// <summary>
    /// 设备过滤区域；服务器给出的整数原样保存，代码不按取值分支
    /// </summary>
    public enum ALARM_FILTER_POS
    {
    }

    /// <summary>
    /// 主从策略生成条件：同区域、同设备、全域
    /// </summary>
    public enum ALARM_MASTERSLAVE_CONDITION
    {
        AREA = 0,
        DEVICE = 1,
        ALL = 2
    }

    /// <summary>
    /// 主从策略运行状态
    /// </summary>
    public enum ALARM_MASTERSLAVE_STATE
    {
        BEGIN = 0,
        STOP = 1
    }
}
