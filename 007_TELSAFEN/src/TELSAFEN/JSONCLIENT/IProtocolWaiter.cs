/*
 * Callback contract for an object awaiting a protocol reply: start, JSON-RPC result or error,
 * exception, timeout.
 */
using Newtonsoft.Json.Linq;
using TELSAFEN.JSONRPC;
using System;

namespace TELSAFEN.JSONCLIENT
{
    public interface IProtocolWaiter
    {
        void TimeOut();
        void ResponseReturned(JRPCErorrObj error, JToken result);
        void ErrorReturned(Exception error);
        void Start();
    }

}
