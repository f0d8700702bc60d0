/*
 * Declares five entry points in a native RTSP adapter library for opening a stream from a URL with
 * a user name and password, and for reopening, checking and closing it by an int handle.
 */
namespace FenroRen
{
    using System.Runtime.InteropServices;

    public class RTSPAdapter
    {
        [DllImport(@"\LocalSdk\RTSPAdapter.dll", CharSet=CharSet.Ansi)]
        public static extern void CloseUrlStream(int hRTSP);
        [DllImport(@"\LocalSdk\RTSPAdapter.dll", CharSet=CharSet.Ansi)]
        public static extern void Init();
        [DllImport(@"\LocalSdk\RTSPAdapter.dll", CharSet=CharSet.Ansi)]
        public static extern int IsOpenStream(int hRTSP);
        [DllImport(@"\LocalSdk\RTSPAdapter.dll", CharSet=CharSet.Ansi)]
        public static extern int OpenUrlStream(string lpURL, int hWnd, string lpUser, string lpPwd);
        [DllImport(@"\LocalSdk\RTSPAdapter.dll", CharSet=CharSet.Ansi)]
        public static extern int ReOpenUrlStream(int hRTSP);

        public enum RTSPAdapter_Def
        {
            /// <summary>
            /// As the sole member with no initializer, its value is 0.
            /// </summary>
            INVALID_RTSPHANDLE
        }
    }
}
