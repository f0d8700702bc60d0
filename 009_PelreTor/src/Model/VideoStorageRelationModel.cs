/*
 * Holds one tree node that links a stream of a monitored object to how that stream is recorded:
 * not at all, through a video server channel, or by the camera itself. It also keeps the bound
 * view fields in step with that choice. Setting StorageTypeIndex runs OnChannelCheckedChanged,
 * which fills in or resets the channel, connect type, storage object name and visibility. Setting
 * ConnectType in turn runs SetVideoProfileName, which reads the profile name from the stream's
 * mete through ObjVM. Most methods read and write the record relation, so it must be created with
 * CreateRecordRelation or assigned before StorageTypeIndex is set to anything other than 1.
 */
using FenroRen.ObjM;
using FenroRen.ObjM.Model;
using FenroRen.ObjM.VM;
using FenroRen.Template.Model;
using PelreTor.Model.JsObjEx;
using IsFitDomain.Interface;
using GARNOVIA.Common;
using System;
using System.ComponentModel;
using System.Windows;

namespace PelreTor.Model
{
    public class VideoStorageRelationModel:ITreeModel,INotifyPropertyChanged
    {
        //   录像通道索引||存储源类型索引
        //   0 不录像
        //   1 视频服务器||视频通道
        //   2 摄像机
        private int storageTypeIndex  = 0;
        //录像通道名称||存储源名称
        private string name  = string.Empty;
        //选中的录像通道，默认为0，也就是不录像
        private int recordChannel = 0;
        //是否选中录像通道
        private bool isChannelEnabled = false;
        //是否选中
        private bool isCheckEnabled = true;
        public bool IsVisible 
        { 
            get { return isVisible; } 
            set { isVisible = value; } 
        }

        public string NodeID 
        { 
            get { return nodeID; } 
            set { nodeID = value; }
        }

        public string NodeParentID 
        { 
            get { return nodeParentID; } 
            set { nodeParentID = value; } 
        }

        public FenroRen.ObjM.VM.ObjMonitoredVM ParentSource 
        {
            get { return parentSource; } 
            set { parentSource = value; }
        }

        public Boolean IsDeleted 
        {
            get 
            {
                // Reports true only when a storage type other than "no recording" is chosen and
                // the relation holds a channel above 0. For example, index 2 with recordChannel 4
                // gives true, while index 0 with recordChannel 4 gives false.
                if ((StorageTypeIndex != 0) && (RecordRelation.recordChannel > 0))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }            
        }

        public bool IsVideoStream 
        { 
            get { return isVideoStream; } 
            set { isVideoStream = value; } 
        }

        public bool IsVideo 
        { 
            get { return isVideo; } 
            set { isVideo = value; } 
        }

        public MeteInstance StreamMete 
        {
            get { return streamMete; } 
            set { streamMete = value; }
        }

        //存储源类型  视频通道||摄像机录像||摄像机视频流
        public int StorageTypeIndex 
        {
            get { return storageTypeIndex; }
            set 
            {
                storageTypeIndex = value;
                // The side effects run before the StorageTypeIndex notification, so listeners
                // already see the updated channel, connect type and name when it arrives.
                OnChannelCheckedChanged(value);
                OnPropertyChanged("StorageTypeIndex");
            } 
        }

        //录像通道名称||摄像机名称
        public string Name
        {
            get { return name; }
            set 
            {
                name = value;
                OnPropertyChanged("Name");
            } 
        }

        //数据类型的录像通道值
        public int RecordChannel 
        {
            get { return recordChannel; }
            set 
            {
                recordChannel = value;
                OnPropertyChanged("RecordChannel");
            } 
        }

        public bool IsChannelEnabled
        {
            get { return isChannelEnabled; }
            set 
            {
                isChannelEnabled = value;
                OnPropertyChanged("IsChannelEnabled");
            } 
        }

        //是否可以选中，通道不同状态会影响此状态值
        public bool IsCheckEnabled 
        {
            get { return isCheckEnabled; }
            set 
            {
                isCheckEnabled = value;
                // Changing whether the node can be checked also forces the channel checkbox to the
                // same state. For index 1, OnChannelCheckedChanged turns the channel back on only
                // while this is true.
                IsChannelEnabled = value;
                OnPropertyChanged("IsCheckEnabled");
            }
        }

        public ObjMonitoredVM ObjVM 
        { 
            get { return objVM; } 
            set { objVM = value; }
        }
        //对象关系
        public ObjRelation StorageObjRelation 
        { 
            get { return storageObjRelation; } 
            set { storageObjRelation = value; } 
        }

        //对象名称
        public string StorageObjName
        {
            get { return storageObjName; }
            set 
            {
                storageObjName = value;
                OnPropertyChanged("StorageObjName");
            } 
        }

        public JsRecordRelationEx RecordRelation 
        {
            get { return recordRelation; }
            set 
            {
                recordRelation = value;
                OnPropertyChanged("RecordRelation");
            } 
        }

        private string storageObjName = string.Empty;
        public event PropertyChangedEventHandler PropertyChanged;
        private bool isVisible;
        private string nodeID;
        private string nodeParentID;
        private ObjMonitoredVM parentSource;
        private bool isVideoStream = false;
        private bool isVideo = false;
        private MeteInstance streamMete;
        private ObjMonitoredVM objVM;
        private ObjRelation storageObjRelation;
        private JsRecordRelationEx recordRelation;        
        private Visibility connectTypeVisibility = Visibility.Collapsed;
        public Visibility ConnectTypeVisibility
        {
            get { return connectTypeVisibility; }
            set 
            {
                connectTypeVisibility = value;
                OnPropertyChanged("ConnectTypeVisibility");
            } 
        }

        private CONNECTTYPE connectType = CONNECTTYPE.Profile;
        public CONNECTTYPE ConnectType 
        {
            get { return connectType; }
            set 
            {
                connectType = value;
                // The profile name is refreshed before the ConnectType notification is raised.
                OnConnectTypeChanged();
                OnPropertyChanged("ConnectType");
            } 
        }

        private void OnConnectTypeChanged()
        {
            SetVideoProfileName();
        }

        public void SetRecordRelation(JsRecordRelationEx jsRecordRelation)
        {            
            // Copies the fields into the existing relation instead of replacing it, so
            // RecordRelation must already be non-null and no RecordRelation change event is
            // raised. The relation's connectType and StreamName keep their old values.
            RecordRelation.ProfileName = jsRecordRelation.ProfileName;
            RecordRelation.recorderId = jsRecordRelation.recorderId;
            RecordRelation.recordChannel = jsRecordRelation.recordChannel;
            RecordRelation.id = jsRecordRelation.id;
            recordRelation.meteId = jsRecordRelation.meteId;           
        }

        public void ClearRecordRelation()
        {
            // Clears the names first. Setting the index to 0 then runs the reset path in
            // OnChannelCheckedChanged, which also zeroes RecordChannel, sets the connect type to
            // Channel and hides the connect type selector.
            RecordRelation.ProfileName = string.Empty;
            StorageObjName = string.Empty;
            StorageTypeIndex = 0;

        }

        public void CreateRecordRelation()
        {
            JsRecordRelationEx jsRecordRelation = new JsRecordRelationEx();
            // Needs StreamMete, its MeteTemplate and ObjVM to be set, since the new relation and
            // its router id are built from them.
            jsRecordRelation.StreamName = StreamMete.Name;
            JsVideoRecourdRouterIdEx jsId = new JsVideoRecourdRouterIdEx();
            jsId.objId = Convert.ToInt32(ObjVM.Id);
            jsId.profile = StreamMete.MeteTemplate.AliasId;
            jsId.Name = StreamMete.MeteTemplate.Name;
            int meteInt = 0;
            // If the stream id is not numeric, TryParse leaves meteInt at 0, so both the router id
            // and the relation get mete id 0.
            int.TryParse(StreamMete.Id, out meteInt);
            jsId.meteId = meteInt;
            jsRecordRelation.meteId = meteInt;
            jsRecordRelation.id = jsId;
            RecordRelation = jsRecordRelation;
            // Setting the index to 0 after assigning the new relation puts the view fields into
            // the "no recording" state against that relation.
            StorageTypeIndex = 0;
        }

        private void SetVideoProfileName()
        {
            // Only the Profile connect type has a profile name; any other connect type clears it.
            if (connectType == CONNECTTYPE.Profile)
            {
                VMObjBase<MeteInstance> instance = ObjVM.FindMete(StreamMete.Id);          
                // When the mete is missing or has an empty value, ObjVM is asked to refresh it.
                // The lookup is repeated only if the relation has no profile name yet, so an
                // existing name is not overwritten. If the second lookup still finds nothing,
                // ProfileName stays as it was.
                if (instance == null || String.IsNullOrEmpty(instance.Model.Value) )
                {
                    ObjVM.RefreshMete(StreamMete.Id);
                    if (string.IsNullOrEmpty(RecordRelation.ProfileName))
                    {
                        instance = ObjVM.FindMete(StreamMete.Id);
                        if (instance != null)
                        {
                            RecordRelation.ProfileName = instance.Model.Value;
                        }
                    }
                }
                else
                {
                    if (instance != null)
                    {
                        RecordRelation.ProfileName = instance.Model.Value;
                    }
                }
            }
            else
            {
                RecordRelation.ProfileName = string.Empty;
            }
        }

        private void OnChannelCheckedChanged(int selectIndex)
        {
            // Index 1 restores the saved settings from the relation. For example, a relation with
            // recordChannel 3 sets RecordChannel to 3. Its int connectType is cast to CONNECTTYPE,
            // and that setter already reloads the profile name before the explicit call below.
            if (selectIndex == 1)
            {
                if (IsCheckEnabled)
                {
                    IsChannelEnabled = true;
                }
                ConnectTypeVisibility = Visibility.Visible;
                if (RecordRelation != null)
                {
                    RecordChannel = RecordRelation.recordChannel;
                    ConnectType = (CONNECTTYPE)RecordRelation.connectType;
                    // This reads StorageObjRelation, so that relation must be set before index 1
                    // is chosen with a relation present.
                    StorageObjName = StorageObjRelation.Name;
                    SetVideoProfileName();
                }
            }
            else
            {
                // Every index other than 1 takes this reset path. Setting ConnectType to Channel
                // also runs SetVideoProfileName, which clears ProfileName even before the line
                // below does.
                RecordChannel = 0;
                ConnectType = CONNECTTYPE.Channel;
                IsChannelEnabled = false;
                ConnectTypeVisibility = Visibility.Collapsed;
                // The storage object name is kept while the relation still holds a channel. Index
                // 2 then replaces it with the monitored object's own name.
                if (RecordRelation.recordChannel == 0)
                {
                    StorageObjName = string.Empty;
                }
                RecordRelation.ProfileName = string.Empty;
                if (selectIndex == 2)
                {
                    StorageObjName = ObjVM.Name;
                }
            }                      
        }

        public VideoStorageRelationModel()
        {
            // The node starts with no parent id and hidden. RecordRelation stays unset until it is
            // assigned or CreateRecordRelation runs.
            NodeParentID = string.Empty;
            IsVisible = false;
        }

        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public override string ToString()
        {
            if (ParentSource != null)
            {
                // Joins the parent name, object name and node name with hyphens. Without a parent
                // source, the first part is left out. ObjVM must be set in both cases.
                return string.Format("{0}-{1}-{2}", ParentSource.Name, ObjVM.Name, Name);
            }
            else
            {
                return string.Format("{0}-{1}", ObjVM.Name, Name);
            }
        }
    }
}
