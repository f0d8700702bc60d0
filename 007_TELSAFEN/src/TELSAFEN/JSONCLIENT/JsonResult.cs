/*
 * Holds the outcome of one request: the server's response token, an error object sent by the
 * server, or an exception raised locally, plus status and info strings.
 */
using Newtonsoft.Json.Linq;
using TELSAFEN.JSONRPC;
using System;

namespace TELSAFEN.JSONCLIENT
{
    /// <summary>
    /// 一次请求的结果：服务器的应答或错误，或本地发生的异常
    /// </summary>
    public class JsonResult
    {
        public JToken Response;
        public JRPCErorrObj ErrorFromServer;
        public Exception ExceptionFromLocalSystem;
        public string status;
        public string info;

        /// <summary>
        /// Success means only that neither error field is set; Response is not checked, so a null
        /// Response still counts as success.
        /// </summary>
        public bool IsSucc()
        {
            return ErrorFromServer == null && ExceptionFromLocalSystem == null;
        }

        /// <summary>
        /// 失败时的错误，成功时为 null
        /// </summary>
        public SendError Err
        {
            get
            {
                // A server error wins over a local exception when both are set, and each read
                // builds a new SendError.
                if (ErrorFromServer != null)
                {
                    return new SendError(ErrorFromServer);
                }
                if (ExceptionFromLocalSystem != null)
                {
                    return new SendError(ExceptionFromLocalSystem);
                }
                return null;
            }
        }
    }
}
