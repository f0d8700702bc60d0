namespace TelsaFen.Common

{
    /// <summary>
    /// 图片请求完成后触发
    /// </summary>
    /// <param name="httpImageDown">每个文件的HTTP请求属性</param>
    public delegate void RequestComplectedEventHandle(HttpImageDown httpImageDown, byte[] byts);
}
