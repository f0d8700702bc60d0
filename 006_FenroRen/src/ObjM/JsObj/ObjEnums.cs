namespace FenroRen.ObjM.JsObj
{
    /// <summary>
    /// 对象在线状态，服务器以整数传送
    /// </summary>
    public enum OBJSTATE
    {
        OFFLINE = 0,
        ONLINE = 1
    }

    /// <summary>
    /// 对象是否在树中显示；未给出（0）即显示
    /// </summary>
    public enum OBJSHOWTREE
    {
        SHOW = 0
    }

    /// <summary>
    /// 告警级别（1 至 4 级）；PE_FSU 掉线按 3 级显示
    /// </summary>
    public enum ALARMLV
    {
        NORMAL = 1,
        SERIOUS = 3
    }
}
