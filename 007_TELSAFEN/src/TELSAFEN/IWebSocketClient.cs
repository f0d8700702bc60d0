/*
 * Contract for a WebSocket client that takes connected, text, binary and error handlers through
 * SetUp, connects, sends text or binary data, and closes or cancels the connection, exposing its
 * credentials and connection state as properties.
 */
using System;
using TELSAFEN.JSONCLIENT;
using SuperSocket.ClientEngine;
using WebSocket4Net;

namespace TELSAFEN {
    public interface IWebSocketClient
    {
        event EventHandler Disconnected;

        /// <summary>
        /// The binary and error handlers default to null, so a caller may pass only the connected
        /// and text-message handlers.
        /// </summary>
        void SetUp(EventHandler eventOnConnected, EventHandler<MessageReceivedEventArgs> eventOnMsgComing ,EventHandler<DataReceivedEventArgs> eventOnBinaryComing = null,EventHandler<ErrorEventArgs> onErr = null);
        bool CheckUri();
        bool Connect(bool bFoceReconnectWhileFirstConnectFailed,EventHandler<ErrorString> firstConnectedFailHander);
        void CloseConnection();

        /// <summary>
        /// send text message to server
        /// </summary>
        bool SendText(string strMsg, string strType, string strAdditionUrl, ReponseWaiter waiter);

        /// <summary>
        /// send binary message to server
        /// </summary>
        bool SendBuf(Byte[] Buf, string strAddr, AsyncCallback callback, object userData);
        string GetLastErrorInfo();

        /// <summary>
        /// Returns the reply as a string and reports failure through the out exception, rather than
        /// through a waiter as SendText does.
        /// </summary>
        string SendTextWaitReponse(string strMsg, string strType, string strAdditionUrl,out Exception ex);

        /// <summary>
        /// cancel Connect
        /// </summary>
        void Cancel();

        bool Connected { get; set; }

        string UserName { get; set; }
        string PassWord { get; set; }
    }
}
