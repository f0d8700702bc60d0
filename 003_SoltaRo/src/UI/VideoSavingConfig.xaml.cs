/*
 * Lets the user choose folders for live video, history video and pictures, plus an on/off flag,
 * and writes them to LocalInfoConfig only after a confirmation prompt. Refresh loads the stored
 * values into the text boxes and the checkbox. It runs at construction and from the refresh
 * button, and falls back to folders under the application base directory when a stored folder does
 * not exist. The three browse handlers only change the text boxes, so nothing is saved until the
 * save button is confirmed.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using TelsaFen.Common;
using SolteVan.Helper;
using SolteVan.Windows;
using WinForms = System.Windows.Forms;

namespace SoltaRo.UI
{
    public partial class VideoSavingConfig : UserControl
	{
		public VideoSavingConfig()
		{
			InitializeComponent();
			if (IsFitLanguageService.IsChinese)
			{
				this.BtnVideoSaving.Width = 80;
				this.BtnHistoryVideoSaving.Width = 80;
				this.BtnPictureSaving.Width = 80;
			}
			else
			{
				this.BtnVideoSaving.Width = 100;
				this.BtnHistoryVideoSaving.Width = 100;
				this.BtnPictureSaving.Width = 100;
			}
			Refresh();
		}

        void Refresh()
        {
            // Directory.Exists returns false for a null or empty path, so an unset value also
            // falls back to the default.
            if (Directory.Exists(LocalInfoConfig.VideoPathConfig))
            {
                tbVideoPath.Text = LocalInfoConfig.VideoPathConfig;
            }
            else
            {
                tbVideoPath.Text = System.AppDomain.CurrentDomain.BaseDirectory + "\\videos";
            }

            if (Directory.Exists(LocalInfoConfig.PicturePath))
            {
                tbPicturePath.Text = LocalInfoConfig.PicturePath;
            }
            else
            {
                string picpath = System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "pic");
                tbPicturePath.Text = picpath;
            }

            if (Directory.Exists(LocalInfoConfig.HistoryPathConfig))
            {
                tbHistoryVideoPath.Text = LocalInfoConfig.HistoryPathConfig;
            }
            else
            {
                // History video falls back to the same folder as live video.
                tbHistoryVideoPath.Text = System.AppDomain.CurrentDomain.BaseDirectory + "\\videos";
            }
            // IsOpen is stored as a string, and any value containing "true" checks the box. A null
            // or empty value unchecks it.
            if (!string.IsNullOrEmpty(LocalInfoConfig.IsOpen) && LocalInfoConfig.IsOpen.Contains("true"))
            {
                cbIsOpen.IsChecked = true;
            }
            else
            {
                cbIsOpen.IsChecked = false;
            }
        }

		private void VideoSaving_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			WinForms.FolderBrowserDialog folderBrowserDialog = new WinForms.FolderBrowserDialog();
			folderBrowserDialog.ShowDialog();
			// A new dialog starts with an empty SelectedPath, so cancelling leaves the text box
			// unchanged.
			if (!string.IsNullOrEmpty(folderBrowserDialog.SelectedPath))
			{
				this.tbVideoPath.Text = folderBrowserDialog.SelectedPath;
			}
		}

        private void btSetVideoPath_Click(object sender, RoutedEventArgs e)
        {
            // Only a Yes answer saves. The text box contents are written as they stand, without
            // checking that the folders exist.
            if (MsgBox.Question(IsFitLanguageService.GetString("LNG_CustomKey735"))==MessageBoxResult.Yes) 
            {
                LocalInfoConfig.VideoPathConfig = tbVideoPath.Text;
                LocalInfoConfig.HistoryPathConfig = tbHistoryVideoPath.Text;
                LocalInfoConfig.PicturePath = tbPicturePath.Text;
                // IsChecked is a nullable bool, so an indeterminate (null) state is saved as
                // "false".
                if (cbIsOpen.IsChecked == true)
                {
                    LocalInfoConfig.IsOpen = "true";
                }
                else
                {
                    LocalInfoConfig.IsOpen = "false";
                }
            }
        }

        private void btnRefesh_Click(object sender, RoutedEventArgs e)
        {
            Refresh();
        }

		private void HistoryVideoSaving_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			WinForms.FolderBrowserDialog folderBrowserDialog = new WinForms.FolderBrowserDialog();
			folderBrowserDialog.ShowDialog();
			if (!string.IsNullOrEmpty(folderBrowserDialog.SelectedPath))
			{
				this.tbHistoryVideoPath.Text = folderBrowserDialog.SelectedPath;
			}
		}

		private void PictureSaving_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			WinForms.FolderBrowserDialog folderBrowserDialog = new WinForms.FolderBrowserDialog();
			folderBrowserDialog.ShowDialog();
			if (!string.IsNullOrEmpty(folderBrowserDialog.SelectedPath))
			{
				this.tbPicturePath.Text = folderBrowserDialog.SelectedPath;
			}
		}
	}
}
