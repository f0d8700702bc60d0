/*
 * Extends a record relation with display and save state for a list view. ProfileName, ItemNo and
 * ErrorMsg raise PropertyChanged through OnPropertyChanged when set, while StreamName,
 * SaveInCamera and State are plain properties that raise nothing. Check messages reach ErrorMsg
 * only through AddMsg, because its setter is private, and an empty or null message resets it.
 * Clone passes the object to SerializableObject.Clone and returns the result as the same type.
 */
using System;
using System.ComponentModel;
using FenroRen.ObjM.JsObj;
using TelsaFen.Common;

namespace PelreTor.Model.JsObjEx
{
    /// <summary>
    /// 录像关系：视频流存在录像器的哪个通道，附带界面显示与保存状态
    /// </summary>
    public class JsRecordRelationEx : JsRecordRelation, ICloneable, INotifyPropertyChanged
    {
        private string profileName = string.Empty;
        private int itemNo;
        private string errorMsg = string.Empty;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 视频流的 Profile 值
        /// </summary>
        public string ProfileName
        {
            get { return profileName; }
            set { profileName = value; OnPropertyChanged("ProfileName"); }
        }

        /// <summary>
        /// 视频流名称
        /// </summary>
        public string StreamName { get; set; }

        /// <summary>
        /// 是否存在摄像机本身
        /// </summary>
        public bool SaveInCamera { get; set; }

        /// <summary>
        /// 保存状态：1 保存，0 删除
        /// </summary>
        public int State { get; set; }

        /// <summary>
        /// 列表中的序号（从 1 开始）
        /// </summary>
        public int ItemNo
        {
            get { return itemNo; }
            set { itemNo = value; OnPropertyChanged("ItemNo"); }
        }

        /// <summary>
        /// 配置检查的错误提示，多条以换行分隔
        /// </summary>
        public string ErrorMsg
        {
            get { return errorMsg; }
            // Private so that callers go through AddMsg, which keeps the newline-joined format.
            private set { errorMsg = value; OnPropertyChanged("ErrorMsg"); }
        }

        /// <summary>
        /// 追加一条错误提示；空串清除全部提示
        /// </summary>
        public void AddMsg(string msg)
        {
            if (string.IsNullOrEmpty(msg))
            {
                ErrorMsg = string.Empty;
            }
            else
            {
                // Joins with Environment.NewLine so the first message has no leading break. For
                // example, adding "A" and then "B" gives "A", a newline, then "B".
                ErrorMsg = string.IsNullOrEmpty(ErrorMsg) ? msg : ErrorMsg + Environment.NewLine + msg;
            }
        }

        public object Clone()
        {
            return SerializableObject.Clone<JsRecordRelationEx>(this);
        }

        private void OnPropertyChanged(string propertyName)
        {
            // Nothing is raised when no handler is attached, so setting properties before any
            // binding exists only stores the values.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    /// <summary>
    /// 录像关系的标识（摄像机与视频流），附带视频流名称
    /// </summary>
    public class JsVideoRecourdRouterIdEx : JsVideoRecourdRouterId
    {
        /// <summary>
        /// 视频流名称
        /// </summary>
        public string Name { get; set; }
    }
}
