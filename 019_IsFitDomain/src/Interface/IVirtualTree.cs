/*
 * Provides a base tree node that fills its children on demand, keeps them in a list, and reports
 * changes through INotifyPropertyChanged, plus a shared id generator. Each node takes its UniqueID
 * from UniqueCreater.GetId, and AddChildren and RemoveChildren match children by that id, not by
 * reference. Adding or removing a child reuses the PropertyChanged event: the sender is a
 * TreeNodeParentChildren pair and the property name is a TreeNodeOperateType constant. A listener
 * can tell these apart from ordinary property changes by the sender's type or by the name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace IsFitDomain.Interface
{
    /// <summary>
    /// 虚拟树业务数据接口
    /// </summary>
    public class VirtualTreeNodeBase : INotifyPropertyChanged
    {
        private int level = 0;
        private bool hasExpanded = false;
        private bool hasSelected = false;

        public VirtualTreeNodeBase()
        {
            // NodeChildren starts as a List so that the IList casts in HasChildren, AddChildren
            // and RemoveChildren succeed. Assigning a collection that is not an IList makes those
            // casts throw.
            NodeChildren = new List<VirtualTreeNodeBase>();
            // The id comes from the shared counter, so no two nodes in one process get the same id
            // until the counter wraps.
            UniqueID = UniqueCreater.GetId();
        }
        
        private void ExpandedCommandExecute(object param)
        {
           
        }

        /// <summary>
        /// 树节点唯一ID
        /// </summary>
        public Int64 UniqueID { get; set; }

        /// <summary>
        /// 节点顺序
        /// </summary>
        private int m_Sort = 99;
        public int Sort
        {
            get { return m_Sort; }
            set
            {
                m_Sort = value;
            }
        }

        /// <summary>
        /// 父节点唯一ID
        /// </summary>
        public Int64 NodeParentID { get; set; }

        /// <summary>
        /// 节点层级
        /// </summary>
        public int Level
        {
            get { return level; }
            set { level = value; }
        }

        /// <summary>
        /// 是否展开
        /// </summary>
        public bool HasExpanded
        {
            get { return hasExpanded; }
            // Expanding sets HasCreated to true and collapsing sets it back to false, so
            // HasCreated follows the expanded state. While IsExpanding is true the notification is
            // held back, so children can be refilled without the view reacting partway through.
            // Setting the same value does nothing.
            set
            {
                if (value != hasExpanded)
                {
                    hasExpanded = value;
                    HasCreated = value;
                    if (!IsExpanding)
                        OnPropertyChanged("HasExpanded");
                }
            }
        }

        /// <summary>
        /// 指示子节点集合是否刷新中
        /// </summary>
        public bool IsExpanding { get; set; }

        /// <summary>
        /// 是否选中
        /// </summary>
        public bool HasSelected
        {
            get { return hasSelected; }
            set
            {
                if (value != hasSelected)
                {
                    hasSelected = value;
                    OnPropertyChanged("HasSelected");
                }
            }
        }

        /// <summary>
        /// 父节点
        /// </summary>
        public VirtualTreeNodeBase Parent { get; set; }

        /// <summary>
        /// 指示节点是否已经创建了或填充了子节点数据
        /// </summary>
        public bool HasCreated { get; set; }

        /// <summary>
        /// 子节点集合
        /// </summary>
        public virtual System.Collections.IEnumerable NodeChildren { get; set; }

        /// <summary>
        /// 子节点集合是否存在子数据
        /// </summary>
        public bool HasChildren
        {
            get
            {
                if (NodeChildren == null)
                {
                    return false;
                }
                // A null collection counts as having no children. Otherwise NodeChildren must be
                // an IList, and only its Count is read.
                return ((System.Collections.IList)NodeChildren).Count > 0;
            }
        }

        /// <summary>
        /// 增加子树
        /// </summary>
        /// <param name="child"></param>
        public virtual void AddChildren(VirtualTreeNodeBase child)
        {
            bool lbExsited = false;
            // The whole list is scanned for a child with the same UniqueID, and a match means the
            // child is not added a second time.
            foreach (VirtualTreeNodeBase tNode in NodeChildren)
            {
                if (tNode.UniqueID == child.UniqueID)
                {
                    lbExsited = true;
                }
            }
            if (!lbExsited)
                ((System.Collections.IList)NodeChildren).Add(child);

            // The Add notification is raised whether or not the child was appended, with the pair
            // as sender and "Add" as the property name.
            OnPropertyChanged(new TreeNodeParentChildren() { Parent = this, Child = child }, TreeNodeOperateType.Add);
        }

        /// <summary>
        /// 删除子树
        /// </summary>
        /// <param name="child"></param>
        public virtual void RemoveChildren(VirtualTreeNodeBase child)
        {
            System.Collections.IList children = (System.Collections.IList)NodeChildren;
            // Scanning from the end and stopping at the first hit removes only one entry: the last
            // one with a matching UniqueID.
            for (int i = children.Count - 1; i >= 0; i--)
            {
                if (((VirtualTreeNodeBase)children[i]).UniqueID == child.UniqueID)
                {
                    children.RemoveAt(i);
                    break;
                }
            }
            // As in AddChildren, the Delete notification is raised even when no child matched.
            OnPropertyChanged(new TreeNodeParentChildren() { Parent = this, Child = child }, TreeNodeOperateType.Delete);
        }

        public void OnExpander(bool isExpander)
        {
            // Goes through the HasExpanded setter, so the HasCreated update and the IsExpanding
            // check both apply.
            HasExpanded = isExpander;
        }

        public void OnSelect()
        {
            HasSelected = true;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Lets the caller choose the sender. This is how AddChildren and RemoveChildren pass a
        /// TreeNodeParentChildren instead of the node itself.
        /// </summary>
        public void OnPropertyChanged(object obj,string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(obj, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

    /// <summary>
    /// 树节点操作类型
    /// </summary>
    public class TreeNodeOperateType
    {
        /// <summary>
        /// 添加
        /// </summary>
        public const string Add = "Add";
        /// <summary>
        /// 删除
        /// </summary>
        public const string Delete = "Delete";
        /// <summary>
        /// 更新
        /// </summary>
        public const string Update = "Update";
    }

    /// <summary>
    /// 树数据节点供树数据节点操作事件使用
    /// </summary>
    public class TreeNodeParentChildren
    {
        public VirtualTreeNodeBase Parent { get; set; }

        public VirtualTreeNodeBase Child { get; set; }
    }

    /// <summary>
    /// 自动产生唯一的id
    /// </summary>
    public static class UniqueCreater
    {
        /// <summary>
        /// Both counters share lockObj, so a call to GetId and a call to GetTreeNodeListId never
        /// run at the same time, and neither do two calls to the same method.
        /// </summary>
        private static Int64 id = 0;
        private static Object lockObj = new Object();
        private static Int64 treeNodeListId = 0;

        public static Int64 GetId()
        {
            Int64 result;

            lock (lockObj)
            {
                id++;
                // System.Int64 如果一直自增,会超过最大值，所以重头开始自增
                //Int64类型是C#中的有符号整型，最小值为-9,223,372,036,854,775,808，最大值为9,223,372,036,854,775,807。
                if (id == 0)
                    id++;
                // Worked sequence: the first call returns 1. When the counter reaches
                // 9223372036854775806 it is reset to -9223372036854775807, and that value is
                // returned, so the largest id handed out is 9223372036854775805 and Int64 never
                // overflows. Counting then continues upward through the negatives, and the id == 0
                // check skips zero, so 0 is never returned.
                if (id > 9223372036854775805)
                {
                    id = -9223372036854775807;
                }
                result = id;
            }

            return result;
        }

        public static Int64 GetTreeNodeListId()
        {
            Int64 result;

            lock (lockObj)
            {
                // Uses the same scheme as GetId but a separate counter, so a list id and a node id
                // can have the same value.
                treeNodeListId++;
                // System.Int64 如果一直自增,会超过最大值，所以重头开始自增
                //Int64类型是C#中的有符号整型，最小值为-9,223,372,036,854,775,808，最大值为9,223,372,036,854,775,807。
                if (treeNodeListId == 0)
                    treeNodeListId++;
                if (treeNodeListId > 9223372036854775805)
                {
                    treeNodeListId = -9223372036854775807;
                }
                result = treeNodeListId;
            }

            return result;
        }
    }
}
