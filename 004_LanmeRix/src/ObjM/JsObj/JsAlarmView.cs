/*
 * Describes one node of an alarm view tree: its name, id, node type and tree type, a parent id and
 * a list of child ids linking it to other nodes, and the station, device, alarm type and alarm
 * level values that belong to it. Every property is a plain wrapper over a private field, so the
 * collections are kept by reference and stay null until assigned. Change notification is raised
 * only when OnPropertyChanged is called; the setters just store the value.
 */
using FenroRen.ObjM.Extend;
using System.Collections.Generic;
using System.ComponentModel;

namespace LanmeRix.ObjM.JsObj
{
    public class JsAlarmView : INotifyPropertyChanged
    {
        #region 元素定义
        /// <summary>
        /// 节点名称
        /// </summary>
        public string NodeName
        {
            get { return _nodeName;}
            set { _nodeName= value; }
        }
        /// <summary>
        /// 节点类型
        /// </summary>
        public NODE_TYPE nodeType
        {
            get { return _nodeType; }
            set { _nodeType = value; }
        }
        /// <summary>
        /// 节点ID
        /// </summary>
        public string id
        {
            get { return _id; }
            set { _id = value; }
        }
        /// <summary>
        /// 类型选择
        /// </summary>
        public TREETYPE treeType
        {
            get { return _treeType; }
            set{ _treeType = value; }
        }

        /// <summary>
        /// 厂站
        /// </summary>
        public Dictionary<int,string> dictIdStation
        {
            // Maps an int key to a string value; as with any Dictionary, Add throws on a duplicate
            // key, while the indexer overwrites it.
            get { return _dictIdStation; }
            set { _dictIdStation= value; }
        }

        /// <summary>
        /// 厂站下的装置列表
        /// </summary>
        public Dictionary<int, string> dictIdAlarmDevice
        {
            get { return _dictIdAlarmDevice; }
            set { _dictIdAlarmDevice = value; }
        }
        
        /// <summary>
        /// 告警类型
        /// </summary>
        public List<string> AlarmType
        {
            get { return _alarmType; }
            set { _alarmType = value; }
        }
        /// <summary>
        /// 告警等级
        /// </summary>
        public List<ALARMLEVEL> AlarmLevel
        {
            get { return _alarmLevel; }
            set { _alarmLevel = value; }
        }

        /// <summary>
        /// Id of the parent node, a string like id, so a node can be looked up from its parent's
        /// Children list and back.
        /// </summary>
        public string ParentId
        {
            get { return _parentId; }
            set { _parentId = value; }
        }
        public List<string> Children
        {
            get { return _children; }
            set { _children = value; }
        }
        #endregion

        #region 变量
        private string _nodeName;
        private NODE_TYPE _nodeType;
        private string _id;
        private TREETYPE _treeType;
        private Dictionary<int,string> _dictIdStation;
        private Dictionary<int,string> _dictIdAlarmDevice;
        private List<string> _alarmType;
        private List<ALARMLEVEL> _alarmLevel;
        private string _parentId;
        private List<string> _children;
        #endregion
        #region EVENT
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// 属性变化触发
        /// </summary>
        public virtual void OnPropertyChanged(string propName)
        {
            // Checks for subscribers first, because invoking a null event delegate would throw
            // NullReferenceException; with no handler attached, the call does nothing.
            if (PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
            return;
        }
        #endregion
    }
}
