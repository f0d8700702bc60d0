/*
 * Implements IWebSocketClient over WebSocket4Net. Open builds a fresh socket, wires its events and
 * blocks until it opens, fails or the request timeout passes. The callbacks given to SetUp are
 * attached on every Open, so SetUp must come before Connect. When the current socket closes and
 * reconnect is set, a thread-pool loop retries every three seconds and calls onPrepareReConnected
 * before each attempt. SendTextWaitReponse treats the next text message received, whatever its
 * source, as the reply.
 */
using System;
using System.Threading;
using TELSAFEN.JSONCLIENT;
using TelsaFen.Common;
using WebSocket4Net;
using SuperSocket.ClientEngine;

namespace TELSAFEN.WEBSOCKETCLIENT
{
    /// <summary>
    /// 以 WebSocket4Net 实现 IWebSocketClient；连接断开后按需重连，重连前调用 onPrepareReConnected
    /// </summary>
    public class WebSocketClient : IWebSocketClient
    {
        /// <summary>
        /// Milliseconds to wait before each reconnect attempt, the first one included.
        /// </summary>
        private const int RECONNECT_DELAY = 3000;
        private readonly string uri;
        private readonly EventHandler onPrepareReConnected;
        /// <summary>
        /// Set by Opened, Error and Closed so Open can stop waiting as soon as the attempt settles
        /// one way or the other.
        /// </summary>
        private readonly AutoResetEvent stateChanged = new AutoResetEvent(false);
        /// <summary>
        /// Signalled by every incoming text message; SendTextWaitReponse waits on it.
        /// </summary>
        private readonly AutoResetEvent messageCome = new AutoResetEvent(false);
        private WebSocket socket;
        private EventHandler onConnected;
        private EventHandler<MessageReceivedEventArgs> onMessage;
        private EventHandler<DataReceivedEventArgs> onBinary;
        private EventHandler<ErrorEventArgs> onError;
        /// <summary>
        /// Whether a drop should start reconnecting; CloseConnection and Cancel clear it before
        /// closing, so the close they cause starts no retry and a running Reconnect loop ends.
        /// </summary>
        private bool reconnect;
        /// <summary>
        /// Text of the last socket error or refused send, read by GetLastErrorInfo and passed to
        /// the first-connect failure handler.
        /// </summary>
        private string lastError;
        private string lastMessage;

        public event EventHandler Disconnected;

        public WebSocketClient(string strUri, EventHandler onPrepareReConnected)
        {
            this.uri = strUri;
            this.onPrepareReConnected = onPrepareReConnected;
        }

        public bool Connected { get; set; }
        public string UserName { get; set; }
        public string PassWord { get; set; }

        public void SetUp(EventHandler eventOnConnected, EventHandler<MessageReceivedEventArgs> eventOnMsgComing, EventHandler<DataReceivedEventArgs> eventOnBinaryComing = null, EventHandler<ErrorEventArgs> onErr = null)
        {
            this.onConnected = eventOnConnected;
            this.onMessage = eventOnMsgComing;
            this.onBinary = eventOnBinaryComing;
            this.onError = onErr;
        }

        public bool CheckUri()
        {
            // Close drops the socket reference before closing it, so OnClosed treats this test
            // socket as stale and no reconnect starts.
            bool ok = Open();
            Close();
            return ok;
        }

        public bool Connect(bool bFoceReconnectWhileFirstConnectFailed, EventHandler<ErrorString> firstConnectedFailHander)
        {
            reconnect = bFoceReconnectWhileFirstConnectFailed;
            if (Open())
            {
                return true;
            }
            // lastError keeps the last error seen, so after a plain timeout with no Error event it
            // may be null or come from an earlier attempt.
            firstConnectedFailHander?.Invoke(this, new ErrorString(lastError));
            if (reconnect)
            {
                // Retries run on the thread pool so Connect returns false at once.
                ThreadPool.QueueUserWorkItem((state) => Reconnect());
            }
            return false;
        }

        public void CloseConnection()
        {
            reconnect = false;
            Close();
        }

        public bool SendText(string strMsg, string strType, string strAdditionUrl, ReponseWaiter waiter)
        {
            // Copying the field once keeps the state check and the send on the same socket even if
            // Close or a reconnect swaps the field meanwhile.
            WebSocket ws = socket;
            if (ws == null || ws.State != WebSocketState.Open)
            {
                lastError = "not connected";
                return false;
            }
            ws.Send(strMsg);
            return true;
        }

        public bool SendBuf(byte[] Buf, string strAddr, AsyncCallback callback, object userData)
        {
            WebSocket ws = socket;
            if (ws == null || ws.State != WebSocketState.Open)
            {
                lastError = "not connected";
                return false;
            }
            ws.Send(Buf, 0, Buf.Length);
            return true;
        }

        public string GetLastErrorInfo()
        {
            return lastError;
        }

        /// <summary>
        /// 发送后等待下一条消息作为应答
        /// </summary>
        public string SendTextWaitReponse(string strMsg, string strType, string strAdditionUrl, out Exception ex)
        {
            ex = null;
            // Reset before sending so a message that arrived earlier is not taken as this reply.
            messageCome.Reset();
            if (!SendText(strMsg, strType, strAdditionUrl, null))
            {
                ex = new Exception(lastError);
                return null;
            }
            // RequestTimeOut is in seconds; 30 gives a 30000 ms wait.
            if (!messageCome.WaitOne(JSonClient.RequestTimeOut * 1000))
            {
                ex = new TimeoutException();
                return null;
            }
            return lastMessage;
        }

        public void Cancel()
        {
            reconnect = false;
            Close();
        }

        private bool Open()
        {
            // Any previous socket is released and closed first; its late Closed event is then
            // ignored by OnClosed.
            Close();
            WebSocket ws = new WebSocket(uri);
            ws.Opened += (s, e) =>
            {
                Connected = true;
                stateChanged.Set();
                onConnected?.Invoke(this, e);
            };
            ws.Error += (s, e) =>
            {
                lastError = e.Exception == null ? null : e.Exception.Message;
                stateChanged.Set();
                onError?.Invoke(this, e);
            };
            // The socket is captured so OnClosed can tell it apart from a newer one.
            ws.Closed += (s, e) => OnClosed(ws);
            ws.MessageReceived += (s, e) =>
            {
                lastMessage = e.Message;
                messageCome.Set();
                onMessage?.Invoke(this, e);
            };
            if (onBinary != null)
            {
                ws.DataReceived += onBinary;
            }
            // Stored before Open so that when its events fire, OnClosed sees this socket as the
            // current one.
            socket = ws;
            stateChanged.Reset();
            ws.Open();
            // The wait result is ignored and the state decides, so a socket still connecting when
            // the wait ends counts as a failure.
            stateChanged.WaitOne(JSonClient.RequestTimeOut * 1000);
            return ws.State == WebSocketState.Open;
        }

        private void Close()
        {
            WebSocket ws = socket;
            socket = null;
            Connected = false;
            // Only sockets that are opening or open are closed; closed or closing ones are left as
            // they are.
            if (ws != null && (ws.State == WebSocketState.Open || ws.State == WebSocketState.Connecting))
            {
                ws.Close();
            }
        }

        private void OnClosed(WebSocket ws)
        {
            // Signalled before the staleness check so an Open waiting on a failed attempt wakes up
            // either way.
            stateChanged.Set();
            if (ws != socket)
            {
                return;
            }
            Connected = false;
            Disconnected?.Invoke(this, EventArgs.Empty);
            if (reconnect)
            {
                // Queued so the Closed handler returns at once instead of waiting out the
                // reconnect delay.
                ThreadPool.QueueUserWorkItem((state) => Reconnect());
            }
        }

        private void Reconnect()
        {
            while (reconnect)
            {
                Thread.Sleep(RECONNECT_DELAY);
                // Checked again after the sleep so a cancel during the delay stops the loop
                // without one more attempt.
                if (!reconnect)
                {
                    break;
                }
                onPrepareReConnected?.Invoke(this, EventArgs.Empty);
                if (Open())
                {
                    break;
                }
                // A failed attempt is logged and the loop sleeps again; there is no limit on
                // attempts.
                LogHelper.Info(this, "reconnect failed:" + lastError);
            }
        }
    }
}
