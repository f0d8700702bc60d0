/*
 * Builds and serves tree views of monitored objects for the alarm display on top of the object
 * cache held by ObjCfgManager.Instance. Init first calls Init on each cached object's alarm
 * view-model extension, then rebuilds the root lists PEObjTrees and PEDoorsTrees; the lookup
 * methods walk PEObjTrees recursively, either by exact id or by id/name substring. ObjStationViews
 * separately builds a station-only hierarchy from ObjWorthViews on first read and keeps it.
 * PEObjTrees is empty and PEDoorsTrees is null until Init has run.
 */
using LanmeRix.ObjM.Model;
using LanmeRix.ObjM.VM;
using FenroRen.ObjM;
using FenroRen.ObjM.Manager;
using FenroRen.ObjM.VM;
using FenroRen.Template.Extend;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace LanmeRix.ObjM.Manager
{
    public class AlarmObjCfgManager:FenroRen.ManagerBase.ManagerRemote
    {
        /// <summary>
        /// Single shared instance, created eagerly by the static field initializer.
        /// </summary>
        public static AlarmObjCfgManager Instance
        {
            get { return AlarmObjCfgManager._Instance; }
        }
        private static AlarmObjCfgManager _Instance = new AlarmObjCfgManager();

        /// <summary>
        /// 对象监测树
        /// </summary>
        ObservableCollection<AlarmObjMonitoredTree> peObjTrees;
        /// <summary>
        /// Root nodes of the monitored-object tree; BuildMonitorTree replaces the whole collection,
        /// and the setter raises the change notification through the base class's Notify.
        /// </summary>
        public ObservableCollection<AlarmObjMonitoredTree> PEObjTrees
        {
            get { return peObjTrees; }
            set
            {
                peObjTrees = value;
                Notify("PEObjTrees");
            }
        }

        ObservableCollection<AlarmObjMonitoredTree> peDoorsTrees;
        /// <summary>
        /// Stays null until Init runs, because the constructor only creates PEObjTrees; it is
        /// filled with new nodes over the same view-models that PEObjTrees uses.
        /// </summary>
        public ObservableCollection<AlarmObjMonitoredTree> PEDoorsTrees
        {
            get { return peDoorsTrees; }
            set
            {
                peDoorsTrees = value;
                Notify("PEDoorsTrees");
            }
        }

        /// <summary>
        /// An empty list here lets FindObjTree, FindObjTrees and GetFirstMonitoredVM return null or
        /// an empty result before Init instead of failing.
        /// </summary>
        public AlarmObjCfgManager()
        {
            this.PEObjTrees = new ObservableCollection<AlarmObjMonitoredTree>();
        }
        /// <summary>
        /// Extensions are initialized before the trees are built so that nodes wrap ready
        /// view-models; the direct cast throws if an extension is not an AlarmObjMonitoredVM, and
        /// the method returns true whenever it completes.
        /// </summary>
        public bool Init()
        {
            foreach (FenroRen.ObjM.VM.ObjMonitoredVM item in ObjCfgManager.Instance.ObjWorthCache.Values)
            {
                if (item.ExtBusinessInterface != null)
                {
                    ((LanmeRix.ObjM.VM.AlarmObjMonitoredVM)item.ExtBusinessInterface).Init();
                }
            }
            this.BuildMonitorTree();
            return true;
        }
        /// <summary>
        /// Returns null both when the id is not cached and when the cached object's extension is
        /// not an AlarmObjMonitoredVM.
        /// </summary>
        public AlarmObjMonitoredVM GetObjVM(string objId)
        {
            if (ObjCfgManager.Instance.ObjWorthCache.ContainsKey(objId))
            {
                return ObjCfgManager.Instance.ObjWorthCache[objId].ExtBusinessInterface as AlarmObjMonitoredVM;
            }
            return null;
        }
        public AlarmObjMonitoredTree FindObjTree(string objId)
        {
            return FindObjTree((IEnumerable)this.PEObjTrees, objId);
        }

        /// <summary>
        /// Depth-first pre-order search: a node's children are searched only when the node itself
        /// does not match, and the first match ends the walk; null means no node at any depth has
        /// that id.
        /// </summary>
        public AlarmObjMonitoredTree FindObjTree(IEnumerable lstSource, string objId)
        {
            foreach (AlarmObjMonitoredTree item in lstSource)
            {
                if (item.ObjAlarmVM.ObjM.Id == objId)
                {
                    return item;
                }
                else if (item.HasChildren)
                {
                    AlarmObjMonitoredTree result = FindObjTree(item.NodeChildren, objId);
                    if (result != null)
                    {
                        return result;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// 根据标识或名称查找
        /// </summary>
        /// <param name="codeOrName"></param>
        public List<AlarmObjMonitoredTree> FindObjTrees(string codeOrName)
        {
            List<AlarmObjMonitoredTree> lstResult = new List<AlarmObjMonitoredTree>();
            FindObjByCode(lstResult, this.PEObjTrees,codeOrName);
            return lstResult;
        }
        private void FindObjByCode(List<AlarmObjMonitoredTree> lstResult, IEnumerable lstSource, string codeOrName)
        {
            foreach (AlarmObjMonitoredTree item in lstSource)
            {
                if (item.ObjAlarmVM.ObjM.Id.Contains(codeOrName) || item.ObjAlarmVM.ObjM.Name.Contains(codeOrName))
                {
                    lstResult.Add(item);
                }
                // Children are searched even when the parent matched, so a parent and its
                // descendants can all appear in the result.
                if (item.HasChildren)
                {
                    FindObjByCode(lstResult, item.NodeChildren, codeOrName);
                }
            }
        }
        /// <summary>
        /// 构建监测对象视图
        /// </summary>
        public ObservableCollection<AlarmObjMonitoredTree> BuildMonitorTreeItem()
        {
            //构建监测树
            ObservableCollection<AlarmObjMonitoredTree> lstTrees = new ObservableCollection<AlarmObjMonitoredTree>();

            // Only root nodes are created: objects with no parent id, then the objects returned by
            // GetWorthParentNoExsitObj; each node gets null as its second constructor argument.
            List<FenroRen.ObjM.VM.ObjMonitoredVM> lstWorthParentNotExsitObj = ObjCfgManager.Instance.GetWorthParentNoExsitObj();

            //构建监测树
            foreach (FenroRen.ObjM.VM.ObjMonitoredVM item in ObjCfgManager.Instance.ObjWorthCache.Values)
            {
                // ParentId "0", "" or null all count as a root, while "12" does not; the direct
                // cast throws for any other extension type.
                if (item.Model.ParentId == "0" || string.IsNullOrEmpty(item.Model.ParentId))
                {
                    if (item.ExtBusinessInterface != null)
                    {
                        lstTrees.Add(new AlarmObjMonitoredTree((LanmeRix.ObjM.VM.AlarmObjMonitoredVM)item.ExtBusinessInterface, null));
                    }
                }
            }
            // A null list just leaves out the second group; in this group extensions of another
            // type are skipped by the as-cast instead of throwing.
            if (lstWorthParentNotExsitObj != null)
            {
                foreach (FenroRen.ObjM.VM.ObjMonitoredVM item in lstWorthParentNotExsitObj)
                {
                    if (item.ExtBusinessInterface != null)
                    {
                        AlarmObjMonitoredVM tmp = item.ExtBusinessInterface as AlarmObjMonitoredVM;
                        if (tmp != null)
                        {
                            lstTrees.Add(new AlarmObjMonitoredTree(item.ExtBusinessInterface as AlarmObjMonitoredVM, null));
                        }
                    }
                }
            }
            return lstTrees;
        }
        /// <summary>
        /// 构建监测对象视图
        /// </summary>
        public ObservableCollection<AlarmObjMonitoredTree> BuildDoorsTreeItem()
        {
            //构建监测树
            ObservableCollection<AlarmObjMonitoredTree> lstTrees = new ObservableCollection<AlarmObjMonitoredTree>();

            // Uses the same selection rules as BuildMonitorTreeItem but returns a separate
            // collection of new node objects.
            List<FenroRen.ObjM.VM.ObjMonitoredVM> lstWorthParentNotExsitObj = ObjCfgManager.Instance.GetWorthParentNoExsitObj();

            //构建监测树
            foreach (FenroRen.ObjM.VM.ObjMonitoredVM item in ObjCfgManager.Instance.ObjWorthCache.Values)
            {
                if (item.Model.ParentId == "0" || string.IsNullOrEmpty(item.Model.ParentId))
                {
                    if (item.ExtBusinessInterface != null)
                    {
                        lstTrees.Add(new AlarmObjMonitoredTree((LanmeRix.ObjM.VM.AlarmObjMonitoredVM)item.ExtBusinessInterface, null));
                    }
                }
            }
            if (lstWorthParentNotExsitObj != null)
            {
                foreach (FenroRen.ObjM.VM.ObjMonitoredVM item in lstWorthParentNotExsitObj)
                {
                    if (item.ExtBusinessInterface != null)
                    {
                        AlarmObjMonitoredVM tmp = item.ExtBusinessInterface as AlarmObjMonitoredVM;
                        if (tmp != null)
                        {
                            lstTrees.Add(new AlarmObjMonitoredTree(item.ExtBusinessInterface as AlarmObjMonitoredVM, null));
                        }
                    }
                }
            }
            return lstTrees;
        }
        /// <summary>
        /// 构建监测视图树
        /// </summary>
        private void BuildMonitorTree()
        {
            //构建监测树
            this.PEObjTrees = BuildMonitorTreeItem();

            // Assigned through the property, so a PEDoorsTrees change notification is raised.
            this.PEDoorsTrees = BuildDoorsTreeItem();
            // Raises the PEObjTrees notification again after both trees are in place.
            this.Notify("PEObjTrees");
        }
        /// <summary>
        /// Returns the first root's view-model, or null when the tree is empty, including before
        /// Init.
        /// </summary>
        public AlarmObjMonitoredVM GetFirstMonitoredVM()
        {
            if (this.PEObjTrees.Count>0)
            {
                AlarmObjMonitoredTree objAlarmTree = this.PEObjTrees[0];
                return objAlarmTree.ObjAlarmVM;
            }
            return null;
        }

        List<ObjMonitoredStationTree> _ObjStationViews;
        /// <summary>
        /// Built once on first read and then cached; later changes to ObjWorthViews do not show up.
        /// Roots are station-template objects with no parent model.
        /// </summary>
        public List<ObjMonitoredStationTree> ObjStationViews
        {
            get
            {
                if (_ObjStationViews == null)
                {
                    _ObjStationViews = new List<ObjMonitoredStationTree>();
                    foreach (FenroRen.ObjM.VM.ObjMonitoredVM item in ObjCfgManager.Instance.ObjWorthViews)
                    {
                        if (item.Model.Template.IsStation()
                            && item.Model.Parent == null)
                        {
                            ObjMonitoredStationTree objStation = new ObjMonitoredStationTree(item);
                            _ObjStationViews.Add(objStation);
                        }
                    }
                    foreach (ObjMonitoredStationTree item in _ObjStationViews)
                    {
                        CreateChildren(item);
                    }
                }
                return _ObjStationViews;
            }
        }

        /// <summary>
        /// Recursion descends only into children whose template is a station, so a non-station
        /// child is skipped together with its whole subtree: for station A → device B → station C,
        /// C is never added under A.
        /// </summary>
        private void CreateChildren(ObjMonitoredStationTree objStation)
        {
            if (objStation.objVM.Children.Count > 0)
            {
                foreach (ObjMonitoredVM item in objStation.objVM.Children)
                {
                    if (item.Model.Template.IsStation())
                    {
                        ObjMonitoredStationTree objItem = new ObjMonitoredStationTree(item);
                        objStation.Children.Add(objItem);
                        objItem.Parent = objStation;
                        CreateChildren(objItem);
                    }
                }
            }
        }

    }
}
