/*
 * Declares entry points in a native adapter library for linking to a remote device by a 64-bit id,
 * opening and closing video streams on its channels, and reading their total video bit rate. Every
 * import names the same library path, so all ten resolve against one DLL.
 */
namespace FenroRen
{
    using System.Runtime.InteropServices;

    public class Dllcustom
    {
        [DllImport(@"\WorthCloud\ZDKSdkAdapter.dll", CharSet=CharSet.Ansi)]
        public static extern void CloseStream(long dstId, int channel);
        [DllImport(@"\WorthCloud\ZDKSdkAdapter.dll", CharSet=CharSet.Ansi)]
        public static extern ulong GetTotalVideoBitRate(long dstId, int channel);
        [DllImport(@"\WorthCloud\ZDKSdkAdapter.dll", CharSet=CharSet.Ansi)]
        public static extern void Init();
        [DllImport(@"\WorthCloud\ZDKSdkAdapter.dll", CharSet=CharSet.Ansi)]
        public static extern bool IsConnect(long dstId);
        [DllImport(@"\WorthCloud\ZDKSdkAdapter.dll", CharSet=CharSet.Ansi)]
        public static extern bool IsLink(long dstId);
        [DllImport(@"\WorthCloud\ZDKSdkAdapter.dll", CharSet=CharSet.Ansi)]
        public static extern bool IsOpenStream(long dstId, int channel);
        [DllImport(@"\WorthCloud\ZDKSdkAdapter.dll", CharSet=CharSet.Ansi)]
        public static extern bool IsTryLink(long dstId);
        [DllImport(@"\WorthCloud\ZDKSdkAdapter.dll", CharSet=CharSet.Ansi)]
        public static extern bool OpenStream(long dstId, int hWnd, int channel, int streamType);
        [DllImport(@"\WorthCloud\ZDKSdkAdapter.dll", CharSet=CharSet.Ansi)]
        public static extern bool TryLink(long dstId, PATTERN pattern);
        [DllImport(@"\WorthCloud\ZDKSdkAdapter.dll", CharSet=CharSet.Ansi)]
        public static extern void UnLink(long dstId);

        /// <summary>
        /// Its values are 0, 1 and 2 in declaration order, and TryLink passes them to native code
        /// as a plain int.
        /// </summary>
        public enum PATTERN
        {
            DIRECT_LINK,
            NORMAL_LINK,
            RELAY_LINK
        }
    }
}
