/*
 * Checks JRPCUtility's JSON-RPC 2.0 framing: building and parsing responses, error responses,
 * requests and notifications, and the error codes thrown for malformed text. ParseRPC is called
 * with false when a response is read, and with true when a request, a notification or malformed
 * text is read. Each test builds or parses one message on its own, with no shared state.
 */
using Newtonsoft.Json.Linq;
using TELSAFEN.JSONRPC;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// The JSON-RPC framing that the REST and WebSocket clients rest on.
    /// </summary>
    public class JsonRpcTests
    {
        [Fact]
        public void ResponseCarriesResultIdAndStatus()
        {
            JRPCParseResult parsed = JRPCUtility.ParseRPC("{\"jsonrpc\":\"2.0\",\"id\":7,\"result\":{\"a\":1},\"status\":\"ok\",\"info\":\"done\"}", false);

            Assert.Equal(JRPCParseResult.RPC_TYPE.RESPONSE, parsed.RPCType);
            // The numeric id 7 is read back as the string "7".
            Assert.Equal("7", parsed.id);
            Assert.Equal(1, parsed.result["a"].Value<int>());
            Assert.Equal("ok", parsed.status);
            Assert.Equal("done", parsed.info);
            // status and info sit beside result in the envelope and are read as well. A message
            // with a result and no error is not flagged as an error.
            Assert.False(parsed.ContainsError);
        }

        [Fact]
        public void ErrorResponseIsReadIntoTheErrorObject()
        {
            // -32603 is JSON-RPC's internal error code. MakeUpErrorResponse builds the text for id
            // 3, and ParseRPC reads it back.
            string text = JRPCUtility.MakeUpErrorResponse(new JRPCErorrObj(-32603, "Internal error", "boom"), "3");
            JRPCParseResult parsed = JRPCUtility.ParseRPC(text, false);

            Assert.Equal(JRPCParseResult.RPC_TYPE.RESPONSE, parsed.RPCType);
            Assert.Equal("3", parsed.id);
            Assert.Equal(-32603, parsed.GetErrCode());
            Assert.Equal("boom", parsed.error.data);
            // SendError takes its code and message from the parsed error object.
            SendError err = new SendError(parsed.error);
            Assert.Equal(-32603, err.ErrCode);
            Assert.Equal("Internal error", err.ErrMessage);
        }

        [Fact]
        public void RequestRoundTripsMethodAndParams()
        {
            string text = JRPCUtility.MakeUpRequest(new { name = "x" }, "login");
            // The anonymous object becomes params, whose members can then be read by name.
            JRPCParseResult parsed = JRPCUtility.ParseRPC(text, true);

            Assert.Equal(JRPCParseResult.RPC_TYPE.REQUEST, parsed.RPCType);
            Assert.Equal("login", parsed.method);
            Assert.Equal("x", (string)parsed.@params["name"]);
        }

        [Fact]
        public void MessageWithoutIdIsANotification()
        {
            // With no id in the message, it is a notification and id stays null.
            JRPCParseResult parsed = JRPCUtility.ParseRPC("{\"method\":\"alarm\",\"params\":[1]}", true);

            Assert.Equal(JRPCParseResult.RPC_TYPE.NOTIFY, parsed.RPCType);
            Assert.Null(parsed.id);
        }

        /// <summary>
        /// Text that is not JSON gives PARSE_ERROR. Valid JSON that is an array, or whose method is
        /// not a string, gives INVALID_REQUEST.
        /// </summary>
        [Theory]
        [InlineData("not json", JRPCUtility.PARSE_ERROR)]
        [InlineData("[1,2]", JRPCUtility.INVALID_REQUEST)]
        [InlineData("{\"id\":1,\"method\":5}", JRPCUtility.INVALID_REQUEST)]
        public void MalformedMessagesThrowWithTheJsonRpcCode(string text, int code)
        {
            JRPCParaseException e = Assert.Throws<JRPCParaseException>(() => JRPCUtility.ParseRPC(text, true));
            // The JSON-RPC code travels in the exception's ErrorObj.
            Assert.Equal(code, e.ErrorObj.code);
        }
    }
}
