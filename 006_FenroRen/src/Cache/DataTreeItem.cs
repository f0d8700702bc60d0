/*
 * Tree node for the data-source trees. For a monitored object, the constructor builds the whole
 * subtree at once: each child is filtered by its template through Belongs for the given tree type.
 * The same Children list is handed to the base class as its node children. IsChecked and
 * IsSelected raise change notifications only when the value actually changes.
 */
using System;
using System.Collections.Generic;
using FenroRen.ObjM.VM;
using FenroRen.Template.Extend;
using FenroRen.Template.Model;
using IsFitDomain.Interface;
using Newtonsoft.Json;

namespace FenroRen.Cache
{
    /// <summary>
    /// 数据源树节点。数据对象是监控对象时，按树的种类由其子对象生成子节点；
    /// 其他数据对象（告警类型、用户组……）的子节点由调用者添加。
    /// </summary>
    public class DataTreeItem : VirtualTreeNodeBase
    {
        private bool isChecked;
        private bool isSelected;

        public DataTreeItem(DataTreeItem parent, string id, string name, object objSource, DataTreeType dataTreeType)
        {
            this.Parent = parent;
            this.Id = id;
            this.Name = name;
            this.ObjSource = objSource;
            this.DataTreeType = dataTreeType;
            this.Children = new List<DataTreeItem>();
            // Base NodeChildren and Children are one list, so nodes that callers add to Children
            // later also appear in the tree control.
            base.NodeChildren = this.Children;

            ObjMonitoredVM objVM = objSource as ObjMonitoredVM;
            if (objVM != null)
            {
                foreach (ObjMonitoredVM child in objVM.Children)
                {
                    // Recursive: each accepted child builds its own subtree with the same tree
                    // type. A rejected child is dropped together with all its descendants, even
                    // those that would pass.
                    if (Belongs(child.Model.Template, child, dataTreeType))
                    {
                        this.Children.Add(new DataTreeItem(this, child.Id, child.Name, child, dataTreeType));
                    }
                }
            }
        }

        public string Id { get; set; }

        public string Name { get; set; }

        /// <summary>
        /// 数据对象（ObjMonitoredVM、DataItem、JsUserGroup……）；复制节点时不随 JSON 复制
        /// </summary>
        [JsonIgnore]
        public object ObjSource { get; set; }

        public DataTreeType DataTreeType { get; private set; }

        /// <summary>
        /// The parent is stored in the base class; reading returns null when the base parent is not
        /// a DataTreeItem.
        /// </summary>
        [JsonIgnore]
        public new DataTreeItem Parent
        {
            get { return base.Parent as DataTreeItem; }
            set { base.Parent = value; }
        }

        public List<DataTreeItem> Children { get; private set; }

        /// <summary>
        /// 树控件显示的子节点，与 Children 是同一列表
        /// </summary>
        [JsonIgnore]
        public new List<DataTreeItem> NodeChildren
        {
            get { return this.Children; }
        }

        public bool IsChecked
        {
            get { return isChecked; }
            set
            {
                if (isChecked != value)
                {
                    isChecked = value;
                    OnPropertyChanged("IsChecked");
                }
            }
        }

        public bool IsSelected
        {
            get { return isSelected; }
            set
            {
                if (isSelected != value)
                {
                    isSelected = value;
                    OnPropertyChanged("IsSelected");
                }
            }
        }

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// 子对象是否进入这种树（按模板类别，同 DataSourceCache.FindFirstArea）：区域、站点作为容器
        /// 进入除 Area 外的对象树，Area 只收区域
        /// </summary>
        private static bool Belongs(ObjTemplate template, ObjMonitoredVM objVM, DataTreeType dataTreeType)
        {
            // A template counts as an area if it is any of the four administrative levels or its
            // Catalog is AREA in any letter case.
            bool isArea = template.IsCountry() || template.IsProvince() || template.IsCity() || template.IsDistrict()
                || string.Equals(template.Catalog, "AREA", StringComparison.OrdinalIgnoreCase);
            // Area and Device trees are decided here: Area takes only areas, Device takes every
            // child.
            switch (dataTreeType)
            {
                case DataTreeType.Area:
                    return isArea;
                case DataTreeType.Device:
                    return true;
            }
            // In every other tree, areas and stations pass as containers so that the leaves below
            // them can be reached.
            if (isArea || template.IsStation())
            {
                return true;
            }
            switch (dataTreeType)
            {
                case DataTreeType.Video:
                    return objVM.HasStreamMete;
                case DataTreeType.Power:
                    return template.IsPower();
                case DataTreeType.FourGCamera:
                    // Made case-insensitive by ToUpper; for example, a Catalog of 4g-cam contains
                    // 4G and passes.
                    return template.Catalog != null && template.Catalog.ToUpper().Contains("4G");
                case DataTreeType.FaceNvr:
                    return template.IsNVR();
                case DataTreeType.FSU:
                    return template.IsFSU();
            }
            // Tree types not listed above return false, so such trees hold only areas and
            // stations.
            return false;
        }
    }
}
