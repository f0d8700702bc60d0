namespace FenroRen.Alarm.VM
{
    /// <summary>
    /// 告警事件的动作：新增或删除
    /// </summary>
    public enum AlarmAction
    {
        Add,
        Del
    }
}
