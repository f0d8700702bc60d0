/*
 * Tree node over InspectionRoute hierarchies, raising change notifications for Tag, Name and
 * patrol state. Children are built on the first read of NodeChildren: each child route of the
 * tagged InspectionRoute is wrapped in a new RouteTree with this node as Parent. Deeper levels are
 * built only when something reads them.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using IsFitDomain.Interface;

namespace EasyBusiness
{
    public class RouteTree : VirtualTreeNodeBase
    {
        object tag = null;
        string name = null;
        RoutePatrolState m_IsBackPatrolState;

        public RouteTree(object o)
        {
            Tag = o;
        }

        /// <summary>
        /// 类中对象
        /// </summary>
        public object Tag
        {
            get { return tag; }
            set
            {
                tag = value;
                OnPropertyChanged("Tag");
            }
        }

        /// <summary>
        /// 结点名称
        /// </summary>
        public string Name
        {
            get { return name; }
            set
            {
                name = value;
                this.OnPropertyChanged("Name");
            }
        }

        /// <summary>
        /// 是否已经在后台巡检
        /// </summary>
        public RoutePatrolState IsBackPatrolState
        {
            get
            {
                return m_IsBackPatrolState;
            }
            set {
                m_IsBackPatrolState = value;
                this.OnPropertyChanged("IsBackPatrolState");
            }
        }

        /// <summary>
        /// Cache filled once by GetNodeChildren. The NodeChildren setter passes its value to the
        /// base and leaves this cache alone, so the getter keeps returning the cache.
        /// </summary>
        IList<RouteTree> nodeChildren;
        public override System.Collections.IEnumerable NodeChildren
        {
            get
            {
                if (nodeChildren == null)
                    GetNodeChildren();
                return nodeChildren;
            }
            set
            {
                base.NodeChildren = value;
            }
        }

        public IList<RouteTree> Children
        {
            get
            {
                // Null if NodeChildren is not an IList<RouteTree>. This class's getter returns the
                // cached List<RouteTree>.
                return NodeChildren as IList<RouteTree>;
            }
        }
        
        //获得当前节点下的所有子节点
        void GetNodeChildren()
        {
            nodeChildren = new List<RouteTree>();

            // Any other tag, including null, leaves an empty list, so leaf nodes report no
            // children rather than null.
            if (Tag is InspectionRoute)
            {
                InspectionRoute inspect = Tag as InspectionRoute;
                if (inspect.ChildRoutes != null && inspect.ChildRoutes.Count > 0)
                {
                    getChildRoute();
                }
            }
        }

        private void getChildRoute()
        {
            foreach (InspectionRoute inspect in (Tag as InspectionRoute).ChildRoutes)
            {
                // A child whose Tag is a Scene is skipped only when it has no child routes of its
                // own.
                if ((inspect.Tag is Scene))//点位和场景过滤
                {
                    if (inspect.ChildRoutes.Count == 0)
                        continue;
                }
                RouteTree cd = new RouteTree(inspect);
                // Writes the field directly, bypassing the Name setter, so no PropertyChanged
                // fires for the new node.
                cd.name = inspect.routename;
                cd.Parent = this;
                nodeChildren.Add(cd);
            }

        }


    }
}
