/*
 * Wraps monitored-object view models as virtual tree nodes and builds each level lazily. A node's
 * children are created from its object's Children the first time NodeChildren is read. After that,
 * the same list is reused.
 */
using System.Collections;
using System.Collections.Generic;
using FenroRen.ObjM.VM;
using IsFitDomain.Interface;

namespace FenroRen.ObjM.Model
{
    /// <summary>
    /// 监控对象树的节点；子节点在第一次读取时由对象的子对象生成
    /// </summary>
    public class ObjMonitoredTree : VirtualTreeNodeBase
    {
        private List<ObjMonitoredTree> nodeChildren;

        public ObjMonitoredTree(ObjMonitoredTree parent, ObjMonitoredVM monitoredVM, bool isExpanded)
        {
            this.Parent = parent;
            this.MonitoredVM = monitoredVM;
            this.HasExpanded = isExpanded;
        }

        public ObjMonitoredVM MonitoredVM { get; private set; }

        public override IEnumerable NodeChildren
        {
            get
            {
                // The list is built only once. Objects added to MonitoredVM.Children later do not
                // appear under an existing node.
                if (nodeChildren == null)
                {
                    nodeChildren = new List<ObjMonitoredTree>();
                    foreach (ObjMonitoredVM child in MonitoredVM.Children)
                    {
                        // Child nodes start collapsed and point back to this node as their parent.
                        nodeChildren.Add(new ObjMonitoredTree(this, child, false));
                    }
                }
                return nodeChildren;
            }
            set
            {
                base.NodeChildren = value;
            }
        }
    }
}
