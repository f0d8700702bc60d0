/*
 * Keeps the browser controls registered through AddChromeBrowser. On ExitBrowser it disposes them
 * and then kills every running process whose name is in a fixed list. This stops CEF helper
 * processes from staying in memory after shutdown. The static constructor fills that list with the
 * CefSharp subprocess name before any member runs.
 */
using CefSharp.WinForms;
using System.Collections.Generic;
using System.Diagnostics;

namespace ChromiumBrowser.Wpf
{
    /// <summary>
    /// 获取Chrome浏览器依赖的CEF可执行文件依赖进程
    /// </summary>
    public static class ChromeDependProcess
    {
        /// <summary>
        /// 保存在程序当前路径,CEF文件外的,额外扩展的exe文件列表,可供移除,以防保持驻留内存
        /// </summary>
        private static List<string> lstExtendExeFiles;
        /// <summary>
        /// Chrome浏览器组件列表
        /// </summary>
        private static List<ChromiumWebBrowser> lstWebBrowser;
        /// <summary>
        /// Runs before the first use of the class, so both lists exist and the subprocess name is
        /// already present when ExitBrowser runs.
        /// </summary>
        static ChromeDependProcess()
        {
            lstWebBrowser = new List<ChromiumWebBrowser>();
            lstExtendExeFiles = new List<string>();
            lstExtendExeFiles.Add("CefSharp.BrowserSubprocess");
        }
        public static void AddChromeBrowser(ChromiumWebBrowser webBrowser)
        {
            lstWebBrowser.Add(webBrowser);
        }
        /// <summary>
        /// 退出浏览器
        /// </summary>
        public static void ExitBrowser()
        {
            if (lstWebBrowser.Count > 0)
            {
                foreach (var itemBrowser in lstWebBrowser)
                {
                    itemBrowser.Dispose();
                }
            }
            // Killing comes after disposal, so the browsers get the first chance to end their
            // subprocesses, and any that are still running are then ended by name.
            foreach (string item in lstExtendExeFiles)
            {
                KillProcessByName(item);
            }
        }
        /// <summary>
        /// 根据进程名杀掉进程
        /// </summary>
        /// <param name="processName"></param>
        public static void KillProcessByName(string processName)
        {
            // Errors are swallowed, such as a process that has already exited or one this user may
            // not end. The try wraps the whole loop, so the first failure also skips the remaining
            // processes.
            try
            {
                // Process names are matched without the .exe extension, which is why the stored
                // names carry none.
                Process[] processes = Process.GetProcessesByName(processName);
                if (processes.Length > 0)
                {
                    foreach (Process process in processes)
                        process.Kill();
                }
            }
            catch
            {
            }
        }
    }
}
