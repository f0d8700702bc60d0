/*
 * Adapts Scene objects to VirtualTreeNodeBase nodes for a tree view. Each node keeps its source
 * object in Tag. Child nodes are built only when NodeChildren is first read, one per entry in the
 * Scene's ChildScenes, so a deep tree is expanded one level at a time. Name and IsChecked raise
 * PropertyChanged when set.
 */
using IsFitDomain.Interface;
using System.Collections;
using System.Collections.Generic;

namespace EasyBusiness
{
    public class SceneTree : VirtualTreeNodeBase
    {
        public SceneTree(object o)
        {
            Tag = o;
        }

        #region 属性
        public object Tag { get; set; }  //节点标记
        private bool m_IsChecked = false;

        public bool IsChecked
        {
            get { return m_IsChecked; }
            set
            {
                m_IsChecked = value;
                OnPropertyChanged("IsChecked");
            }
        }

        private string name;
        public string Name
        {
            get
            {
                return name;
            }
            set
            {
                name = value;
                OnPropertyChanged("Name");
            }
        }
        public override IEnumerable NodeChildren
        {
            get
            {
                // The list is built only once; later changes to the Scene's ChildScenes are not
                // reflected in nodes already built.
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

        IList<SceneTree> nodeChildren;

        /// <summary>
        /// 该节点的子集节点
        /// </summary>
        public IList<SceneTree> Children
        {
            get
            {
                // The cast succeeds because GetNodeChildren always stores a List<SceneTree>.
                return this.NodeChildren as IList<SceneTree>;
            }
        }
        #endregion

        #region 加载树，这里要根据外部对象情况加载
        /// <summary>
        /// 加载树，这里要根据外部对象情况加载
        /// </summary>
        private void GetNodeChildren()
        {
            nodeChildren = new List<SceneTree>();
            // A Tag that is not a Scene leaves an empty list, not null, so the getter does not
            // rebuild it on every read.
            if (Tag is Scene)
            {
                Scene mobj = Tag as Scene;
                if (mobj.ChildScenes != null && mobj.ChildScenes.Count > 0)
                {
                    foreach (Scene child in mobj.ChildScenes)
                    {
                        SceneTree v = new SceneTree(child);
                        // Writing the field directly sets the name without raising PropertyChanged
                        // while the children are being built.
                        v.name = child.scenename;
                        // Each child points back to this node through the base Parent.
                        v.Parent = this;
                        nodeChildren.Add(v);

                    }
                }
            }
        }
        #endregion
    }
}
