/*
 * Wraps an IProtocolWaiter for one pending request and passes start, response, error and timeout
 * calls to it unchanged, while tracking its own age to judge the timeout.
 */
using Newtonsoft.Json.Linq;
using TELSAFEN.JSONRPC;
using System;

namespace TELSAFEN.JSONCLIENT
{
    /// <summary>
    /// 等待一次请求的应答，应答、错误和超时都交给 IProtocolWaiter
    /// </summary>
    public class ReponseWaiter
    {
        private readonly IProtocolWaiter waiter;
        /// <summary>
        /// Age is measured from construction, not from the call to Wait.
        /// </summary>
        private readonly DateTime created = DateTime.Now;

        public ReponseWaiter(IProtocolWaiter waiter)
        {
            this.waiter = waiter;
        }

        public void Wait()
        {
            waiter.Start();
        }

        public void ResponseReturned(JRPCErorrObj error, JToken result)
        {
            waiter.ResponseReturned(error, result);
        }

        public void ErrorReturned(Exception error)
        {
            waiter.ErrorReturned(error);
        }

        public bool IsTimeOut()
        {
            // Compares whole elapsed seconds against JSonClient.RequestTimeOut; with a limit of 30
            // this turns true just after 30 s. It only reports, and TimeOut must still be called
            // to notify the waiter.
            return (DateTime.Now - created).TotalSeconds > JSonClient.RequestTimeOut;
        }

        public void TimeOut()
        {
            waiter.TimeOut();
        }
    }
}
