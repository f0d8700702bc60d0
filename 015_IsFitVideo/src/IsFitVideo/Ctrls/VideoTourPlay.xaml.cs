/*
 * Hosts a grid of video players for a tour view. ChangVideoLayout switches the grid between
 * main-count and even N×N arrangements. PlayVideoChart creates and starts a player for a monitored
 * object and adds it to the grid. StopPlay ends and disposes each player. videoPlayers is not
 * edited when a player is added; after each add or stop it is rebuilt from the grid's children, so
 * it mirrors the grid. A closed player removes itself from both the grid and the map.
 */
using FenroRen;
using FenroRen.ManagerBase;
using FenroRen.ObjM.Model;
using FenroRen.ObjM.VM;
using TelsaFen.Common;
using SolteVan.Ctrl;
using IsFitVideo.ObjM.Model;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace IsFitVideo.Ctrls
{
    /// <summary>
    /// VideoTourPlay.xaml 的交互逻辑
    /// </summary>
    public partial class VideoTourPlay : UserControl
    {
        /// <summary>
        /// The setter only stores the value. It raises no change notification and leaves the grid
        /// as it is, so ChangVideoLayout is what actually switches layouts.
        /// </summary>
        public VideoDivEnum CurrentLayOut
        {
            get 
            {
                return this.m_CurrentLayOut;
            }
            set 
            {
                if (m_CurrentLayOut != value)
                {
                    m_CurrentLayOut = value;
                }
            }
        }

        /// <summary>
        /// Players now in the grid, keyed by the grid's element index rather than by feed.
        /// BackupLayoutElements replaces the whole map.
        /// </summary>
        Dictionary<int, PlayCtrl> videoPlayers = new Dictionary<int, PlayCtrl>();

        VideoDivEnum m_CurrentLayOut = VideoDivEnum.VideoDiv1;

        public VideoTourPlay()
        {
            InitializeComponent();
        }

        /// <summary>
        /// VideoDiv1, VideoDiv6 and VideoDiv10 go through ChangMainLayout with that count. The
        /// others go through ChangFillLayout with equal rows and columns, e.g. VideoDiv9 gives 3×3.
        /// A value not listed still updates m_CurrentLayOut but leaves the grid unchanged.
        /// </summary>
        public void ChangVideoLayout(VideoDivEnum layoutType)
        {
            m_CurrentLayOut = layoutType;
            switch (layoutType)
            {
                case VideoDivEnum.VideoDiv1:
                    grdFitVideo.ChangMainLayout(1);
                    break;
                case VideoDivEnum.VideoDiv4:
                    grdFitVideo.ChangFillLayout(GridCell.Fill, 2, 2);
                    break;
                case VideoDivEnum.VideoDiv6:
                    grdFitVideo.ChangMainLayout(6);
                    break;
                case VideoDivEnum.VideoDiv9:
                    grdFitVideo.ChangFillLayout(GridCell.Fill, 3, 3);
                    break;
                case VideoDivEnum.VideoDiv10:
                    grdFitVideo.ChangMainLayout(10);
                    break;
                case VideoDivEnum.VideoDiv16:
                    grdFitVideo.ChangFillLayout(GridCell.Fill, 4, 4);
                    break;
                case VideoDivEnum.VideoDiv25:
                    grdFitVideo.ChangFillLayout(GridCell.Fill, 5, 5);
                    break;
                case VideoDivEnum.VideoDiv36:
                    grdFitVideo.ChangFillLayout(GridCell.Fill, 6, 6);
                    break;
            }
        }

        internal void StopPlay()
        {
            // Each non-null player is told to exit the stream for its own object id and channel,
            // then removed from the grid, then disposed, in that order.
            foreach (KeyValuePair<int, PlayCtrl> videoPlayer in videoPlayers)
            {
                if (videoPlayer.Value != null)
                {
                    videoPlayer.Value.ExitPlay(videoPlayer.Value.Objid, videoPlayer.Value.Channel, 0);
                    grdFitVideo.RemoveElement(videoPlayer.Value);
                    videoPlayer.Value.Dispose();
                }
            }

            // Rebuilds the map from whatever the grid still holds instead of just clearing it.
            BackupLayoutElements();
        }

        internal void PlayVideoChart(ObjMonitoredVM videoObj)
        {
            LogHelper.Info(this, "PlayVideoChart...");
            // Key is "id-channel" and uses the model channel. A feed already shown is selected
            // and no second player is started, since it would share that feed's stream.
            if (SelectedPlayer(videoObj, videoObj.Model.channel))
                return;
            PlayCtrl videoPlayer = new PlayCtrl();
            videoPlayer.SetMiniStyle();
            videoPlayer.videoObj = videoObj;

            // Every player is started in window index 0.
            var window_index = 0;

            // The check ignores case. For CHANNEL objects the stream is addressed through the
            // parent, so ParentId is the object id and mapSDK_channel is the channel. long.Parse
            // and int.Parse throw on non-numeric text.
            if (videoObj.Model.Template.Catalog.ToUpper() == "CHANNEL")
            {
                long ObjId = long.Parse(videoObj.Model.ParentId);
                int channel = int.Parse(videoObj.Model.mapSDK_channel);

                videoPlayer.play(ObjId, channel, window_index);
            }
            else
            {
                // Other objects use their own Id. A mapSDK_channel of 0 or less falls back to the
                // model channel, e.g. mapSDK_channel "0" with channel 3 plays channel 3.
                int channel = int.Parse(videoObj.Model.mapSDK_channel);
                if (channel <= 0)
                {
                    channel = videoObj.Model.channel;
                }

                videoPlayer.play(long.Parse(videoObj.Id), channel, window_index);
            }

            // Subscribed before the player joins the grid, so a later close removes it from both
            // the grid and the map.
            videoPlayer.VideoClosed += VideoPlayer_VideoClosed;
            grdFitVideo.AddElement(videoPlayer);

            // Picks up the new player under its grid index.
            BackupLayoutElements();
        }

        /// <summary>
        /// If any player's VideoKey matches, makes that player current and returns true. Otherwise
        /// returns false and leaves the grid unchanged.
        /// </summary>
        private bool SelectedPlayer(ObjMonitoredVM videoObj, int channel)
        {
            string videoKey = videoObj.Id + "-" + channel;

            foreach (var item in videoPlayers)
            {
                if (item.Value.VideoKey == videoKey)
                {
                    grdFitVideo.SetCurrentElement(item.Value);
                    return true;
                }
            }
            return false;
        }

        private void VideoPlayer_VideoClosed(object sender, EventArgs e)
        {
            // Only PlayCtrl senders are handled; other senders are ignored.
            PlayCtrl videoPlayer = sender as PlayCtrl;
            if (videoPlayer != null)
            {
                grdFitVideo.RemoveElement(videoPlayer);
                foreach (KeyValuePair<int, PlayCtrl> item in videoPlayers)
                {
                    if (item.Value == videoPlayer)
                    {
                        videoPlayers.Remove(item.Key);
                        // A player appears once in the map, and leaving the loop right after
                        // Remove avoids enumerating a Dictionary that was just modified.
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Called after every add and after StopPlay so the map matches the grid's current
        /// children.
        /// </summary>
        private void BackupLayoutElements()
        {
            videoPlayers.Clear();
            videoPlayers = GetVideoPlayers();
        }

        private Dictionary<int, PlayCtrl> GetVideoPlayers()
        {
            Dictionary<int, PlayCtrl> ret = new Dictionary<int, PlayCtrl>();

            // Only Border children whose Child is a PlayCtrl count; other elements and empty
            // borders are skipped. The key is the grid's index of the player itself, so a repeated
            // index keeps the last player seen.
            foreach (var item in grdFitVideo.Children)
            {
                if (item is Border)
                {
                    Border border = item as Border;
                    if (border == null || border.Child == null)
                    {
                        continue;
                    }
                    PlayCtrl play = border.Child as PlayCtrl;
                    if (play != null)
                    {
                        int elementindex = grdFitVideo.GetElementIndex(play);

                        ret[elementindex] = play;
                    }
                }
            }
            return ret;
        }
    }
}
