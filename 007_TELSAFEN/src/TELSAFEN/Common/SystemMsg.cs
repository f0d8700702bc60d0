/*
 * Static broadcast point for status messages. ShowMsg and ShowServerConnect each build an event
 * argument and raise InsertSystemMsg with a null sender. They do nothing when nobody has
 * subscribed.
 */
using System;

namespace TelsaFen.Common
{
    /// <summary>
    /// 系统消息：提示和服务器连接状态，经 InsertSystemMsg 交给消息栏
    /// </summary>
    public static class SystemMsg
    {
        public delegate void SystemMsgHandler(object sender, SystemMsgEventArgs args);

        public static event SystemMsgHandler InsertSystemMsg;

        public static void ShowMsg(MsgLevel level, string msg)
        {
            // MsgType tells subscribers which fields are meaningful. Message events leave
            // IsConnectServer false.
            Raise(new SystemMsgEventArgs { MsgType = SystemMsgType.Message, MsgLevel = level, Msg = msg });
        }

        public static void ShowServerConnect(bool isConnectServer)
        {
            // Connect events leave MsgLevel at its default and Msg null.
            Raise(new SystemMsgEventArgs { MsgType = SystemMsgType.Connect, IsConnectServer = isConnectServer });
        }

        private static void Raise(SystemMsgEventArgs args)
        {
            // Copying to a local keeps the null check and the call on the same delegate, even if a
            // subscriber detaches in between.
            SystemMsgHandler handler = InsertSystemMsg;
            if (handler != null)
            {
                handler(null, args);
            }
        }
    }

    public class SystemMsgEventArgs : EventArgs
    {
        public SystemMsgType MsgType { get; set; }

        public MsgLevel MsgLevel { get; set; }

        public string Msg { get; set; }

        public bool IsConnectServer { get; set; }
    }
}
