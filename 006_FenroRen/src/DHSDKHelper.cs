/*
 * Drives pan, tilt, zoom, focus and reset commands on networked video devices through the NetSDKCS
 * NETClient API, keeping one login session per device IP in m_DeviceList. A press goes through
 * PTZControl(info, type). There Login initialises the SDK if needed and opens or reuses the
 * session, then a start command is sent and recorded in temp. A release goes through
 * PTZControl(info), which reuses that session and sends the stop for whatever temp holds; LoginOut
 * then logs the device out and cleans up the SDK. Presses and releases must alternate, because the
 * release stops whatever the last press stored.
 */
using NetSDKCS;
using FenroRen.CFG;
using FenroRen.ObjM.JsObj;
using FenroRen.ObjM.Manager;
using FenroRen.ObjM.Model;
using TelsaFen.Common;
using System;
using System.Collections.Generic;

namespace FenroRen
{
    public static class DHSDKHelper
    {
        /// <summary>
        /// Last start command sent by the press handler; the release handler switches on it to pick
        /// the matching stop. It is not cleared after a stop, so a second release repeats the same
        /// stop, and before any press it holds the enum's default value.
        /// </summary>
        private static EM_EXTPTZ_ControlType temp;
        /// <summary>
        /// Private and never reassigned, so every command is sent with speed 1 in whichever of
        /// param1 and param2 it is used.
        /// </summary>
        private static int SpeedValue = 1;
        /// <summary>
        /// 用来保存登录返回的设备list
        /// </summary>
        public static List<Device> m_DeviceList = new List<Device>();

        /// <summary>
        /// 用来保存是否初始化
        /// </summary>
        private static bool m_Init = false;//保存init的状态

        /// <summary>
        /// 登入设备
        /// </summary>
        /// <param name="info">设备信息</param>
        /// <returns>成功or失败</returns>
        public static bool Login(NVRDeviceInfo info)
        {
            // The SDK is initialised lazily on the first login and again after each LoginOut,
            // since LoginOut resets the flag; if Init fails the flag stays false and the next call
            // retries.
            if (false == m_Init)
            {
                m_Init = NETClient.Init(null, IntPtr.Zero, null);
                if (false == m_Init)
                {
                    return false;
                }
            }
            //先查找设备是否已经登录过,判断标准:ip是否相同
            Device login_Device = m_DeviceList.Find(p => p.IP == info.IP);
            // Devices are keyed only by IP: an existing entry makes Login return true even when
            // port, user name or password differ, and no second session is opened.
            if (login_Device == null)//没有登录过
            {
                // The SDK fills this structure through the ref parameter; only nChanNum is kept,
                // as ChannelCount.
                NET_DEVICEINFO_Ex device_Info = new NET_DEVICEINFO_Ex();
                // The port is the gateway's configured one, as in the other device logins.
                IntPtr device_ID = NETClient.Login(info.IP, (ushort)info.Port, info.UserName, info.Password, EM_LOGIN_SPAC_CAP_TYPE.TCP, IntPtr.Zero, ref device_Info);
                if (IntPtr.Zero == device_ID)//返回0,登入失败
                {
                    return false;
                }
                else//登入成功
                {
                    // The new entry has no channel selected yet; both PTZ handlers set ChannelNum
                    // from the request on every call.
                    Device device = new Device();
                    device.IP = info.IP;
                    device.LoginID = device_ID;
                    device.ChannelCount = device_Info.nChanNum;
                    m_DeviceList.Add(device);//保存数据
                }
            }
            //else 登录过,不进行操作
            return true;
        }

        /// <summary>
        /// 登出设备
        /// </summary>
        /// <param name="info"></param>
        public static void LoginOut(NVRDeviceInfo info)
        {
            Device login_Device = m_DeviceList.Find(p => p.IP == info.IP);
            if (login_Device != null)
            {
                // The entry is removed only when Logout succeeds; if it fails, the entry stays in
                // the list with its old handle.
                if (NETClient.Logout(login_Device.LoginID))
                {
                    m_DeviceList.Remove(login_Device);//退出后移除掉
                }
            }
            // Cleanup and the flag reset run whether or not a device was found or logged out, and
            // the next Login then calls Init again.
            NETClient.Cleanup();
            m_Init = false;//把init改为false       
        }


        //控制方法:device设备,值银城,参数1 参数2 isStop是否停止
        private static void PTZControl(Device dev, EM_EXTPTZ_ControlType type, int param1, int param2, bool isStop)
        {
            LogHelper.Info(null, "Enter");
            // A null device is skipped silently after the entry log line.
            if (dev != null)
            {
                try
                {
                    // Sends one command on the device's current ChannelNum; the third numeric
                    // parameter is always 0, and isStop selects between starting and stopping the
                    // move.
                    NETClient.PTZControl(dev.LoginID, dev.ChannelNum,
                        type, param1, param2, 0, isStop, IntPtr.Zero);
                }
                catch (Exception e)
                {
                    // Exceptions from the SDK call are logged and shown in a message box rather
                    // than rethrown to the caller.
                    LogHelper.Error(null, e.StackTrace);
                    //异常捕捉
                    if (e != null)
                    {
                        System.Windows.MessageBox.Show((e as NetSDKCS.NETClientExcetion).Message);
                    }
                }
            }       
        }


        //鼠标松开时调用的停止方法
        internal static void PTZControl(NVRDeviceInfo info)
        {
            // Login here normally finds the session opened by the press and returns true without a
            // new login; a successful Login always leaves an entry for info.IP, so the Find below
            // returns that entry.
            if (Login(info))
            {
                Device inputDevice = m_DeviceList.Find(p => p.IP == info.IP);
                // The channel is set before sending because PTZControl(Device, ...) reads
                // dev.ChannelNum.
                inputDevice.ChannelNum = info.VideoChannel;
                // Each case sends the stop (isStop true) for the command the last press stored;
                // e.g. after a Right press temp is RIGHT_CONTROL, so this sends RIGHT_CONTROL with
                // 0, 1, true.
                switch (temp)
                {
                    case EM_EXTPTZ_ControlType.RIGHTDOWN:
                        PTZControl(inputDevice, EM_EXTPTZ_ControlType.RIGHTDOWN,
                            SpeedValue, SpeedValue, true);
                        break;

                    case EM_EXTPTZ_ControlType.RIGHT_CONTROL:
                        PTZControl(inputDevice, EM_EXTPTZ_ControlType.RIGHT_CONTROL,
                            0, SpeedValue, true);
                        break;

                    case EM_EXTPTZ_ControlType.RIGHTTOP:
                        PTZControl(inputDevice, EM_EXTPTZ_ControlType.RIGHTTOP,
                            SpeedValue, SpeedValue, true);
                        break;

                    case EM_EXTPTZ_ControlType.UP_CONTROL:
                        PTZControl(inputDevice, EM_EXTPTZ_ControlType.UP_CONTROL,
                            0, SpeedValue, true);
                        break;

                    case EM_EXTPTZ_ControlType.DOWN_CONTROL:
                        PTZControl(inputDevice, EM_EXTPTZ_ControlType.DOWN_CONTROL,
                            0, SpeedValue, true);
                        break;

                    case EM_EXTPTZ_ControlType.LEFTDOWN:
                        PTZControl(inputDevice, EM_EXTPTZ_ControlType.LEFTDOWN,
                            SpeedValue, SpeedValue, true);
                        break;

                    case EM_EXTPTZ_ControlType.LEFT_CONTROL:
                        PTZControl(inputDevice, EM_EXTPTZ_ControlType.LEFT_CONTROL,
                            0, SpeedValue, true);
                        break;

                    case EM_EXTPTZ_ControlType.LEFTTOP:
                        PTZControl(inputDevice, EM_EXTPTZ_ControlType.LEFTTOP,
                            SpeedValue, SpeedValue, true);
                        break;

                    //放大缩小控制
                    case EM_EXTPTZ_ControlType.ZOOM_ADD_CONTROL:
                        // The zoom and focus stops pass 0 in the first slot, while the press sent
                        // SpeedValue there.
                        PTZControl(inputDevice, EM_EXTPTZ_ControlType.ZOOM_ADD_CONTROL,
                            0, SpeedValue, true);
                        break;
                    case EM_EXTPTZ_ControlType.ZOOM_DEC_CONTROL:
                        PTZControl(inputDevice, EM_EXTPTZ_ControlType.ZOOM_DEC_CONTROL,
                            0, SpeedValue, true);
                        break;
                    //焦点放大缩小
                    case EM_EXTPTZ_ControlType.FOCUS_ADD_CONTROL:
                        PTZControl(inputDevice, EM_EXTPTZ_ControlType.FOCUS_ADD_CONTROL,
                            0, SpeedValue, true);
                        break;
                    case EM_EXTPTZ_ControlType.FOCUS_DEC_CONTROL:
                         PTZControl(inputDevice, EM_EXTPTZ_ControlType.FOCUS_DEC_CONTROL,
                             0, SpeedValue, true);
                        break;
                    //光圈放大缩小
                    case EM_EXTPTZ_ControlType.APERTURE_ADD_CONTROL:
                        PTZControl(inputDevice, EM_EXTPTZ_ControlType.APERTURE_ADD_CONTROL,
                            SpeedValue, SpeedValue, true);
                        break;
                    case EM_EXTPTZ_ControlType.APERTURE_DEC_CONTROL:
                        PTZControl(inputDevice, EM_EXTPTZ_ControlType.APERTURE_DEC_CONTROL,
                            SpeedValue, SpeedValue, true);
                        break;

                    case EM_EXTPTZ_ControlType.RESETZERO:
                        PTZControl(inputDevice, EM_EXTPTZ_ControlType.RESETZERO, 0, SpeedValue, true);
                        break;
                    // An unmatched temp sends nothing but still logs out below.
                    default:
                        break;
                }
                // Logging out after the stop ends the session the press left open, so the next
                // press logs in again.
                LoginOut(info);//退出
            }
        }

        //鼠标按下时调用的方法
        /// <summary>
        /// Ptz控制
        /// </summary>
        /// <param name="info">视频点源info</param>
        /// <param name="Contrltype">控制枚举类型</param>
        internal static void PTZControl(NVRDeviceInfo info, ControlType Contrltype)
        {
            // Opens or reuses the session and leaves it open; the matching release call is the one
            // that logs out.
            if (Login(info))
            {
                Device inputDevice = m_DeviceList.Find(p => p.IP == info.IP);
                inputDevice.ChannelNum = info.VideoChannel;
                // Each case starts a continuous move (isStop false) and stores its SDK command in
                // temp so the release can stop it.
                switch (Contrltype)
                {
                    //控制方向按下 右下  上 非停止
                    case ControlType.RightDown:
                        PTZControl(inputDevice, EM_EXTPTZ_ControlType.RIGHTDOWN,
                            SpeedValue, SpeedValue, false);
                        temp = EM_EXTPTZ_ControlType.RIGHTDOWN;
                        break;

                    case ControlType.Right:
                        PTZControl(inputDevice, EM_EXTPTZ_ControlType.RIGHT_CONTROL,
                            0, SpeedValue, false);
                        temp = EM_EXTPTZ_ControlType.RIGHT_CONTROL;
                        break;

                    case ControlType.RightUp:
                        PTZControl(inputDevice, EM_EXTPTZ_ControlType.RIGHTTOP,
                            SpeedValue, SpeedValue, false);
                        temp = EM_EXTPTZ_ControlType.RIGHTTOP;
                        break;

                    case ControlType.Up:
                        PTZControl(inputDevice, EM_EXTPTZ_ControlType.UP_CONTROL,
                            0, SpeedValue, false);
                        temp = EM_EXTPTZ_ControlType.UP_CONTROL;
                        break;

                    case ControlType.Down:
                        PTZControl(inputDevice, EM_EXTPTZ_ControlType.DOWN_CONTROL,
                            0, SpeedValue, false);
                        temp = EM_EXTPTZ_ControlType.DOWN_CONTROL;
                        break;

                    case ControlType.leftdown:
                        PTZControl(inputDevice, EM_EXTPTZ_ControlType.LEFTDOWN,
                            SpeedValue, SpeedValue, false);
                        temp = EM_EXTPTZ_ControlType.LEFTDOWN;
                        break;

                    case ControlType.Left:
                        PTZControl(inputDevice, EM_EXTPTZ_ControlType.LEFT_CONTROL,
                            0, SpeedValue, false);
                        temp = EM_EXTPTZ_ControlType.LEFT_CONTROL;
                        break;

                    case ControlType.LeftUp:
                        PTZControl(inputDevice, EM_EXTPTZ_ControlType.LEFTTOP,
                            SpeedValue, SpeedValue, false);
                        temp = EM_EXTPTZ_ControlType.LEFTTOP;
                        break;

                    //放大缩小控制
                    case ControlType.Big:
                        PTZControl(inputDevice, EM_EXTPTZ_ControlType.ZOOM_ADD_CONTROL,
                            SpeedValue, SpeedValue, false);
                        temp = EM_EXTPTZ_ControlType.ZOOM_ADD_CONTROL;
                        break;

                    case ControlType.Small:
                        PTZControl(inputDevice, EM_EXTPTZ_ControlType.ZOOM_DEC_CONTROL,
                            SpeedValue, SpeedValue, false);
                        temp = EM_EXTPTZ_ControlType.ZOOM_DEC_CONTROL;
                        break;

                    // Near and Minus both send FOCUS_DEC_CONTROL, and Far and Plus both send
                    // FOCUS_ADD_CONTROL, so each pair behaves the same.
                    case ControlType.Near:
                        PTZControl(inputDevice, EM_EXTPTZ_ControlType.FOCUS_DEC_CONTROL,
                             SpeedValue, SpeedValue, false);
                        temp = EM_EXTPTZ_ControlType.FOCUS_DEC_CONTROL;
                        break;

                    case ControlType.Far:
                        PTZControl(inputDevice, EM_EXTPTZ_ControlType.FOCUS_ADD_CONTROL,
                            SpeedValue, SpeedValue, false);
                        temp = EM_EXTPTZ_ControlType.FOCUS_ADD_CONTROL;
                        break;

                    case ControlType.Plus:
                        PTZControl(inputDevice, EM_EXTPTZ_ControlType.FOCUS_ADD_CONTROL,
                            SpeedValue, SpeedValue, false);
                        temp = EM_EXTPTZ_ControlType.FOCUS_ADD_CONTROL;
                        break;

                    case ControlType.Minus:
                        PTZControl(inputDevice, EM_EXTPTZ_ControlType.FOCUS_DEC_CONTROL,
                             SpeedValue, SpeedValue, false);
                        temp = EM_EXTPTZ_ControlType.FOCUS_DEC_CONTROL;
                        break;

                    // Reset is also sent as a start and stored, so the release then sends a
                    // RESETZERO stop for it.
                    case ControlType.Reset:
                        PTZControl(inputDevice, EM_EXTPTZ_ControlType.RESETZERO, SpeedValue, SpeedValue, false);
                        temp = EM_EXTPTZ_ControlType.RESETZERO;
                        break;
                    // Unlisted ControlType values send nothing and leave temp holding the previous
                    // command, which the next release would then stop.
                    default:
                        break;
                }
            }
        }
    }
}
