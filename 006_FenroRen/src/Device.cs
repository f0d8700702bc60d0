/*
 * Mutable record for one logged-in device session, created by DHSDKHelper.Login and looked up by
 * IP; LoginID holds the SDK login handle that PTZ commands and Logout use.
 */
using System;

namespace FenroRen
{
    public class Device
    {
        private IntPtr loginID;
        /// <summary>
        /// 登录后返回的句柄
        /// </summary>
        public IntPtr LoginID
        {
            get { return loginID; }
            set { loginID = value; }
        }

        private IntPtr realHandle;
        /// <summary>
        /// 实时监控句柄
        /// </summary>
        public IntPtr RealHandle
        {
            get { return realHandle; }
            set { realHandle = value; }
        }

        private string iP;
        /// <summary>
        /// 设备ip
        /// </summary>
        public string IP
        {
            get { return iP; }
            set { iP = value; }
        }

        private int channelCount;
        /// <summary>
        /// 设备的通道数量
        /// </summary>
        public int ChannelCount
        {
            get { return channelCount; }
            set { channelCount = value; }
        }

        /// <summary>
        /// Overwritten before every PTZ command with the request's VideoChannel, which is the
        /// router parameter minus one.
        /// </summary>
        private int channelNum;
        /// <summary>
        /// 当前操作的通道
        /// </summary>
        public int ChannelNum
        {
            get { return channelNum; }
            set { channelNum = value; }
        }
    }
}
