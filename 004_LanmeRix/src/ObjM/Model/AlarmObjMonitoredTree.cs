/*
 * Builds a tree of monitored objects that shows only area and station view models and creates each
 * node's children when they are first read. Each node wraps an AlarmObjMonitoredVM, takes its Name
 * from the wrapped ObjM, and keeps its parent link from the constructor. On the first read of
 * NodeChildren, the node walks the wrapped object's children, keeps those that are areas or
 * stations, and orders them by Sort.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using IsFitDomain.Interface;
using LanmeRix.ObjM.VM;
using FenroRen.ObjM.VM;
using FenroRen.ObjM.Extend;


namespace LanmeRix.ObjM.Model
{
    /// <summary>
    /// 报警对象显示树
    /// 仅显示区域站点
    /// </summary>
    public class AlarmObjMonitoredTree : VirtualTreeNodeBase
    {
        private String name;

        /// <summary>
        /// Source of both Name and the children; the constructor reads objVM.ObjM.Name, so objVM
        /// and its ObjM must be non-null.
        /// </summary>
        public AlarmObjMonitoredVM ObjAlarmVM { get; set; }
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
        /// 获取子元素连接
        /// </summary>
        public override System.Collections.IEnumerable NodeChildren
        {
            get
            {
                // The list is built only once, so children added to ObjM.Children after the first
                // read do not appear in this node.
                if (nodeChildren == null)
                {
                    GetNodeChildren();
                }
                return nodeChildren;
            }
            set
            {
                base.NodeChildren = value;
            }
        }

        private IList<AlarmObjMonitoredTree> nodeChildren = null;

        /// <summary>
        /// 构造函数（建立对象监控树）
        /// </summary>
        public AlarmObjMonitoredTree(AlarmObjMonitoredVM objVM, AlarmObjMonitoredTree pObjTree)
        {
            ObjAlarmVM = objVM;
            this.Parent = pObjTree;
            this.Name = objVM.ObjM.Name;
            this.PropertyChanged += new PropertyChangedEventHandler(PEObjMonitoredTree_PropertyChanged);
        }

        private void GetNodeChildren()
        {
            nodeChildren = new List<AlarmObjMonitoredTree>();
            if (ObjAlarmVM.ObjM.Children != null)
            {
                foreach (ObjMonitoredVM vm in ObjAlarmVM.ObjM.Children)
                {
                    //如果是区域或站点
                    var objAlarmVM = vm.ExtBusinessInterface as AlarmObjMonitoredVM;
                    // A child whose extension is not an AlarmObjMonitoredVM, or is one but neither
                    // an AreaVM nor a StationVM, is skipped, and so is its whole subtree.
                    if (objAlarmVM != null && (objAlarmVM is AreaVM || objAlarmVM is StationVM))
                    {
                        nodeChildren.Add(new AlarmObjMonitoredTree(objAlarmVM, this));
                    }
                }
            }

            // OrderBy is a stable sort, so children with equal Sort keep their source order; for
            // example, A(2), B(1), C(2) become B, A, C.
            nodeChildren = nodeChildren
                 .OrderBy(item => item.Sort)
                 .ToList();
        }

        #region 属性修改事件
        /// <summary>
        /// 属性修改事件
        /// </summary>
        private void PEObjMonitoredTree_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }
        #endregion

    }
}
