/*
 * Serializable JSON-RPC 2.0 request whose params take any type T.
 */
using Newtonsoft.Json.Linq;

namespace TELSAFEN.JSONRPC
{
    public class JRPCRequest<T>
    {
        public JRPCRequest()
        {
        }
        public string jsonrpc = "2.0";
        public string method { get; set; }
        public string id { get; set; }
        public T @params { get; set; }
    }
}
