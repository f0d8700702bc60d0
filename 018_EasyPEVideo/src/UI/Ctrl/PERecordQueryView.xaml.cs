/*
 * Lets the user pick devices in a tree and a day, lists that day's recorded files per device in
 * tabs, and plays or downloads them. The constructor builds a local copy of the cached device
 * list, and the search box and tree both work on it. The query button checks the chosen day and
 * the checked devices, then asks VideoFileQueryHelper for file lists and rebuilds one tab per
 * device, keeping the download tab. Each tab's list control raises playback or download events:
 * playback adds a PlayBackCtrl to grdFitVideo, growing the layout as needed; download queues an
 * item in the shared videofilevm. videoPlayers maps grid index to player and is rebuilt from the
 * grid after each add or move.
 */
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop;
using FenroRen.Cache;
using FenroRen.ObjM.JsObj;
using FenroRen.ObjM.Model;
using TelsaFen;
using TelsaFen.Animation;
using TelsaFen.Common;
using TelsaFen.Thread;
using SolteVan.Ctrl;
using SolteVan.Windows;
using IsFitDomain.Interface;
using IsFitVideo.ObjM.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

using EasyPEVideo.Model;
using System.Windows.Threading;
using FenroRen.ObjM.VM;

namespace EasyPEVideo.UI.Ctrl
{
    public partial class PERecordQueryView : UserControl
    {
        public PERecordQueryView()
        {
            // InitializeComponent must run first, because the lines after it use the named
            // elements DeviceList, searchBox and objTree.
            this.InitializeComponent();
            this.Loaded += PERecordQueryView_Loaded;
            DeviceList.TabStripPlacement = Dock.Left;
            // Devices is filled here before the search handler is wired, because OnSearchTreeItem
            // searches this list.
            BingSource();
            searchBox.SearchHanlder = OnSearchTreeItem;
            searchBox.ConfirmSelected += searchBox_ConfirmSelected;
        }
        /// <summary>
        /// The local device list behind objTree. Search and the check-state walk in AddList read
        /// this list, not the cache.
        /// </summary>
        private List<DataTreeItem> Devices = new List<DataTreeItem>();
        private void BingSource()
        {
            // Each cached item goes through SerializableObject.Clone. The loop then sets ObjSource
            // on each top-level clone to the cached item's ObjSource with the same Id. Children of
            // the clones are not touched.
            Devices = DataSourceCache.WorthDevices.Select(x => SerializableObject.Clone<DataTreeItem>(x)).ToList();
            foreach (var item in Devices)
            {
                item.ObjSource = DataSourceCache.WorthDevices.Where(x => x.Id == item.Id).FirstOrDefault().ObjSource;
            }

            // Refresh calls this again, which gives the tree a new list.
            objTree.DataSource = Devices;
        }
        private void searchBox_ConfirmSelected(object sender, EventArgs e)
        {
            SearchBox sb = sender as SearchBox;
            if (sb != null)
            {
                DataTreeItem dt = sb.SelectItem as DataTreeItem;
                if (dt != null)
                {
                    // Moves the tree's selection to the result the user confirmed in the search
                    // box.
                    objTree.SelectNode(dt as VirtualTreeNodeBase);
                }
            }
        }
        private System.Collections.IList OnSearchTreeItem(string codeOrName)
        {
            // Null or empty text returns null instead of a list. Whitespace-only text passes this
            // check and reaches FindItems as an empty string after Trim.
            if (string.IsNullOrEmpty(codeOrName)) return null;

            codeOrName = codeOrName.Trim();

            return DataSourceCache.FindItems(Devices, codeOrName);
        }
        private void treeNode_click(object sender, RoutedEventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            if (cb != null)
            {
                DataTreeItem dt = cb.DataContext as DataTreeItem;
                DataSourceCache.SetAssociatedCheckState(dt, false);
            }
        }
        private void PERecordQueryView_Loaded(object sender, RoutedEventArgs e)
        {
            // Starts with a 2x2 grid and today's date, so a query can run without touching the
            // calendar.
            grdFitVideo.ChangFillLayout(GridCell.Fill, 2, 2);
            calendarCtl.SelectedDate = DateTime.Now.Date;
        }
        // 录像回看start
        private DateTime begindatetimepicker = new DateTime();
        /// <summary>
        /// begindatetimepicker and enddatetimepicker are set by CheckCondition and then read by the
        /// query button handler.
        /// </summary>
        private DateTime enddatetimepicker = new DateTime();
        private List<JsVideoRelation> listVideoRelation = new List<JsVideoRelation>();
        /// <summary>
        /// Ids of the checked devices that have stream metes. CheckCondition refills this list for
        /// each query, and QueryVideoFile makes one tab per entry.
        /// </summary>
        private List<string> listdeviceid = new List<string>();

        /// <summary>
        /// One download view model shared by all queued downloads. The download tab's control binds
        /// to it.
        /// </summary>
        private VideoFileDownloadExVM videofilevm = new VideoFileDownloadExVM();

        /// <summary>
        /// Falls back to "32" when the property is empty. The static field is set before any
        /// instance exists, so this initializer sees it. A non-integer value makes int.Parse in
        /// CheckCondition throw.
        /// </summary>
        private string QuerySelectMaxDevice = string.IsNullOrEmpty(CanQuerySelectMaxDevice) ? "32" : CanQuerySelectMaxDevice;

        private static string CanQuerySelectMaxDevice = PropertyService.Get("PEVideoRecordQuerySelectMaxDevice", "");

        /// <summary>
        /// Depth-first search of the object and its children. It returns true at the first mete
        /// whose template transport type is STREAM.
        /// </summary>
        private bool SearchVideo(ObjMonitored objvm)
        {
            // 检查是否有视频通道
            foreach (var mete in objvm.Metes)
            {
                if (mete.MeteTemplate.TransType == FenroRen.Template.Model.TRANSTYPE.STREAM)
                {
                    return true;
                }
            }

            // 检查是否有子设备或对象里有视频通道
            if (objvm.Children.Count > 0)
            {
                foreach (var o in objvm.Children)
                {
                    if (SearchVideo(o))
                    {
                        return true;
                    }
                }
            }

            // 当前对象及子对象都没有视频
            return false;
        }

        /// <summary>
        /// The window covers the whole selected day, from midnight to one second before the next
        /// midnight. A date must be selected, or .Value throws; the Loaded handler sets today.
        /// </summary>
        private bool CheckCondition()
        {
            DateTime? chooseday = calendarCtl.SelectedDate;
            this.begindatetimepicker = chooseday.Value;
            this.enddatetimepicker = chooseday.Value.AddDays(1).AddSeconds(-1);

            if (begindatetimepicker.Year < 1000)
            {
                MsgBox.Information(IsFitLanguageService.GetString("LNG_CustomKey292"));
                return false;
            }
            else if (enddatetimepicker.Year < 1000)
            {
                MsgBox.Information(IsFitLanguageService.GetString("LNG_CustomKey293"));
                return false;
            }
            else if (begindatetimepicker > enddatetimepicker)
            {
                MsgBox.Information(IsFitLanguageService.GetString("LNG_CustomKey294"));
                return false;
            }

            // The device list is rebuilt from the current check states on every query.
            listdeviceid.Clear();
            AddList(Devices);
            if (listdeviceid.Count == 0)
            {
                MsgBox.Information(IsFitLanguageService.GetString("LNG_CustomKey500"));
                return false;
            }
            else
            {
                // Only a count above the limit is refused: with the default 32, 32 checked devices
                // pass and 33 show the message.
                if (listdeviceid.Count > int.Parse(QuerySelectMaxDevice))
                {
                    MsgBox.Information(string.Format(IsFitLanguageService.GetString("LNG_DeviceMoreFour"), QuerySelectMaxDevice));
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Walks the tree depth-first. It collects the Id of each checked item whose ObjSource is
        /// an ObjMonitoredVM with HasStreamMete. Children are visited whether or not the parent is
        /// checked, and Contains stops repeated Ids.
        /// </summary>
        private void AddList(List<DataTreeItem> treeItems)
        {
            foreach (DataTreeItem dt in treeItems)
            {
                ObjMonitoredVM obj = dt.ObjSource as ObjMonitoredVM;
                if (obj != null)
                {
                    if (obj.HasStreamMete && dt.IsChecked)
                    {
                        if (listdeviceid.Contains(dt.Id) == false)
                        {
                            listdeviceid.Add(dt.Id);
                        }
                    }
                }
                // A leaf node with null Children is skipped here, and its later siblings are still
                // visited.
                if (dt.Children == null) continue;
                AddList(dt.Children.ToList());
            }
        }

        //录像文件查询
        private void btInquiryHistoryVideo(object sender, RoutedEventArgs e)
        {
            // CheckCondition also sets the time window and listdeviceid that the next line uses.
            if (CheckCondition() == false) return;

            QueryVideoFile(begindatetimepicker, enddatetimepicker);
        }

        private List<TabItem> tabsToRemove = new List<TabItem>();
        private void QueryVideoFile(DateTime beginTime, DateTime endTime)
        {
            tabsToRemove.Clear();

            // This fills the helper's Dvfi collection, which the tab-building loop below reads.
            VideoFileQueryHelper.Instance.GetDeviceVideoFileInfoList(beginTime, endTime, listdeviceid);
            
            // Tabs are gathered first and removed after the loop, because removing them inside an
            // index loop would shift the later indexes. The download tab is found by its localized
            // header and kept.
            int tabItemsCount = DeviceList.Items.Count;
            for (int i = 0; i < tabItemsCount; i++)
            {
                TabItem item = DeviceList.Items[i] as TabItem;
                if (item.Header.ToString() != IsFitLanguageService.GetString("LNG_DownloadManagement"))
                {
                    if (item.Content is VideoFileListCtrl)
                    {
                        VideoFileListCtrl ctrl = item.Content as VideoFileListCtrl;
                        if (ctrl != null)
                        {
                            // Unhooks the old list controls so discarded tabs no longer call the
                            // playback and download handlers.
                            ctrl.PlayBackHandle -= ctrl_PlayBackHandle;
                            ctrl.DownLoadHandle -= ctrl_DownLoadHandle;
                        }
                    }
                    // Device tabs that never got a list control are removed too.
                    tabsToRemove.Add(item);
                }
            }
            foreach (var item in tabsToRemove)
            {
                DeviceList.Items.Remove(item);
            }
            tabsToRemove.Clear();

            int TabItemIndex = 0;
            // Device tabs are inserted from index 0, so they come before the kept download tab. A
            // device with no entry in Dvfi still gets a tab, with no content. Each tab that has
            // files becomes the selected one, so the last such device ends up selected.
            foreach (string deviceId in listdeviceid)
            {
                // Names come from DataSourceCache.Devices, not the local clones.
                DataTreeItem dataitem = DataSourceCache.FindItem(DataSourceCache.Devices, deviceId);
                TabItem item = new TabItem();
                item.Header = dataitem.Name;
                item.TabIndex = TabItemIndex;
                DeviceList.Items.Insert(TabItemIndex, item);
                TabItemIndex++;

                DeviceVideoFileInfo dvfi = VideoFileQueryHelper.Instance.Dvfi.Where(x => x.VM.Model.Id == dataitem.Id).FirstOrDefault();
                if (dvfi != null)
                {
                    VideoFileListCtrl ctrl = new VideoFileListCtrl();
                    ctrl.SetDatasource(dvfi.VideoFiles);
                    ctrl.PlayBackHandle += ctrl_PlayBackHandle;
                    ctrl.DownLoadHandle += ctrl_DownLoadHandle;
                    item.Content = ctrl;
                    DeviceList.SelectedIndex = item.TabIndex;
                }
            }

            // The count includes the download tab, so the list row stays 245 high while that tab
            // exists.
            if (DeviceList.Items.Count > 0)
            {
                this.RowVideofilelist.Height = new GridLength(245);
            }
            else
            {
                this.RowVideofilelist.Height = new GridLength(20, GridUnitType.Auto);
            }
        }

        /// <summary>
        /// Selects the download tab, creating it on first use, and then queues and starts the
        /// requested file. The file's begin and end times are strings; DateTime.Parse throws if
        /// they cannot be read as dates.
        /// </summary>
        void ctrl_DownLoadHandle(object sender, VideoFileEventArgs e)
        {
            bool isSelected = false;
            foreach (TabItem item in DeviceList.Items)
            {
                if (item.Header.ToString() == IsFitLanguageService.GetString("LNG_DownloadManagement"))
                {
                    isSelected = true;
                    DeviceList.SelectedItem = item;
                    break;
                }
            }
            if (!isSelected)
            {
                TabItem item = new TabItem();
                item.Header = IsFitLanguageService.GetString("LNG_DownloadManagement");
                item.TabIndex = 10;
                DeviceList.Items.Add(item);

                VideoFileDownloadListCtrl ctrl = new VideoFileDownloadListCtrl();
                item.Content = ctrl;
                // Each download tab's control binds to the same videofilevm, so earlier downloads
                // stay listed.
                ctrl.DataContext = videofilevm;
                DeviceList.SelectedItem = item;
            }
            if (e.Model != null)
            {
                VideoFileInfoEx m = e.Model;
                if (m != null)
                {
                    VideoFileDownloadEx v = new VideoFileDownloadEx(m.VM, DateTime.Parse(m.beginTime), DateTime.Parse(m.endTime));
                    v.Tag = v;
                    videofilevm.VideoFileDownloadExList.Add(v);
                    v.Download();
                }
            }
        }

        /// <summary>
        /// A file without a VM shows the tip message instead of playing.
        /// </summary>
        void ctrl_PlayBackHandle(object sender, VideoFileEventArgs e)
        {
            if (e.Model != null)
            {
                ObjMonitoredVM m = e.Model.VM;
                if (m == null)
                {
                    ShowTipMsg(IsFitLanguageService.GetString("LNG_PleaseSelectVideoToGetRecord"));
                    return;
                }
                PlayCameraVideo(e.Model);
            }
        }

        /// <summary>
        /// Refuses a new player when 16 are open. If a player with the same key already exists, it
        /// is focused instead. Otherwise the grid is grown if needed and the player is added.
        /// </summary>
        private void PlayCameraVideo(VideoFileInfoEx file, bool isPlayback = true)
        {
            try
            {
                ObjMonitoredVM objvm = file.VM;
                if (this.videoPlayers.Count == 16)
                {
                    ShowTipMsg(Application.Current.TryFindResource("LNG_MoreThanFourAndCloseOther").ToString());
                    return;
                }

                // This check runs before the layout change, so re-opening a file that is already
                // playing does not resize the grid.
                if (SelectedPlayer(objvm, file.beginTime)) return;

                ChangVideoLayout();

                AddVideoPlayer(file, isPlayback);
            }
            catch (Exception ex)
            {
                MsgBox.Error("播放录像文件发生异常", ex);
            }
        }

        // 根据播放器数量调整显示布局
        private void ChangVideoLayout()
        {
            // Counts the players including the new one. Example: 4 players with 4 grid children
            // gives a count of 5, which is more than 4, so VideoDiv6 is chosen. With 4 players and
            // 6 children the method returns with no change.
            int count = this.videoPlayers.Count + 1;
            if (grdFitVideo.Children.Count >= count) return;    // 不需要增加窗体显示时直接返回

            VideoDivEnum layoutType = VideoDivEnum.VideoDiv1;
            if (count <= 1)
            {
                layoutType = VideoDivEnum.VideoDiv1;
            }
            else if (count > 1 && count <= 4)
            {
                layoutType = VideoDivEnum.VideoDiv4;
            }
            else if (count > 4 && count <= 6)
            {
                layoutType = VideoDivEnum.VideoDiv6;
            }
            else if (count > 6 && count <= 9)
            {
                layoutType = VideoDivEnum.VideoDiv9;
            }
            else if (count > 9 && count <= 10)
            {
                layoutType = VideoDivEnum.VideoDiv10;
            }
            else if (count > 10 && count <= 16)
            {
                layoutType = VideoDivEnum.VideoDiv16;
            }
            else if (count > 16 && count <= 25)
            {
                layoutType = VideoDivEnum.VideoDiv25;
            }
            else if (count > 25 && count <= 36)
            {
                layoutType = VideoDivEnum.VideoDiv36;
            }
            else
            {
                // Counts above 36 also use the 36-cell layout.
                layoutType = VideoDivEnum.VideoDiv36;
            }

            ChangVideoLayout(layoutType);

        }

        private VideoDivEnum videoDiv = VideoDivEnum.VideoDiv1;

        /// <summary>
        /// Stores the chosen layout first. When the enum's numeric value is above 16, only videoDiv
        /// changes and the grid is left alone.
        /// </summary>
        private void ChangVideoLayout(VideoDivEnum layoutType)
        {
            this.videoDiv = layoutType;
            if ((int)layoutType > 16) return;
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

            // Puts the players back, up to the enum's numeric value. Each player goes to its saved
            // index key, and is appended if AddAt fails.
            int num = 0;
            foreach (var item in this.videoPlayers)
            {
                if (num >= (int)layoutType) break;
                if (!grdFitVideo.AddAt(item.Value, item.Key))
                {
                    grdFitVideo.AddElement(item.Value);
                }
                num++;
            }
        }
        
        #region "播放控制"

        /// <summary>
        /// On success the player is hooked for closing, added to the grid, indexed and focused. On
        /// failure it is disposed and never enters the grid.
        /// </summary>
        private void AddVideoPlayer(VideoFileInfoEx file, bool isPlayback)
        {
            ObjMonitoredVM objvm = file.VM;
            PlayBackCtrl video = new PlayBackCtrl();
            bool succ = video.FilePlayBack(objvm, file.chContext);
            if (succ)
            {
                video.VideoClosed += this.VideoPlayer_VideoClosed;
                grdFitVideo.AddElement(video);
                // The map is rebuilt after the add so the new player gets its grid index as its
                // key.
                this.BackupLayoutElements();
                this.SelectedPlayer(objvm, file.beginTime);
            }
            else
            {
                MsgBox.Error("视频回放失败");
                video.Dispose();
            }
        }

        /// <summary>
        /// A player is found by a key of object Id, channel and begin time, matched against each
        /// player's PlayBackKey. The search runs only when the grid's current element is a
        /// PlayBackCtrl; otherwise the method returns false.
        /// </summary>
        private bool SelectedPlayer(ObjMonitoredVM videoObj, string beginTime)
        {
            string playKey = videoObj.Id + "-" + videoObj.Model.channel + "-" + beginTime;
            var currPlayer = this.GetCurrentVideoPlayer();
            if (currPlayer != null)
            {
                foreach (var item in this.videoPlayers)
                {
                    string key = item.Value.PlayBackKey;
                    if (key == playKey)
                    {
                        grdFitVideo.SetCurrentElement(item.Value);
                        return true;
                    }
                }
            }
            return false;
        }

        private void BackupLayoutElements()
        {
            // The old map is replaced, not merged. Players that are no longer in a Border child of
            // the grid drop out of it and are disposed.
            var players = this.GetVideoPlayers();
            // Players in the old map that are not in the new one are disposed before the map is
            // replaced.
            foreach (var player in this.videoPlayers.Values.Except(players.Values).ToList())
            {
                player.Dispose();
            }
            this.videoPlayers.Clear();
            this.videoPlayers = players;
        }

        /// <summary>
        /// Keys are the grid's element indexes. A later child with the same index overwrites an
        /// earlier one.
        /// </summary>
        private Dictionary<int, PlayBackCtrl> GetVideoPlayers()
        {
            Dictionary<int, PlayBackCtrl> dict = new Dictionary<int, PlayBackCtrl>();
            foreach (var item in grdFitVideo.Children)
            {
                var b = item as Border;
                if (b != null && b.Child != null)
                {
                    var v = b.Child as PlayBackCtrl;
                    if (v != null)
                    {
                        int index = grdFitVideo.GetElementIndex(v);
                        dict[index] = v;
                    }
                }
            }
            return dict;
        }

        /// <summary>
        /// On close the player leaves both the grid and the map. The break is needed because
        /// removing from a dictionary during foreach would make the next step of the loop throw.
        /// </summary>
        private void VideoPlayer_VideoClosed(object sender, EventArgs e)
        {
            PlayBackCtrl video = sender as PlayBackCtrl;
            if (video != null)
            {
                grdFitVideo.RemoveElement(video);
                foreach (var item in this.videoPlayers)
                {
                    if (item.Value == video)
                    {
                        this.videoPlayers.Remove(item.Key);
                        break;
                    }
                }
            }
        }

        private PlayBackCtrl GetCurrentVideoPlayer()
        {
            return grdFitVideo.GetCurrentElement() as PlayBackCtrl;
        }

        /// <summary>
        /// Shows the text, raises its opacity from 0 to 1, and registers a countdown timer of 5000
        /// on the text block. When the timer runs out, the text is collapsed.
        /// </summary>
        private void ShowTipMsg(string msg)
        {
            tbkTipMsg.Text = msg;
            if (tbkTipMsg.Visibility != Visibility.Visible)
            {
                tbkTipMsg.Visibility = Visibility.Visible;
            }

            // 显示动画
            AnimationHelper.DoublueAnimation(tbkTipMsg,
                                             TextBlock.OpacityProperty,
                                             0,
                                             1,
                                             0.5);

            // 倒计时计时器
            TimerRegister.RegisterCountDownTimer(tbkTipMsg, (TimerObject timer) =>
            {
                if (timer.CountDownRemainTime <= 0)
                {
                    // Collapsing goes through the control's Dispatcher, so the change to the
                    // element is made on its UI thread.
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        tbkTipMsg.Visibility = Visibility.Collapsed;
                    }));
                }
            }, 5000, true);        
        }

        #endregion
        // 录像回看end

        private void grdFitVideo_PositionChangedEvent(object sender, PositionChangedEventArgs e)
        {
            // Dragging players changes their grid indexes, so the map is rebuilt to match.
            this.BackupLayoutElements();
        }

        /// <summary>
        /// Maps grid index to player. ChangVideoLayout uses these keys to put players back in place
        /// after a relayout.
        /// </summary>
        private Dictionary<int, PlayBackCtrl> videoPlayers = new Dictionary<int, PlayBackCtrl>();

        private void calendarCtl_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            //获取当前鼠标左键捕获对象，若类型为CalendarItem，当前鼠标左键释放  
            if (Mouse.Captured is CalendarItem)
            {
                Mouse.Capture(null);
            }
        }

        private void btnRefresh_click(object sender, RoutedEventArgs e)
        {
            // Builds a new device list and tree from the cache.
            this.BingSource();
        }
        
        private void btnLayout_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (e.OriginalSource is Button)
            {
                Button btn = e.OriginalSource as Button;
                if (btn != null && btn.Tag != null)
                {
                    // The button's Tag holds the layout's numeric enum value. A Tag that is not an
                    // integer makes int.Parse throw.
                    int layoutType = int.Parse(btn.Tag.ToString());
                    ChangVideoLayout((VideoDivEnum)layoutType);
                }
            }
        }
    }
}
