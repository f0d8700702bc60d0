namespace FenroRen.Alarm.Impl
{
    /// <summary>
    /// 告警过滤规则；没有文件经此接口读取成员
    /// </summary>
    public interface IFilterRule
    {
    }
}
