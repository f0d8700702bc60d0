/*
 * Base class for tree nodes that carry a generated UniqueID, a parent link, a depth level and a
 * lazily loaded child list. Subclasses supply the children by overriding GetChildrens. Add,
 * remove, select, expand and selection queries are reported to one OperateAction delegate as
 * TreeNodeOperater messages. The delegate's boolean result is used only for the IsSelected query.
 * PropertyChanged is raised only through the public OnPropertyChanged method.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Dynamic;
using System.Linq;

namespace IsFitDomain.Interface
{
    /// <summary>
    /// 带uniqueid的树型结构节点基类（用于节点有可能拖动的情况，直接引用节点对象会不适用）
    /// </summary>
    public class DynamicTreeNodeBase : INotifyPropertyChanged
    {

        internal class DynamicProperty
        {
            public string Name { get; set; }

            public object Value { get; set; }
        }

        /// <summary>
        /// 节点的树结构的层次
        /// </summary>
        int level = 0;

        /// <summary>
        /// Parent is reassigned by AddChildren, but Level is computed only in the constructor and
        /// is not recalculated then.
        /// </summary>
        public DynamicTreeNodeBase Parent { get; set; }

        /// <summary>
        /// 自定义节点ID
        /// </summary>
        public long UniqueID { get; set; }

        /// <summary>
        /// Level is 0 for a node built with no parent and the parent's Level plus 1 otherwise; a
        /// grandchild of a root has Level 2.
        /// </summary>
        public int Level
        {
            get
            {
                return level;
            }
            set
            {
                level = value;
            }
        }

        /// <summary>
        /// 节点的排序号
        /// </summary>
        public int Sort { get; set; }

        /// <summary>
        /// 子节点
        /// </summary>
        IList childrens = null;
        public IList Childrens
        {
            get
            {
                // GetChildrens runs on first access; if it returns null, the field stays null and
                // it runs again on every access.
                if (childrens == null)
                {
                    childrens = GetChildrens();
                }
                return childrens;
            }
        }

        public bool HasChildren
        {
            get
            {
                // The check covers the base GetChildrens, which returns null.
                if (Childrens == null)
                {
                    return false;
                }
                return Childrens.Count > 0;
            }
        }

        /// <summary>
        /// 节点操作
        /// </summary>
        public Func<TreeNodeOperater, bool> OperateAction { get; set; }

        public bool HasSelected
        {
            get
            {
                // Selection state is not stored on the node; the callback answers an IsSelected
                // query, and false is returned when no callback is set.
                if (OperateAction != null)
                {
                    TreeNodeOperater nodeOperater = new TreeNodeOperater(this, TreeNodeOperateType.IsSelected);
                    return OperateAction(nodeOperater);
                }
                return false;
            }
        }

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="parent">父</param>
        public DynamicTreeNodeBase(DynamicTreeNodeBase parent)
        {
            // UniqueID is assigned at construction and is settable, so identity survives moves
            // where references to the node would not be reliable.
            UniqueID = UniqueCreater.GetTreeNodeListId();
            Parent = parent;
            if (Parent != null)
            {
                Level = Parent.Level + 1;
            }
        }

        /// <summary>
        /// 加载子节点（无法动态扩展，属性名称、格式固定，暂时保留此扩展用于必需继承的地方）
        /// </summary>
        /// <returns></returns>
        protected virtual IList GetChildrens()
        {
            return null;
        }


        public void AddChildren(DynamicTreeNodeBase children)
        {
            // The parent link is set and the callback is told of the Add before insertion, so a
            // duplicate add still reparents the node and still fires Add.
            children.Parent = this;

            if (OperateAction != null)
            {
                TreeNodeOperater nodeOperater = new TreeNodeOperater(children, TreeNodeOperateType.Add);
                OperateAction(nodeOperater);
            }

            // Contains uses the list's equality, by reference unless overridden, so a node is
            // listed once; Childrens must not be null here, so subclasses using AddChildren must
            // return a list.
            if (!Childrens.Contains(children))
            {
                Childrens.Add(children);
            }
        }

        /// <summary>
        /// The node is detached from its parent's list, but its own Parent property is left set.
        /// </summary>
        public void Remove()
        {
            DynamicTreeNodeBase node = this;
            DynamicTreeNodeBase parent = node.Parent;
            if (parent != null)
            {
                if (parent.Childrens.Contains(node))
                {
                    parent.Childrens.Remove(node);
                }
            }

            // Remove is reported through this node's own callback, not the parent's, and fires
            // even when the node had no parent.
            if (OperateAction != null)
            {
                TreeNodeOperater nodeOperater = new TreeNodeOperater(this, TreeNodeOperateType.Remove);
                OperateAction(nodeOperater);
            }
        }

        public void Remove(long uniqueID)
        {
            var childrens = Childrens;
            // The loop runs backwards because each Remove() deletes from this same list; a forward
            // loop would skip the element after each removal.
            for (int i = childrens.Count - 1; i >= 0; i--)
            {
                // Every child with a matching UniqueID is removed, not only the first; a non-node
                // item in the list throws InvalidCastException.
                if (((DynamicTreeNodeBase)childrens[i]).UniqueID == uniqueID)
                {
                    ((DynamicTreeNodeBase)childrens[i]).Remove();
                }
            }
        }

        public void OnSelect()
        {
            if (OperateAction != null)
            {
                TreeNodeOperater nodeOperater = new TreeNodeOperater(this, TreeNodeOperateType.Selected);
                OperateAction(nodeOperater);
            }
        }

        public void OnExpander(bool isExpaned)
        {
            if (OperateAction != null)
            {
                TreeNodeOperater nodeOperater = new TreeNodeOperater(this, TreeNodeOperateType.Expanded);
                // The expanded flag travels to the callback as a boxed bool in Param.
                nodeOperater.Param = isExpaned;
                OperateAction(nodeOperater);
            }
        }

        /// <summary>
        /// Message kinds passed to OperateAction; Remove is -1, and the interaction kinds use 0x0B
        /// to 0x0D.
        /// </summary>
        public enum TreeNodeOperateType : int
        {
            /// <summary>
            /// 添加
            /// </summary>
            Add = 1,
            /// <summary>
            /// 更新
            /// </summary>
            Update = 2,
            /// <summary>
            /// 删除
            /// </summary>
            Remove = -1,

            /// <summary>
            /// 选中
            /// </summary>
            Selected = 0x0B,

            /// <summary>
            /// 展开
            /// </summary>
            Expanded = 0x0C,

            /// <summary>
            /// 是否选择
            /// </summary>
            IsSelected = 0x0D
        }

        /// <summary>
        /// This is the message handed to OperateAction; in the methods here, Param is set only for
        /// Expanded.
        /// </summary>
        public class TreeNodeOperater
        {
            public TreeNodeOperateType Type { get; set; }

            public  DynamicTreeNodeBase TreeNode { get; set; }

            public object Param { get; set; }

            public TreeNodeOperater(DynamicTreeNodeBase treeNode,TreeNodeOperateType type)
            {
                this.TreeNode = treeNode;
                this.Type = type;
            }
        }

        #region 监听属性，提供轻量级绑定

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// This method is public, so outside code can raise change notifications for this node.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            if(PropertyChanged!=null)
            { 
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
 
        #endregion
    }
}
