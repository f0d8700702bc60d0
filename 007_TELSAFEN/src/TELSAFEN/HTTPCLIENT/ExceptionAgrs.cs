/*
 * Event arguments that carry the exception from a failed request to error handlers.
 */
using System;

namespace TELSAFEN.HTTPCLIENT
{
    /// <summary>
    /// 请求过程中发生的异常
    /// </summary>
    public class ExceptionAgrs : EventArgs
    {
        public Exception exception;

        public ExceptionAgrs(Exception exception)
        {
            this.exception = exception;
        }
    }
}
