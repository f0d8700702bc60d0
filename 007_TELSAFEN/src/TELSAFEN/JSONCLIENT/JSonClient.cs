/*
 * Abstract base for a JSON client over a WebSocket: subclasses supply the socket, message
 * handling, request framing and a table of response waiters keyed by id. SetUp stores the address,
 * creates Client and wires onConnected and the message callback, so it must run before Begin, Stop
 * or SendErrorReqonse. Incoming messages pass through OnMsgComeForLock before reaching the
 * subclass.
 */
using System;
namespace TELSAFEN.JSONCLIENT
{
    using  TelsaFen.Common;
    using System.Diagnostics;

    public abstract class JSonClient
    {
        /// <summary>
        /// Static, so a change applies to every client instance.
        /// </summary>
        public static int RequestTimeOut = 30;
        protected EventHandler onConnected;
        private string _uri;

        public IWebSocketClient Client { get; private set; }
        public int ServerId { get; set; }

        public string UserName { get; set; }
        public string PassWord { get; set; }

        protected abstract IWebSocketClient CreateClient(string strUri, EventHandler eventReconnect);
        protected abstract void AddReponseWaiter(string id, ReponseWaiter waiter);
        protected abstract ReponseWaiter FindReponseWaiter(string id);

        protected abstract string MakeUpRequestProcol<T>(T obj, string type, string methodName = "");
        /// <summary>
        /// Exceptions thrown by OnMsgCome are logged here and not rethrown, so they never propagate
        /// back into the socket's receive callback.
        /// </summary>
        protected void OnMsgComeForLock(object sender, WebSocket4Net.MessageReceivedEventArgs arg)
        {
            LogHelper.Info(this, "OnMsgComeForLock enter lock");
            try
            {
                this.OnMsgCome(sender, arg);
            }
            catch (Exception e)
            {
                Debug.WriteLine("OnMsgComeForLock: exception:" + e.ToString());
                LogHelper.Exception(this, e);
            }
            LogHelper.Info(this, "OnMsgComeForLock leave lock");
        }

        protected abstract void OnMsgCome(object sender, WebSocket4Net.MessageReceivedEventArgs arg);

        public string GetAddr()
        {
            return _uri;
        }

        protected virtual void SetUp(string strUri)
        {
            this._uri = strUri;
            Client = CreateClient(strUri, null);
            this.Client.SetUp(onConnected, OnMsgComeForLock, null, null);
        }

        public abstract void RegRequestHandler(String method, EventHandler<RequestArgs> handler);

        /// <summary>
        /// Does nothing unless a subclass overrides it.
        /// </summary>
        public virtual void Cancel(ReponseWaiter currentWaiter)
        {

        }
        protected abstract void OnError(Exception e, ReponseWaiter currentWaiter);

        public void SendErrorReqonse(JSONRPC.JRPCErorrObj objReponse, String id)
        {
            // The id ties this error reply to the request it answers.
            String sendJson = JSONRPC.JRPCUtility.MakeUpErrorResponse(objReponse, id);
            Client.SendText(sendJson, "", "", null);
        }

        public bool CheckUri(string strUri, out string errorInfo)
        {
            // Uses a separate throwaway socket so the live Client is untouched; it is closed
            // whether or not the check passes, and errorInfo stays null on success.
            var client = CreateClient(strUri, null);
            bool bRet = client.CheckUri();
            errorInfo = null;
            if (bRet == false)
            {
                errorInfo = client.GetLastErrorInfo();
            }
            client.CloseConnection();
            return bRet;
        }
        public bool Begin(EventHandler<ErrorString> errHandler)
        {
            // Connection errors are reported through errHandler.
            return Client.Connect(true, errHandler);
        }

        public virtual void Stop()
        {
            Client.CloseConnection();
        }
    }
}
