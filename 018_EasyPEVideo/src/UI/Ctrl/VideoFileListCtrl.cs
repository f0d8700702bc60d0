/*
 * Shows a list of video files in a grid and turns play-back and download button clicks into
 * events. Each event carries the VideoFileInfoEx stored in the clicked button's Tag. Listeners
 * subscribe to PlayBackHandle and DownLoadHandle, and SetDatasource supplies the rows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using EasyPEVideo.Model;
using SolteVan.Windows;

namespace EasyPEVideo.UI.Ctrl
{
    /// <summary>
    /// VideoFileListCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class VideoFileListCtrl : UserControl
    {
        public event EventHandler<VideoFileEventArgs> PlayBackHandle;
        public event EventHandler<VideoFileEventArgs> DownLoadHandle;
        public VideoFileListCtrl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The grid shows whatever collection is passed in; each call replaces the previous source.
        /// </summary>
        internal void SetDatasource(ICollection<VideoFileInfo> collection)
        {
            dgHistoryVideo.ItemsSource = collection;
        }



        /// <summary>
        /// Nothing is raised if the sender is not a button, the button's Tag is not a
        /// VideoFileInfoEx, or nobody has subscribed.
        /// </summary>
        private void btnPlayBack_Click(object sender, RoutedEventArgs e)
        {
            var btn = sender as Button;
            if (btn != null)
            {
                var model = btn.Tag as VideoFileInfoEx;
                if (model != null)
                {
                    if (PlayBackHandle != null)
                    {
                        PlayBackHandle(this, new VideoFileEventArgs(model));
                    }
                }
            }
        }

        /// <summary>
        /// Follows the same checks as play-back but raises DownLoadHandle instead.
        /// </summary>
        private void btnDownLoad_Click(object sender, RoutedEventArgs e)
        {
            var btn = sender as Button;
            if (btn != null)
            {
                var model = btn.Tag as VideoFileInfoEx;
                if (model != null)
                {
                    if (DownLoadHandle != null)
                    {
                        DownLoadHandle(this, new VideoFileEventArgs(model));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Carries the file entry of the clicked row to the play-back and download listeners.
    /// </summary>
    public class VideoFileEventArgs : EventArgs
    {
        public VideoFileEventArgs(VideoFileInfoEx file)
        {
            this.Model = file;
        }

        public VideoFileInfoEx Model { get; set; }
    }
}
