namespace FenroRen.Template.Model
{
    /// <summary>
    /// 测点告警类型
    /// </summary>
    public enum ALARMTYPE
    {
        HIGH = 0
    }
}
