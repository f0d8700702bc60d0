/*
 * Models one node of the monitored-object and organisation tree, pairing an ObjMonitored with a
 * mixed Property collection of configuration objects and a dictionary of child nodes keyed by
 * UniqueID. The template constructor builds the ObjMonitored and, for gateway templates, a gateway
 * settings object. Assigning Monitored adds the shared TemplateOption to Property. The typed
 * accessors such as GatewayProperty and ConnectorProperty each scan Property and return the first
 * match of their type. NodeChildren feeds the tree with children ordered by Sort, which is taken
 * from the numeric Id.
 */
namespace PelreTor.Model
{
    using FenroRen.ObjM.JsObj;
    using FenroRen.ObjM.Model;
    using FenroRen.Template.Model;
    using TelsaFen;
    using PelreTor.Manager;
    using PelreTor.Model.JsObjEx;
    using IsFitDomain.Interface;
    using System;
    using System.Collections;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;

    /// <summary>
    /// 监控对象与组织关系
    /// </summary>
    public class ObjRelation : VirtualTreeNodeBase, ICloneable
    {
        /// <summary>
        /// Id must hold an integer string, because its setter converts it to the Sort value used
        /// for child ordering.
        /// </summary>
        private string id = "0";

        private string parentId = "1";

        // 监控对象与组织关系, 组
        private string name = string.Empty;

        private string displayName = string.Empty;

        /// <summary>
        /// 监控对象
        /// </summary>
        private ObjMonitored monitored;

        /// <summary>
        /// 模板参数
        /// </summary>
        private TemplateOption templateOption;

        /// <summary>
        /// Heterogeneous settings list; items are told apart by runtime type, so at most the first
        /// item of each type is reachable through the typed accessors.
        /// </summary>
        private ObservableCollection<object> _Properties = new ObservableCollection<object>();

        /// <summary>
        /// 接入代理数量
        /// </summary>
        private int intputProxyNums = 0;

        /// <summary>
        /// 缓存子级
        /// </summary>
        private ConcurrentDictionary<long, ObjRelation> children;

        /// <summary>
        /// 缓存原配置信息集合
        /// </summary>
        private List<object> oldProperty;

        /// <summary>
        /// Children and templateOption are created here, before any other constructor body runs,
        /// because the Monitored setter and the child methods use them without null checks.
        /// </summary>
        public ObjRelation()
        {
            Children = new ConcurrentDictionary<long, ObjRelation>();
            templateOption = new TemplateOption();
        }

        /// <summary>
        /// 构造对象与对象组织关系
        /// </summary>
        /// <param name="template">与对象组织模板绑定</param>
        /// <param name="relation">对象与对象关系</param>
        /// <param name="parentId">对象父ID</param>
        /// <param name="objR">需要复制属性的objR</param>
        public ObjRelation(ObjTemplate template, string relation = null, string parentId = "1", ObjRelation objR = null) : this()
        {
            // Only channel templates keep the caller's parentId; every other template is parented
            // to "1".
            if (!template.IsChannel)
            {
                parentId = "1";
            }

            JsObjInfo jsobjinfo = new JsObjInfo
            {
                templateId = template.Id,
                parentId = parentId
            };

            // Assigning through the property rather than the field adds templateOption to Property
            // and raises the change events.
            this.Monitored = new ObjMonitored(jsobjinfo, template);
            // Read back from jsobjinfo so ParentId matches what the monitored object was built
            // with, including the forced "1".
            ParentId = jsobjinfo.parentId.ToString();

            // 添加网关默认属性
            if (template.IsGateWay)
            {
                // For a gateway template, the new gateway settings start empty unless objR already
                // has a gateway item, whose ip, port, userName and pswd are copied across.
                JsGatewayInfo jsGateway = new JsGatewayInfoEx();
                if (objR != null)
                {
                    if (objR.GatewayProperty != null)
                    {
                        jsGateway.ip = objR.GatewayProperty.ip;
                        jsGateway.port = objR.GatewayProperty.port;
                        jsGateway.userName = objR.GatewayProperty.userName;
                        jsGateway.pswd = objR.GatewayProperty.pswd;
                    }
                }

                Property.Add(jsGateway);
            }
        }

        /// <summary>
        /// 缓存子级
        /// </summary>
        public ConcurrentDictionary<long, ObjRelation> Children
        {
            get
            {
                return this.children;
            }

            set
            {
                this.children = value;
            }
        }

        /// <summary>
        /// 缓存原配置信息集合
        /// </summary>
        public List<object> OldProperty
        {
            get
            {
                return this.oldProperty;
            }

            set
            {
                this.oldProperty = value;
            }
        }

        public string Id
        {
            get
            {
                return this.id;
            }

            set
            {
                this.id = value;

                // Convert.ToInt32 throws FormatException on a non-numeric Id such as "a1"; a null
                // Id gives Sort 0.
                base.Sort = Convert.ToInt32(value);
                OnPropertyChanged("Id");
            }
        }

        public string ParentId
        {
            get
            {
                return this.parentId;
            }

            set
            {
                this.parentId = value;
                OnPropertyChanged("ParentId");
            }
        }

        public string Name
        {
            get
            {
                // While Monitored is set, the getter overwrites the stored name with
                // Monitored.Name, so a value passed to the setter only shows when Monitored is
                // null.
                if (this.Monitored != null)
                {
                    this.name = this.Monitored.Name;
                }

                return this.name;
            }

            set
            {
                this.name = value;
                OnPropertyChanged("Name");
            }
        }

        public string DisplayName
        {
            get
            {
                // Computed lazily on first read; an empty string passed to the setter makes the
                // next read rebuild it from the tree.
                if (string.IsNullOrEmpty(displayName))
                {
                    SetDisplayName();
                }
                return this.displayName;
            }

            set
            {
                displayName = value;
                OnPropertyChanged("DisplayName");
            }
        }

        public ObjMonitored Monitored
        {
            get
            {
                return this.monitored;
            }

            set
            {
                // Reassigning the same instance is a no-op, so no events fire and nothing is added
                // to Property.
                if (this.monitored != value)
                {
                    this.monitored = value;
                    // The one TemplateOption instance follows the current monitored object; it is
                    // added to Property again on each assignment of a different non-null value.
                    this.templateOption.ObjMonitored = value;
                    if (value != null)
                    {
                        this.Property.Add(this.templateOption);
                    }

                    OnPropertyChanged("Monitored");
                    // Name is raised as well because its getter reads from Monitored.
                    OnPropertyChanged("Name");
                }
            }
        }

        /// <summary>
        /// 获取或设置接入代理数量
        /// </summary>
        public int InputProxyNums
        {
            get
            {
                return this.intputProxyNums;
            }

            set
            {
                this.intputProxyNums = value;
            }
        }

        public TemplateOption BasicProperty
        {
            get
            {
                foreach (var item in this.Property)
                {
                    if (item is TemplateOption)
                    {
                        return item as TemplateOption;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// 扩展属性（路由配置）
        /// </summary>
        public JsRouter ConnectorProperty
        {
            get
            {
                foreach (var item in this.Property)
                {
                    if (item is JsRouter)
                    {
                        return item as JsRouter;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// 扩展属性（网关配置）
        /// </summary>
        public JsGatewayInfo GatewayProperty
        {
            get
            {
                foreach (var item in this.Property)
                {
                    if (item is JsGatewayInfo)
                    {
                        return item as JsGatewayInfo;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// 扩展属性（SERVER配置或网关配置），获取SERVER配置扩展属性
        /// </summary>
        public object UnitProperty
        {
            get
            {
                foreach (var item in this.Property)
                {
                    // Returns whichever gateway or server item comes first in Property order.
                    if (item is JsGatewayInfo || item is JsServerInfo)
                    {
                        return item;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// 录像配置
        /// </summary>
        public JsVideoRouter VideoRouterProperty
        {
            get
            {
                foreach (var item in this.Property)
                {
                    if (item is JsVideoRouter)
                    {
                        return item as JsVideoRouter;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// 扩展属性
        /// </summary>
        public ObservableCollection<object> Property
        {
            get
            {
                return _Properties;
            }
        }

        public override IEnumerable NodeChildren
        {
            get
            {
                // Parent is set on each child every time the children are enumerated, so
                // UpdateDisplayName on a child can reach this node only after the tree has listed
                // it.
                var children = Children.Values.OrderBy(item => item.Sort).ToList();
                foreach (var obj in children)
                    obj.Parent = this;
                return children;
            }
        }

        public override void RemoveChildren(VirtualTreeNodeBase child)
        {
            ObjRelation objrelat;
            // Removes from the keyed dictionary before the base list, so NodeChildren and the base
            // class stay in step.
            Children.TryRemove(child.UniqueID, out objrelat);
            base.RemoveChildren(child);
        }

        public override void AddChildren(VirtualTreeNodeBase treeNode)
        {
            // TryAdd ignores a child whose UniqueID is already present, but the base call still
            // runs for it.
            Children.TryAdd(treeNode.UniqueID, (ObjRelation)treeNode);
            base.AddChildren(treeNode);
        }

        public void AddToChildren(ObjRelation objRelation)
        {
            // Adds to the dictionary only, without the base AddChildren step; Sort is set from Id
            // first so the child is placed correctly in NodeChildren.
            objRelation.Sort = Convert.ToInt32(objRelation.Id);
            this.Children.TryAdd(objRelation.UniqueID, objRelation);
        }

        public object Clone()
        {
            // An empty ParentId becomes "0" for the constructor; ParentId is then copied exactly
            // two lines down.
            var clone = new ObjRelation(Monitored.Template, string.Empty, ParentId == string.Empty ? "0" : ParentId);
            clone.Id = Id;
            clone.ParentId = ParentId;
            clone.Name = Name;
            // Assigning the cloned monitored object adds the clone's TemplateOption to a
            // collection that is replaced on the next line, so only the copies made below remain.
            clone.Monitored = Monitored.Clone();
            clone._Properties = new ObservableCollection<object>();
            clone.Parent = Parent;
            // Only ICloneable items are carried over, each as its own copy; other items are
            // dropped and Children is left empty.
            foreach (var obj in Property)
                if (obj is ICloneable)
                    clone.Property.Add(((ICloneable)obj).Clone());

            return clone;
        }

        /// <summary>
        /// 获取直接与本网关关系绑定的实际地址通道关系
        /// </summary>
        /// <returns></returns>
        public List<JsRecordRelationEx> GetChannelRelates()
        {
            var lstRecordRelation = new List<JsRecordRelationEx>();
            foreach (var property in Property)
            {
                if (property is JsRecordRelationEx)
                {
                    lstRecordRelation.Add(property as JsRecordRelationEx);
                }
            }

            // Camera record relations from ConfigManager are appended after this node's own items,
            // with no removal of duplicates.
            lstRecordRelation.AddRange(ConfigManager.Instance.GetCameraRecordRelation());
            return lstRecordRelation;
        }

        /// <summary>
        /// 设置显示名称
        /// </summary>
        private void SetDisplayName()
        {
            if (string.IsNullOrEmpty(displayName))
            {
                UpdateDisplayName();
            }
        }


        public void UpdateDisplayName()
        {
            if (Parent != null)
            {
                var parent = Parent as ObjRelation;
                if (parent.Monitored != null)
                {
                    // A non-server child directly under a server node, with a monitored parent, is
                    // shown as "<monitored parent name>-<own name>", for example "GW1-Cam3"; every
                    // other case uses the monitored name alone.
                    if (parent.Monitored.Template.IsServer && !Monitored.Template.IsServer && Monitored.Parent != null)
                    {
                        DisplayName = Monitored.Parent.Name + "-" + Monitored.Name;
                    }
                    else
                    {
                        DisplayName = Monitored.Name;
                    }
                }
                else
                {
                    DisplayName = Monitored.Name;
                }
            }
            else
            {
                DisplayName = Monitored.Name;
            }
        }
    }
}
