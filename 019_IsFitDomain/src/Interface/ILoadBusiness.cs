namespace IsFitDomain.Interface
{
    /// <summary>
    /// 加载模块业务接口
    /// </summary>
    public interface ILoadBusiness
    {
        /// <summary>
        /// 模块名称
        /// </summary>
        string Name { get; }
        /// <summary>
        /// 加载该模块的服务信息
        /// </summary>
        void Init();
    }
}
