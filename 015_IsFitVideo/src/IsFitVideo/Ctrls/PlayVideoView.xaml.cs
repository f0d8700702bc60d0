/*
 * Shows a device tree beside a grid of video panes and manages one player control per pane.
 * Double-clicking an online device in the tree first checks whether a pane already shows it and
 * enforces a 16-player limit. It then reads the stream mode stored for that device, grows the grid
 * layout for one more pane and starts a new player. videoPlayers mirrors the grid's panes keyed by
 * cell index and is rebuilt from the grid after adds, moves and removals; layout switches place
 * players back from that map. Selecting a pane syncs the tree selection and the PTZ and preset
 * panels, and an optional countdown timer hides the tree list when the mouse is idle or away.
 */
using GenLibrary.GenControls.Panels;
using IsFitDomain.Config;
using GARNOVIA.Common;
using FenroRen.Cache;
using FenroRen.ObjM.JsObj;
using FenroRen.ObjM.Manager;
using FenroRen.ObjM.Model;
using FenroRen.ObjM.VM;
using TelsaFen.Animation;
using TelsaFen.Common;
using TelsaFen.Thread;
using SolteVan.Ctrl;
using SolteVan.Windows;
using IsFitVideo.ObjM.Model;
using IsFitVideo.Windows;
using ICSharpCode.Core;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using UserControl = System.Windows.Controls.UserControl;

namespace IsFitVideo.Ctrls
{
    /// <summary>
    /// PlayVideoView.xaml 的交互逻辑
    /// </summary>
    public partial class PlayVideoView : UserControl
    {
        /// <summary>
        /// Bindable flag that defaults to false.
        /// </summary>
        public static DependencyProperty PTZIsEnabledProperty = DependencyProperty.Register("PTZIsEnabled", typeof(bool), typeof(PlayVideoView), new PropertyMetadata(false));

        public bool PTZIsEnabled
        {
            get { return (bool)GetValue(PTZIsEnabledProperty); }
            set { SetValue(PTZIsEnabledProperty, value); }
        }

        /// <summary>
        /// Reads the HasPTZFuncMacType setting, giving an empty string when it is not configured.
        /// </summary>
        private static string XmlEnablePTZ
        {
            get { return PropertyService.Get("HasPTZFuncMacType", ""); }
        }

        /// <summary>
        /// Reset on every mouse move over the grid; the auto-hide timer hides the list only once
        /// more than 3 seconds have passed since this time.
        /// </summary>
        DateTime lastMouseMoveTime = DateTime.Now;
        /// <summary>
        /// Width the show and hide animations run to and from. It starts at 260 and takes the
        /// list's actual width if the list is visible when the control loads.
        /// </summary>
        private double videoListWidth = 260;
        /// <summary>
        /// Maps a grid cell index to the player in that cell. It feeds the duplicate check, the
        /// 16-player limit and the re-placing of players after a layout change, so it must be
        /// rebuilt from the grid whenever panes move.
        /// </summary>
        private Dictionary<int, PlayCtrl> videoPlayers = new Dictionary<int, PlayCtrl>();
        /// <summary>
        /// Holds the one pane enlarged by a double-click, under key 1, so that pane can be taken
        /// out of the grid when the earlier layout is restored.
        /// </summary>
        private Dictionary<int, PlayCtrl> videoPlayersBackup = new Dictionary<int, PlayCtrl>();
        
        /// <summary>
        /// Last layout passed to ChangVideoLayout, including 25- and 36-pane values that return
        /// before the grid is changed.
        /// </summary>
        VideoDivEnum videoDiv = VideoDivEnum.VideoDiv1;

        /// <summary>
        /// 用于控制一画面双击切换
        /// </summary>
        private bool oneScreenClickFlag = false;

        /// <summary>
        /// 布局方式索引
        /// </summary>
        private int btn_Tag_bk = 1;
        /// <summary>
        /// InitializeComponent must run before Init, because Init subscribes to events on named
        /// elements created from the XAML.
        /// </summary>
        public PlayVideoView()
        {
            
            InitializeComponent();
            Init();
        }

        /// <summary>
        /// Starts in the single-pane layout. The auto-hide timer is registered only when the
        /// VideoListHide setting is true; its default is false.
        /// </summary>
        private void Init()
        {
            Loaded += PlayVideoView_Loaded;
            ctrlToolBarCtrl.ButtonEvent += WrapPanel_Button_Click;
            ctrlToolBarCtrl.CloseAllPlayer += btnCloseAllVideo_Click;
            ctrlToolBarCtrl.FullScreen += btnFullScreen_Click;
            ChangVideoLayout(VideoDivEnum.VideoDiv1);
            if (PropertyService.Get("VideoListHide",false))
            {
                RegistVideoListHide();
            }
            searchBox.SearchHanlder = OnSearchTreeItem;
            searchBox.ConfirmSelected += searchBox_ConfirmSelected;
        }

        /// <summary>
        /// Moves the tree selection to the item confirmed in the search box. Other senders and
        /// items that are not DataTreeItem are ignored.
        /// </summary>
        void searchBox_ConfirmSelected(object sender, EventArgs e)
        {
            var searchBox = sender as SearchBox;
            if (searchBox != null)
            {
                var treeItem = searchBox.SelectItem as DataTreeItem;
                if (treeItem != null)
                {
                    objTree.SelectNode(treeItem);
                }
            }
        }
        /// <summary>
        /// Returns null for null or empty input. Otherwise it trims the text and searches the
        /// cached device list, so "  cam1 " is looked up as "cam1".
        /// </summary>
        private IList OnSearchTreeItem(string codeOrName)
        {
            if (string.IsNullOrEmpty(codeOrName))
            {
                return null;
            }
            codeOrName = codeOrName.Trim();
            return DataSourceCache.FindItems(DataSourceCache.WorthDevices, codeOrName);
        }

        /// <summary>
        /// Only a visible list has a real ActualWidth; when hidden, the 260 default is kept for the
        /// animations.
        /// </summary>
        private void PlayVideoView_Loaded(object sender, RoutedEventArgs e)
        {
            
            if (grdVideoList.Visibility==Visibility.Visible)
            {
                videoListWidth = grdVideoList.ActualWidth;
            }
        }

        /// <summary>
        /// Each stream menu handler passes its mode number: 1 to 5 here, and 99 for the last one.
        /// </summary>
        private void miMainVideo_Click(object sender, RoutedEventArgs e)
        {
            SetSelectStreamItem(sender, 1);
        }

        private void miSecondVideo_Click(object sender, RoutedEventArgs e)
        {
            SetSelectStreamItem(sender, 2);
        }

        private void miThirdVideo_Click(object sender, RoutedEventArgs e)
        {
            SetSelectStreamItem(sender, 3);
        }

        private void miFourthVideo_Click(object sender, RoutedEventArgs e)
        {
            SetSelectStreamItem(sender, 4);
        }

        private void miFifthVideo_Click(object sender, RoutedEventArgs e)
        {
            SetSelectStreamItem(sender, 5);
        }

        private void miNatureVideo_Click(object sender, RoutedEventArgs e)
        {
            SetSelectStreamItem(sender, 99);
        }

        /// <summary>
        /// Checks the clicked radio button, or the RadioButton at Children[1] of a menu item's
        /// StackPanel icon, and saves the mode for the device Id. The item's ObjSource must be an
        /// ObjMonitoredVM, or the cast throws. The saved value is read back by GetMode on
        /// double-click, and AddVideoPlayer lowers it by one, so mode 1 becomes 0 and 99 becomes
        /// 98.
        /// </summary>
        private static void SetSelectStreamItem(object sender, int nIndexMode)
        {
            
            if (sender is RadioButton)
            {
                ((RadioButton)sender).IsChecked = true;
                var item = ((RadioButton)sender).DataContext as DataTreeItem;
                if (item!=null)
                {
                    VideoPlayModeConfigDef.SaveMode(new VideoPlayMode
                    {
                        ObjId = ((ObjMonitoredVM)item.ObjSource).Id,
                        Mode = nIndexMode
                    });
                }
            }
            else if(sender is MenuItem)
            {
                var radio = ((MenuItem)sender).Icon as StackPanel;
                ((RadioButton)radio.Children[1]).IsChecked = true;
                var item = ((MenuItem)sender).DataContext as DataTreeItem;
                if (item != null)
                {
                    VideoPlayModeConfigDef.SaveMode(new VideoPlayMode
                    {
                        ObjId = ((ObjMonitoredVM)item.ObjSource).Id,
                        Mode = nIndexMode
                    });
                }
            }
        }

        /// <summary>
        /// Each check below ends the handler quietly, so only an online device of an allowed
        /// catalog that is not already shown reaches playback.
        /// </summary>
        private void objTree_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            //判断是当前是否是视频监控
            ObjMonitoredVM videoObj = GetSelectVideoObj();
            if (videoObj==null)
            {
                return;
            }
            //判断是否在线监控
            if (videoObj.Model.ObjState!=OBJSTATE.ONLINE)
            {
                return;
            }
            //判断设备是否支持视频功能
            string devType = PropertyService.Get("LocalClient_DevHasVideo", "");
            // A non-empty LocalClient_DevHasVideo setting acts as an allow-list matched by
            // case-insensitive substring. For example, the setting "CAMERA,CHANNEL" admits catalog
            // "channel". An empty setting admits every catalog.
            if (!string.IsNullOrEmpty(devType)&&!devType.ToUpper().Contains(videoObj.Model.Template.Catalog.ToUpper()))
            {
                return;
            }
            //判断是否已经选中
            bool bSuccess = SelectedPlayer(videoObj, videoObj.Model.channel);
            if (bSuccess)
            {
                return;
            }
            //最大支持16路
            if (videoPlayers.Count >= 16)
            {
                MsgBox.Information(IsFitLanguageService.GetString("LNG_MaxPlayerWindows"));
                return;
            }
            // The stored mode becomes the stream number, and DoPlayCameraVideo reads the tree
            // selection again to get the object it plays.
            int playMode = VideoPlayModeConfigDef.GetMode(videoObj.Id);
            DoPlayCameraVideo(playMode);
        }

        private void DoPlayCameraVideo(int streamNum)
        {
            ObjMonitoredVM videoObj = GetSelectVideoObj();
            if (videoObj==null)
            {
                return;
            }
            PlayCameraVideo(videoObj, streamNum);
        }

        /// <summary>
        /// Any movement restarts the idle clock. A pointer within 120 px of the grid's left edge
        /// reopens a hidden list.
        /// </summary>
        private void grdFitVideo_PreviewMouseMove(object sender, MouseEventArgs e)
        {
            lastMouseMoveTime = DateTime.Now;
            if (e.GetPosition(grdFitVideo).X < 120)
            {
                ShowVideoList();
            }
        }

        /// <summary>
        /// The button stays hidden while the modal full-screen window shows the grid. ShowDialog
        /// blocks until the window closes, and the Closed handler then restores the button.
        /// </summary>
        private void btnFullScreen_Click(object sender, RoutedEventArgs e)
        {
            ctrlToolBarCtrl.btnFullScreen.Visibility = Visibility.Collapsed;
            MaxSreenWindow window = new MaxSreenWindow(grdFitVideo);
            window.Closed += (sender1,e1)=> { ctrlToolBarCtrl.btnFullScreen.Visibility = Visibility.Visible;};
            window.ShowDialog();
        }

        /// <summary>
        /// Opens the picture query window owned by the active window; the selected object is passed
        /// as is and is null when nothing is selected.
        /// </summary>
        private void btnPictureQuery_Click(object sender, RoutedEventArgs e)
        {
            ObjMonitoredVM videoObj = GetSelectVideoObj();
            var win = new VideoPicQueryWindow(videoObj) { Owner = ControlExtend.GetCurrentActiveWindow() };
            win.Show();
        }

        /// <summary>
        /// Opens the record file query window for the current selection, owned by the active
        /// window.
        /// </summary>
        private void btnVideoQuery_Click(object sender, RoutedEventArgs e)
        {
            ObjMonitoredVM videoObj = GetSelectVideoObj();
            var win = new VideoFileQueryWindow(videoObj) { Owner=ControlExtend.GetCurrentActiveWindow()};
            win.Show();
        }

        /// <summary>
        /// The button Tag holds the layout number. It is kept in btn_Tag_bk so a double-click zoom
        /// can come back to it. A Tag that is not a number makes Convert.ToInt32 throw.
        /// </summary>
        private void WrapPanel_Button_Click(object sender, RoutedEventArgs e)
        {
            Button btn = e.OriginalSource as Button;
            if (btn != null)
            {
                VideoDivEnum layoutNum = (VideoDivEnum)Convert.ToInt32(btn.Tag);
                btn_Tag_bk = Convert.ToInt32(btn.Tag);
                ChangVideoLayout(layoutNum);
                
            }
        }

        /// <summary>
        /// Without a tree selection, a tip is shown; otherwise the selected device is played with
        /// stream mode 1.
        /// </summary>
        private void btnVideoPlayback_Click(object sender, RoutedEventArgs e)
        {
            ObjMonitoredVM videoObj = GetSelectVideoObj();
            if (videoObj==null)
            {
                ShowTipMsg(IsFitLanguageService.GetString("LNG_PleaseSelectVideoToGetRecord"));
                return;
            }
            PlayCameraVideo(videoObj, 1, true);
        }
        
        /// <summary>
        /// For a playing pane, it rebinds the tree to the device list and selects that pane's
        /// device node. It then refreshes PTZ and presets even when the element is not a PlayCtrl,
        /// and in that case the null argument clears the preset list.
        /// </summary>
        private void grdFitVideo_SelectedElementEvent(object sender, CurrentElementEventArgs e)
        {
            PlayCtrl openView = e.CurrentElement as PlayCtrl;
            if (openView!=null&&openView.Objid>0)
            {
                objTree.DataSource = DataSourceCache.WorthDevices;

                DataTreeItem deviceTreeItem = DataSourceCache.FindItem(DataSourceCache.WorthDevices, openView.videoObj.Id);
                if (deviceTreeItem != null)
                {
                    objTree.SelectNode(deviceTreeItem);
                }
            }
            ChangePTZControl(openView);
        }

        /// <summary>
        /// 选择播放界面
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void grdFitVideo_SelectedElementEvent_ForWinForm(object sender, EventArgs e)
        {
            if (sender == null)
                return;
            PlayCtrl openView = (PlayCtrl)sender;
            if (openView != null && openView.Objid > 0)
            {
                objTree.DataSource = DataSourceCache.WorthDevices;

                DataTreeItem deviceTreeItem = DataSourceCache.FindItem(DataSourceCache.WorthDevices, openView.videoObj.Id);
                if (deviceTreeItem != null)
                {
                    objTree.SelectNode(deviceTreeItem);
                    grdFitVideo.SetCurrentElement(openView);
                }
            }
        }

        /// <summary>
        /// Each double-click on a playing pane flips oneScreenClickFlag. When the flag becomes true
        /// and the layout is not single, the pane is stored in the backup, the grid switches to one
        /// pane, every mapped player is removed and only this pane is added. When it becomes false,
        /// that pane is removed and the layout from btn_Tag_bk is restored, which re-adds mapped
        /// players at their indices. In a single layout the flag still flips, so the next
        /// double-click takes the restore branch.
        /// </summary>
        private void grdFitVideo_Panel_MouseDoubleClick(object sender, EventArgs e)
        {
            if (sender == null)
                return;
            PlayCtrl openView = (PlayCtrl)sender;
            if (openView != null && openView.Objid > 0)
            {
                oneScreenClickFlag = !oneScreenClickFlag;
                if (oneScreenClickFlag)
                {
                    if (btn_Tag_bk != 1)
                    {
                        int layoutNum = 1;
                        VideoDivEnum emu = (VideoDivEnum)layoutNum;
                        DataTreeItem deviceTreeItem = DataSourceCache.FindItem(DataSourceCache.WorthDevices, openView.videoObj.Id);
                        if (deviceTreeItem != null)
                        {
                            videoPlayersBackup.Clear();
                            videoPlayersBackup.Add(1, openView);
                            ChangVideoLayout(emu);

                            objTree.SelectNode(deviceTreeItem);
                            foreach (KeyValuePair<int, PlayCtrl> playCtrl in this.videoPlayers)
                            {
                                grdFitVideo.RemoveElement(playCtrl.Value);
                            }
                            grdFitVideo.AddElement(openView);
                            grdFitVideo.SetCurrentElement(openView);
                        }
                    }
                }
                else
                {   
                    if (this.videoPlayersBackup.Count > 0)
                    {
                        grdFitVideo.RemoveElement(videoPlayersBackup[1]);
                    }
                    VideoDivEnum layoutNum = (VideoDivEnum)btn_Tag_bk;
                    ChangVideoLayout(layoutNum);
                }
            }
            
        }

        /// <summary>
        /// Cell indices change when panes move, so the map is rebuilt to keep its keys matching
        /// grid positions.
        /// </summary>
        private void grdFitVideo_PositionChangedEvent(object sender, PositionChangedEventArgs e)
        {
            BackupLayoutElements();
        }
        
        /// <summary>
        /// Marks the saved mode in the context menu before it opens. Modes 1 and 99 both check the
        /// first item, modes 2 to 5 check items 1 to 4, and any other value leaves the menu
        /// unchanged.
        /// </summary>
        private void ModeSelect_MenuOpen(object sender, RoutedEventArgs e)
        {
            var item = ((ContextMenu)sender).DataContext as DataTreeItem;
            if (item == null)
                return;
            var obj = item.ObjSource as ObjMonitoredVM;
            int playMode = VideoPlayModeConfigDef.GetMode(obj.Id);
            switch (playMode)
            {
                case 1:
                case 99:
                    {
                        var miRadio = ((ContextMenu)sender).Items[0] as MenuItem;
                        ((RadioButton)((StackPanel)miRadio.Icon).Children[1]).IsChecked = true;
                        break;
                    } 
                case 2:
                    {
                        var miRadio = ((ContextMenu)sender).Items[1] as MenuItem;
                        ((RadioButton)((StackPanel)miRadio.Icon).Children[1]).IsChecked = true;
                        break;
                    } 
                case 3:
                    {
                        var miRadio = ((ContextMenu)sender).Items[2] as MenuItem;
                        ((RadioButton)((StackPanel)miRadio.Icon).Children[1]).IsChecked = true;
                        break;
                    }
                case 4:
                    {
                        var miRadio = ((ContextMenu)sender).Items[3] as MenuItem;
                        ((RadioButton)((StackPanel)miRadio.Icon).Children[1]).IsChecked = true;
                        break;
                    }
                case 5:
                    {
                        var miRadio = ((ContextMenu)sender).Items[4] as MenuItem;
                        ((RadioButton)((StackPanel)miRadio.Icon).Children[1]).IsChecked = true;
                        break;
                    }
            }
        }

        #region IDispose 成员
        /// <summary>
        /// Stops every player in the map, clears the grid and drops timers registered with this
        /// control as key, which includes the auto-hide timer.
        /// </summary>
        public void Dispose()
        {
            //退出视频播放
            foreach (var playCtrl in this.videoPlayers)
            {
                playCtrl.Value.ExitPlay(playCtrl.Value.Objid, playCtrl.Value.Channel, 0);
            }
            grdFitVideo.Clear();
            TimerRegister.RemoveTimer(this);
        }
        #endregion
        #region 公共方法
        private void ReplaceAllNatureStreamState(int way)
        {
        }

        /// <summary>
        /// Presets load only while the preset list is shown.
        /// </summary>
        private void LoadVideoPreset(ObjMonitoredVM videoObj)
        {
            if (ctrlPresetList.Visibility == Visibility.Visible)
            {
                ctrlPresetList.Init(videoObj);
            }
        }
        private void SelectedPlayerByVideoVM(ObjMonitoredVM videoObj)
        {
            SelectedPlayer(videoObj, videoObj.Model.channel);
        }

        /// <summary>
        /// 播放摄像头视频
        /// </summary>
        private void PlayCameraVideo(ObjMonitoredVM videoObj,int streamNum, bool isPlayback = false)
        {
            if (videoPlayers.Count == 16)
            {
                ShowTipMsg(IsFitLanguageService.GetString("LNG_MoreThanThirtySixAndCloseOther"));
                return;
            }
            ChangVideoLayout();
            AddVideoPlayer(videoObj, streamNum);
        }
        /// <summary>
        /// 设置播放器 mode mode=0 为不使用子码流
        /// </summary>
        /// <param name="videoObj"></param>
        /// <param name="mode"></param>
        private void AddVideoPlayer(ObjMonitoredVM videoObj, int mode)
        {
            // Logs the requested mode, the player count and the device's channel numbers before
            // anything changes.
            LogHelper.Info(this, "AddVideoPlayer, mode : " + mode + ", Count : " + videoPlayers.Count + ", mapSDK_channel = " + videoObj.Model.mapSDK_channel + ", channel = " + videoObj.Model.channel);
            // Players whose stream has stopped are removed first, freeing their cells for the new
            // player.
            RemoveNoStreamVideo();
            // If a player with the same id-channel key is already on the grid, it is selected
            // instead and no new player is started: a second one would share its stream.
            if (SelectedPlayer(videoObj, videoObj.Model.channel))
            {
                BackupLayoutElements();
                return;
            }
            // The new player reports clicks, double-clicks and closing back to this view through
            // the handlers wired below.
            PlayCtrl player = new PlayCtrl();
            player.WindowsForms_MouseDown += grdFitVideo_SelectedElementEvent_ForWinForm;
            player.WindowsFormsPanel_MouseDoubleClick += grdFitVideo_Panel_MouseDoubleClick;
            player.videoObj = videoObj;
            // Stored modes are one-based and the player takes zero-based values: 1 becomes 0, 5
            // becomes 4, 99 becomes 98, and 0 stays 0.
            int mode_m = mode >= 1 ? mode - 1 : mode;
            // A CHANNEL item plays through its parent device. ParentId must parse as a long, or
            // long.Parse throws. Channel 3 becomes channel 2 on the parent.
            if (videoObj.Model.Template.Catalog.ToUpper() == "CHANNEL")
            {
                //获取父节点id
                long parentid = long.Parse(videoObj.Model.ParentId);
                player.play(parentid, videoObj.Model.channel - 1, mode_m);
            }
            else
            {
                // For other devices the channel is also lowered by one, so channel 1 maps to 0;
                // only when that result is below 0 is the original channel number used, so
                // channel 0 stays 0.
                int mapChannel = videoObj.Model.channel - 1; //交通设备通道从0开始
                mapChannel = mapChannel >= 0 ? mapChannel : videoObj.Model.channel;

                // The device Id must parse as a long here.
                player.play(long.Parse(videoObj.Id), mapChannel, mode_m);
            }
            // The player joins the grid first and the map is rebuilt next, so the new player has
            // an index key before SelectedPlayer searches the map for it.
            player.VideoClosed += VideoPlayer_VideoClosed;
            grdFitVideo.AddElement(player);
            BackupLayoutElements();
            SelectedPlayer(videoObj, videoObj.Model.channel);
        }

        /// <summary>
        /// Replaces the map with a fresh one built from the grid's current children.
        /// </summary>
        private void BackupLayoutElements()
        {

            videoPlayers.Clear();
            videoPlayers = GetVideoPlayers();
        }

        /// <summary>
        /// Removes the closed pane from the grid and from the map. The loop breaks right after
        /// Remove because changing a Dictionary ends its enumeration.
        /// </summary>
        private void VideoPlayer_VideoClosed(object sender, EventArgs e)
        {
            PlayCtrl player = sender as PlayCtrl;
            if (player!=null)
            {
                grdFitVideo.RemoveElement(player);
                foreach (var playerIn in videoPlayers)
                {
                    if (playerIn.Value==player)
                    {
                        int key = playerIn.Key;
                        videoPlayers.Remove(key);
                        break;
                    }
                }
                ChangePTZControl(player);
            }
        }

        /// <summary>
        /// The PTZ control is initialised even with null. Presets load for the player's object, and
        /// the list is cleared when there is no object.
        /// </summary>
        private void ChangePTZControl(PlayCtrl videoChanel)
        {
            easyVideoPTZCtrl.Init(videoChanel);
            if (videoChanel != null && videoChanel.videoObj!=null)
            {
                LoadVideoPreset(videoChanel.videoObj);
            }
            else
            {
                ctrlPresetList.Clear();
            }
        }

        /// <summary>
        /// Sets HasVideoPlay on the cached view model for objid; an id that is not in the cache
        /// changes nothing.
        /// </summary>
        public void SetHasVideoPlayFun(string objid, bool PropertyValue = false)
        {
            if (ObjCfgManager.Instance.ObjWorthCache.ContainsKey(objid))
            {
                ObjMonitoredVM vmod = null;
                ObjCfgManager.Instance.ObjWorthCache.TryGetValue(objid, out vmod);
                if (vmod != null)
                {
                    vmod.TrySetPropertyByName("HasVideoPlay", PropertyValue);
                }
            }
        }

        #endregion

        #region WrapPanelExtend 
        /// <summary>
        /// 选择播放器
        /// </summary>
        /// <param name="videoObj"></param>
        /// <returns></returns>
        private bool SelectedPlayer(ObjMonitoredVM videoObj, int channel)
        {
            
            string key = videoObj.Id + "-" + channel;
            foreach (var player in videoPlayers)
            {
                if (player.Value.VideoKey==key)
                {
                    grdFitVideo.SetCurrentElement(player.Value);
                    return true;
                }
            }
            return false;
        }

      
        /// <summary>
        /// 获取视频播放器 所有键值对
        /// </summary>
        /// <returns></returns>
        private Dictionary<int, PlayCtrl> GetVideoPlayers()
        {


            Dictionary<int, PlayCtrl> result = new Dictionary<int, PlayCtrl>();
            foreach (var child in grdFitVideo.Children)
            {
                Border border = child as Border;
                if (border != null && border.Child != null)
                {
                    PlayCtrl player = border.Child as PlayCtrl;
                    if (player != null)
                    {
                        int index = grdFitVideo.GetElementIndex(player);
                        result[index] = player;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// 通过视频对象获取视频播放器
        /// </summary>
        /// <param name="videoObj"></param>
        /// <returns></returns>
        private PlayCtrl GetVideoPlayersByvideoObj(ObjMonitoredVM videoObj)
        {
            
            PlayCtrl findVideoPlyaer = null;
            string key = videoObj.Id + "-" + videoObj.Model.channel;
            foreach (var child in grdFitVideo.Children)
            {
                Border border = child as Border;
                if (border != null && border.Child != null)
                {
                    PlayCtrl player = border.Child as PlayCtrl;
                    if (player != null && player.VideoKey == key)
                    {
                        findVideoPlyaer = player;
                        break;
                    }
                }
            }
            return findVideoPlyaer;
        }

        /// <summary>
        /// 通过KeyID获取视频播放器
        /// </summary>
        /// <param name="KeyID"></param>
        /// <returns></returns>
        private PlayCtrl GetVideoPlayersByKeyID(string KeyID)
        {

            PlayCtrl findVideoPlyaer = null;
            string key = KeyID;
            foreach (var child in grdFitVideo.Children)
            {
                Border border = child as Border;
                if (border != null && border.Child != null)
                {
                    PlayCtrl player = border.Child as PlayCtrl;
                    if (player != null && player.VideoKey == key)
                    {
                        findVideoPlyaer = player;
                        break;
                    }
                }
            }
            return findVideoPlyaer;
        }
        #endregion 

        #region Private

        #region GUI
        /// <summary>
        /// Shows the message, fades it in and starts a 5000 countdown keyed on the text block. When
        /// the countdown ends, the hide is sent through Dispatcher.BeginInvoke so it runs on the
        /// control's UI thread.
        /// </summary>
        private void ShowTipMsg(string msg)
        {
            tbkTipMsg.Text = msg;
            if (tbkTipMsg.Visibility != Visibility.Visible)
            {
                tbkTipMsg.Visibility = Visibility.Visible;
            }
            AnimationHelper.DoublueAnimation(tbkTipMsg, OpacityProperty, 0, 1, 0.5);
            TimerRegister.RegisterCountDownTimer(tbkTipMsg, timer =>
            {
                if (timer.CountDownRemainTime <= 0)
                {
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        tbkTipMsg.Visibility = Visibility.Collapsed;
                    }));
                }
            }, 5000, true);           
        }

        #endregion
        /// <summary>
        /// 获取目标树选中的视频对象
        /// </summary>
        /// <returns></returns>
        private ObjMonitoredVM GetSelectVideoObj()
        {
            DataTreeItem dataTreeItem = objTree.SelectedItem as DataTreeItem;
            if (dataTreeItem != null)
            {
                ObjMonitoredVM videoObj = dataTreeItem.ObjSource as ObjMonitoredVM;
                if (videoObj != null)
                {
                    return videoObj;
                }
            }
            return null;
        }

        /// <summary>
        /// Every 3000 countdown, the pointer is checked on the UI thread. A pointer inside the list
        /// area keeps the list open. A pointer outside the grid hides it. Inside the grid, the list
        /// hides only when the pointer is more than 120 px from the right edge and idle for over 3
        /// seconds. With a grid width of 1000, x = 900 keeps the list open.
        /// </summary>
        private void RegistVideoListHide()
        {
            TimerRegister.RegisterCountDownTimer(this, timer =>
            {
                if (timer.CountDownRemainTime <= 0)
                {
                    Dispatcher.BeginInvoke(new Action(() =>
                    {
                        Point point = Mouse.GetPosition(grdFitVideo);
                        Point pointList = Mouse.GetPosition(grdVideoList);
                        double gridfitHeight = grdFitVideo.ActualHeight;
                        double gridfitWidth = grdFitVideo.ActualWidth;
                        if (pointList.X >= 0 && pointList.Y >= 0 && pointList.X <= videoListWidth && pointList.Y <= gridfitHeight)
                        {
                            return;
                        }
                        if (point.Y <= 0 || point.X <= 0 || point.Y > gridfitHeight || point.X > gridfitWidth)
                        {
                            HideVideoList();
                        }
                        else 
                        {
                            if ((gridfitWidth - point.X) > 120)
                            {
                                double timespan =(DateTime.Now - this.lastMouseMoveTime).TotalSeconds;
                                if (timespan > 3)
                                {
                                    //隐藏视频树
                                    HideVideoList();
                                }
                            }
                        }

                    }));
                }
            }, 3000, true);
        }
        
        /// <summary>
        /// Count includes the player about to be added. The ranges are: 1 gives 1 pane, 2-4 give 4,
        /// 5-6 give 6, 7-9 give 9, 10 gives 10, 11-16 give 16, 17-25 give 25 and anything more
        /// gives 36. With 7 players, count is 8 and the 9-pane layout is chosen. Storing the result
        /// in btn_Tag_bk makes it the layout that a double-click restores.
        /// </summary>
        private void ChangVideoLayout()
        {
            int count = videoPlayers.Count + 1;
            if (grdFitVideo.Children.Count >= count)
            {
                return;
            }
           
            VideoDivEnum layoutType = VideoDivEnum.VideoDiv1;
            if (count <= 1)
            {
                layoutType = VideoDivEnum.VideoDiv1;
            }
            else if(count > 1 && count <= 4)
            {
                layoutType = VideoDivEnum.VideoDiv4;
            }
            else if(count > 4 && count <= 6)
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
                layoutType = VideoDivEnum.VideoDiv36;
            }
            btn_Tag_bk = (int)layoutType;
            ChangVideoLayout(layoutType);
        }

        /// <summary>
        /// Values above 16 only update videoDiv and return. Otherwise the grid is reshaped, and
        /// then players in the map are placed back at their stored index, falling back to
        /// AddElement when AddAt fails. Only the first layout-count entries in enumeration order
        /// are placed, so switching from 9 to 4 panes with 6 players puts back 4.
        /// </summary>
        private void ChangVideoLayout(VideoDivEnum layoutType)
        {
            videoDiv = layoutType;
            if ((int)layoutType > 16)
            {
                return;
            }
            switch (layoutType)
            {
                case VideoDivEnum.VideoDiv1:
                    //视频监控画面分割1
                    grdFitVideo.ChangMainLayout(1);
                    ReplaceAllNatureStreamState(2);
                    break;
                case VideoDivEnum.VideoDiv4:
                    //视频监控画面分割4
                    grdFitVideo.ChangFillLayout(GridCell.Fill, 2, 2);
                    ReplaceAllNatureStreamState(2);
                    break;
                case VideoDivEnum.VideoDiv6:
                    //视频监控画面分割6
                    grdFitVideo.ChangMainLayout(6);
                    ReplaceAllNatureStreamState(1);
                    break;
                case VideoDivEnum.VideoDiv9:
                    //视频监控画面分割9
                    grdFitVideo.ChangFillLayout(GridCell.Fill, 3, 3);
                    ReplaceAllNatureStreamState(1);
                    break;
                case VideoDivEnum.VideoDiv10:
                    //视频监控画面分割10
                    grdFitVideo.ChangMainLayout(10);
                    ReplaceAllNatureStreamState(1);
                    break;
                case VideoDivEnum.VideoDiv16:
                    //视频监控画面分割16
                    grdFitVideo.ChangFillLayout(GridCell.Fill, 4, 4);
                    ReplaceAllNatureStreamState(1);
                    break;
                case VideoDivEnum.VideoDiv25:
                    //视频监控画面分割25
                    grdFitVideo.ChangFillLayout(GridCell.Fill, 5, 5);
                    ReplaceAllNatureStreamState(1);
                    break;
                case VideoDivEnum.VideoDiv36:
                    //视频监控画面分割36
                    grdFitVideo.ChangFillLayout(GridCell.Fill, 6, 6);
                    ReplaceAllNatureStreamState(1);
                    break;
            }
            //重新将视频框放入grdFitVideo中
            int count = 0;
            foreach (var play in videoPlayers)
            {
                if (count >= (int)layoutType)
                {
                    break;
                }
                if (!grdFitVideo.AddAt(play.Value, play.Key))
                {
                    grdFitVideo.AddElement(play.Value);
                }
                count++;
            }
        }
        /// <summary>
        /// 移除已断开的视频视图
        /// </summary>
        private void RemoveNoStreamVideo()
        {
            var players = GetVideoPlayers();
            if (players.Count > 0)
            {
                foreach (var player in players.Values)
                {
                    if (!player.isplaying)
                    {
                        player.ExitPlay(player.Objid, player.Channel, 0);
                        grdFitVideo.RemoveElement(player);
                    }
                }
            }
        }

        /// <summary>
        /// Animates the width from videoListWidth to 0 and collapses the list when the animation
        /// completes; a list that is already collapsed is left alone.
        /// </summary>
        private void HideVideoList()
        {
            if (grdVideoList.Visibility != Visibility.Collapsed)
            {
                AnimationHelper.DoublueAnimation(grdVideoList, WidthProperty, videoListWidth, 0, 0.5, (sender,e)=> { grdVideoList.Visibility = Visibility.Collapsed; });
            }
        }

        /// <summary>
        /// The list is made visible before its width grows from 0, so the animation can be seen.
        /// </summary>
        private void ShowVideoList()
        {
            if (grdVideoList.Visibility != Visibility.Visible)
            {
                grdVideoList.Visibility = Visibility.Visible;
                AnimationHelper.DoublueAnimation(grdVideoList, WidthProperty, 0, videoListWidth, 0.5);
            }
        }
        
        /// <summary>
        /// Returns null when the grid's current element is not a PlayCtrl.
        /// </summary>
        private PlayCtrl GetCurrentVideoPlayer()
        {
            return grdFitVideo.GetCurrentElement() as PlayCtrl;
        }

        /// <summary>
        /// Rebinding the tree picks up added and deleted devices before players of deleted devices
        /// are closed.
        /// </summary>
        private void btnRefresh_Click(object sender, RoutedEventArgs e)  
        {
            //设备树刷新按钮单击事件
            objTree.DataSource = DataSourceCache.WorthDevices;
            //清除已删除的摄像头
            CloseDelVideo();
        }

        /// <summary>
        /// Players with a non-zero Objid that is missing from ObjWorthCache are stopped and removed
        /// from the grid only, so the map is not modified during its enumeration. The map is
        /// rebuilt afterwards.
        /// </summary>
        private void CloseDelVideo()
        {
            foreach (var playCtrl in this.videoPlayers)
            {
                if (playCtrl.Value != null)
                {
                    if (playCtrl.Value.Objid != 0)
                    {
                        if (!ObjCfgManager.Instance.ObjWorthCache.ContainsKey(playCtrl.Value.Objid.ToString()))//判断如果删除对象后去掉已经添加的视频播放控件
                        {
                            playCtrl.Value.ExitPlay(playCtrl.Value.Objid, playCtrl.Value.Channel, 0);
                            grdFitVideo.RemoveElement(playCtrl.Value);
                        }
                    }
                }
            }  
            //特别的为防止出现灰色（老的）监控对象持有viewmodel
            BackupLayoutElements();
        }

        /// <summary>
        /// Stops and removes every mapped player, clears the PTZ and preset panels through the null
        /// argument, then rebuilds the map from the grid.
        /// </summary>
        private void btnCloseAllVideo_Click(object sender, RoutedEventArgs e)
        {
            foreach (var playCtrl in this.videoPlayers)
            {
                if (playCtrl.Value != null)
                {
                    playCtrl.Value.ExitPlay(playCtrl.Value.Objid, playCtrl.Value.Channel, 0);
                    grdFitVideo.RemoveElement(playCtrl.Value);
                }

            }
            ChangePTZControl(null);
            BackupLayoutElements();
        }
        #endregion

    }
}
