/*
 * Wraps the native LocalSdk calls for device login and logout, live view, recorded-file query,
 * playback, download, alarm channels, snapshots, recording and PTZ, plus one bit-rate query
 * through Dllcustom. Every wrapper except VideoStopRealRecord catches exceptions, logs them or
 * shows a message box, and returns a default such as 0 or false, so callers see failure only
 * through the return value. Most struct arguments are copied into AllocHGlobal blocks with
 * Marshal.StructureToPtr, passed as pointers and freed after the call. The singleton Instance
 * initializes the SDK once. DeviceLogin yields the device handle that the other calls take, and
 * recorded files are listed through PlayBackFileQuery, then PlayBackFileGetQueryResult, then
 * PlayBackFileQueryClose.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;
using TelsaFen.Common;
using System.Windows;

namespace FenroRen
{
    public class LocalPlayManager
    {
        /// <summary>
        /// Created on the first read of Instance and kept for the life of the process; the
        /// constructor is private, so no other instance can be made.
        /// </summary>
        private static LocalPlayManager instance;
        public static LocalPlayManager Instance
        {
            get
            {
                // The outer test skips the lock once the instance exists. The inner test inside
                // the lock stops two threads that both saw null from each building an instance and
                // initializing the SDK twice.
                if (instance == null)
                {
                    lock (locker)
                        if (instance == null)
                            instance = new LocalPlayManager();
                }
                return instance;
            }
        }
        /// <summary>
        /// Runs once, through Instance. isinitted is set even when initLocalSdk fails, because
        /// initLocalSdk catches the exception itself, so a failed SDK init is not retried.
        /// </summary>
        private LocalPlayManager()
        {
            if (!isinitted)
            {
                initLocalSdk();
                isinitted = true;
            }
            // Starts with no device types recorded, so the first DeviceLogin for each type applies
            // the reconnect setting.
            flag.Clear();
        }
        private void initLocalSdk()
        {
            try
            {
                LocalSdk.SdkFactory_Init();

            }
            catch (System.Exception ex)
            {
                LogHelper.Exception("initLocalSdk:Failed", ex);

                System.Windows.MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// This does not reset instance or isinitted. After it runs, Instance keeps returning the
        /// same object and the SDK is not initialized again through it.
        /// </summary>
        public void DestroySdk()
        {
            try
            {
                LocalSdk.SdkFactory_Destroy();
            }
            catch (System.Exception ex)
            {
                LogHelper.Exception("DestroySdk:Failed", ex);

                System.Windows.MessageBox.Show(ex.Message);
            }
        }
        /// <summary>
        /// Returns the SDK's device handle. A nonzero value is logged as a successful login and 0
        /// as a failure, and 0 is also returned when DevLogin throws. The handle is the value
        /// DeviceLogout and PlayRealVideo take as DEVHANDLE.
        /// </summary>
        public int DeviceLogin(int devtype, string ipaddr, int port, String userName, String password, int nWaitTime, string devId, string devParam)
        {
            int ret = 0;
            try
            {
                ret = LocalSdk.DevLogin(devtype, ipaddr, port, userName, password, nWaitTime, devId, devParam);
                if (ret != 0)
                {

                    LogHelper.Info(this, "DeviceLogin:Success,devtype:" + devtype.ToString() + ",DeviceId:" + devId + ",ipaddr:" + ipaddr + ",port:" + port + ",DEVHANDLE:" + ret + ",Deviceid:" + devId.ToString());
                }
                else
                {

                    LogHelper.Info(this, "DeviceLogin:failed,devtype:" + devtype.ToString() + ",DeviceId:" + devId + ",ipaddr:" + ipaddr + ",port:" + port + ",DEVHANDLE:" + ret + ",Deviceid:" + devId.ToString());
                }


                // The reconnect setting is applied once per devtype for the process, whether or
                // not this login succeeded, and the static flag dictionary records the types
                // already done. It is skipped if DevLogin or the log line above throws.
                if (!flag.ContainsKey(devtype))
                {
                    flag.Add(devtype, 1);
                    LocalSdk.DevSetConnectTime(devtype, 3000, 5);
                    LogHelper.Info(this, "DevReconnectSet:devtype,2000ms, reconnect 5 times),devtype:" + devtype.ToString());
                }

            }
            catch (System.Exception ex)
            {
                LogHelper.Exception("DeviceLogin:Failed", ex);
                LogHelper.Info(this, "DeviceLogin:Failed,devtype:" + devtype.ToString() + ",DeviceId:" + devId + ",ipaddr:" + ipaddr + ",port:" + port);
            }
            return ret;
        }
        /// <summary>
        /// Returns the SDK's result, or 0 when the call throws. The enter and out log lines bracket
        /// the native call, so a call that never returns shows as an enter line with no out line.
        /// </summary>
        public Int32 DeviceLogout(int DEVHANDLE)
        {
            int ret = 0;
            try
            {
                LogHelper.Info(this, "DevLogout:enter,DEVHANDLE:" + DEVHANDLE.ToString());
                ret = LocalSdk.DevLogout(DEVHANDLE);
                LogHelper.Info(this, "DevLogout:out,DEVHANDLE:" + DEVHANDLE.ToString());
            }
            catch (Exception ex)
            {

                LogHelper.Exception("DeviceLogin:Failed", ex);
            }
            return ret;
        }

        /// <summary>
        /// Returns the SDK's result, which StopVideo later takes as StreamHandle, or 0 when the
        /// call throws. The callback pointer and pUser are passed through as given.
        /// </summary>
        public int PlayRealVideo(int DEVHANDLE, int channel, int linkmode, int streamtype, int hWnd, IntPtr fRealDataback, IntPtr pUser)
        {

            int ret = 0;
            try
            {
                ret = LocalSdk.VideoRealPlay(DEVHANDLE, channel, linkmode, streamtype, hWnd, fRealDataback, pUser);
                LogHelper.Info(this, "PlayRealVideo,DEVHANDLE:" + DEVHANDLE.ToString() + ",channel:" + channel.ToString() + ",linkmode:" + linkmode.ToString() + ", ret:" + ret.ToString());
            }
            catch (System.Exception ex)
            {
                LogHelper.Exception("PlayRealVideo:Failed", ex);
            }
            return ret;
        }
        /// <summary>
        /// Only StreamHandle reaches the SDK. The result is true whenever VideoStopRealPlay does
        /// not throw, because its return value is not read.
        /// </summary>
        public bool StopVideo(long objid, int channel, int StreamHandle)
        {
            bool ret = false;
            try
            {
                LocalSdk.VideoStopRealPlay(StreamHandle);
                ret = true;
            }
            catch (Exception ex)
            {
                LogHelper.Exception("StopVideo:Failed", ex);
            }
            return ret;
        }

        /// <summary>
        /// Returns true only when the SDK call does not throw and its return code is 0. The SDK's
        /// return code is also logged.
        /// </summary>
        public bool DevGetConfig(int DEVHANDLE, uint dwCommand, int lChannel, ref DEVCHANNELCFG lpOutBuffer, uint dwOutBufferSize, IntPtr lpBytesReturned)
        {
            bool result = false;
            try
            {
                int ret = LocalSdk.DevGetConfig(DEVHANDLE, dwCommand, lChannel, ref lpOutBuffer, dwOutBufferSize, lpBytesReturned);
                LogHelper.Info(this, "DevGetConfig,DEVHANDLE:" + DEVHANDLE.ToString() + ",Channel:" + lChannel.ToString() + "ret:" + ret.ToString() + ", lpBytesReturned : " + lpBytesReturned.ToString());
                if (ret == 0)
                    result = true;
            }
            catch (Exception ex)
            {
                // On an exception only a message box is shown, nothing is logged, and the result
                // stays false.
                MessageBox.Show(ex.Message);
            }
            return result;
        }


        public bool ReConnectAndReplay(long objid, int hWnd, int channel, int streamType)
        {
            bool ret = false;
            try
            {
                LogHelper.Info(this, "ReConnectAndReplay:Exec,DeviceId:" + objid.ToString() + ",Channel:" + channel.ToString());
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }

            return ret;
        }
        /// <summary>
        /// Goes through Dllcustom rather than LocalSdk. On an exception it shows a message box,
        /// logs twice and returns 0, so a caller cannot tell a thrown call from a real 0.
        /// </summary>
        public UInt64 GetTotalVideoBitRate(long objid, int channel)
        {
            ulong videobitrate = 0;
            try
            {
                videobitrate = Dllcustom.GetTotalVideoBitRate(objid, channel);
                return videobitrate;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                LogHelper.Info(this, "Exception:function:GetTotalVideoBitRate,DeviceID:" + objid.ToString() + "Channel:" + channel.ToString());
                LogHelper.Exception(this, ex);
                return 0;
            }
        }

        //9. SetMessageCallBack
        public bool SetMessageCallBack(int devtype, LocalSdk.fMessageCallBackDEVHANDLE fMessageCallBack, IntPtr pUser)
        {
            bool result = false;
            try
            {
                // The delegate is handed to native code and is not stored here. The caller must
                // keep a reference to it for as long as the SDK may call it, or the garbage
                // collector can collect it.
                LocalSdk.SetMessageCallBack(devtype, fMessageCallBack, pUser);
                LogHelper.Info(this, "LocalSdk.SetMessageCallBack(" + devtype + ", fMessageCallBack, pUser):OK");
                result = true;
            }
            catch (Exception ex)
            {
                LogHelper.Exception("SetMessageCallBack(int devtype, FenroRen.LocalSdk.fMessageCallBackDEVHANDLE fMessageCallBack, IntPtr pUser):Failed", ex);
            }
            return result;
        }

        /// <summary>
        /// Copies lpSetupParam into an unmanaged block sized by Marshal.SizeOf and passes its
        /// pointer. Returns the SDK's result, or 0 on an exception.
        /// </summary>
        public int SetupAlarmChan(int DEVHANDLE, SETUPALARM_PARAM lpSetupParam)
        {
            int result = 0;
            try
            {
                IntPtr solPA = Marshal.AllocHGlobal(Marshal.SizeOf(lpSetupParam));
                Marshal.StructureToPtr(lpSetupParam, solPA, true);

                result = LocalSdk.SdkFactory_SetupAlarmChan(DEVHANDLE, solPA);

                Marshal.FreeHGlobal(solPA);
            }
            catch (Exception ex)
            {
                LogHelper.Exception("SetupAlarmChan(int DEVHANDLE, SETUPALARM_PARAM lpSetupParam):Failed", ex);
            }
            return result;
        }
        /// <summary>
        /// Always returns 1, whatever the SDK returns and even when it throws, so the value cannot
        /// show a failure.
        /// </summary>
        public Int32 CloseAlarmChan(int AlarmHandleID)
        {
            int result = 1;
            try
            {
                LocalSdk.SdkFactory_CloseAlarmChan(AlarmHandleID);
            }
            catch (Exception ex)
            {
                LogHelper.Exception("CloseAlarmChan(int AlarmHandleID) :Failed", ex);
            }
            return result;
        }

        /// <summary>
        /// A positive SDK result is a query handle: it is written to DEVHANDLE and the method
        /// returns true. A result of 0 or below leaves DEVHANDLE as the caller passed it and
        /// returns false. That handle is what PlayBackFileGetQueryResult and PlayBackFileQueryClose
        /// take.
        /// </summary>
        public bool PlayBackFileQuery(int hUserID, int lChannel, ref int DEVHANDLE, DEVICE_RECORD_CONTEXT lpQueryParam)
        {
            bool result = false;
            try
            {
                IntPtr solPA = Marshal.AllocHGlobal(Marshal.SizeOf(lpQueryParam));
                Marshal.StructureToPtr(lpQueryParam, solPA, true);

                int ret = LocalSdk.PlayBackFileQuery(hUserID, lChannel, solPA);
                Marshal.FreeHGlobal(solPA);
                if (ret > 0)
                {
                    result = true;
                    DEVHANDLE = ret;
                }
                   
            }
            catch (Exception ex)
            {
                LogHelper.Exception("PlayBackFileQuery:Failed", ex);
            }
            return result;
        }
        public bool PlayBackFileGetQueryResult(int DEVHANDLE, ref DEVICE_RECORD_GROUP lpGroup)
        {
            bool result = false;
            try
            {

                // dwSize is set before marshalling so that the copy the SDK receives carries the
                // struct's unmanaged size.
                lpGroup.dwSize = (uint)Marshal.SizeOf(lpGroup);

                IntPtr solPA = Marshal.AllocHGlobal(Marshal.SizeOf(lpGroup));
                Marshal.StructureToPtr(lpGroup, solPA, true);

                Int32 ret = LocalSdk.PlayBackFileGetQueryResult(DEVHANDLE, solPA);

                // The buffer is copied back into lpGroup whatever ret is, so the caller's struct
                // holds what the SDK wrote even when the result is false.
                lpGroup = (DEVICE_RECORD_GROUP)Marshal.PtrToStructure(solPA, typeof(DEVICE_RECORD_GROUP));

                Marshal.FreeHGlobal(solPA);
                if (ret == 0)
                    result = true;

            }
            catch (Exception ex)
            {
                LogHelper.Exception("PlayBackFileGetQueryResult:Failed", ex);
            }
            return result;
        }
        public bool PlayBackFileQueryClose(int DEVHANDLE)
        {
            bool result = false;
            try
            {
                int ret = LocalSdk.PlayBackFileQueryClose(DEVHANDLE);
                if (ret == 0)
                    result = true;
            }
            catch (Exception ex)
            {
                LogHelper.Exception("PlayBackFileQueryClose:Failed", ex);
            }
            return result;
        }


        /// <summary>
        /// Sends the record's file name and its chContext bytes, which ArrayToIntptr copies to
        /// unmanaged memory; a null chContext becomes IntPtr.Zero. Returns the SDK's result, or 0
        /// on an exception.
        /// </summary>
        public int PlayBackByName(int hUserID, int lChannel, DEVICE_RECORD record, UInt32 hWnd)
        {
            int result = 0;
            try
            {

                result = LocalSdk.PlayBackByName(hUserID, lChannel, record.chFileName, ArrayToIntptr(record.chContext), hWnd);

            }
            catch (Exception ex)
            {
                LogHelper.Exception("PlayBackByName:Failed", ex);
            }
            return result;

        }
        /// <summary>
        /// Allocates an unmanaged block exactly source.Length bytes long and copies the array into
        /// it. The block stays allocated until something passes it to Marshal.FreeHGlobal.
        /// </summary>
        public static IntPtr ArrayToIntptr(byte[] source)
        {
            if (source == null)
                return IntPtr.Zero;
            byte[] destination = source;

            IntPtr iPoint = Marshal.AllocHGlobal(destination.Length);

            Marshal.Copy(destination, 0, iPoint, destination.Length);



            return iPoint;
        }

        /// <summary>
        /// Unlike the record overload, this one builds the context itself: file type 0, stream type
        /// 0 and the range converted by DateTranslate. The context is passed by pointer with the
        /// file name and freed after the call.
        /// </summary>
        public int PlayBackByName(int hUserID, int lChannel, string filename, DateTime beginTime, DateTime endTime, UInt32 hWnd)
        {
            int result = 0;
            try
            {
                DEVICE_RECORD_CONTEXT context = new DEVICE_RECORD_CONTEXT() { nFileType = 0, nStreamType = 0, stBeginTime = DateTranslate(beginTime), stEndTime = DateTranslate(endTime) };

                IntPtr solPA = Marshal.AllocHGlobal(Marshal.SizeOf(context));
                Marshal.StructureToPtr(context, solPA, true);
                result = LocalSdk.PlayBackByName(hUserID, lChannel, filename, solPA, hWnd);
                Marshal.FreeHGlobal(solPA);

            }
            catch (Exception ex)
            {
                LogHelper.Exception("PlayBackByName:Failed", ex);
            }
            return result;
        }
        /// <summary>
        /// Uses the same context as the file-name overload but sends no file name. A result of 0 or
        /// below is logged as an error and still returned to the caller.
        /// </summary>
        public int PlayBackByTime(int hUserID, int lChannel, DateTime beginTime, DateTime endTime, UInt32 hWnd)
        {
            int result = 0;
            try
            {
                DEVICE_RECORD_CONTEXT context = new DEVICE_RECORD_CONTEXT() { nFileType = 0, nStreamType = 0, stBeginTime = DateTranslate(beginTime), stEndTime = DateTranslate(endTime) };

                IntPtr solPA = Marshal.AllocHGlobal(Marshal.SizeOf(context));
                Marshal.StructureToPtr(context, solPA, true);
                result = LocalSdk.PlayBackByTime(hUserID, lChannel, solPA, hWnd);
                if (result <= 0)
                    LogHelper.Error(this,"PlayBackByTime:" + result);
                Marshal.FreeHGlobal(solPA);
                return result;
            }
            catch (Exception ex)
            {
                LogHelper.Exception("PlayBackByName:Failed", ex);
                return result;
            }

        }
        /// <summary>
        /// Copies calendar fields down to whole seconds with no time-zone conversion, so the
        /// DateTime's own Kind decides which clock is sent. For example, 14:05:09.750 becomes hour
        /// 14, minute 5, second 9, and the 750 ms is dropped.
        /// </summary>
        private SDK_TIME DateTranslate(DateTime dt)
        {
            SDK_TIME result = new SDK_TIME()
           {
               dwYear = (ushort)dt.Year,
               dwMonth = (ushort)dt.Month,
               dwDay = (ushort)dt.Day,
               dwHour = (ushort)dt.Hour,
               dwMinute = (ushort)dt.Minute,
               dwSecond = (ushort)dt.Second
           };


            return result;
        }


        //3.2. PlayBackStop
        public bool PlayBackStop(int hPlay)
        {
            bool result = false;
            try
            {
                LogHelper.Info(this, "PlayBackStop..." + hPlay);
                int ret = LocalSdk.PlayBackStop(hPlay);
                if (ret == 0)
                    result = true;

            }
            catch (Exception ex)
            {
                LogHelper.Exception("PlayBackStop:Failed", ex);
            }
            return result;
        }
        //3.3.3.PlayBackControl(pos)
        public Int64 PlayBackPos(int hPlay)
        {
            Int64 PlaySliderPosValue = 0;
            try
            {
                int nSize = Marshal.SizeOf(PlaySliderPosValue);
                IntPtr solPA = Marshal.AllocHGlobal(nSize);
                Marshal.StructureToPtr(PlaySliderPosValue, solPA, true);

                UInt32 nOutSize = (UInt32)nSize;
                // Asks for the position with kRCC_PLAYTIME into an 8-byte Int64 buffer, and
                // nOutSize gives the SDK that size. This call reads the buffer only when ret is
                // nonzero. On a return of 0, or on an exception, the method returns 0.
                int ret = LocalSdk.PlayBackControl(hPlay, (UInt32)DEVICE_RECORD_CONTROLCODE.kRCC_PLAYTIME, IntPtr.Zero, 0, solPA, ref nOutSize);
                if (ret != 0)
                {
                    PlaySliderPosValue = (Int64)Marshal.PtrToStructure(solPA, typeof(Int64));
                    LogHelper.Info(this, "PlayBackPos pos:" + PlaySliderPosValue);
                }
                else
                {
                    LogHelper.Info(this, "PlayBackPos pos error");
                }
                Marshal.FreeHGlobal(solPA);

            }
            catch (Exception ex)
            {
                LogHelper.Exception("PlayBackPos:Failed", ex);
            }
            return PlaySliderPosValue;
        }

        //3.3.4. PlayBackControl(goto)
        public bool PlayBackGoto(int hPlay, int positionvalue)
        {
            bool result = false;
            try
            {
                // dwSize is filled in after construction because Marshal.SizeOf needs the value.
                // positionvalue is cast to UInt32, so a negative value wraps; for example, -1
                // becomes 4294967295.
                RECORD_CONTROL_SEEK Seek = new RECORD_CONTROL_SEEK() { dwSize = 0, nOffsetTime = (UInt32)positionvalue };
                Seek.dwSize = (UInt32)Marshal.SizeOf(Seek);

                IntPtr solPA = Marshal.AllocHGlobal(Marshal.SizeOf(Seek));
                Marshal.StructureToPtr(Seek, solPA, true);

                UInt32 nSize = 0;
                int ret = LocalSdk.PlayBackControl(hPlay, (UInt32)DEVICE_RECORD_CONTROLCODE.kRCC_SEEK, solPA, Seek.dwSize, IntPtr.Zero, ref nSize);
                Marshal.FreeHGlobal(solPA);
                if (ret == 0)
                    result = true;
            }
            catch (Exception ex)
            {
                LogHelper.Exception("PlayBackGoto:Failed", ex);
            }
            return result;
        }

        /// <summary>
        /// Sends a control code that carries no data. Both buffers are IntPtr.Zero, and nValue (0)
        /// serves as both the input size and the output size. Returns true only when the SDK
        /// returns 0.
        /// </summary>
        public bool PlayBack(int hPlay, DEVICE_RECORD_CONTROLCODE state)
        {
            bool result = false;
            try
            {
                UInt32 nValue = 0;
                int ret = LocalSdk.PlayBackControl(hPlay, (UInt32)state, IntPtr.Zero, nValue, IntPtr.Zero, ref nValue);
                if (ret == 0)
                    result = true;
            }
            catch (Exception ex)
            {
                LogHelper.Exception("PlayBackReplay:Failed", ex);
            }
            return result;
        }



        public bool PlayBackDownloadByName(int hUserID, int lChannel, string lpFileName, string lpPathName)
        {
            bool result = false;
            try
            {


                int ret = LocalSdk.PlayBackDownloadByName(hUserID, lChannel, lpFileName, lpPathName);
                if (ret == 0)
                    result = true;

            }
            catch (Exception ex)
            {
                LogHelper.Exception("PlayBackDownloadByName:Failed", ex);
            }
            return result;
        }
        /// <summary>
        /// hfile receives the SDK's return value even when it is 0 or negative. The method returns
        /// true only when that value is positive.
        /// </summary>
        public bool PlayBackDownloadByTime(int hUserID, ref int hfile, int lChannel, DateTime beginTime, DateTime endTime, string lpPathName)
        {
            bool result = false;
            try
            {
                DEVICE_RECORD_CONTEXT context = new DEVICE_RECORD_CONTEXT() { nFileType = 0, nStreamType = 0, stBeginTime = DateTranslate(beginTime), stEndTime = DateTranslate(endTime) };

                IntPtr solPA = Marshal.AllocHGlobal(Marshal.SizeOf(context));
                Marshal.StructureToPtr(context, solPA, true);

                hfile = LocalSdk.PlayBackDownloadByTime(hUserID, lChannel, solPA, lpPathName);
                Marshal.FreeHGlobal(solPA);

                if (hfile > 0)
                    result = true;


            }
            catch (Exception ex)
            {
                LogHelper.Exception("PlayBackDownloadByTime:Failed", ex);
            }
            return result;
        }
        /// <summary>
        /// The log line is written only after the SDK call returns, so a stop that throws leaves
        /// only the exception entry.
        /// </summary>
        public void PlayBackDownloadStop(int hFile)
        {
            try
            {
                LocalSdk.PlayBackDownloadStop(hFile);
                LogHelper.Info(this, "PlayBackDownloadStop..." + hFile);
            }
            catch (Exception ex)
            {
                LogHelper.Exception("PlayBackDownloadStop:Failed", ex);
            }
        }
        /// <summary>
        /// Returns the SDK's value as it is, or 0 when the call throws, so 0 on its own does not
        /// show an error.
        /// </summary>
        public int PlayBackDownloadPos(int hFile)
        {
            try
            {
                LogHelper.Info(this, "PlayBackDownloadPos..." + hFile);
                return LocalSdk.PlayBackDownloadPos(hFile);

            }
            catch (Exception ex)
            {
                LogHelper.Exception("PlayBackDownloadPos:Failed", ex);
            }
            return 0;
        }
        //3.6. VideoCapturePicture
        public bool VideoCapturePicture(int hPlay, string lpPathName)
        {
            bool result = false;
            try
            {

                int ret = LocalSdk.VideoCapturePicture(hPlay, lpPathName, 0);
                if (ret == 0)
                    result = true;
            }
            catch (Exception ex)
            {
                LogHelper.Exception("PlayBackDownloadPos:Failed", ex);
            }
            return result;
        }
        //3.7. VideoRealRecord
        public bool VideoRealRecord(int hPlay, string lpPathName)
        {
            bool result = false;
            try
            {
                int ret = LocalSdk.VideoRealRecord(hPlay, lpPathName, 0);
                if (ret == 0)
                    result = true;
            }
            catch (Exception ex)
            {
                LogHelper.Exception("VideoRealRecord:Failed", ex);
            }
            return result;
        }

        /// <summary>
        /// Unlike the other wrappers it has no try/catch, so an exception from the SDK reaches the
        /// caller.
        /// </summary>
        public void VideoStopRealRecord(int hPlay)
        {
            LocalSdk.VideoStopRealRecord(hPlay);
        }

        /// <summary>
        /// ptzcommand is sent as its UInt32 enum value together with bStop and speed. Returns true
        /// only when the SDK returns 0.
        /// </summary>
        public bool PTZControl(int hUserID, int lChannel, DEVICE_PTZCOMMAND ptzcommand, int bStop, UInt32 speed)
        {
            bool result = false;
            try
            {
                int ret = LocalSdk.PTZControl(hUserID, lChannel, (UInt32)ptzcommand, bStop, speed);
                if (ret == 0)
                    result = true;
            }
            catch (Exception ex)
            {
                LogHelper.Exception("PlayBackDownloadPos:Failed", ex);
            }
            return result;
        }
        public bool PTZPreset(int hUserID, int lChannel, DEVICE_PRESETCOMMAND ptzcommand, UInt32 presetnum)
        {
            bool result = false;
            try
            {
                int ret = LocalSdk.PTZPreset(hUserID, lChannel, (UInt32)ptzcommand, presetnum);
                if (ret == 0)
                    result = true;
            }
            catch (Exception ex)
            {
                LogHelper.Exception("PTZPreset:Failed", ex);
            }
            return result;
        }

        /// <summary>
        /// Guards the first creation of the instance in Instance.
        /// </summary>
        private static readonly object locker = new object();
        /// <summary>
        /// Static, so the SDK init runs once per process.
        /// </summary>
        private static bool isinitted = false;

        /// <summary>
        /// Holds the device types whose reconnect setting DeviceLogin has already applied. The byte
        /// value is never read.
        /// </summary>
        static Dictionary<int, byte> flag = new Dictionary<int, byte>();

    }
}
