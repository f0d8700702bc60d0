/*
 * Browses an FTP server with FtpWebRequest, starting at the root once the window loads, and
 * reports a chosen file to the upgrade package window. Every request builds its URI and
 * credentials from that window's fields, so they must be filled in first. Files and directories
 * are told apart by a size request: a failed request marks a directory. Choosing a file stores its
 * name, size and remote path and sets ftpresult to "loginOK". ftpresult is cleared on open, so
 * closing without a choice leaves it empty.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Windows;
using System.Windows.Input;
using SolteVan.Ctrl;
using SolteVan.Windows;
using TelsaFen.Common;

namespace PelreTor.WindowView
{
    /// <summary>
    /// 浏览 FTP 服务器上的文件（双击进入目录），选中的文件作为升级包交给升级包窗口
    /// </summary>
    public partial class FTPToolWin : IsFitWindow
    {
        private readonly UpgradePackageWindow packageWindow;

        /// <summary>
        /// 当前目录，以 / 开头和结尾
        /// </summary>
        private string currentPath = "/";

        public FTPToolWin(UpgradePackageWindow packageWindow)
        {
            InitializeComponent();
            this.packageWindow = packageWindow;
            packageWindow.ftpresult = string.Empty;
            packageWindow.ftpURI = "ftp://" + packageWindow.ftpServerIP;
            this.Loaded += (sender, e) => ListFiles();
        }

        private FtpWebRequest CreateRequest(string path, string method)
        {
            FtpWebRequest request = (FtpWebRequest)WebRequest.Create(packageWindow.ftpURI + path);
            request.Method = method;
            request.Credentials = new NetworkCredential(packageWindow.ftpUserID, packageWindow.ftpPassword);
            return request;
        }

        private void ListFiles()
        {
            try
            {
                List<string> names = new List<string>();
                using (WebResponse response = CreateRequest(currentPath, WebRequestMethods.Ftp.ListDirectory).GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        // Trims a trailing slash before taking the last segment, so full paths and
                        // "dir/" entries both show just the name. For example, "pub/fw/" becomes
                        // "fw".
                        names.Add(Path.GetFileName(line.TrimEnd('/')));
                    }
                }
                // The path label and the list change only after the listing succeeds, so a failed
                // request leaves the previous view in place.
                tbkPath.Text = packageWindow.ftpURI + currentPath;
                lstFiles.ItemsSource = names;
            }
            catch (WebException ex)
            {
                MsgBox.Error(IsFitLanguageService.GetString("LNG_Connect"), ex);
            }
        }

        /// <summary>
        /// 文件的大小；目录没有大小，为 -1
        /// </summary>
        private long GetFileSize(string path)
        {
            try
            {
                using (FtpWebResponse response = (FtpWebResponse)CreateRequest(path, WebRequestMethods.Ftp.GetFileSize).GetResponse())
                {
                    return response.ContentLength;
                }
            }
            catch (WebException)
            {
                // Every WebException gives -1, and callers read -1 as a directory.
                return -1;
            }
        }

        private void lstFiles_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            string name = lstFiles.SelectedItem as string;
            if (name == null)
            {
                return;
            }
            if (GetFileSize(currentPath + name) < 0)
            {
                // Appends the name and a slash so that currentPath keeps ending in /. For example,
                // "/" plus "fw" gives "/fw/".
                currentPath = currentPath + name + "/";
                ListFiles();
            }
            else
            {
                SelectFile();
            }
        }

        private void btnConfirm_Click(object sender, RoutedEventArgs e)
        {
            SelectFile();
        }

        private void SelectFile()
        {
            string name = lstFiles.SelectedItem as string;
            if (name == null)
            {
                return;
            }
            long size = GetFileSize(currentPath + name);
            if (size < 0)
            {
                // Any name whose size cannot be read, such as a directory, is not accepted as a
                // package.
                return;
            }
            packageWindow.ftpfilename = name;
            packageWindow.ftpfilesize = size.ToString();
            packageWindow.ftpRemotePath = currentPath + name;
            packageWindow.ftpresult = "loginOK";
            this.Close();
        }
    }
}
