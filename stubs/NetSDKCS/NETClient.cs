// Stand-in for a network camera/recorder SDK's client API (a native device library that no
// package registry serves). No device is reachable through it: every login fails with a zero
// handle, so no PTZ command is ever sent.

using System;

namespace NetSDKCS
{
    /// <summary>
    /// 设备断线回调
    /// </summary>
    public delegate void fDisConnectCallBack(IntPtr lLoginID, IntPtr pchDVRIP, int nDVRPort, IntPtr dwUser);

    public static class NETClient
    {
        /// <summary>
        /// 初始化 SDK；这里没有要加载的本地库，初始化总是成功。
        /// </summary>
        public static bool Init(fDisConnectCallBack cbDisConnect, IntPtr dwUser, NETSDK_INIT_PARAM? stuInitParam)
        {
            return true;
        }

        /// <summary>
        /// 登录设备；没有设备应答，返回零句柄 (登录失败)，deviceInfo 不变。
        /// </summary>
        public static IntPtr Login(string pchDVRIP, ushort wDVRPort, string pchUserName, string pchPassword, EM_LOGIN_SPAC_CAP_TYPE emSpecCap, IntPtr pCapParam, ref NET_DEVICEINFO_Ex deviceInfo)
        {
            return IntPtr.Zero;
        }

        /// <summary>
        /// 登出；此处从未发出过登录句柄，所以返回 false。
        /// </summary>
        public static bool Logout(IntPtr lLoginID)
        {
            return false;
        }

        /// <summary>
        /// 释放 SDK；没有要释放的资源。
        /// </summary>
        public static void Cleanup()
        {
        }

        /// <summary>
        /// 云台控制；没有已登录的设备，命令不会送达，返回 false。
        /// </summary>
        public static bool PTZControl(IntPtr lLoginID, int nChannelID, EM_EXTPTZ_ControlType dwPTZCommand, int lParam1, int lParam2, int lParam3, bool dwStop, IntPtr param4)
        {
            return false;
        }
    }
}
