/*
 * Carries JSON-RPC in both directions over a WebSocket: it sends requests, matches replies to
 * waiters, and hands incoming requests and notifications to handlers registered by method name.
 * Two dictionaries each guarded by a lock hold the state: pending waiters keyed by request id, and
 * handlers keyed by method. A timer fires every 5000 ms and times out stale waiters. Once a
 * connection is made, objConnctedSend is sent as the first request. If a handler throws, the
 * client answers with a -32603 error, except for notifications.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WebSocket4Net;
using TELSAFEN.HTTPCLIENT;
using TelsaFen.Common;
using System.Windows;
using TELSAFEN.JSONRPC;
using System.Diagnostics;
using TELSAFEN.WEBSOCKETCLIENT;
using Newtonsoft.Json.Linq;
namespace TELSAFEN.JSONCLIENT
{
    /// <summary>
    /// Passes the params and id of an incoming request to a registered handler.
    /// </summary>
    public class RequestArgs : EventArgs
    {
        public JToken @params { get; set; }

        public string id { get; set; }

        public RequestArgs(JRPCParseResult result)
        {
            this.@params = result.@params;
            this.id = result.id;
        }
    }
    public class JSonWebScoketClient<TOBJ_CONNCTED_SEND> : JSonClient
    {
        private const int TIMEOUT_CHECK_PRIOD = 5000;
        private TOBJ_CONNCTED_SEND objConnctedSend;
        private EventHandler OnPrepareConnecting;

        private Dictionary<string, ReponseWaiter> dirWaitingReponse = new Dictionary<string, ReponseWaiter>();
        private Dictionary<string, EventHandler<RequestArgs>> dirWaitingRequest = new Dictionary<string, EventHandler<RequestArgs>>();
        /// <summary>
        /// Runs OnCheckTimeOut every TIMEOUT_CHECK_PRIOD ms once the constructor starts it; Stop
        /// stops it before the base shutdown.
        /// </summary>
        protected SingleThrdTimer timerCheckTimeOut = new SingleThrdTimer(TIMEOUT_CHECK_PRIOD);

        public JSonWebScoketClient(string strUri, TOBJ_CONNCTED_SEND objConnectedSendSet, EventHandler onPrepareConecting)
        {
            this.objConnctedSend = objConnectedSendSet;
            this.OnPrepareConnecting = onPrepareConecting;
            this.SetUp(strUri);
            timerCheckTimeOut.Handler = OnCheckTimeOut;
            timerCheckTimeOut.Start();
        }
        public override void RegRequestHandler(String method, EventHandler<RequestArgs> handler)
        {
            lock (dirWaitingRequest)
            {
                // Assigning by indexer replaces any earlier handler for the same method, so there
                // is at most one per method.
                dirWaitingRequest[method] = handler;
            }
        }
        public override void Stop()
        {
            timerCheckTimeOut.Stop();
            base.Stop();
        }

        protected override void OnError(System.Exception e,ReponseWaiter currentWaiter)
        {
        }
        protected override void OnMsgCome(Object sender, MessageReceivedEventArgs arg)
        {
            // Empty frames are dropped before parsing.
            if (string.IsNullOrEmpty(arg.Message)) return;
            JRPCParseResult protocol = null;
            try
            {
                protocol = JRPCUtility.ParseRPC(arg.Message, true);
            }catch(JRPCParaseException e)
            {
                // A parse failure is answered with an error carrying the exception's error object
                // and id. protocol then stays null, so the method returns after logging.
                SendErrorReqonse(e.ErrorObj, e.id);
            }
            LogHelper.Info(this, "websocket msg:"+arg.Message);
            if (protocol == null) return;
            if (protocol.RPCType == JRPCParseResult.RPC_TYPE.RESPONSE)
            {
                // For responses the waiter comes in as the sender, not from a lookup here.
                ReponseWaiter waiter = sender as ReponseWaiter;
                if (waiter != null)
                {
                    waiter.ResponseReturned(protocol.error, protocol.result);
                }
                else
                {
                    LogHelper.Error(this,"no waiter found");
                }
            }
            else
            {
                OnJsonRpcRequestorNotifyCome(protocol);
            }
        }
        /// <summary>
        /// Any call without a reconnect handler falls back to the one given to the constructor, and
        /// each call sets OnConnected as the connect hook.
        /// </summary>
        protected override IWebSocketClient CreateClient(string strUri, EventHandler onPrepareReConnected)
        {
            this.onConnected = OnConnected;
            if (onPrepareReConnected == null)
            {
                onPrepareReConnected = this.OnPrepareConnecting;
            }
            return new WebSocketClient(strUri, onPrepareReConnected);
        }
        protected void OnConnected(Object sender, EventArgs arg)
        {
            if (this.objConnctedSend != null)
            {
                // The request method name comes from objConnctedSend.ToString(), as
                // MakeUpRequestProcol uses it.
                string strReq = this.MakeUpRequestProcol<TOBJ_CONNCTED_SEND>(this.objConnctedSend, "");
                this.Client.SendText(strReq, "", "", null);
            }
        }

        protected void OnCheckTimeOut(Object sender, EventArgs arg)
        {
            lock (this.dirWaitingReponse)
            {
                // ToList takes a snapshot, so entries can be removed from the dictionary inside
                // the loop.
                foreach (KeyValuePair<string, ReponseWaiter> kv in dirWaitingReponse.ToList())
                {
                    if (kv.Value.IsTimeOut())
                    {
                        kv.Value.TimeOut();
                        this.dirWaitingReponse.Remove(kv.Key);
                    }
                }
            }
        }
        protected override void AddReponseWaiter(string id, ReponseWaiter waiter)
        {
            if (waiter == null)
            {
                return;
            }
            lock (this.dirWaitingReponse)
            {
                // Dictionary.Add throws if the id is already pending, so each id must be unique
                // while its waiter is outstanding.
                dirWaitingReponse.Add(id, waiter);
            }
        }

        protected override ReponseWaiter FindReponseWaiter(string id)
        {
            ReponseWaiter waiter = null;
            lock (this.dirWaitingReponse)
            {
                // The waiter is removed as it is found, so each waiter is returned at most once
                // and the timeout sweep cannot fire it again.
                this.dirWaitingReponse.TryGetValue(id, out waiter);
                if (waiter != null)
                {
                    dirWaitingReponse.Remove(id);
                }
            }
            return waiter;
        }
        protected override string MakeUpRequestProcol<T>(T obj, string strType = "", string methodName = "")
        {
            // strType and methodName are ignored; the object's ToString() becomes the method name.
            return JRPCUtility.MakeUpRequest<T>(obj, obj.ToString());
        }

        protected void OnJsonRpcRequestorNotifyCome(JRPCParseResult protocol)
        {
            if (protocol == null) return;
            EventHandler<RequestArgs> handler = null;
            // A message with no method has no handler to run, so it is dropped.
            if (protocol.method == null)
            {
                return;
            }
            lock (dirWaitingRequest)
            {
                this.dirWaitingRequest.TryGetValue(protocol.method, out handler);
            }
            if (handler != null)
            {
                try
                {
                    handler(this, new RequestArgs(protocol));
                }
                catch (System.Exception e)
                {
                    JRPCErorrObj innerError = new JRPCErorrObj(-32603, "Internal error", e.Message);
                    Debug.WriteLine("-----------------error-----------------");
                    // Notifications expect no reply, so only requests get the error response.
                    if (protocol.RPCType != JRPCParseResult.RPC_TYPE.NOTIFY)
                    {
                        SendErrorReqonse(innerError, protocol.id);
                    }
                }
            }
        }
    }
}
