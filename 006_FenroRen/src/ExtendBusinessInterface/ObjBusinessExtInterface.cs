namespace FenroRen.ExtendBusinessInterface
{
    /// <summary>
    /// 业务模块挂在监控对象上的扩展（如告警模块的对象视图），由模块按自己的类型取用
    /// </summary>
    public interface ObjBusinessExtInterface
    {
    }
}
