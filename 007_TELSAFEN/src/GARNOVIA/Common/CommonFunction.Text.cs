/*
 * IPv4 address validation and vertical text layout helpers for the shared CommonFunction class.
 */
using System.Linq;
using System.Net;
using System.Net.Sockets;

namespace GARNOVIA.Common
{
    /// <summary>
    /// 公共辅助函数：IP 地址校验、竖排文字
    /// </summary>
    public static partial class CommonFunction
    {
        /// <summary>
        /// 点分十进制的 IPv4 地址，如 192.168.1.10
        /// </summary>
        public static bool IsIpAddress(string text)
        {
            IPAddress address;
            // The four-part split is required because IPAddress.TryParse also accepts short forms
            // such as "10.1". The address family check then rejects IPv6 text.
            return text != null && text.Split('.').Length == 4
                && IPAddress.TryParse(text, out address) && address.AddressFamily == AddressFamily.InterNetwork;
        }

        /// <summary>
        /// 竖排显示的文字：每个字一行，如 "升级包" 为 "升\n级\n包"
        /// </summary>
        public static string RotateText(string text)
        {
            // Joins each UTF-16 char with a newline; empty text stays empty.
            return text == null ? null : string.Join("\n", text.Select(c => c.ToString()));
        }
    }
}
