/*
 * Hosts a screen that links monitored video streams to recording channels and storage, delegating
 * storage work to the embedded ctrlVideoStorageConfig control and reacting to its load and save
 * events. When a load ends, the code restores a tree selection, rebuilds the StationVideos choice
 * list and rebuilds one row per NVR channel from the storage relations. Picking a video in a row's
 * combo box rejects a choice already held by another row, then stamps the row with the chosen
 * object and stream ids and passes it to the storage control. Rows and videos share the
 * "ObjId-MeteId" key, so both the repeat check and stream selection depend on that format.
 */
using FenroRen.ObjM;
using FenroRen.ObjM.JsObj;
using FenroRen.ObjM.Model;
using FenroRen.Template.Model;
using PelreTor.Manager;
using PelreTor.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GARNOVIA.Common;
using TelsaFen.Common;
using SolteVan.Ctrl;

namespace PelreTor.Ctrl
{
    /// <summary>
    /// ChannelRelatesCtrl.xaml 的交互逻辑
    /// </summary>
    public partial class ChannelRelatesCtrl : UserControl
    {
        /// <summary>
        /// Defaults to null until LoadStationVideos runs; each load assigns a new list rather than
        /// changing the old one, so the property value changes and bound views see the update.
        /// </summary>
        public static readonly DependencyProperty StationVideosProperty = DependencyProperty.Register("StationVideos", typeof(List<StationVideoModel>), typeof(ChannelRelatesCtrl), new PropertyMetadata(null));
        public List<StationVideoModel> StationVideos
        {
            get { return (List<StationVideoModel>)GetValue(StationVideosProperty); }
            set { SetValue(StationVideosProperty, value); }
        }

        public ChannelRelatesCtrl()
        {
            InitializeComponent();
        }


        /// <summary>
        /// Passes false to the storage control's tree binding.
        /// </summary>
        public void LoadStoragesTree()
        {
            this.ctrlVideoStorageConfig.BindStoragesTreeData(false);
        }

        public void Init()
        {
            // The shared message list is refreshed before it is bound, so the list shows current
            // messages.
            ConfigManager.Instance.RefreshChannelConfigMsg();
            this.lstChannelConfigMsg.ItemsSource = ConfigManager.Instance.ChannelConfigMsg;

            SetSelectItem();
        }

        /// <summary>
        /// Acts only when the tree has no selection, and then marks the first root item through its
        /// HasSelected flag; an empty tree or a first item that is not an ObjRelation leaves things
        /// unchanged.
        /// </summary>
        private void SetSelectItem()
        {
            if (this.tvChannelObj.SelectedItem == null)
            {
                if (tvChannelObj.Items.Count > 0)
                {
                    ObjRelation objRelation = tvChannelObj.Items[0] as ObjRelation;
                    if (objRelation != null)
                    {
                        objRelation.HasSelected = true;
                    }
                }
            }
        }

        /// <summary>
        /// The sender and args are ignored, so ResetChannel can call this with nulls to push the
        /// current tree object to the storage control again.
        /// </summary>
        void tvChannelObj_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            ObjRelation objChange = GetCurrentRelation();

            if (objChange != null)
            {
                this.ctrlVideoStorageConfig.SetObjRelation(objChange);
            }
        }

        private void lstChannelConfigMsg_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ChannelConfigMsg configMsg = lstChannelConfigMsg.SelectedItem as ChannelConfigMsg;
            if (configMsg != null)
            {
                this.ctrlVideoStorageConfig.SelectedVideoStream(configMsg.MsgId);
            }
        }

        /// <summary>
        /// Runs after the storage control's data is ready: the choice list is built before the NVR
        /// rows that pick from it, and the waiting box closes only after both are built.
        /// </summary>
        private void ctrlVideoStorageConfig_EndLoadCompleted(object sender, EventArgs e)
        {
            SetSelectItem();
            LoadStationVideos();
            LoadNvrRelateVideo();
            waitingBox.HideWaiting();
        }

        private void ctrlVideoStorageConfig_BeginLoadCompleted(object sender, EventArgs e)
        {
            waitingBox.ShowWaiting();
        }

        private void ctrlVideoStorageConfig_SaveCompleted(object sender, EventArgs e)
        {
            // Saving may change messages and relations, so both the message list and the NVR rows
            // are rebuilt from the storage control's data.
            Init();
            LoadNvrRelateVideo();
        }

        /// <summary>
        /// Selecting the clicked row before its combo box opens makes the row selection handler
        /// show that row's stream in the storage control.
        /// </summary>
        private void ComboBox_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            FrameworkElement fe = e.OriginalSource as FrameworkElement;
            if (fe != null)
            {
                ChannelRelateVideo channelRelate = fe.DataContext as ChannelRelateVideo;
                this.lstChannelRelateVideos.SelectedItem = channelRelate;
            }

        }

        private void lstChannelRelateVideos_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ChannelRelateVideo channelRelate = lstChannelRelateVideos.SelectedItem as ChannelRelateVideo;
            if (channelRelate != null)
            {
                ctrlVideoStorageConfig.SelectedVideoStream(channelRelate.RelateId);
            }
        }

        private void ComboBox_DropDownClosed(object sender, EventArgs e)
        {
            ComboBox comboBox = sender as ComboBox;
            if (comboBox != null)
            {
                StationVideoModel stationVideoModel = comboBox.SelectedItem as StationVideoModel;
                ChannelRelateVideo channelRelate = comboBox.DataContext as ChannelRelateVideo;

                if (stationVideoModel != null && channelRelate != null)
                {
                    //重复检测
                    if (CheckVideoRepeat(stationVideoModel, channelRelate))
                    {
                        UIExtend.TipsMain(IsFitLanguageService.GetString("LNG_VideoRepeatSelect"));
                        return;
                    }
                    channelRelate.ObjId = stationVideoModel.ObjId;
                    channelRelate.MeteId = stationVideoModel.MeteId;
                    // Builds the same key as StationVideoModel.VideoId, so ObjId 12 and MeteId 3
                    // give "12-3", which the repeat check and stream selection match against.
                    channelRelate.RelateId = string.Format("{0}-{1}", channelRelate.ObjId, channelRelate.MeteId);
                    ctrlVideoStorageConfig.SetVideoRelateChannel(channelRelate);
                }
            }
        }

        private void ResetChannel()
        {            
            tvChannelObj_SelectedItemChanged(null, null);
        }

        /// <summary>
        /// 检测是否重复选择
        /// </summary>
        /// <param name="stationVideoModel"></param>
        /// <returns></returns>
        private bool CheckVideoRepeat(StationVideoModel stationVideoModel, ChannelRelateVideo channelRelate)
        {
            // Only another row counts; the row being edited is skipped so re-choosing its own
            // video is allowed.
            var channelRelateVideos = this.lstChannelRelateVideos.ItemsSource as List<ChannelRelateVideo>;

            if (channelRelateVideos != null)
            {
                int selectCount = 0;
                foreach (var item in channelRelateVideos)
                {
                    if (item != channelRelate && item.RelateId != null && item.RelateId == stationVideoModel.VideoId)
                    {
                        selectCount++;
                    }
                }

                // Returns true when any other row already holds this VideoId. The empty choice
                // never counts as a repeat.
                if (selectCount > 0)
                {
                    return true;
                }
            }

            return false;
        }

        private void RestoreStorageRelation(ObjRelation objRelation)
        {
            // Walks backwards so removing an entry does not shift the ones still to be visited.
            for (int i = objRelation.Property.Count - 1; i >= 0; i--)
            {
                object eob = objRelation.Property[i];
                if (eob is JsRecordRelation)
                {
                    objRelation.Property.Remove(eob);
                }
            }

            // Only JsRecordRelation entries are restored from OldProperty; other entries in
            // Property stay as they are and the restored ones go to the end.
            foreach (object ob in objRelation.OldProperty)
            {
                object eob = ob;
                if (eob is JsRecordRelation)
                {
                    objRelation.Property.Add(eob);
                }
            }
        }

        private void ClearErrorMsg()
        {
            // Removes only Error-type messages, walking backwards so RemoveAt does not skip the
            // next entry.
            for (int i = ConfigManager.Instance.ChannelConfigMsg.Count - 1; i >= 0; i--)
            {
                ChannelConfigMsg configMsg = ConfigManager.Instance.ChannelConfigMsg[i];
                if (configMsg.Type == ErrorType.Error)
                {
                    ConfigManager.Instance.ChannelConfigMsg.RemoveAt(i);
                } 
            }
        }

        private int GetTotalChannelCount()
        {
            int channelCount = 0;
            // Counts each mete whose template transfer type is STREAM, across every video object
            // whose monitored item reports a stream mete.
            foreach (var objRelation in ConfigManager.Instance.Videos)
            {
                if (objRelation.Monitored.HasStreamMete())
                {
                    foreach (var mete in objRelation.Monitored.Metes)
                    {
                        if (mete.MeteTemplate.TransType == TRANSTYPE.STREAM)
                        {
                            channelCount++;     
                        }
                    }
                }

            }

            return channelCount;
        }

        /// <summary>
        /// 获取选中的对象
        /// </summary>
        /// <returns></returns>
        private ObjRelation GetCurrentRelation()
        {
            return this.tvChannelObj.SelectedItem as ObjRelation;
        }

        private void LoadStationVideos()
        {
            var source = new List<StationVideoModel>();
            // A blank StationVideoModel is added first so a row can hold no video; it is sorted
            // along with the others when relations exist.
            source.Add(new StationVideoModel());
            if (ctrlVideoStorageConfig.VideoStorageRelations != null)
            {
                foreach (var storageRelation in ctrlVideoStorageConfig.VideoStorageRelations)
                {
                    var video = new StationVideoModel();
                    // Object and stream ids are converted to integers so the VideoId key uses the
                    // same number format as rows built in LoadNvrRelateVideo.
                    video.ObjId = Convert.ToInt32(storageRelation.Value.ObjVM.Id);
                    video.MeteId = Convert.ToInt32(storageRelation.Value.StreamMete.Id);
                    video.VideoId = string.Format("{0}-{1}", video.ObjId, video.MeteId);
                    video.DisplayeName = GetVideoDisplayName(storageRelation.Value);
                    source.Add(video);
                }

                // OrderBy keeps the original order for equal display names.
                source = source.OrderBy(item => item.DisplayeName).ToList();
            }

            this.StationVideos = source;
        }

        private void LoadNvrRelateVideo()
        {
            var source = new List<ChannelRelateVideo>();
            if (ctrlVideoStorageConfig.NvrChannels != null)
            {
                ChannelRelateVideo channel;
                // Each NVR channel gives one row, keyed by its inputProxyNums; ObjId, MeteId and
                // RelateId are filled only when a matching relation is found.
                foreach (var nvrChannel in ctrlVideoStorageConfig.NvrChannels)
                {
                    channel = new ChannelRelateVideo();
                    channel.ChannelNo = nvrChannel.inputProxyNums;
                    if (ctrlVideoStorageConfig.VideoStorageRelations.Values != null)
                    {
                        foreach (var item in ctrlVideoStorageConfig.VideoStorageRelations.Values)
                        {
                            // A relation matches when its storage type index is 1 and its record
                            // channel equals this NVR channel; only the first match is used
                            // because of the break.
                            if (item.StorageTypeIndex == 1 && item.RecordChannel == nvrChannel.inputProxyNums)
                            {
                                channel.ObjId = Convert.ToInt32(item.ObjVM.Id);
                                channel.MeteId = Convert.ToInt32(item.StreamMete.Id);
                                channel.RelateId = string.Format("{0}-{1}", channel.ObjId, channel.MeteId);
                                break;
                            }
                        }
                    }
                    source.Add(channel);
                }
            }


            this.lstChannelRelateVideos.ItemsSource = source;
        }

        private string GetVideoDisplayName(VideoStorageRelationModel storageRelatioModel)
        {
            // With object "Cam1", stream "Main", parent "Station" and grandparent "Area", the name
            // grows from "Cam1-Main" to "Station(Cam1-Main)" to "Area-Station(Cam1-Main)".
            string name = storageRelatioModel.ObjVM.Name + "-" + storageRelatioModel.StreamMete.Name;
            if (storageRelatioModel.ObjVM.Model.Parent != null)
            {
                name = storageRelatioModel.ObjVM.Model.Parent.Name+"("+name+")";
                
                // The grandparent is looked at only when a parent exists, so at most two ancestor
                // levels are added.
                if (storageRelatioModel.ObjVM.Model.Parent.Parent != null)
                {
                    name = storageRelatioModel.ObjVM.Model.Parent.Parent.Name + "-" + name;
                }
            }
            return name;
        }
    }
}
