/*
 * Pairs a request's result object with its SendError, null on success.
 */
namespace TELSAFEN.JSONRPC
{
    /// <summary>
    /// 一次请求的结果和请求后的错误（null 为成功）
    /// </summary>
    public class RequestResult
    {
        public object Result { get; set; }

        public SendError Error { get; set; }
    }
}
