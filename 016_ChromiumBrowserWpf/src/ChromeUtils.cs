/*
 * Holds Windows helpers for the browser host: imports of the user32 system-menu functions, and a
 * process-wide certificate check for System.Net connections. RegisterRemoteCertificateValidate
 * installs RemoteCertificateValidate on ServicePointManager. After that, server certificates on
 * HttpWebRequest-based connections are accepted only when the SSL policy reports no errors.
 * Registration can be repeated without stacking handlers.
 */
using System;
using System.Net;
using System.Net.Security;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;

namespace ChromiumBrowser.Wpf
{
    /// <summary>
    /// 处理Chrome浏览器通用功能
    /// </summary>
    public class ChromeUtils
    {
        /// <summary>
        /// 指定此系统菜单项表示的命令
        /// 定义WM_SYSCOMMAND WindowMessage，允许用户从窗口菜单中选择一个命令，该菜单是通过点击系统菜单框而打开的。
        /// </summary>
        private const int WM_SYSCOMMAND = 0x112;
        /// <summary>
        /// 此菜单项是简单的字符串。
        /// </summary>
        private const int MF_STRING = 0x0;
        /// <summary>
        /// 此菜单项是水平虚线。不能提供按钮，复选标记，菜单项或虚线；
        /// </summary>
        private const int MF_SEPARATOR = 0x800;
        /// <summary>
        /// 调用GetSystemMenu函数允许应用程序访问窗口菜单（也称为系统菜单）以进行复制和修改
        /// </summary>
        /// <param name="hWnd">拥有要被拷贝的系统菜单的窗口句柄</param>
        /// <param name="bRevert">决定执行什么，如果是false，返回一个复制窗口菜单的句柄，如果是true，重置原先的系统菜单</param>
        /// <returns>如果是返回一个窗口的系统菜单的复制，返回窗口菜单的复制的句柄</returns>
        [DllImport("user32.dll", ExactSpelling = false, CharSet = CharSet.Auto, SetLastError = true)]
        private static extern IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert);
        /// <summary>
        /// 将新菜单项追加到指定菜单栏的末尾。 还可以使用AppendMenu函数为菜单项分配位图
        /// </summary>
        /// <param name="hMenu">将追加新项的菜单</param>
        /// <param name="uFlags">要检查的菜单项外观和行为的可选标志</param>
        /// <param name="uIDNewItem">新菜单项提供的值。此参数的含义取决于于uFlags参数</param>
        /// <param name="lpNewItem">内容取决于于uFlags参数</param>
        /// <returns>如果成功则返回true</returns>
        [DllImport("user32.dll", ExactSpelling = false, CharSet = CharSet.Auto, SetLastError = true)]
        private static extern bool AppendMenu(IntPtr hMenu, int uFlags, int uIDNewItem, string lpNewItem);
        /// <summary>
        /// 在菜单项目列表中指定的位置插入一个新的菜单项目，并将其他项目向下移动
        /// </summary>
        /// <param name="hMenu">一个菜单项列表插入新菜单项字段句柄</param>
        /// <param name="uPosition">pMenu指定新菜单项字段被插入的位置。这一参数的意义决定了新菜单项目如何插入主菜单</param>
        /// <param name="uFlags">指定新菜单项字段的显示和行为，它可以是指定列表表格支持菜单API函数常量,或者为空</param>
        /// <param name="uIDNewItem">新菜单项字段被插入，新菜单项字段的值或UINT指向弹出菜单的标识符。这个参数的含义，取决于uFlags参数</param>
        /// <param name="lpNewItem">新菜单项字段显示在正在使用的菜单——内容新菜单项取决于fByPosition成员的值。此参数指定菜单项的内容。这一术语的意义取决于UFLAGS参数</param>
        /// <returns>如果新菜单项被成功插入,那么返回true值</returns>
        [DllImport("user32.dll", ExactSpelling = false, CharSet = CharSet.Auto, SetLastError = true)]
        private static extern bool InsertMenu(IntPtr hMenu, int uPosition, int uFlags, int uIDNewItem, string lpNewItem);
        /// <summary>
        /// Removing before adding keeps exactly one subscription. Delegates built from the same
        /// static method compare equal, so -= drops any earlier registration and a second call
        /// still leaves one handler, not two. On the first call the removal finds nothing and
        /// changes nothing.
        /// </summary>
        public static void RegisterRemoteCertificateValidate()
        {
            ServicePointManager.ServerCertificateValidationCallback -= new RemoteCertificateValidationCallback(RemoteCertificateValidate);
            ServicePointManager.ServerCertificateValidationCallback += new RemoteCertificateValidationCallback(RemoteCertificateValidate);
        }
        /// <summary>
        /// Any policy error, such as a name mismatch, a missing certificate or a chain problem,
        /// makes the result false and fails the connection. The sender, certificate and chain are
        /// not examined further.
        /// </summary>
        private static bool RemoteCertificateValidate(object sender, X509Certificate cert, X509Chain chain, SslPolicyErrors error)
        {
            return error == SslPolicyErrors.None;
        }
        private int SYSMENU_CHROME_DEV_TOOLS = 1;
    }
}
