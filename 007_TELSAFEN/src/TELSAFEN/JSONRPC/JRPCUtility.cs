/*
 * Builds JSON-RPC 2.0 request and error-response strings and parses incoming text into a
 * JRPCParseResult. Request ids come from one static counter shared by all callers and raised
 * atomically, so concurrent requests get distinct ids. Parsing checks in order that the text is
 * JSON and that it is an object, and only then reads id, result, error, status, info and, when
 * allowed, method and params.
 */
using System;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TELSAFEN.JSONRPC
{
    /// <summary>
    /// JSON-RPC 2.0 报文的组装与解析
    /// </summary>
    public static class JRPCUtility
    {
        public const int PARSE_ERROR = -32700;
        public const int INVALID_REQUEST = -32600;

        /// <summary>
        /// Last id handed out; the first request gets "1". Interlocked.Increment wraps to
        /// int.MinValue after int.MaxValue.
        /// </summary>
        private static int requestId = 0;

        /// <summary>
        /// 组装请求，参数为 obj，id 递增
        /// </summary>
        public static string MakeUpRequest<T>(T obj, string method)
        {
            JRPCRequest<T> request = new JRPCRequest<T>();
            request.method = method;
            // The atomic increment keeps two threads from sending the same id; the number goes out
            // as a string.
            request.id = Interlocked.Increment(ref requestId).ToString();
            request.@params = obj;
            return JsonConvert.SerializeObject(request);
        }

        /// <summary>
        /// 组装错误应答
        /// </summary>
        public static string MakeUpErrorResponse(JRPCErorrObj error, string id)
        {
            JObject response = new JObject();
            response["jsonrpc"] = JRPCError.jsonrpc;
            // A null id is written as JSON null.
            response["id"] = id;
            response["error"] = JObject.FromObject(error);
            return response.ToString(Formatting.None);
        }

        /// <summary>
        /// 解析收到的报文；bRequestAllowed 为 true 时同时读取请求和通知的 method、params。
        /// 报文不是 JSON 对象时抛出 JRPCParaseException。
        /// </summary>
        public static JRPCParseResult ParseRPC(string message, bool bRequestAllowed)
        {
            JToken token;
            try
            {
                token = JToken.Parse(message);
            }
            catch (JsonException e)
            {
                // Text that is not JSON maps to code -32700, with the parser's message as the
                // error data.
                throw new JRPCParaseException(PARSE_ERROR, "Parse error", e.Message, null);
            }
            JObject jObj = token as JObject;
            if (jObj == null)
            {
                // Valid JSON that is not an object, such as an array or a bare number, is rejected
                // with code -32600.
                throw new JRPCParaseException(INVALID_REQUEST, "Invalid Request", message, null);
            }
            JRPCParseResult result = new JRPCParseResult(jObj);
            JToken id = jObj["id"];
            // A missing id and an explicit null id both become null; a numeric id 7 becomes the
            // string "7".
            result.id = (id == null || id.Type == JTokenType.Null) ? null : id.ToString();
            result.result = jObj["result"];
            JToken error = jObj["error"];
            // An error member that is not an object, such as a plain string, is ignored and
            // result.error stays unset.
            if (error != null && error.Type == JTokenType.Object)
            {
                JToken code = error["code"];
                JToken data = error["data"];
                // A missing code becomes 0; non-null data of any JSON type is kept as its JSON
                // text.
                result.error = new JRPCErorrObj(code == null ? 0 : code.Value<int>(), (string)error["message"],
                    data == null || data.Type == JTokenType.Null ? null : data.ToString());
            }
            result.status = (string)jObj["status"];
            result.info = (string)jObj["info"];
            if (bRequestAllowed)
            {
                JToken method = jObj["method"];
                // A method that is present but not a string is an Invalid Request, and the id read
                // above is passed on so the error reply can echo it. A missing method is allowed
                // and leaves method null, as in a response.
                if (method != null && method.Type != JTokenType.String)
                {
                    throw new JRPCParaseException(INVALID_REQUEST, "Invalid Request", message, result.id);
                }
                result.method = (string)method;
                result.@params = jObj["params"];
            }
            return result;
        }
    }
}
