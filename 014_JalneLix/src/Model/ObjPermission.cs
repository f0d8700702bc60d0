/*
 * Wraps server permission records as nodes for the permission tree and the related-permission
 * dialog. CreatePermissionTree turns a flat list into nested Children collections, and
 * GetPermissionById and ExpandOrCollapseAllNode then walk that tree depth-first. Name, IsSelected,
 * IsExpanded and IsChecked raise PropertyChanged on every set so a bound tree view updates; Pid
 * and Permission do not notify.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using FenroRen.User.jsObj;

namespace JalneLix.Model
{
    /// <summary>
    /// 权限树节点：包装一条权限，子节点为 pid 指向它的权限
    /// </summary>
    public class ObjPermission : INotifyPropertyChanged
    {
        private string name;
        private bool isSelected;
        private bool isExpanded;
        private bool isChecked;

        /// <summary>
        /// Name and Pid are copied from the record, so later edits to either change only this
        /// wrapper; Children starts empty and is filled by CreatePermissionTree.
        /// </summary>
        public ObjPermission(JsPermission permission)
        {
            this.Permission = permission;
            this.name = permission.name;
            this.Pid = permission.pid;
            this.Children = new ObservableCollection<ObjPermission>();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public JsPermission Permission { get; private set; }

        public int PermisionId
        {
            get { return this.Permission.permissionId; }
        }

        /// <summary>
        /// 树上的上级编号（拖放时先改这里，保存前再写回 Permission.pid）
        /// </summary>
        public int Pid { get; set; }

        public string Name
        {
            get { return this.name; }
            // Raises the notification even when the new value equals the old one.
            set { this.name = value; this.Notify("Name"); }
        }

        public ObservableCollection<ObjPermission> Children { get; private set; }

        public bool IsSelected
        {
            get { return this.isSelected; }
            set { this.isSelected = value; this.Notify("IsSelected"); }
        }

        public bool IsExpanded
        {
            get { return this.isExpanded; }
            set { this.isExpanded = value; this.Notify("IsExpanded"); }
        }

        /// <summary>
        /// 关联权限窗口中是否勾选
        /// </summary>
        public bool IsChecked
        {
            get { return this.isChecked; }
            set { this.isChecked = value; this.Notify("IsChecked"); }
        }

        /// <summary>
        /// 由权限列表建树：pid 在列表中找不到的权限为顶层节点
        /// </summary>
        public static ObservableCollection<ObjPermission> CreatePermissionTree(IEnumerable<JsPermission> permissions)
        {
            ObservableCollection<ObjPermission> roots = new ObservableCollection<ObjPermission>();
            if (permissions == null)
            {
                return roots;
            }
            // Two passes: every node is created and indexed first, so a child listed before its
            // parent still finds it. A duplicate permissionId overwrites the index entry, so
            // children attach to the last node with that id, while every node is still placed in
            // the tree.
            Dictionary<int, ObjPermission> nodes = new Dictionary<int, ObjPermission>();
            List<ObjPermission> all = new List<ObjPermission>();
            foreach (JsPermission permission in permissions)
            {
                ObjPermission node = new ObjPermission(permission);
                nodes[permission.permissionId] = node;
                all.Add(node);
            }
            foreach (ObjPermission node in all)
            {
                ObjPermission parent;
                // A node whose Pid is its own id becomes a root instead of its own child. Example:
                // ids 1 (pid 0), 2 (pid 1), 3 (pid 2) give one root 1 with child 2, which holds 3;
                // children keep the input order.
                if (node.Pid != node.PermisionId && nodes.TryGetValue(node.Pid, out parent))
                {
                    parent.Children.Add(node);
                }
                else
                {
                    roots.Add(node);
                }
            }
            return roots;
        }

        /// <summary>
        /// 在树中（含各级子节点）按权限编号查找，找不到为 null
        /// </summary>
        public static ObjPermission GetPermissionById(IEnumerable<ObjPermission> permissions, int permissionId)
        {
            if (permissions == null)
            {
                return null;
            }
            // Pre-order search: a node is checked before its children, and the first match in that
            // order is returned.
            foreach (ObjPermission permission in permissions)
            {
                if (permission.PermisionId == permissionId)
                {
                    return permission;
                }
                ObjPermission found = GetPermissionById(permission.Children, permissionId);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>
        /// 展开或折叠全部节点
        /// </summary>
        public static void ExpandOrCollapseAllNode(IEnumerable<ObjPermission> permissions, bool isExpanded)
        {
            if (permissions == null)
            {
                return;
            }
            foreach (ObjPermission permission in permissions)
            {
                // Every node at every depth is set, leaves included.
                permission.IsExpanded = isExpanded;
                ExpandOrCollapseAllNode(permission.Children, isExpanded);
            }
        }

        private void Notify(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
