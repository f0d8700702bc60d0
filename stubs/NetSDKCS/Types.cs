// Stand-in for a network camera/recorder SDK's data types (a native device library that no
// package registry serves): only the types and members that DHSDKHelper uses.

using System;

namespace NetSDKCS
{
    /// <summary>
    /// SDK 初始化参数；项目不传 (null)。
    /// </summary>
    public struct NETSDK_INIT_PARAM
    {
    }

    /// <summary>
    /// 登录方式
    /// </summary>
    public enum EM_LOGIN_SPAC_CAP_TYPE
    {
        TCP,
    }

    /// <summary>
    /// 登录返回的设备信息
    /// </summary>
    public struct NET_DEVICEINFO_Ex
    {
        /// <summary>
        /// 通道数
        /// </summary>
        public int nChanNum;
    }

    /// <summary>
    /// 云台控制命令
    /// </summary>
    public enum EM_EXTPTZ_ControlType
    {
        UP_CONTROL,
        DOWN_CONTROL,
        LEFT_CONTROL,
        RIGHT_CONTROL,
        ZOOM_ADD_CONTROL,
        ZOOM_DEC_CONTROL,
        FOCUS_ADD_CONTROL,
        FOCUS_DEC_CONTROL,
        APERTURE_ADD_CONTROL,
        APERTURE_DEC_CONTROL,
        LEFTTOP,
        RIGHTTOP,
        LEFTDOWN,
        RIGHTDOWN,
        RESETZERO,
    }

    /// <summary>
    /// SDK 调用失败时抛出的异常
    /// </summary>
    public class NETClientExcetion : Exception
    {
    }
}
