namespace PelreTor.Ctrl
{
    /// <summary>
    /// 配置项校验器
    /// </summary>
    public interface IConfigValidator
    {
        /// <summary>
        /// 校验
        /// </summary>
        /// <returns></returns>
        bool Validate();
    }
}
