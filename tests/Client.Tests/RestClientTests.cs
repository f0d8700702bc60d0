/*
 * These tests start an HttpListener on a free loopback port. A thread answers exactly one request
 * with a canned JSON-RPC reply and records the method, path and body it received.
 * JSonRestClient.RequestWait then runs against that listener, and the returned JsonResult is
 * checked for success or error. The last test calls WaiterUntilReturn directly with a reply that
 * arrives after the wait.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows;
using TELSAFEN.JSONCLIENT;
using Xunit;

namespace Client.Tests
{
    /// <summary>
    /// JSonRestClient.RequestWait against a listener on 127.0.0.1 that the test opens.
    /// </summary>
    public class RestClientTests
    {
        static RestClientTests()
        {
            // Only one WPF Application may be created per AppDomain, so one is made only when
            // Application.Current is still null.
            if (Application.Current == null)
            {
                new Application();
            }
        }

        private static JsonResult RequestOnce(string answer, out string method, out string path, out string body)
        {
            // Binding a probe to port 0 lets the system pick an unused port, which the listener
            // then takes over.
            int port = FreePort();
            string prefix = "http://127.0.0.1:" + port + "/";
            using (HttpListener listener = new HttpListener())
            {
                listener.Prefixes.Add(prefix);
                listener.Start();
                string seenMethod = null, seenPath = null, seenBody = null;
                // GetContext blocks until the client connects, so the thread serves exactly one
                // request and then closes the response.
                Thread server = new Thread(() =>
                {
                    HttpListenerContext context = listener.GetContext();
                    seenMethod = context.Request.HttpMethod;
                    seenPath = context.Request.Url.PathAndQuery;
                    using (StreamReader reader = new StreamReader(context.Request.InputStream))
                    {
                        seenBody = reader.ReadToEnd();
                    }
                    byte[] bytes = Encoding.UTF8.GetBytes(answer);
                    context.Response.ContentType = "application/json";
                    context.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    context.Response.Close();
                });
                server.Start();
                JSonRestClient client = new JSonRestClient(prefix);
                // The relative path "api/login" is appended to the prefix, so the server should
                // see "/api/login" with the anonymous object as a JSON body.
                JsonResult result = client.RequestWait("1", new { userName = "admin" }, "POST", "api/login");
                // The join waits at most 5 s. If the server thread has not finished, the captured
                // values may still be null and the assertions fail.
                server.Join(5000);
                method = seenMethod;
                path = seenPath;
                body = seenBody;
                return result;
            }
        }

        private static int FreePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        [Fact]
        public void SuccessAnswerFillsResponse()
        {
            string method, path, body;
            // A success reply carries "result". Its object becomes result.Response, and Err stays
            // null.
            JsonResult result = RequestOnce("{\"jsonrpc\":\"2.0\",\"id\":\"1\",\"result\":{\"userId\":\"9\"}}", out method, out path, out body);

            Assert.Equal("POST", method);
            Assert.Equal("/api/login", path);
            Assert.Contains("\"userName\":\"admin\"", body);
            Assert.True(result.IsSucc());
            Assert.Null(result.Err);
            Assert.Equal("9", (string)result.Response["userId"]);
        }

        [Fact]
        public void ErrorAnswerFillsErr()
        {
            string method, path, body;
            // An error reply's code and message map to Err.ErrCode and Err.ErrMessage, and IsSucc
            // turns false.
            JsonResult result = RequestOnce("{\"jsonrpc\":\"2.0\",\"id\":\"1\",\"error\":{\"code\":401,\"message\":\"wrong password\"}}", out method, out path, out body);

            Assert.False(result.IsSucc());
            Assert.Equal(401, result.Err.ErrCode);
            Assert.Equal("wrong password", result.Err.ErrMessage);
        }

        [Fact]
        public void AReplyAfterTheWaitIsOverIsKeptWithoutThrowing()
        {
            WaiterUntilReturn waiter = new WaiterUntilReturn();
            // A response and then an error arrive after nobody is waiting any more. Neither call
            // should throw, and the error should be kept in Result.
            waiter.ResponseReturned(null, null);
            waiter.ErrorReturned(new Exception("late"));
            Assert.Equal("late", waiter.Result.ExceptionFromLocalSystem.Message);
        }
    }
}
