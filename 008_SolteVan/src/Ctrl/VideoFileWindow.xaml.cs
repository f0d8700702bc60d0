/*
 * Dialog that shows a recorded video's path and lets the user edit it; on confirm it stores the
 * show-next preference and moves the file to the edited path. Other buttons open the containing
 * folder in Explorer or launch the video itself.
 */
using TelsaFen.Common;
using SolteVan.Helper;
using SolteVan.Windows;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;

namespace SolteVan.Ctrl
{
    /// <summary>
    /// VideoFileWindow.xaml 的交互逻辑
    /// </summary>
    public partial class VideoFileWindow : IsFitWindow
    {
        private string strVideoPath;
        public VideoFileWindow(string strPath)
        {
            InitializeComponent();
            strVideoPath = strPath;
            this.tbFilePath.Text = strPath;
        }

        private void btnConfirm_Click(object sender, RoutedEventArgs e)
        {
            // The checkbox state is stored as the string "true" or "false"; a null IsChecked
            // counts as false.
            if (cbShowNext.IsChecked == true)
            {
             LocalInfoConfig.IsOpen = "true";
            }
            else
            {
                LocalInfoConfig.IsOpen = "false";
            }
            this.SaveVideoFile();
            // The dialog closes with a true result even when the move failed and an error was
            // shown.
            this.DialogResult = true;
        }
        private void SaveVideoFile()
        {
            string strTempPath = tbFilePath.Text.Trim() ;
            // Only an edited path triggers a move; a missing .mp4 suffix is appended, so "clip"
            // becomes "clip.mp4".
            if (strVideoPath != strTempPath)
            {
                if (!strTempPath.EndsWith(".mp4"))
                {
                    strTempPath += ".mp4";
                }
                try
                {
                    string tempFolder = System.IO.Path.GetDirectoryName(strTempPath);
                    if (!System.IO.Directory.Exists(tempFolder))
                    {
                        System.IO.Directory.CreateDirectory(tempFolder);
                    }
                    // Copying with overwrite and then deleting the source acts as a move that
                    // replaces any file already at the target; if the copy throws, the source
                    // stays in place.
                    System.IO.File.Copy(strVideoPath, strTempPath, true);
                    System.IO.File.Delete(strVideoPath);
                }
                catch(Exception ex )
                {
                    /* 文件保存失败! */
                    MsgBox.Error(IsFitLanguageService.GetString("LNG_CustomKey256"),ex);
                }
            }
        }
        private void FolderOpenButton_Click(object sender, RoutedEventArgs e)
        {
            // Uses the original path, not the edited text, so the folder shown is where the file
            // was recorded.
            string strFolder = System.IO.Path.GetDirectoryName(strVideoPath);
            System.Diagnostics.ProcessStartInfo info = new System.Diagnostics.ProcessStartInfo("Explorer.exe");
            info.Arguments = "/e," + strFolder;
            System.Diagnostics.Process.Start(info);
        }

        private void VideoOpenButton_Click(object sender, RoutedEventArgs e)
        {
            System.Diagnostics.Process.Start(strVideoPath);
        }
    }
}
