/*
 * An HTTP implementation of the socket client interface, where each message is one request built
 * against a base URI. SendText runs the request on a thread-pool thread and reports the body
 * through the message handler, or the exception through the error handler, with the caller's
 * waiter as sender. SendTextWaitReponse is the blocking form and SendBuf posts raw bytes
 * asynchronously. The current field lets Cancel abort an in-flight request, and lastError keeps
 * the last failure message. Connect and CloseConnection only change the Connected flag and raise
 * Disconnected, since HTTP keeps no connection.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using TELSAFEN.JSONCLIENT;
using WebSocket4Net;
using ErrorEventArgs = SuperSocket.ClientEngine.ErrorEventArgs;

namespace TELSAFEN.HTTPCLIENT
{
    /// <summary>
    /// 以 HTTP 实现 IWebSocketClient：每条消息是一次请求，strType 是 HTTP 方法，
    /// strAdditionUrl 接在基地址后；GET 的消息是查询串，其他方法的消息是请求体。
    /// 应答体经 SetUp 给的消息事件返回，事件的 sender 是请求的 ReponseWaiter。
    /// </summary>
    public class HttpRestClient : IWebSocketClient
    {
        /// <summary>
        /// Addition URIs are appended directly with no separator, so either the base or the suffix
        /// must supply the slash.
        /// </summary>
        private readonly string baseUri;
        private EventHandler<MessageReceivedEventArgs> onMessage;
        private EventHandler<ExceptionAgrs> onError;
        /// <summary>
        /// Holds only the most recently started request; concurrent sends overwrite it, and it is
        /// cleared when a send finishes.
        /// </summary>
        private HttpWebRequest current;
        private string lastError;

        public event EventHandler Disconnected;

        public HttpRestClient(string strUri)
        {
            this.baseUri = strUri;
        }

        public bool Connected { get; set; }
        public string UserName { get; set; }
        public string PassWord { get; set; }

        public void SetErrorHandle(EventHandler<ExceptionAgrs> handler)
        {
            this.onError = handler;
        }

        /// <summary>
        /// Only the message handler is kept; the connect, binary and error arguments are ignored.
        /// </summary>
        public void SetUp(EventHandler eventOnConnected, EventHandler<MessageReceivedEventArgs> eventOnMsgComing, EventHandler<DataReceivedEventArgs> eventOnBinaryComing = null, EventHandler<ErrorEventArgs> onErr = null)
        {
            this.onMessage = eventOnMsgComing;
        }

        /// <summary>
        /// 服务器有 HTTP 应答（任何状态码）即为可达
        /// </summary>
        public bool CheckUri()
        {
            try
            {
                // A GET on the bare base URI.
                HttpWebRequest request = CreateRequest("GET", "", null);
                using (request.GetResponse())
                {
                }
                return true;
            }
            catch (WebException e) when (e.Response != null)
            {
                e.Response.Close();
                return true;
            }
            catch (Exception e)
            {
                lastError = e.Message;
                return false;
            }
        }

        /// <summary>
        /// No network I/O happens; it only marks the client as connected and always succeeds.
        /// </summary>
        public bool Connect(bool bFoceReconnectWhileFirstConnectFailed, EventHandler<ErrorString> firstConnectedFailHander)
        {
            Connected = true;
            return true;
        }

        public void CloseConnection()
        {
            // Aborts any in-flight request before raising Disconnected.
            Cancel();
            Connected = false;
            Disconnected?.Invoke(this, EventArgs.Empty);
        }

        public bool SendText(string strMsg, string strType, string strAdditionUrl, ReponseWaiter waiter)
        {
            // Returns true at once. The handlers then run on a thread-pool thread, not the
            // caller's thread.
            ThreadPool.QueueUserWorkItem((state) =>
            {
                Exception ex;
                string response = SendTextWaitReponse(strMsg, strType, strAdditionUrl, out ex);
                // A null response means Send failed, and ex holds the cause.
                if (response != null)
                {
                    onMessage?.Invoke(waiter, new MessageReceivedEventArgs(response));
                }
                else
                {
                    onError?.Invoke(waiter, new ExceptionAgrs(ex));
                }
            });
            return true;
        }

        public bool SendBuf(byte[] Buf, string strAddr, AsyncCallback callback, object userData)
        {
            // Rethrowing inside the delegate makes the failure surface when EndInvoke is called on
            // this delegate, while success returns the response body.
            Func<string> post = () =>
            {
                Exception ex;
                string response = Send("POST", strAddr, Buf, "application/octet-stream", out ex);
                if (ex != null)
                {
                    throw ex;
                }
                return response;
            };
            post.BeginInvoke(callback, userData);
            return true;
        }

        public string GetLastErrorInfo()
        {
            return lastError;
        }

        public string SendTextWaitReponse(string strMsg, string strType, string strAdditionUrl, out Exception ex)
        {
            // GET and DELETE send no body. The message is appended as a query only for GET, so a
            // DELETE message is dropped.
            if (strType == "GET" || strType == "DELETE")
            {
                string uri = strAdditionUrl ?? "";
                if (!string.IsNullOrEmpty(strMsg) && strType == "GET")
                {
                    // With addition URL "/list?a=1" and message "b=2", the result is
                    // "/list?a=1&b=2"; without "?", it is "/list?b=2".
                    uri += (uri.Contains("?") ? "&" : "?") + strMsg;
                }
                return Send(strType, uri, null, null, out ex);
            }
            // An empty method means POST. A null message is sent as an empty JSON body.
            return Send(string.IsNullOrEmpty(strType) ? "POST" : strType, strAdditionUrl, Encoding.UTF8.GetBytes(strMsg ?? ""), "application/json; charset=utf-8", out ex);
        }

        public void Cancel()
        {
            // A local copy is needed because Send's finally can set current to null on another
            // thread between the check and Abort.
            HttpWebRequest request = current;
            if (request != null)
            {
                request.Abort();
            }
        }

        private HttpWebRequest CreateRequest(string method, string additionUri, string contentType)
        {
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(baseUri + additionUri);
            request.Method = method;
            // RequestTimeOut is multiplied by 1000 because Timeout is in milliseconds.
            request.Timeout = JSonClient.RequestTimeOut * 1000;
            if (contentType != null)
            {
                request.ContentType = contentType;
            }
            // Credentials are attached only when a user name is set. PreAuthenticate lets later
            // requests to the same URI send them without waiting for a challenge.
            if (UserName != null)
            {
                request.Credentials = new NetworkCredential(UserName, PassWord);
                request.PreAuthenticate = true;
            }
            return request;
        }

        /// <summary>
        /// 返回应答体；出错的应答带 JSON 体时也返回应答体，由调用者解析其中的错误
        /// </summary>
        private string Send(string method, string additionUri, byte[] body, string contentType, out Exception ex)
        {
            ex = null;
            try
            {
                HttpWebRequest request = CreateRequest(method, additionUri, contentType);
                // Set before the body is written, so Cancel can also abort during upload.
                current = request;
                if (body != null)
                {
                    // The content length must be set before GetRequestStream opens the stream.
                    request.ContentLength = body.Length;
                    using (Stream stream = request.GetRequestStream())
                    {
                        stream.Write(body, 0, body.Length);
                    }
                }
                using (WebResponse response = request.GetResponse())
                {
                    return ReadBody(response);
                }
            }
            catch (WebException e) when (e.Response != null)
            {
                using (e.Response)
                {
                    string text = ReadBody(e.Response);
                    // An error status with a JSON body, such as a 400 with a JSON error object, is
                    // returned as text with ex null. Any other error body becomes a failure.
                    if (text.TrimStart().StartsWith("{"))
                    {
                        return text;
                    }
                }
                lastError = e.Message;
                ex = e;
                return null;
            }
            catch (Exception e)
            {
                lastError = e.Message;
                ex = e;
                return null;
            }
            finally
            {
                // Runs on every path, so Cancel never targets a finished request from this call.
                current = null;
            }
        }

        private static string ReadBody(WebResponse response)
        {
            // The body is decoded as UTF-8 whatever charset the response declares.
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }
    }
}
