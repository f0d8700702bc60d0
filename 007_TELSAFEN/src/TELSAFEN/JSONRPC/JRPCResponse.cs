/*
 * Serializable JSON-RPC 2.0 response with a typed result and id.
 */
using Newtonsoft.Json.Linq;

namespace TELSAFEN.JSONRPC
{
    public class JRPCResponse<T>
    {
        public JRPCResponse()
        { 
        }
        public string jsonrpc = "2.0";
        public T result { get; set; }
        public string id { get; set; }
    }
}
