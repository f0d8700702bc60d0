namespace PelreTor.Model.JsObjEx
{
    /// <summary>
    /// 录像器的一个输入通道（通道号从 1 开始）
    /// </summary>
    public class JsCapability
    {
        public int inputProxyNums { get; set; }
    }
}
