/*
 * Builds a tree of objects that carry video stream metes and lets the user choose, for each
 * stream, whether its recording is kept under the currently loaded object relation with a channel
 * number (storage type 1) or in the recorder (type 2). BindStoragesTreeData walks
 * ConfigManager.Instance.VideoRelations on a background task, adds ancestor, object and stream
 * rows, prunes branches without streams and binds the flat list on the dispatcher. SetObjRelation
 * then overlays the existing record relations onto the stream rows through the shared
 * VideoStorageRelations dictionary, keyed "objId-profile". Saving validates channel numbers,
 * rewrites objRelation.Property from that dictionary while keeping the previous relations in
 * OldProperty, sends it through ConfigManager with a progress box, and puts the old relations back
 * if the save returns an error.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using TelsaFen.Common;
using System.Collections;
using FenroRen.ObjM.JsObj;
using PelreTor.Manager;
using PelreTor.Model;
using PelreTor.Model.JsObjEx;
using FenroRen.ObjM.Manager;
using FenroRen.ObjM.Model;
using SolteVan.Ctrl;
using FenroRen.ObjM.VM;
using TELSAFEN;
using IsFitDomain.Interface;
using FenroRen.Template.Model;
using SolteVan.Windows;

namespace PelreTor.Ctrl
{
    /// <summary>
    /// Interaction logic for VideoStorageConfigCtrl.xaml
    /// </summary>
    public partial class VideoStorageConfigCtrl : UserControl
    {
        #region 私有变量
        //当前器件关系
        private ObjRelation objRelation;

        //录像关系字典
        private Dictionary<string, VideoStorageRelationModel> _videoStorageRelations;
        /// <summary>
        /// NVR通道号集合
        /// </summary>
        public static readonly DependencyProperty NvrChannelsProperty = DependencyProperty.Register("NvrChannels", typeof(List<JsCapability>), typeof(VideoStorageConfigCtrl));

        /// <summary>
        /// 开始加载事件
        /// </summary>
        public event EventHandler BeginLoadCompleted;

        /// <summary>
        /// 结束加载事件
        /// </summary>
        public event EventHandler EndLoadCompleted;

        /// <summary>
        /// 保存完成
        /// </summary>
        public event EventHandler SaveCompleted;
        #endregion

        #region 公共属性
        /// <summary>
        /// 视频存储关系
        /// </summary>
        public Dictionary<string, VideoStorageRelationModel> VideoStorageRelations
        {
            // Filled by GetVideoItem with one entry per stream row, keyed by object id and profile
            // joined with '-', and cleared at the start of every tree load; validation, loading
            // and saving all read stream rows through this dictionary rather than through the
            // tree.
            get { return _videoStorageRelations; }
            set { _videoStorageRelations = value; }
        }

        /// <summary>
        /// NVR通道号集合
        /// </summary>
        public List<JsCapability> NvrChannels
        {
            // Backed by a dependency property so XAML bindings are notified; BindNvrChnanels
            // always assigns a new list instead of changing the current one, because adding items
            // to the same List would not raise a change notification.
            get { return (List<JsCapability>)this.GetValue(NvrChannelsProperty); }
            set { this.SetValue(NvrChannelsProperty, value); }
        }
        #endregion 

        #region 构造函数
        public VideoStorageConfigCtrl()
        {
            // The dictionary is created here so that SetObjRelation can reset and look up rows
            // even before the tree has been loaded; it is then simply empty.
            InitializeComponent();

            //初始化
            VideoStorageRelations = new Dictionary<string, VideoStorageRelationModel>();
        }
        #endregion

        #region UI事件
        private void btnSave_Click(object sender, RoutedEventArgs e)
        {
            // The checks run in this order, each stopping the save: an object relation must be
            // loaded, every type 1 row under it needs a channel above zero, and no two such rows
            // may share a channel; only then are the relations saved.
            if (objRelation == null)
            {
                UIExtend.TipsMain(IsFitLanguageService.GetString("LNG_NoStorageToSave"));
                return;
            }

            //检查通道编号
            if (!CheckChannelInput())
            { 
                return; 
            }

            //检查通道重复
            if (CheckChannelRepeat())
            {
                return;
            }

            //保存
            SaveStorageRelation();
        }

        private void btnRefresh_Click(object sender, RoutedEventArgs e)
        {
            // Passing true rebuilds the tree even when it is already bound, and the rebuild
            // reapplies the loaded object's relations to the fresh rows.
            BindStoragesTreeData(true);
        }

        private void txtChannelNo_LostFocus(object sender, RoutedEventArgs e)
        {
            // Only warns about a negative channel and leaves the value as typed; at save time
            // CheckChannelInput rejects it again, together with zero, for rows stored under the
            // object.
            IntegerBox txtChannelNo = sender as IntegerBox;
            if (txtChannelNo != null)
            { 
                VideoStorageRelationModel videoStorageRelation = txtChannelNo.DataContext as VideoStorageRelationModel ;
                if (videoStorageRelation.RecordChannel < 0)
                {
                    UIExtend.Tips(IsFitLanguageService.GetString("LNG_ChannelNoCannotLessZero"));
                }
            }
        }

        private void miCopy_Click(object sender, RoutedEventArgs e)
        {
            // Copies the profile name of the clicked row's record relation to the clipboard; when
            // the row has no model or the name is empty, nothing is copied.
            MenuItem miCell = sender as MenuItem; //获取触发事件源

            if (miCell != null)
            {
                VideoStorageRelationModel videoStorageRelation = miCell.DataContext as VideoStorageRelationModel;
                if (videoStorageRelation != null &&
                    !string.IsNullOrEmpty(videoStorageRelation.RecordRelation.ProfileName))
                {
                    Clipboard.SetDataObject(videoStorageRelation.RecordRelation.ProfileName);
                }
            }
        }

        private void menuItemExpandAll_Click(object sender, RoutedEventArgs e)
        {
            // Expands or collapses every node of the tree at once.
            tlVideoStorageRelations.ExpandAll();
        }

        private void menuItemCollapseAll_Click(object sender, RoutedEventArgs e)
        {
            tlVideoStorageRelations.CollapseAll();
        }
        #endregion

        #region 公共方法
        /// <summary>
        /// 加载器件
        /// </summary>
        public void SetObjRelation(ObjRelation objRelation)
        {
            // The field must be set before ResetData, because ResetData points every stream row's
            // StorageObjRelation at this object and clears its relation; BindVideoStorageRelation
            // then applies this object's existing relations onto those cleared rows.
            this.objRelation = objRelation;
            //重置数据
            ResetData();
            //加载视频存储关系
            BindVideoStorageRelation();
        }

        /// <summary>
        /// 加载视频存储树
        /// </summary>
        /// <param name="isRefresh">是否直接刷新</param>
        public void BindStoragesTreeData(bool isRefresh = false)
        {
            //树节点已经绑定过数据并且不是直接刷新则返回
            if (tlVideoStorageRelations.DataSource != null && !isRefresh)
            {
                // Without a refresh, an already bound tree is kept as it is, so repeated calls do
                // not reload the object list.
                return;
            }

            // BeginLoadCompleted is raised on the calling thread before the background work
            // starts; the matching EndLoadCompleted is raised on the dispatcher once the list has
            // been bound.
            BeginLoadData();

            // The object walk and the row building run off the UI thread; only binding and
            // relation loading are sent back to the dispatcher.
            Task.Factory.StartNew(() =>
            {
                // The dictionary is emptied rather than merged, so stream rows from a previous
                // load cannot be found by validation or saving after a refresh.
                VideoStorageRelations.Clear();

                List<VideoStorageRelationModel> lstVideosStorages = new List<VideoStorageRelationModel>();

                // GetVideoObjs returns the objects that carry streams, and GetVideoItem adds their
                // ancestor, object and stream rows to the list in that order.
                GetVideoItem(GetVideoObjs(), lstVideosStorages);

                //移除不包含视频流的节点
                RemoveNoVideoStreamItem(lstVideosStorages);

                //绑定数据
                this.Dispatcher.Invoke(new Action(delegate
                {
                    // Invoke waits for the binding, so the tree's DataSource is set before this
                    // task ends.
                    tlVideoStorageRelations.BindData(lstVideosStorages);
                    EndLoadData();

                    // The rebuilt rows carry new empty relations from CreateRecordRelation, so the
                    // loaded object's relations are applied again; BeginInvoke queues this to run
                    // after the current dispatcher callback has returned.
                    if (objRelation != null)
                    {
                        this.Dispatcher.BeginInvoke(new Action(delegate
                        {
                            BindVideoStorageRelation();
                        }), new object[] { });
                    }


                }), new object[] { });

            });
        }

        /// <summary>
        /// 选中视频流
        /// </summary>
        /// <param name="objMeteId"></param>
        public void SelectedVideoStream(string objMeteId)
        {
            // The id has the form "objectId-meteId"; for example "12-3" selects the first stream
            // row of object 12 whose mete template alias or id is "3", while "12" or "1-2-3" has
            // no exactly two parts and changes nothing.
            if (string.IsNullOrEmpty(objMeteId))
            { 
                return; 
            }

            string[] objMeteIdArr = objMeteId.Split(new char[] { '-' });

            if (objMeteIdArr.Length == 2)
            {
                string objId = objMeteIdArr[0];
                string meteId = objMeteIdArr[1];

                List<VideoStorageRelationModel> lstDatas = tlVideoStorageRelations.DataSource as List<VideoStorageRelationModel>;
                VideoStorageRelationModel selectedModel = null;
                if (lstDatas != null)
                {
                    foreach (VideoStorageRelationModel model in lstDatas)
                    {
                        if (model.StreamMete != null)
                        {
                            // Only stream rows are compared, and the first match stops the search;
                            // when nothing matches, the current selection stays.
                            if (model.ObjVM.Id == objId && (model.StreamMete.MeteTemplate.AliasId == meteId || model.StreamMete.MeteTemplate.Id == meteId))
                            {
                                selectedModel = model;
                                break;
                            }
                        }
                    }
                }

                if (selectedModel != null)
                {
                    tlVideoStorageRelations.SetItemSelected(selectedModel);
                }

            }
        }

        /// <summary>
        /// 设置通道
        /// </summary>
        /// <param name="channelRelateVideo"></param>
        public void SetVideoRelateChannel(ChannelRelateVideo channelRelateVideo)
        {
            // Each stream row is reset: the row matching the object id and mete template id
            // becomes type 1 with the given channel; any other row whose object id equals its own
            // relation's recorderId becomes type 2; every remaining row becomes type 0. All
            // non-matching rows get channel 0.
            List<VideoStorageRelationModel> lstDatas = tlVideoStorageRelations.DataSource as List<VideoStorageRelationModel>;
            if (lstDatas != null)
            {
                foreach (VideoStorageRelationModel model in lstDatas)
                {
                    if (model.StreamMete != null)
                    {
                        // Unlike SelectedVideoStream, this matches the template Id only and not
                        // the alias id.
                        if (model.ObjVM.Id == channelRelateVideo.ObjId.ToString() &&
                            model.StreamMete.MeteTemplate.Id == channelRelateVideo.MeteId.ToString())
                        {
                            model.StorageTypeIndex = 1;
                            model.RecordChannel = channelRelateVideo.ChannelNo;
                        }
                        else if (model.ObjVM.Id == model.RecordRelation.recorderId.ToString())
                        {
                            model.StorageTypeIndex = 2;
                            model.RecordChannel = 0;
                        }
                        else
                        {
                            model.StorageTypeIndex = 0;
                            model.RecordChannel = 0;
                        }
                    }

                }
            }

            //选中视频流
            SelectedVideoStream(channelRelateVideo.RelateId);
        }
        #endregion

        #region 私有方法
        /// <summary>
        /// 检查通道重复
        /// </summary>
        /// <param name="currentVideoStorage"></param>
        /// <returns></returns>
        private bool IsChannelRepeat(VideoStorageRelationModel currentVideoStorage)
        {
            // Channels of zero or below never count as repeated. A repeat needs another row in the
            // dictionary that is stored under the same object relation, has type 1, has a
            // different NodeID and the same channel; for example two such streams both on channel
            // 3 give true.
            if (currentVideoStorage.RecordChannel > 0)
            {
                foreach (VideoStorageRelationModel vrModel in VideoStorageRelations.Values)
                {
                    //相同二级对象，相同的录像器，不同的节点，相同的通道
                    if (vrModel.StorageObjRelation.Id == objRelation.Id
                        && currentVideoStorage.NodeID != vrModel.NodeID
                        && vrModel.StorageTypeIndex == 1)
                    {
                        if (vrModel.RecordChannel == currentVideoStorage.RecordChannel)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// 检查通道输入
        /// </summary>
        /// <returns></returns>
        private bool CheckChannelInput()
        {
            // Only rows stored under the loaded object with type 1 are checked; the first one with
            // a channel of zero or below shows the tip and stops the save.
            foreach (VideoStorageRelationModel vrModel in VideoStorageRelations.Values)
            {
                //相同二级对象
                if (vrModel.StorageObjRelation.Id == objRelation.Id)
                {
                    if (vrModel.StorageTypeIndex == 1)
                    {
                        if (vrModel.RecordChannel <= 0)
                        {
                            UIExtend.Tips(IsFitLanguageService.GetString("LNG_ChannelNoLagerThanZero"));
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// 检查通道是否重复
        /// </summary>
        /// <returns></returns>
        private bool CheckChannelRepeat()
        {
            // Walks the bound tree list, which also holds ancestor and object rows, so rowIndex is
            // the 1-based position of the stream in that flat list and is shown in the message
            // with the channel.
            List<VideoStorageRelationModel> lstDatas = tlVideoStorageRelations.DataSource as List<VideoStorageRelationModel>;
            if (lstDatas != null)
            {
                bool isChannelRepeat = false;
                int rowIndex = 0;
                foreach (VideoStorageRelationModel vrModel in lstDatas)
                {
                    rowIndex++;

                    // Every type 1 row is tested, whatever object it is stored under, and
                    // IsChannelRepeat limits the comparison to rows under the loaded object; both
                    // rows of a duplicate pair would match, so the one earlier in the list is
                    // reported.
                    if (vrModel.StorageTypeIndex == 1)
                    {
                        isChannelRepeat = IsChannelRepeat(vrModel);
                        if (isChannelRepeat)
                        {
                            UIExtend.Tips(string.Format(IsFitLanguageService.GetString("LNG_ChannelNoRepeat"), rowIndex, vrModel.RecordChannel));
                            return isChannelRepeat;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// 保存视频存储关系
        /// </summary>
        private void SaveStorageRelation()
        {
            //设置存储关系属性
            if (!SetStorageRelationValue())
            {
                // False means no relation was added and none was marked as deleted, so there is
                // nothing to send; objRelation.Property has already been rewritten at this point.
                UIExtend.Tips(IsFitLanguageService.GetString("LNG_VideoNoConfigChannelNoToSave"));
                return;
            }

            if (MsgBox.Question(IsFitLanguageService.GetString("LNG_ConfirmSaveVideoStorageRelation")) != System.Windows.MessageBoxResult.Yes)
            { 
                return; 
            }

            // After SetStorageRelationValue, Property holds both the new relations and the old
            // ones marked as deleted; their count sets the progress total, and the save callback
            // advances it by one per call.
            int recordCnt = GetRecordCount();

            //进度窗口
            ProgressInfo progreInfo = new ProgressInfo()
            {
                Message = IsFitLanguageService.GetString("LNG_SaveVideoStorageRelationWait"),
                TotalValue = recordCnt
            };


            // The progress box runs the overload that does the actual save and receives the
            // progress information to advance.
            ProgressBox.Show(progreInfo, (ProgressInfo progreInfo1) =>
            {
                SaveStorageRelation(progreInfo1);
            });
        }

        /// <summary>
        /// 保存视频存储关系
        /// </summary>
        private void SaveStorageRelation(ProgressInfo progreInfo)
        {
            try
            {
                // The callback is called by the save for each progress step and moves the bar by
                // one, matching the total from GetRecordCount.
                TELSAFEN.JSONRPC.SendError err = ConfigManager.Instance.SaveStorageRelation(
                    objRelation, (value) =>
                    {
                        //进度条
                        progreInfo.IncreaseProgress(1);
                    });

                // A null error means success. Otherwise the relations kept in OldProperty are put
                // back with RestoreStorageRelation, so Property again holds what it held before
                // this save, then the progress box is closed and the error shown.
                if (err == null)
                {
                    UIExtend.Tips(IsFitLanguageService.GetString("LNG_SaveVideoStorageRelationSuccess"));
                    //保存成功
                    if (SaveCompleted != null)
                    {
                        // SaveCompleted is queued to this control's dispatcher so its handlers run
                        // on the UI thread.
                        this.Dispatcher.BeginInvoke(new Action(delegate
                        {
                            SaveCompleted(this, new EventArgs());
                        }), new object[] { });
                    }
                }
                else
                {
                    //还原属性
                    RestoreStorageRelation(objRelation);

                    //取消进度条
                    ProgressBox.Completed();
                    MsgBox.Error(err);
                }
            }
            catch (Exception ex)
            {
                //取消进度条
                ProgressBox.Completed();

                // An exception closes the progress box and shows the failure; unlike the error
                // branch, Property is not restored here.
                MsgBox.Error(IsFitLanguageService.GetString("LNG_SaveVideoStorageRelationFailed"), ex);
            }
        }

        /// <summary>
        /// 设置存储关系属性
        /// </summary>
        private bool SetStorageRelationValue()
        {
            // Becomes true as soon as one relation is added or one old relation is marked as
            // deleted; it stays false only when there are no new relations and no old
            // JsRecordRelationEx entries.
            bool hasChangeValue = false;

            // A new OldProperty list on each call holds everything this save replaces;
            // RestoreStorageRelation reads it back if the save fails.
            objRelation.OldProperty = new List<object>();
            object propertyInfo;

            //删除本地所有关系
            for (int i = objRelation.Property.Count - 1; i >= 0; i--)
            {
                // Walking from the end keeps the indexes of unvisited items valid while items are
                // removed.
                propertyInfo = objRelation.Property[i];
                if (propertyInfo is JsRecordRelation)
                {
                    objRelation.OldProperty.Add(propertyInfo); //添加旧的属性
                    objRelation.Property.Remove(propertyInfo);
                }
            }

            //添加摄像机下，视频流的关系
            objRelation.OldProperty.AddRange(ConfigManager.Instance.GetCameraRecordRelation());

            //添加获取的关系
            List<JsRecordRelationEx> lstRecordRelations = GetRecordRelations();
            // Each relation built from the rows is added with State 1. For example, with old
            // relations A and B and new relation A, A is added with State 1 and B is re-added
            // below with State 0.
            foreach (var recordRelation in lstRecordRelations)
            {
                recordRelation.State = 1;
                objRelation.Property.Add(recordRelation);
                hasChangeValue = true;
            }

            //更改删除的关系为，存储状态为删除
            foreach (object propertyInfo1 in objRelation.OldProperty)
            {
                // Each old entry, including those from GetCameraRecordRelation, whose
                // ObjInstanceId is not among the new relations goes back into Property with State
                // 0; old items that are not JsRecordRelationEx were removed above and are not
                // added back here.
                propertyInfo = propertyInfo1;

                //旧的对象
                JsRecordRelationEx oldRecordRelation = propertyInfo as JsRecordRelationEx;
                if (oldRecordRelation != null)
                {
                    if (lstRecordRelations.Find(item => item.ObjInstanceId.Equals(oldRecordRelation.ObjInstanceId)) == null)
                    {
                        oldRecordRelation.State = 0;
                        objRelation.Property.Add(oldRecordRelation);
                        hasChangeValue = true;
                    }
                }
            }

            return hasChangeValue;
        }

        /// <summary>
        /// 存储属性
        /// </summary>
        /// <param name="objRelation"></param>
        private void RestoreStorageRelation(ObjRelation objRelation)
        {
            //删除本次保存的录像
            for (int i = objRelation.Property.Count - 1; i >= 0; i--)
            {
                // Removes every record relation from Property, both the new ones with State 1 and
                // the old ones re-added with State 0, walking backwards so removal does not skip
                // items.
                object propertyInfo = objRelation.Property[i];
                if (propertyInfo is JsRecordRelation)
                {
                    objRelation.Property.Remove(propertyInfo);
                }
            }

            //恢复原来的关系
            foreach (object propertyInfo1 in objRelation.OldProperty)
            {
                // Every OldProperty item that is a JsRecordRelation is added back, whatever its
                // source, and keeps any State change made while the save was being prepared.
                object propertyInfo = propertyInfo1;
                if (propertyInfo is JsRecordRelation)
                {
                    objRelation.Property.Add(propertyInfo);
                }
            }
        }

        /// <summary>
        /// 获取录像个数
        /// </summary>
        /// <returns></returns>
        private int GetRecordCount()
        {
            // Counts the relations in Property that will be sent, the new ones and those marked as
            // deleted, to set the progress total.
            int recordCnt = 0;
            foreach (object propertyInfo in objRelation.Property)
            {
                if (propertyInfo is JsRecordRelationEx)
                {
                    recordCnt++;
                }
            }

            return recordCnt;
        }

        /// <summary>
        /// 获取录像关系
        /// </summary>
        public List<JsRecordRelationEx> GetRecordRelations()
        {
            // Takes type 1 rows stored under the loaded object, and type 2 rows whatever object
            // they point to. The row's own relation object is changed in place and returned, not
            // copied. Rows without a relation are skipped.
            List<JsRecordRelationEx> lstRecordRelations = new List<JsRecordRelationEx>();

            VideoStorageRelationModel[] videoStoragesArray = VideoStorageRelations.Values.ToArray();

            for (int i = 0; i < videoStoragesArray.Length; i++)
            {
                VideoStorageRelationModel vModel = videoStoragesArray[i];

                //保存在关联的器件下，或者是保存在录像器之中
                if ((vModel.StorageTypeIndex == 1 && vModel.StorageObjRelation.Id == objRelation.Id) || vModel.StorageTypeIndex == 2)
                {
                    JsRecordRelationEx recordRelation = vModel.RecordRelation;

                    if (recordRelation != null)
                    {
                        recordRelation.SaveInCamera = false;
                        recordRelation.recordChannel = vModel.RecordChannel;
                        // Channel and connect type are copied from the row for both storage types,
                        // so a type 2 row keeps any channel it still holds.
                        recordRelation.connectType = (int)vModel.ConnectType;

                        //保存在录像器之中
                        if (vModel.StorageTypeIndex == 2)
                        {
                            // For recorder storage, the recorder is the row's own object;
                            // Convert.ToInt32 throws if that object id is not numeric.
                            recordRelation.SaveInCamera = true;
                            recordRelation.recorderId = Convert.ToInt32(vModel.ObjVM.Id);
                        }

                        lstRecordRelations.Add(recordRelation);
                    }
                }
            }

            return lstRecordRelations;
        }

        /// <summary>
        /// 重置设备数据
        /// </summary>
        private void ResetData()
        {
            // Only stream rows are reset: each is pointed at the newly loaded object and its
            // relation cleared, so values from the previous object do not remain. The values are
            // copied to an array before the loop.
            VideoStorageRelationModel[] videoStoragesArray = VideoStorageRelations.Values.ToArray();

            for (int i = 0; i < videoStoragesArray.Length; i++)
            {
                VideoStorageRelationModel vModel = videoStoragesArray[i];

                if (vModel.IsVideoStream)
                {
                    vModel.StorageObjRelation = objRelation;
                    vModel.ClearRecordRelation();
                }
            }
        }

        /// <summary>
        /// 获取带视频流的对象
        /// </summary>
        /// <returns></returns>
        private List<ObjRelation> GetVideoObjs()
        {
            // The lambda is declared null first so it can call itself for child nodes.
            List<ObjRelation> lstObjs = new List<ObjRelation>();
            Action<IList<ObjRelation>> getObjs = null;

            getObjs = new Action<IList<ObjRelation>>((lst) =>
            {
                foreach (var objRelation in lst)
                {
                    if (objRelation != null)
                    {
                        //包含视频流的对象
                        if (ObjModelEx.HasStreamMete(objRelation.Monitored.Template))
                        {
                            // An object with stream metes is collected and its children are not
                            // searched; an object without streams is only descended into. Null
                            // entries are skipped, and objects are collected depth first in list
                            // order.
                            lstObjs.Add(objRelation);
                        }
                        else
                        {
                            if (objRelation.HasChildren)
                            {
                                getObjs((IList<ObjRelation>)objRelation.NodeChildren);
                            }
                        }
                    }
                }
            });

            getObjs(ConfigManager.Instance.VideoRelations);

            return lstObjs;
        }

        /// <summary>
        /// 绑定视频存储关系
        /// </summary>
        private void BindVideoStorageRelation()
        {
            // NVR channel loading and camera relation lookup run on a background task; the
            // relations are applied to the rows on the dispatcher.
            BeginLoadData();

            var task = new Task(() =>
            {
                //绑定NVR通道
                BindNvrChnanels();

                // Fetched here, off the UI thread, and applied after the object's own relations,
                // so a camera relation with the same "objId-profile" key overwrites the one from
                // objRelation.Property.
                var cameraRelations = ConfigManager.Instance.GetCameraRecordRelation();
              
                this.Dispatcher.BeginInvoke(new Action(delegate
                {
                    //应用已有的录像关系
                    foreach (object propertyInfo in objRelation.Property)
                    {
                        JsRecordRelationEx recordRelation = propertyInfo as JsRecordRelationEx;
                        if (recordRelation != null)
                        {
                            // Relations whose key has no stream row yet, such as before the first
                            // tree load, are skipped; BindStoragesTreeData applies them again
                            // after it binds the tree.
                            SetVideoStorageRelation(recordRelation);
                        }
                    }

                    //摄像机下视频流的关系
                    foreach (object propertyInfo in cameraRelations)
                    {
                        JsRecordRelationEx recordRelation = propertyInfo as JsRecordRelationEx;
                        if (recordRelation != null)
                        {
                            SetVideoStorageRelation(recordRelation);
                        }
                    }

                    //加载完成
                    EndLoadData();
                }), new object[] { });
            });

            task.Start();

        }

        /// <summary>
        /// 绑定NVR通道
        /// </summary>
        private void BindNvrChnanels()
        {
            // The lock makes concurrent loads for the same object take turns asking ConfigManager
            // for the input count; once a positive count is stored it is not asked again, while a
            // result of zero or below leads to another query on the next load.
            lock (objRelation)
            {
                if (objRelation.InputProxyNums <= 0)
                {
                    objRelation.InputProxyNums = ConfigManager.Instance.GetNVRInputProxyNums(objRelation.Id);
                }
            }

            // NvrChannels is a dependency property and has to be set on the dispatcher thread;
            // Invoke waits until it has been set.
            this.Dispatcher.Invoke(new Action(delegate
            {
                //绑定输入NVR的
                if (objRelation.InputProxyNums > 0)
                {
                    List<JsCapability> jsCapablityList = new List<JsCapability>();

                    // Builds channels numbered from 1 to the input count; for example a count of 4
                    // gives channels 1, 2, 3 and 4, and a count of zero or below gives an empty
                    // list.
                    for (int i = 1; i <= objRelation.InputProxyNums; i++)
                    {
                        jsCapablityList.Add(new JsCapability() { inputProxyNums = i });
                    }

                    //绑定NVR的通道
                    NvrChannels = new List<JsCapability>(jsCapablityList);
                }
                else
                {
                    NvrChannels = new List<JsCapability>();
                }
            }), new object[] { });
        }

        /// <summary>
        /// 设置视频存储关系
        /// </summary>
        /// <param name="recoredRelation"></param>
        private void SetVideoStorageRelation(JsRecordRelationEx recoredRelation)
        {
            // The key is built the same way as in GetVideoItem, from object id and profile, so
            // only streams present in the tree are updated; other relations are ignored.
            string profileId = recoredRelation.id.objId + "-" + recoredRelation.id.profile;

            if (VideoStorageRelations.ContainsKey(profileId))
            {
                VideoStorageRelationModel vsModel = VideoStorageRelations[profileId];
                // The row keeps a clone, so edits in the grid do not change the relation stored in
                // Property or in the camera list, while SetRecordRelation is given the original.
                vsModel.RecordRelation = (JsRecordRelationEx)recoredRelation.Clone();
                vsModel.SetRecordRelation(recoredRelation);

                //保存在录像器
                if (recoredRelation.recorderId == recoredRelation.id.objId)
                {
                    // A relation whose recorderId equals its own object id is shown as stored in
                    // the recorder (type 2); any other is shown as stored under the object (type
                    // 1). For example objId 7 with recorderId 7 gives type 2.
                    vsModel.StorageTypeIndex = 2;
                }
                else //保存在器件
                {
                    vsModel.StorageTypeIndex = 1;
                }
            }
        }

        /// <summary>
        /// 开始加载数据
        /// </summary>
        private void BeginLoadData()
        {
            // Raised on the calling thread; with no subscribers nothing happens.
            if (BeginLoadCompleted != null)
            {
                BeginLoadCompleted(this, new EventArgs());
            }
        }

        /// <summary>
        /// 结束加载数据
        /// </summary>
        private void EndLoadData()
        {
            if (EndLoadCompleted != null)
            {
                EndLoadCompleted(this, new EventArgs());
            }
        }

        /// <summary>
        /// 获取视频项
        /// </summary>
        /// <param name="storageRelations">存储继承</param>
        /// <param name="lstVideosStorages">视频存储列表</param>
        private void GetVideoItem(IList<ObjRelation> storageRelations, List<VideoStorageRelationModel> lstVideosStorages)
        {
            //记录父对象字典
            Dictionary<string, ObjMonitoredVM> dicVideoParents = new Dictionary<string, ObjMonitoredVM>();
            // Processes each video object in the order given; ancestor rows are added before the
            // object row, so parents always come before their children in the list.
            ObjMonitoredVM objVM = null;
            ObjMonitoredVM objParentVM = null;

            foreach (var relation in storageRelations)
            {
                // Adds rows for any ancestors not yet recorded in dicVideoParents and returns the
                // object's direct parent, which may be null.
                objParentVM = GetObjParentVM(dicVideoParents, lstVideosStorages, relation);

                //根据对象Id获取其基本信息
                objVM = ObjCfgManager.Instance.FindWorthObj(relation.Id);

                // An object that FindWorthObj cannot find gets no rows, although ancestor rows
                // added for it above remain.
                if (objVM != null)
                {
                    //对象
                    VideoStorageRelationModel vsrcObject = new VideoStorageRelationModel()
                    {
                        Name = objVM.Name,
                        ObjVM = objVM,
                        NodeID = objVM.Id,
                    };

                    if (objParentVM != null)
                    {
                        vsrcObject.NodeParentID = objParentVM.Id;
                        vsrcObject.ParentSource = objParentVM;
                    }

                    lstVideosStorages.Add(vsrcObject);

                    vsrcObject.IsVideo = true;

                    //对象的视频流
                    foreach (MeteInstance mete in objVM.Model.Metes)
                    {
                        // Only STREAM metes become stream rows.
                        if (mete.MeteTemplate.TransType == TRANSTYPE.STREAM)
                        {
                            // Stream rows get NodeID "objectId-meteId" and hang under their
                            // object's row.
                            VideoStorageRelationModel videoStorage = new VideoStorageRelationModel()
                            {
                                Name = mete.Name,
                                ObjVM = objVM,
                                StreamMete = mete,
                                NodeID = objVM.Id + "-" + mete.Id,
                                IsVideoStream = true
                            };

                            videoStorage.NodeParentID = objVM.Id;
                            videoStorage.ParentSource = objVM;

                            //创建视频存储
                            videoStorage.CreateRecordRelation();

                            if (relation != null)
                            {
                                //存储器件关系
                                videoStorage.StorageObjRelation = relation;
                            }

                            lstVideosStorages.Add(videoStorage);

                            // The dictionary key uses the profile of the newly created relation,
                            // the same key that SetVideoStorageRelation builds from stored
                            // relations; a later stream with the same key replaces the earlier
                            // entry.
                            VideoStorageRelations[objVM.Id + "-" + videoStorage.RecordRelation.id.profile] = videoStorage;
                        }
                    }
                }
            }
        }


        /// <summary>
        /// 获得树的父节点
        /// </summary>
        /// <param name="objRelation"></param>
        private ObjMonitoredVM GetObjParentVM(Dictionary<string, ObjMonitoredVM> dicVideoParents, List<VideoStorageRelationModel> lstVideosStorages, ObjRelation objRelation)
        {
            // Returns the object's direct parent. When that parent is not yet recorded, it walks
            // upward and adds one row for each ancestor until it reaches an ancestor already in
            // the dictionary or the root.
            ObjMonitoredVM objParentVM = null;

            if (dicVideoParents.ContainsKey(objRelation.Monitored.ParentId))
            {
                objParentVM = dicVideoParents[objRelation.Monitored.ParentId];
            }
            else
            {
                //获得上级组织

                ObjMonitored parentModel = objRelation.Monitored.Parent;
                // For example, for Root > Area > Camera, the first camera adds an Area row under
                // Root and then a Root row with no parent, recording both; a second camera under
                // Area then takes the first branch.
                ObjMonitoredVM objParentVM1 = null;

                //向上回溯不满足条件的父对象
                while (parentModel != null)
                {
                    //包含父节点
                    if (dicVideoParents.ContainsKey(parentModel.Id))
                    {
                        break;
                    }

                    objParentVM1 = ObjCfgManager.Instance.FindWorthObj(parentModel.Id);

                    VideoStorageRelationModel vsrcObject = new VideoStorageRelationModel()
                    {
                        Name = objParentVM1.Name,
                        ObjVM = objParentVM1,
                        NodeID = objParentVM1.Id
                    };

                    if (parentModel.Parent != null)
                    {
                        vsrcObject.NodeParentID = parentModel.Parent.Id;
                        vsrcObject.ParentSource = ObjCfgManager.Instance.FindWorthObj(parentModel.Parent.Id);
                    }

                    lstVideosStorages.Add(vsrcObject);

                    // Recording each ancestor here makes later objects stop their upward walk at
                    // this node, so no ancestor row is added twice.
                    dicVideoParents[objParentVM1.Id] = objParentVM1;

                    //继续向上一层查找
                    parentModel = parentModel.Parent;
                }

                objParentVM = ObjCfgManager.Instance.FindWorthObj(objRelation.Monitored.ParentId);
            }

            return objParentVM;

        }

        /// <summary>
        /// 移除不包含视频流的节点（树的叶节点都必须是视频流）
        /// </summary>
        /// <param name="lstVideosStorages"></param>
        private void RemoveNoVideoStreamItem(List<VideoStorageRelationModel> lstVideosStorages)
        {
            //找到所有视频流
            List<VideoStorageRelationModel> lstVideoStreams = lstVideosStorages.Where(item => item.IsVideoStream).ToList();

            Dictionary<string, bool> hasStreamNodes;

            //找到视频流的父节点
            if (lstVideoStreams != null)
            {
                // The set of ids that are parents or higher ancestors of some stream row.
                hasStreamNodes = GetHasStreamNodeIds(lstVideoStreams);

                foreach (var itemVM in lstVideosStorages)
                {
                    if (itemVM.IsVideoStream)
                    {
                        itemVM.IsVisible = true;
                    }
                    else
                    {
                        if (hasStreamNodes.ContainsKey(itemVM.NodeID))
                        {
                            itemVM.IsVisible = true;
                        }
                    }
                }
            }

            // Removes every row still not visible, walking backwards so RemoveAt does not skip
            // items.
            for (int i = lstVideosStorages.Count - 1; i >= 0; i--)
            {
                if (!lstVideosStorages[i].IsVisible)
                {
                    lstVideosStorages.RemoveAt(i);
                }
            }

        }

        /// <summary>
        /// 获取有视频流的节点Id集合
        /// </summary>
        /// <param name="lstItems"></param>
        private Dictionary<string, bool> GetHasStreamNodeIds(List<VideoStorageRelationModel> lstItems)
        {
            // For each stream row, walks from its parent object's model up through Parent to the
            // root, marking every id met; for a stream under camera C in area A, both C and A are
            // marked, and ids shared by several streams are simply marked again.
            Dictionary<string, bool> hasStreamNodes = new Dictionary<string, bool>();

            ObjMonitored parentSource = null;

            foreach (VideoStorageRelationModel item in lstItems)
            {
                parentSource = item.ParentSource.Model;

                while (parentSource != null)
                {
                    hasStreamNodes[parentSource.Id] = true;

                    parentSource = parentSource.Parent;
                }
            }

            return hasStreamNodes;
        }

        #endregion
    }
}
