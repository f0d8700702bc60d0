/*
 * Declares the entry points of a native SDK factory library covering device login and online
 * checks, configuration, live view and recording, playback search, download and control,
 * pan-tilt-zoom presets, alarm channels and message callbacks. Device and play handles travel
 * between calls as plain ints, and strings are marshaled as ANSI. STDCapabilitiesConfig is bound
 * twice to the same native export. One binding passes search structures by reference. The other is
 * a private import named by EntryPoint that takes raw buffer addresses and is reached through a
 * public managed wrapper.
 */
namespace FenroRen
{
    using System;
    using System.Runtime.InteropServices;

    public class LocalSdk
    {
        /// <summary>
        /// The path starts with a backslash, so Windows resolves it from the root of the current
        /// drive rather than through the normal DLL search.
        /// </summary>
        [DllImport(@"\LocalSdk\SdkFactory.dll", CharSet=CharSet.Ansi)]
        public static extern int DevGetConfig(int DEVHANDLE, uint dwCommand, int lChannel, ref DEVCHANNELCFG lpOutBuffer, uint dwOutBufferSize, IntPtr lpBytesReturned);
        [DllImport(@"\LocalSdk\SdkFactory.dll", CharSet=CharSet.Ansi)]
        public static extern int DevIsOnline(string devId);
        [DllImport(@"\LocalSdk\SdkFactory.dll", CharSet=CharSet.Ansi)]
        public static extern int DevLogin(int devtype, string ipaddr, int port, string userName, string password, int nWaitTime, string devId, string devParam);
        [DllImport(@"\LocalSdk\SdkFactory.dll", CharSet=CharSet.Ansi)]
        public static extern int DevLogout(int DEVHANDLE);
        [DllImport(@"\LocalSdk\SdkFactory.dll", CharSet=CharSet.Ansi)]
        public static extern int DevSetConnectTime(int devtype, int nWaitTime, int nTryTimes);
        [DllImport(@"\LocalSdk\SdkFactory.dll", CharSet=CharSet.Ansi)]
        public static extern int PlayBackByName(int hUserID, int lChannel, string lpFileName, IntPtr lpFileContext, uint hWnd);
        [DllImport(@"\LocalSdk\SdkFactory.dll", CharSet=CharSet.Ansi)]
        public static extern int PlayBackByTime(int hUserID, int lChannel, IntPtr lpRecordContext, uint hWnd);
        /// <summary>
        /// lpOutLen is passed by reference, so a length written by native code is visible to the
        /// caller after return.
        /// </summary>
        [DllImport(@"\LocalSdk\SdkFactory.dll", CharSet=CharSet.Ansi)]
        public static extern int PlayBackControl(int hPlay, uint dwControlCode, IntPtr lpInBuffer, uint dwInLen, IntPtr lpOutBuffer, ref uint lpOutLen);
        [DllImport(@"\LocalSdk\SdkFactory.dll", CharSet=CharSet.Ansi)]
        public static extern int PlayBackDownloadByName(int hUserID, int lChannel, string lpFileName, string lpPathName);
        [DllImport(@"\LocalSdk\SdkFactory.dll", CharSet=CharSet.Ansi)]
        public static extern int PlayBackDownloadByTime(int hUserID, int lChannel, IntPtr lpRecordContext, string lpPathName);
        [DllImport(@"\LocalSdk\SdkFactory.dll", CharSet=CharSet.Ansi)]
        public static extern int PlayBackDownloadPos(int hFile);
        [DllImport(@"\LocalSdk\SdkFactory.dll", CharSet=CharSet.Ansi)]
        public static extern void PlayBackDownloadStop(int hFile);
        [DllImport(@"\LocalSdk\SdkFactory.dll", CharSet=CharSet.Ansi)]
        public static extern int PlayBackFileGetQueryResult(int hQuery, IntPtr lpGroup);
        [DllImport(@"\LocalSdk\SdkFactory.dll", CharSet=CharSet.Ansi)]
        public static extern int PlayBackFileQuery(int hUserID, int lChannel, IntPtr lpQueryParam);
        [DllImport(@"\LocalSdk\SdkFactory.dll", CharSet=CharSet.Ansi)]
        public static extern int PlayBackFileQueryClose(int hQuery);
        [DllImport(@"\LocalSdk\SdkFactory.dll", CharSet=CharSet.Ansi)]
        public static extern int PlayBackStop(int hPlay);
        [DllImport(@"\LocalSdk\SdkFactory.dll", CharSet=CharSet.Ansi)]
        public static extern int PTZControl(int hUserID, int lChannel, uint dwPTZCommand, int bStop, uint dwSpeed);
        [DllImport(@"\LocalSdk\SdkFactory.dll", CharSet=CharSet.Ansi)]
        public static extern int PTZPreset(int hUserID, int lChannel, uint dwPTZPresetCmd, uint dwPresetNum);
        [DllImport(@"\LocalSdk\SdkFactory.dll", CharSet=CharSet.Ansi)]
        public static extern int PTZSetPreset(int hUserID, int lChannel, IntPtr lpPtzPresetInfo);
        [DllImport(@"\LocalSdk\SdkFactory.dll", CharSet=CharSet.Ansi)]
        public static extern void SdkFactory_CloseAlarmChan(int ALARM_HANDLE);
        [DllImport(@"\LocalSdk\SdkFactory.dll", CharSet=CharSet.Ansi)]
        public static extern void SdkFactory_Destroy();
        [DllImport(@"\LocalSdk\SdkFactory.dll", CharSet=CharSet.Ansi)]
        public static extern void SdkFactory_Init();
        [DllImport(@"\LocalSdk\SdkFactory.dll", CharSet=CharSet.Ansi)]
        public static extern int SdkFactory_SetupAlarmChan(int DEVHANDLE, IntPtr lpSetupParam);
        /// <summary>
        /// If native code keeps the function pointer for later calls, the caller must keep the
        /// delegate reachable for that whole time, since the marshaled pointer does not keep it
        /// alive.
        /// </summary>
        [DllImport(@"\LocalSdk\SdkFactory.dll", CharSet=CharSet.Ansi)]
        public static extern void SetMessageCallBack(int devtype, fMessageCallBackDEVHANDLE fMessageCallBack, IntPtr pUser);
        /// <summary>
        /// The search input and output structs are marshaled by reference, so native code receives
        /// their addresses, and writes into the output struct are copied back.
        /// </summary>
        [DllImport(@"\LocalSdk\SdkFactory.dll", CharSet=CharSet.Ansi)]
        public static extern int STDCapabilitiesConfig(int DEVHANDLE, uint dwCommand, ref ABILITY_FCSEARCH_INPUT lpInBuffer, uint dwInBufferSize, ref ABILITY_FCSEARCH_OUTPUT lpOutBuffer, uint dwOutBufferSize);
        /// <summary>
        /// The IntPtr values are handed to native code as the buffer addresses they hold.
        /// </summary>
        public static int STDCapabilitiesConfig(int DEVHANDLE, uint dwCommand, ref IntPtr lpInBuffer, uint dwInBufferSize, ref IntPtr lpOutBuffer, uint dwOutBufferSize)
        {
            // lpInBuffer and lpOutBuffer are passed by value to the raw import, so the caller's
            // IntPtr variables keep the same addresses after the call; only the memory they point
            // to can change.
            return STDCapabilitiesConfigRaw(DEVHANDLE, dwCommand, lpInBuffer, dwInBufferSize, lpOutBuffer, dwOutBufferSize);
        }

        /// <summary>
        /// EntryPoint maps this private name onto the same native STDCapabilitiesConfig export,
        /// giving it a signature with untyped pointers.
        /// </summary>
        [DllImport(@"\LocalSdk\SdkFactory.dll", CharSet=CharSet.Ansi, EntryPoint="STDCapabilitiesConfig")]
        private static extern int STDCapabilitiesConfigRaw(int DEVHANDLE, uint dwCommand, IntPtr lpInBuffer, uint dwInBufferSize, IntPtr lpOutBuffer, uint dwOutBufferSize);
        [DllImport(@"\LocalSdk\SdkFactory.dll", CharSet=CharSet.Ansi)]
        public static extern int VideoCapturePicture(int hPlay, string lpPathName, [Optional, DefaultParameterValue(0)] int enFormat);
        [DllImport(@"\LocalSdk\SdkFactory.dll", CharSet=CharSet.Ansi)]
        public static extern int VideoRealPlay(int DEVHANDLE, int channel, int linkmode, int streamtype, int hWnd, IntPtr fRealDataback, IntPtr pUser);
        [DllImport(@"\LocalSdk\SdkFactory.dll", CharSet=CharSet.Ansi)]
        public static extern int VideoRealRecord(int hPlay, string lpPathName, [Optional, DefaultParameterValue(0)] int enFormat);
        [DllImport(@"\LocalSdk\SdkFactory.dll", CharSet=CharSet.Ansi)]
        public static extern int VideoStopRealPlay(int STREAMHANDLE);
        [DllImport(@"\LocalSdk\SdkFactory.dll", CharSet=CharSet.Ansi)]
        public static extern void VideoStopRealRecord(int hPlay);

        /// <summary>
        /// Each value is set explicitly, so listing order does not affect them; they run from
        /// 0x1000 to 0x1003, with kSdkAdapter lowest.
        /// </summary>
        public enum ADAPTER_VALUE
        {
            kDHSdkAdapter = 0x1002,
            kHKSdkAdapter = 0x1001,
            kRTSPAdapter = 0x1003,
            kSdkAdapter = 0x1000
        }

        public delegate void fMessageCallBackDEVHANDLE(int DEVHANDLE, int MESSAGE, IntPtr DEVICE_ALARMER_INFO, IntPtr pAlarmInfo, int dwBufLen, IntPtr pUser);
    }
}
