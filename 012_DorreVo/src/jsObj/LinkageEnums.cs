namespace DorreVo.jsObj
{
    /// <summary>
    /// 联动（规则）运行的位置：客户端或服务端
    /// </summary>
    public enum LINKAGE_POS
    {
        UNKNOWN = 0,
        CLIENT = 1,
        SERVER = 2
    }

    /// <summary>
    /// 联动状态（打开、关闭）；服务器给出的整数原样保存，代码不按取值分支
    /// </summary>
    public enum LINKAGE_STATE
    {
    }

    /// <summary>
    /// 联动动作执行的位置；本地动作（LinkageCmd）总在客户端
    /// </summary>
    public enum ACTION_POSITION
    {
        CLIENT = 0
    }

    /// <summary>
    /// 规则的告警条件：告警开始、确认、关闭
    /// </summary>
    public enum ALARM_CONDITION
    {
        BEGIN = 0,
        CONFIRMED = 1,
        CLOSED = 2
    }

    /// <summary>
    /// 告警级别；服务器给出的整数原样保存，代码不按取值分支
    /// </summary>
    public enum ALARM_LEVEL
    {
    }

    /// <summary>
    /// 时间条件：持续一段时间（seconds）
    /// </summary>
    public enum DELAY_TYPE
    {
        CONTINUE = 0
    }

    /// <summary>
    /// 规则的测点目标：按测点编号
    /// </summary>
    public enum METE_TARGET_TYPE
    {
        TO_ID = 0
    }

    /// <summary>
    /// 联动的区域、设备目标：全部、按规范（catalog）、按模板、按编号
    /// </summary>
    public enum OBJ_TARGET_TYPE
    {
        TO_ALL = 0,
        TO_ALL_BY_CATALOG = 1,
        TO_ALL_BY_TEMPLATE = 2,
        TO_ID = 3
    }
}
