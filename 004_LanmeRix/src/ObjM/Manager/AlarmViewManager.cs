/*
 * Keeps the client-side model of alarm views: hierarchical nodes stored on the server as user
 * parameters of type "alarmView". Locally they are mirrored as a dictionary by id, a flat
 * view-model list and an observable tree. Init rebuilds all three from the server:
 * GetAlarmViewFromSvr fills the dictionary, BuildMonitoredTree creates the roots, and
 * AddTreeChildren attaches descendants recursively. Add and delete go to the server first through
 * UserManager and change the local copies only on success; the parent's Children id list is then
 * rewritten and saved so the stored hierarchy matches the tree. Alarm levels and alarm types are
 * built lazily on first read.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using LanmeRix.ObjM.Model;
using FenroRen.ManagerBase;
using FenroRen.ObjM.Manager;
using GARNOVIA.Common;
using FenroRen.ObjM.JsObj;
using LanmeRix.ObjM.JsObj;
using LanmeRix.ObjM.VM;
using FenroRen.ObjM.Extend;
using FenroRen.User.Mananager;
using FenroRen.User.jsObj;
using TelsaFen.Common;

namespace LanmeRix.ObjM.Manager
{
    /// <summary>
    /// Single shared instance reached through Instance; all state lives in instance fields, so
    /// every caller sees the same dictionary, list and tree.
    /// </summary>
    public class AlarmViewManager : ManagerRemote
    {
        private static AlarmViewManager _Instance = new AlarmViewManager();
        public static AlarmViewManager Instance
        {
            get { return AlarmViewManager._Instance; }
        }
        /// <summary>
        /// Node selected in the view tree. Nothing in this class assigns it; AddAlarmViewRuleSvr
        /// reads it to decide where a new view is attached, and a null value makes the new view a
        /// root.
        /// </summary>
        public AlarmViewTree currentAlarmView = null;

        /// <summary>
        /// Calling this again empties the local dictionary, view-model list and tree, then rebuilds
        /// them from the server.
        /// </summary>
        public void Init()
        {
            BuildMonitoredTree();

        }

        #region 告警视图
        private CollectionVMBase<AlarmViewVM> _PEAlarmViewVMs;
        /// <summary>
        /// Every stored alarm view, including non-root ones, keyed by its server id.
        /// AddTreeChildren resolves child ids through it, so it must be filled before the tree is
        /// built.
        /// </summary>
        private Dictionary<string, JsAlarmView> _dictJsAlarmView;
        private TREETYPE _CurrentTreeType;
        public CollectionVMBase<AlarmViewVM> PEAlarmViewVMs { get => _PEAlarmViewVMs; set => _PEAlarmViewVMs = value; }
        public Dictionary<string, JsAlarmView> dictJsAlarmView { get => _dictJsAlarmView; set => _dictJsAlarmView = value; }
        public TREETYPE CurrentTreeType { get => _CurrentTreeType; set => _CurrentTreeType = value; }
        #endregion
        #region 对放暑机LIST
        ObservableCollection<AlarmLevelVM> _PEAlarmLevels;

        public ObservableCollection<AlarmLevelVM> PEAlarmLevels
        {
            // Built on first read with four entries, levels One to Four, each with its flag false
            // and its name taken from the language service. A value set through the setter is
            // returned as is; setting null makes the next read rebuild the defaults.
            get
            {
                if (_PEAlarmLevels == null)
                {
                    _PEAlarmLevels = new ObservableCollection<AlarmLevelVM>();
                    AlarmLevelVM red = new AlarmLevelVM(new JsAlarmLevel(IsFitLanguageService.GetString("LNG_PrimaryAlarm"), ALARMLEVEL.One, false));
                    AlarmLevelVM yellow = new AlarmLevelVM(new JsAlarmLevel(IsFitLanguageService.GetString("LNG_SecondLevelAlarm"), ALARMLEVEL.Two, false));
                    AlarmLevelVM orange = new AlarmLevelVM(new JsAlarmLevel(IsFitLanguageService.GetString("LNG_ThreeLevelAlarm"), ALARMLEVEL.Three, false));
                    AlarmLevelVM blue = new AlarmLevelVM(new JsAlarmLevel(IsFitLanguageService.GetString("LNG_FourLevelAlarm"), ALARMLEVEL.Four, false));
                    _PEAlarmLevels.Add(red);
                    _PEAlarmLevels.Add(yellow);
                    _PEAlarmLevels.Add(orange);
                    _PEAlarmLevels.Add(blue);
                }
                return _PEAlarmLevels;
            }
            set
            {
                _PEAlarmLevels = value;
            }
        } 
        #endregion

        #region 布放区域LIST
        ObservableCollection<AlarmTypeTree> _PEAlarmTypes;

        ObservableCollection<AlarmViewTree> _peAlarmViewTrees;

        public ObservableCollection<AlarmTypeTree> PEAlarmTypes
        {
            get
            {
                // Filled on first read only, so later changes to the alarm type cache are not seen
                // until the setter assigns a new collection or null.
                if (_PEAlarmTypes == null)
                {
                    _PEAlarmTypes = new ObservableCollection<AlarmTypeTree>();
                    InitAlarmType();
                }
                return _PEAlarmTypes;
            }
            set
            {
                _PEAlarmTypes = value;
            }
        }


        /// <summary>
        /// Depth-first pre-order search over each root and its descendants, returning the first
        /// node whose model id matches, or null. Example: roots A (children B, C) and D; looking
        /// for C visits A, B, then C and stops before reaching D.
        /// </summary>
        public AlarmViewTree GetTreeNodeById(string id)
        {
            AlarmViewTree nod;
            foreach (var n in PEAlarmViewTrees)
            {
                nod = SearchChild(id, n);
                if (nod != null)
                {
                    return nod;
                }
            }
            return null;
        }
        /// <summary>
        /// Compares against node.AVPEVM.Model.id, so each visited node needs a view model and a
        /// model; a null node yields null.
        /// </summary>
        private AlarmViewTree SearchChild(string id, AlarmViewTree node)
        {
            if (node == null)
            {
                return null;
            }
            else if (node.AVPEVM.Model.id == id)
            {
                return node;
            }
            else
            {
                if (node.NodeChildren != null && node.NodeChildren.Count > 0)
                {
                    AlarmViewTree tt;
                    foreach (AlarmViewTree vm in node.NodeChildren)
                    {
                        tt = SearchChild(id, vm);
                        if (tt!=null)
                        return tt;
                    }
                }
                return null;
            }
        }
        private void InitAlarmType()
        {
            AlarmTypeTree tm;
            // Only cache entries with a non-null ObjSource become nodes, and the as cast leaves
            // mete null when ObjSource is of another type.
            foreach (var alarm in FenroRen.Cache.DataSourceCache.AlarmTypes)
            {
                if (alarm.ObjSource!=null)
                {
                    tm = new AlarmTypeTree();
                    tm.mete = alarm.ObjSource as FenroRen.Cache.alarmTypes;
                    _PEAlarmTypes.Add(tm);
                }
            }
        }

        /// <summary>
        /// 告警视图树
        /// </summary>
        public ObservableCollection<AlarmViewTree> PEAlarmViewTrees
        {
            get
            {
                if (_peAlarmViewTrees == null)
                {
                    _peAlarmViewTrees = new ObservableCollection<AlarmViewTree>();
                }
                return _peAlarmViewTrees;
            }
            set
            {
                // Assigning a new collection raises change notification for PEAlarmViewTrees,
                // while the lazy creation in the getter does not.
                _peAlarmViewTrees = value;
                Notify("PEAlarmViewTrees");
            }
        }
        #endregion

        #region 公共方法
        #region 初始化视图树
        private List<JsAlarmView> GetAlarmViewFromSvr()
        {
             // QueryUserParams fills Result with the deserialized views and ids with their server
             // ids at the same positions. Each view's id is then overwritten with its server id,
             // so later lookups and edits use that id.
             List<JsAlarmView> Result = new List<JsAlarmView>();
            List<string> ids = new List<string>();
            // The dictionary and the root list are emptied first, so a repeated load keeps no
            // stale entries.
            if(dictJsAlarmView == null)
            {
                dictJsAlarmView = new Dictionary<string, JsAlarmView>();
            }
            else
            {
                dictJsAlarmView.Clear();
            }
            PEAlarmViewTrees.Clear();
            UserManager.Instance.QueryUserParams<JsAlarmView>("alarmView", Result,ids);

            for (int i =0;i<Result.Count;i++)
            {
                Result[i].id= ids[i];
                // Dictionary.Add throws when the same id comes back twice.
                dictJsAlarmView.Add(ids[i], Result[i]);
            }
            return Result;
        }
        /// <summary>
        /// 构建设备树
        /// </summary>
        private void BuildMonitoredTree()
        {
            if (PEAlarmViewVMs == null)
            {
                PEAlarmViewVMs = new CollectionVMBase<AlarmViewVM>();
            }
            else
            {
                PEAlarmViewVMs.Clear();
            }
            List<JsAlarmView> alarmView = GetAlarmViewFromSvr();

            // With no stored views, the tree gets one placeholder root group with id "0".
            // AddAlarmViewRuleSvr treats a model id of "0" as not yet saved.
            if(alarmView.Count<=0)
            {
                PEAlarmViewTrees.Add(new AlarmViewTree(new AlarmViewVM(new JsAlarmView { NodeName = IsFitLanguageService.GetString("LNG_FullAlarm"), nodeType = NODE_TYPE.NODE_GROUP, id = "0" }),null));
            }
            else
            {
                foreach (var vm in alarmView)
                {
                    // Only views with a null or empty ParentId become roots; every other view is
                    // reached from its root through AddTreeChildren.
                    if (string.IsNullOrEmpty(vm.ParentId))
                    {
                        PEAlarmViewTrees.Add(new AlarmViewTree(new AlarmViewVM(vm), null));
                    }
                }

                foreach (var node in PEAlarmViewTrees)
                {
                     AddTreeChildren(node, alarmView);
                }
            }

           
        }
        /// <summary>
        /// 根据ParentId构造孩子结构
        /// </summary>
        /// <param name="viewtree"></param>
        private void AddTreeChildren(AlarmViewTree viewtree, List<JsAlarmView> alarmView)
        {
            // Children are attached in two passes. The first takes each id in the node's own
            // Children list that exists in the dictionary; the second takes any view whose
            // ParentId names this node but is not yet among its NodeChildren. Each attached node
            // is expanded recursively. A node whose Children list is null gets neither pass.
            List<string> children = viewtree.AVPEVM.Model.Children;
            if (children != null)
            {
                AlarmViewTree ntemp;
                foreach (string id in children)
                {
                    // Ids that have no stored view are skipped.
                    if (dictJsAlarmView.ContainsKey(id))
                    {
                        ntemp = new AlarmViewTree(new AlarmViewVM(dictJsAlarmView[id]), viewtree);
                        AddTreeChildren(ntemp, alarmView);
                    }
                }

                bool b;
                foreach (var v in alarmView)
                {
                    if (v.ParentId == viewtree.AVPEVM.Model.id)
                    {
                        b = false;
                        // Scans the children already attached, so a view that is listed in
                        // Children and also points here by ParentId is added only once.
                        foreach (var av in viewtree.NodeChildren)
                        {
                            if (av.AVPEVM.Model.id == v.id)
                            {
                                b = true;
                                break;
                            }
                        }
                        if (!b)
                        {
                            ntemp = new AlarmViewTree(new AlarmViewVM(v), viewtree);
                            AddTreeChildren(ntemp, alarmView);
                            // The view found by ParentId is recorded in the parent's Children list
                            // and the parent is saved, so the stored hierarchy lists it from then
                            // on. Children is non-null here because of the check at the top.
                            viewtree.AVPEVM.Model.Children.Add(v.id);
                            EditObjToClient(viewtree.AVPEVM.Model.id, viewtree.AVPEVM.Model, "alarmView", viewtree.AVPEVM.Model.NodeName);
                        }
                    }
                }
            }
        }
        #endregion
        /// <summary>
        /// 添加区域方案
        /// </summary>
        /// <param name="aViewVM"></param>
        /// <returns></returns>
        public bool AddAlarmViewRuleSvr(AlarmViewVM aViewVM)
        {
            // Only creates new views: a model whose id is empty, whitespace or "0" is saved. Any
            // other id, or a null view model or model, returns false and changes nothing.
            if (aViewVM != null && aViewVM.Model != null)
            {
                if ( string.IsNullOrWhiteSpace(aViewVM.Model.id)|| aViewVM.Model.id=="0")
                {
                    // 新建对象
                    string id = aViewVM.Model.id;
                    AlarmViewTree currentNode = Instance.currentAlarmView;
                    if (currentNode!=null)
                    {
                        // The new view's ParentId is the node it hangs under below: the current
                        // node unless that is a plain group, else the nearest alarm-view group
                        // ancestor, or it stays unchanged when there is none.
                        if (currentNode.nodeType != NODE_TYPE.NODE_GROUP)
                        {
                            aViewVM.Model.ParentId = currentNode.AVPEVM.Model.id;
                        }
                        else
                        {
                            if (GetGroup(currentNode) != null)
                            {
                                aViewVM.Model.ParentId = GetGroup(currentNode).AVPEVM.Model.id;
                            }
                        }
                    }
                    
                    // The server assigns the id: AddObjToClient sends the model as JSON and writes
                    // the returned instance id back through ref. On failure nothing local changes
                    // and false is returned.
                    if (AddObjToClient(ref id, aViewVM.Model, "alarmView", aViewVM.Model.NodeName))
                    {
                        aViewVM.Model.id = id;
                        // Dictionary.Add throws if the returned id is already present.
                        Instance.dictJsAlarmView.Add( id,  aViewVM.Model);
                        if (PEAlarmViewVMs == null)
                        {
                            PEAlarmViewVMs = new CollectionVMBase<AlarmViewVM>();
                        }
                        // The flat list gets a new view model around the same model object, while
                        // the tree below uses aViewVM itself.
                        PEAlarmViewVMs.Add(new AlarmViewVM(aViewVM.Model));

                        //修改视图管理数
                        AlarmViewTree newsub;
                        AlarmViewTree parent = Instance.currentAlarmView;
                        // Tree placement mirrors the ParentId choice above. Under a group node,
                        // the new node hangs from the nearest node_branch ancestor found by
                        // GetGroup; under any other node it hangs from that node; with no selected
                        // node it becomes a root.
                        if (parent != null && parent.nodeType == NODE_TYPE.NODE_GROUP)
                        {
                            newsub = new AlarmViewTree(aViewVM, GetGroup(parent));
                        }
                        else
                        {
                            newsub = new AlarmViewTree(aViewVM, parent) ;
                        }

                        if (parent == null)
                        {
                            Instance.PEAlarmViewTrees.Add(newsub);
                        }
                        else
                        {
                            if (parent.nodeType == NODE_TYPE.NODE_GROUP)
                            {
                                AlarmViewTree group = GetGroup(parent);
                                // The ancestor's Children list gets the new id, created if
                                // missing, and the ancestor is saved. With no such ancestor, the
                                // new node is added to the roots instead.
                                if (group != null)
                                {
                                    if (group.AVPEVM.Model.Children == null)
                                    {
                                        group.AVPEVM.Model.Children = new List<string>();
                                    }
                                    group.AVPEVM.Model.Children.Add(aViewVM.Model.id);
                                    EditObjToClient(group.AVPEVM.Model.id, group.AVPEVM.Model, "alarmView", group.AVPEVM.Model.NodeName);
                                }
                                else
                                {
                                    Instance.PEAlarmViewTrees.Add(newsub);
                                }
                            }
                            else
                            {
                                // currentNode holds the same selected node as parent. It receives
                                // the new id in its Children list, created if missing, and is
                                // saved to the server.
                                if (currentNode.AVPEVM.Model.Children == null)
                                {
                                    currentNode.AVPEVM.Model.Children = new List<string>();
                                }
                                currentNode.AVPEVM.Model.Children.Add(aViewVM.Model.id);
                                EditObjToClient(currentNode.AVPEVM.Model.id, currentNode.AVPEVM.Model, "alarmView", currentNode.AVPEVM.Model.NodeName);
                            }
                        }

                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            return false;
        }
        /// <summary>
        /// 修改区域方案
        /// </summary>
        /// <param name="aViewVM"></param>
        /// <returns></returns>
        public bool EditAlarmViewRuleSvr(AlarmViewVM aViewVM)
        {
            // Sends the whole model as JSON under its current id and returns whether the server
            // answered with a parameter. No local collection is changed here.
            return EditObjToClient(aViewVM.Model.id, aViewVM.Model, "alarmView", aViewVM.Model.NodeName);
        }

        /// <summary>
        /// Walks up the Parent chain and returns the nearest ancestor of type node_branch.
        /// The node itself is never returned. Returns null when no ancestor qualifies.
        /// </summary>
        private AlarmViewTree GetGroup(AlarmViewTree node)
        {
            // Example: for node C whose parent B is a group and whose grandparent A is
            // node_branch, the result is A. When no ancestor is node_branch, the recursion ends at
            // the root and returns null.
            if (node != null && node.Parent != null )
            {
                if (node.Parent.nodeType == NODE_TYPE.node_branch)
                {
                    return node.Parent;
                }
                else
                {
                    return GetGroup(node.Parent);
                }
            }
            else
                return null;
        }

        private bool AddObjToClient(ref string id,object obj, string type, string name)
        {
            // Both helpers send the same JsUserParam shape: type, name, id and the object as JSON.
            // Success means SetUserParam returned a non-null parameter, whose ObjInstanceId
            // becomes the caller's id.
            JsUserParam objReturn = UserManager.Instance.SetUserParam(new JsUserParam("0", type, name, id, SerializableObject.ToJsonString(obj)), "-1");
            if (objReturn != null)
            {
                id = objReturn.ObjInstanceId;
                return true;
            }
            else
                return false;
        }
        private bool EditObjToClient(string id, object obj, string type, string name)
        {
            // Same call as AddObjToClient, but the returned id is ignored, so the existing id is
            // kept.
            JsUserParam objReturn = UserManager.Instance.SetUserParam(new JsUserParam("0",type, name, id, SerializableObject.ToJsonString(obj)), "-1");
            if (objReturn != null)
            {
                return true;
            }
            else
                return false;
        }
        /// <summary>
        /// 删除视图树节点
        /// </summary>
        /// <param name="alarmViewTree"></param>
        /// <returns></returns>
        public bool DeleteAlarmView(AlarmViewTree alarmViewTree)
        {
            AlarmViewVM aViewVM = alarmViewTree.AVPEVM;
            if (aViewVM == null)
            {
                return false;
            }
            JsAlarmView ViewRule = aViewVM.Model;
            if (ViewRule != null)
            {
                // The server delete comes first; the view-model list and the tree change only when
                // it succeeds.
                if (UserManager.Instance.DeleteResourceInfo( 
                    new JsUserParam("0", "alarmView", ViewRule.NodeName, ViewRule.id, SerializableObject.ToJsonString(ViewRule))))
                {
                    // Matched by model id, because the flat list holds view-model objects separate
                    // from those in the tree.
                    AlarmViewVM av = PEAlarmViewVMs.FirstOrDefault(x => x.Model.id == ViewRule.id);
                    if (av != null)
                    {
                        PEAlarmViewVMs.Remove(av);
                    }

                    if (alarmViewTree != null)
                    {
                        if (alarmViewTree.Parent != null)
                        {
                            AlarmViewTree parent = alarmViewTree.Parent;
                            // The parent drops the id from its stored Children list and is saved
                            // before the node leaves the parent's NodeChildren. A node without a
                            // parent is removed from the roots instead.
                            parent.AVPEVM.Model.Children.Remove(alarmViewTree.AVPEVM.Model.id);
                            EditObjToClient(parent.AVPEVM.Model.id, parent.AVPEVM.Model, "alarmView", parent.AVPEVM.Model.NodeName);
                            parent.NodeChildren.Remove(alarmViewTree);
                        }
                        else
                        {
                            Instance.PEAlarmViewTrees.Remove(alarmViewTree);
                        }
                    }
                    return true;
                }
                else
                    return false;
            }
            else
                return false;
        }
        void DelChild()
        {

        }
        #endregion
    }
}
