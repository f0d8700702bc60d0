/*
 * Sends requests to a server through an HttpRestClient and turns JSON-RPC replies into JsonResult
 * objects. There are four send paths: Request blocks on a ReponseWaiter, PostData posts raw bytes
 * with a callback, AsyRequest runs the send on a delegate and reports back through a callback, and
 * RequestWait sends and parses on the calling thread. Every path copies the base UserName and
 * PassWord onto Client before sending. MakeUpRequestProcol builds the body, either as GET query
 * parameters or as a JSON-RPC request. Waiters are never stored: FindReponseWaiter returns null,
 * and replies and errors reach a waiter only as the sender of OnMsgCome or OnError.
 */
using System;
using TELSAFEN.HTTPCLIENT;
using WebSocket4Net;
using System.Windows;
using TELSAFEN.JSONRPC;
using TelsaFen.Common;

namespace TELSAFEN.JSONCLIENT
{
    public class JSonRestClient:JSonClient
    {
        protected string strBaseUri;
        /// <summary>
        /// Static, so every instance of this class shares it; the send methods here take
        /// credentials from base.UserName and base.PassWord instead.
        /// </summary>
        private static string serverUserName;
        public static string ServerUserName
        { 
            get
            {
                return serverUserName;
            }
            set
            {
                serverUserName = value;
            } 
        }
        private static string serverPassword;
        public static string ServerPassword
        {
            get
            {
                return serverPassword;
            }
            set
            {
                serverPassword = value;
            }
        }
        public void Request<T>(string id,ReponseWaiter waiter, T objRequest, string strProcolType, string strAdditionUri)
        {
            string strReq = null;
            Client.UserName = base.UserName;
            Client.PassWord = base.PassWord;
            // A byte array skips request building and is posted as is, with no callback and no
            // user data.
            if (objRequest is byte[])
            {
                this.Client.SendBuf(objRequest as byte[], strAdditionUri,null,null);
            }
            else
            {
                strReq = this.MakeUpRequestProcol<T>(objRequest, strProcolType);
                LogHelper.Info(this, "send data:" + strReq+" protocl:"+strProcolType+" uri"+strAdditionUri);
                Client.SendText(strReq,strProcolType,strAdditionUri,waiter);
            }
            // The calling thread stays blocked until the waiter is released; for text requests the
            // waiter was handed to SendText, so the reply or error path can release it.
            waiter.Wait();
        }

        public bool PostData(byte[] data, string strAdditionUri, AsyncCallback callBack,Object userData)
        {
            Client.UserName = base.UserName;
            Client.PassWord = base.PassWord;
            // The send result is passed straight through, and completion is reported via callBack
            // with userData.
            return Client.SendBuf(data, strAdditionUri, callBack,userData);
        }
        private delegate string SendDelegate(string strMsg, string strType, string strAdditionUrl,out Exception ex);
        private IAsyncResult SendProtocol<T>(string id,T objRequest, string strProcolType, string strAdditionUri,SendDelegate sender,out Exception ex,AsyncCallback callBack=null)
        {
            string strReq = null;
            Client.UserName = base.UserName;
            Client.PassWord = base.PassWord;
            strReq = this.MakeUpRequestProcol<T>(objRequest, strProcolType);
            LogHelper.Info(this, "send data:" + strReq + " protocl:" + strProcolType + " uri" + strAdditionUri);
            // BeginInvoke runs the blocking send on a thread-pool thread and calls callBack when
            // it finishes; the ex passed here is not the one the callback reads, which comes from
            // EndInvoke.
            return sender.BeginInvoke(strReq, strProcolType, strAdditionUri, out ex,   callBack,null);
        }
        public delegate void ResponseHandlerDelegate<TRESULT>(JsonResult result,TRESULT resultObj);
        public bool AsyRequest<T>(string id,T objRequest, string strProcolType, string strAdditionUri,Action<JsonResult> callback)
        {
            if (this.Client == null && Application.Current == null) return false;
            Exception ex = null;
            // CheckAccess is true when the caller is on the UI thread, so the callback is later
            // marshalled back to that thread through the dispatcher.
            bool bNeedDisptacher = Application.Current.Dispatcher.CheckAccess();
            SendDelegate sender = this.Client.SendTextWaitReponse;
            IAsyncResult result = SendProtocol<T>(id, objRequest, strProcolType, strAdditionUri, sender,out ex, (ar) =>
            {
                if (callback != null && ar != null)
                {
                    // EndInvoke returns the reply text and the transport exception from the
                    // background send.
                    string ret = sender.EndInvoke(out ex, ar);
                    JsonResult Result = new JsonResult();
                    if (ex == null)
                    {
                        if (ret != null)
                        {
                            JRPCParseResult protocol = null;
                            try
                            {
                                protocol = JRPCUtility.ParseRPC(ret, false);
                                Result.Response = protocol.result;
                                Result.ErrorFromServer = protocol.error;
                            }
                            catch (Exception e)
                            {
                                // Only short bodies are logged, so a large unparseable reply does
                                // not flood the log.
                                if (ret.Length < 200)
                                {
                                    TelsaFen.Common.LogHelper.Error(this, ret);
                                }
                                Result.ExceptionFromLocalSystem = e;
                                TelsaFen.Common.LogHelper.Exception(e);
                            }
                        }
                    }
                    // A transport exception replaces any parse exception set above.
                    if (ex != null)
                    {
                        Result.ExceptionFromLocalSystem = ex;
                    }
                    if (bNeedDisptacher)
                    {
                        Application.Current.Dispatcher.Invoke(new Action(() =>
                        {
                            callback(Result);
                        }));
                    }
                    else
                        callback(Result);
                }
            });
            // True only when the send was started; the outcome arrives later through callback.
            return result != null;
        }


        /// <summary>
        /// Returns null when Client or Application.Current is missing, when the application shuts
        /// down during the send, or when there is no reply and no exception. Otherwise it returns a
        /// JsonResult holding either the parsed result, error, status and info, or a local
        /// exception.
        /// </summary>
        public JsonResult RequestWait<T>( string id,T objRequest,string strProcolType, string strAdditionUri ,string methodName="")
        {
            if (this.Client != null && Application.Current!=null)
            {
                Exception ex = null;
                JsonResult result = new JsonResult();
                string ret = null;
                Client.UserName = base.UserName;
                Client.PassWord = base.PassWord;
                // methodName is used only for non-GET requests; empty falls back to "POST_METHOD".
                string reqStr = this.MakeUpRequestProcol<T>(objRequest, strProcolType, methodName);
                LogHelper.Info(this, "send data:" + reqStr + " protocl:" + strProcolType + " uri:" + strAdditionUri);
                ret =  Client.SendTextWaitReponse( reqStr, strProcolType, strAdditionUri,out ex);
                if (Application.Current == null) return null;
                if (ret == null)
                {
                    if (ex != null)
                    {
                        result.ExceptionFromLocalSystem = ex;
                        return result;
                    }
                    else
                        return null;
                }
                else
                {
                    JRPCParseResult protocol=null;
                    try
                    {
                        protocol = JRPCUtility.ParseRPC(ret, false);
                    }
                    catch (Exception pe)
                    {
                        result.ExceptionFromLocalSystem = pe;
                        return result;
                    }
                    if (protocol!=null)
                    {
                        result.Response = protocol.result;
                        result.ErrorFromServer = protocol.error;
                        result.ExceptionFromLocalSystem = ex;
                        result.status = protocol.status;
                        result.info = protocol.info;
                        return result;
                    }
                    else
                    {
                        result.ExceptionFromLocalSystem = ex;
                        return result;
                    }
                }
            }
            else
                return null;
        }
        /// <summary>
        /// The sender is the waiter for this request. A JRPCParaseException during parsing is
        /// passed to that waiter as an error instead of a response.
        /// </summary>
        protected override void OnMsgCome(Object sender, MessageReceivedEventArgs arg)
        {
            LogHelper.Info(this, "enter onMsgCome");
            ReponseWaiter waiter = sender as ReponseWaiter;
            if (waiter != null)
            {
                try
                {
                    var protocol = JRPCUtility.ParseRPC(arg.Message, false);
                    LogHelper.Info(this, "ResponseReturned");
                    waiter.ResponseReturned(protocol.error, protocol.result);
                }
                catch (JRPCParaseException e)
                {
                    LogHelper.Exception(this, e);
                    NotifyWaiterError(e,waiter);
                }
            }
            else
            {
                LogHelper.Error(this, "currentWaiter is null");
            }
        }
        /// <summary>
        /// Nothing is recorded per id; the client's pending operation is cancelled instead.
        /// </summary>
        protected override void AddReponseWaiter(string id, ReponseWaiter waiter)
        {
            Client.Cancel();
        }

        protected override void OnError(System.Exception e,ReponseWaiter currentWaiter)
        {
            if (currentWaiter != null)
            {
                NotifyWaiterError(e, currentWaiter);
            }
        }
        /// <summary>
        /// Error handler registered with HttpRestClient in CreateClient; the waiter comes in as the
        /// sender.
        /// </summary>
        protected void OnError(Object s, ExceptionAgrs e)
        {
            ReponseWaiter waiter = s as ReponseWaiter;
            NotifyWaiterError(e.exception,waiter);
        }
        public JSonRestClient(string strUri) 
        {
            this.strBaseUri = strUri;
            // SetUp is expected to create the transport through CreateClient, which wires the
            // error handler.
            base.SetUp(strUri);
        }
        public override void Cancel(ReponseWaiter currentWaiter)
        {
            Client.Cancel();
        }
        protected override ReponseWaiter FindReponseWaiter(string id)
        {
            return null;
        }
        /// <summary>
        /// "GET" gives URI query parameters, e.g. an object sent with "GET" becomes a parameter
        /// string. Any other type gives a JSON-RPC request whose method is methodName, or
        /// "POST_METHOD" when methodName is empty.
        /// </summary>
        protected override string MakeUpRequestProcol<T>(T obj, string strProcolType, string methodName = "")
        {
            if (strProcolType == "GET")
            {
                return HttpGetUriMaker.MakeUpParam<T>(obj);
            }
            else
            {
                string method = "POST_METHOD";
                if (!string.IsNullOrEmpty(methodName))
                {
                    method = methodName;
                }
                return JRPCUtility.MakeUpRequest<T>(obj,method);
            }
        }
        protected override IWebSocketClient CreateClient(string strUri, EventHandler reConnectedEvent)
        {
            HttpRestClient client = new HttpRestClient(strUri);
            client.SetErrorHandle(OnError);
            return client;
        }

        private void NotifyWaiterError(Exception e, ReponseWaiter currentWaiter)
        {
            if (currentWaiter != null)
            {
                LogHelper.Info(this, "call error");
                currentWaiter.ErrorReturned(e);
            }
            else
            {
                LogHelper.Error(this,"no waiter found");
            }
        }

        public override void RegRequestHandler(String method, EventHandler<RequestArgs> handler)
        {
            throw new Exception("The method or operation is not implemented.");
        }
    }
}
