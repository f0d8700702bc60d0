/*
 * Holds an alarm view tree built from AlarmViewVM objects, and each node raises a notification
 * when its Name changes. A node constructed with a parent sets its model's ParentId to the
 * parent's id and attaches itself through AddChildren, which skips a child whose model id is
 * already present. The first read of NodeChildren creates the collection and constructs a node for
 * each non-null child view model, and each of those nodes adds itself to the collection. Reading
 * NodeChildren level by level therefore expands the tree on demand.
 */
using System;
using System.ComponentModel;
using LanmeRix.ObjM.VM;
using FenroRen.ObjM.Extend;
using System.Collections.ObjectModel;

namespace LanmeRix.ObjM.Model
{
    /// <summary>
    /// 报警树
    /// </summary>
    public class AlarmViewTree : INotifyPropertyChanged
    {
        //显示文本
        private String name;
        /// <summary>
        /// 所属报警类
        /// </summary>
        public AlarmViewVM AVPEVM { get; set; }

        /// <summary>
        /// 父类folder
        /// </summary>
        public AlarmViewTree Parent { get; set; }
        public String Name
        {
            get { return name; }
            set
            {
                name = value;
                OnPropertyChanged("Name");
            }
        }
        /// <summary>
        /// Copied from the model once, in the constructor; later changes to the model's nodeType
        /// are not picked up.
        /// </summary>
        public NODE_TYPE nodeType {get;set;}

        /// <summary>
        /// 获取子元素连接
        /// </summary>
        public ObservableCollection<AlarmViewTree> NodeChildren
        {
            get
            {
                // The setter replaces the collection; assigning null makes the next read rebuild
                // it from AVPEVM.Children.
                if (nodeChildren == null)
                {
                    GetNodeChildren();
                }
                return nodeChildren;
            }
            set
            {
                nodeChildren = value;
            }
        }

        private ObservableCollection<AlarmViewTree> nodeChildren = null;

        /// <summary>
        /// 构造函数（建立对象监控树）
        /// </summary>
        public AlarmViewTree(AlarmViewVM objPEVM, AlarmViewTree pObjTree)
        {
            AVPEVM = objPEVM;
            Parent = pObjTree;
            nodeType = objPEVM.Model.nodeType;
            Name = objPEVM.Model.NodeName;
            // A root node, with a null parent, leaves its model's ParentId unchanged.
            if (pObjTree != null)
            {
                AVPEVM.Model.ParentId = pObjTree.AVPEVM.Model.id;
                // If the parent has not yet built its children, reading NodeChildren inside
                // AddChildren builds them first from the parent's view model, and this node is
                // then added only if none of those children has the same id.
                pObjTree.AddChildren(this);
            }
            this.PropertyChanged += new PropertyChangedEventHandler(PEObjMonitoredTree_PropertyChanged);
        }

        /// <summary>
        /// 增加子类
        /// </summary>
        /// <param name="child">子项</param>
        public void AddChildren(AlarmViewTree child)
        {
            // Linear scan by model id; if two children share id 5, only the first one added is
            // kept.
            Boolean bExists = false;
            foreach (AlarmViewTree tree in NodeChildren)
            {
                if (tree.AVPEVM.Model.id == child.AVPEVM.Model.id)
                {
                    bExists = true;
                    break;
                }
            }
            if (!bExists)
            {
                NodeChildren.Add(child);
            }
        }

        private void GetNodeChildren()
        {
            // The collection is assigned before the loop, so each child constructor's AddChildren
            // call finds it non-null and does not start this method again.
            nodeChildren = new ObservableCollection<AlarmViewTree>();
            if (AVPEVM.Children != null)
            {
                foreach (AlarmViewVM iObjM in AVPEVM.Children)
                {
                    AlarmViewVM pObjM = iObjM;
                    if (pObjM != null)
                    {
                        // The new node is not stored here, because its constructor registers it
                        // with this node.
                        new AlarmViewTree(pObjM, this);
                    }
                }
            }
        }

        #region 属性修改事件
        /// <summary>
        /// 属性修改事件
        /// </summary>
        private void PEObjMonitoredTree_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        #endregion



        #region INotifyPropertyChanged 成员

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Sends this node as the sender, while the overload below lets the caller supply a
        /// different sender; when no handler is attached, nothing is raised.
        /// </summary>
        public void OnPropertyChanged(String propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public void OnPropertyChanged(object obj, String propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(obj, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }

}
