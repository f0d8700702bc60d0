/*
 * Keeps two sets of client-side alarm rules and uses them to decide which alarms are hidden. The
 * first set is plain filter rules, matched on metric, device subtree or level. The second set is
 * master/slave rules, under which an open master alarm hides its slave alarms within an area,
 * device or global scope, and closing the master reveals them again. Rules are loaded through
 * UserManager under the keys "alarmfilter" and "alarmmasterslavefilter", written back and deleted
 * through the same keys, and held in two collections on a single shared instance. Visibility
 * changes are applied to AlarmManager's AlarmView and AlarmUnvisible lists through the IsVisible
 * property, followed by RefeshAlarmView and a statistics refresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using GARNOVIA.Common;
using FenroRen.User.jsObj;
using FenroRen.User.Mananager;
using FenroRen.Alarm.JsObj;
using TelsaFen.Common;
using FenroRen.Alarm.VM;
using FenroRen.ObjM.VM;
using FenroRen.ObjM.Model;
using FenroRen.ObjM.Manager;
using FenroRen.Template.Model;

namespace FenroRen.Alarm.Manager
{
    /// <summary>
    /// Reached through the static Instance property, so both rule collections are shared by every
    /// caller in the process.
    /// </summary>
    public class AlarmFilterManager : CanNotifyPropertyChanged
    {
        /// <summary>
        /// Created on first read of Instance and reused by every later read.
        /// </summary>
        private static AlarmFilterManager _Instance = null;

        /// <summary>
        /// Filter rule view models. SearchFilter consults them for each incoming alarm, and only
        /// rules whose state is not STOP take part.
        /// </summary>
        private CollectionVMBase<JsAlarmFilterRuleVM> _clientFilterRules;

        /// <summary>
        /// Master/slave rule view models. MasterSlaveFilter, MasterSlaveAlarmClear and the Run/Stop
        /// methods consult them, and rules in STOP state are skipped.
        /// </summary>
        private CollectionVMBase<JsAlarmMasterSlaveRuleVM> _alarmMasterSlaveRules;

        public static AlarmFilterManager Instance
        {
            get
            {
                // Lazy creation: the first caller creates the manager, and every later caller
                // receives that same object.
                if (_Instance == null)
                {
                    _Instance = new AlarmFilterManager();
                }
                return _Instance;
            }
        }

        public CollectionVMBase<JsAlarmFilterRuleVM> ClientFilterRules
        {
            get
            {
                // The getter creates an empty collection when the field is null, so readers of
                // ClientFilterRules never see null through the property, even right after the
                // setter has been given null.
                if (_clientFilterRules == null)
                {
                    _clientFilterRules = new CollectionVMBase<JsAlarmFilterRuleVM>();
                }
                return _clientFilterRules;
            }
            set
            {
                // Assigning a new collection raises no change notification here, which is why Init
                // and DeleteAlarmFilter call Notify("ClientFilterRules") themselves after changing
                // the rules.
                if (_clientFilterRules != value)
                {
                    _clientFilterRules = value;
                }
            }
        }

        /// <summary>
        /// Behaves like ClientFilterRules: the getter creates an empty collection when needed, and
        /// the setter swaps the reference silently, so callers that replace it must call
        /// Notify("AlarmMasterSlaveRules").
        /// </summary>
        public CollectionVMBase<JsAlarmMasterSlaveRuleVM> AlarmMasterSlaveRules
        {
            get
            {
                if (_alarmMasterSlaveRules == null)
                {
                    _alarmMasterSlaveRules = new CollectionVMBase<JsAlarmMasterSlaveRuleVM>();
                }
                return _alarmMasterSlaveRules;
            }
            set
            {
                if (_alarmMasterSlaveRules != value)
                {
                    _alarmMasterSlaveRules = value;
                }
            }
        }

        /// <summary>
        /// Reloads both rule sets from the server. Filter rules keep the BEGIN/STOP state they had
        /// before the reload when the id and autoRun still match. Master/slave rules are started or
        /// stopped from autoRun alone.
        /// </summary>
        public void Init()
        {
            // Takes a snapshot of the current view models before the collection is replaced below.
            // It holds the same VM objects, so their state values remain readable after the
            // reload.
            CollectionVMBase<JsAlarmFilterRuleVM> oldClientFilterRules = new CollectionVMBase<JsAlarmFilterRuleVM>();
            if (ClientFilterRules != null && ClientFilterRules.Count > 0)
            {
                foreach (JsAlarmFilterRuleVM vm in this.ClientFilterRules)
                {
                    JsAlarmFilterRuleVM item = vm;
                    oldClientFilterRules.Add(item);
                }
            }

            //获得所有规则
            List<JsAlarmFilterRule> ruleList = GetLocalAlarmFilterFromSvr();

            // Clearing first and then assigning a fresh collection built from the loaded rules
            // means every VM in ClientFilterRules is new, and its state has to be set explicitly
            // in the loop below.
            ClientFilterRules = null;
            ClientFilterRules = new CollectionVMBase<JsAlarmFilterRuleVM>(ruleList);
            if (ClientFilterRules != null)
            {
                foreach (JsAlarmFilterRuleVM vm in this.ClientFilterRules)
                {
                    JsAlarmFilterRuleVM item = vm;
                    // An old rule counts as the same rule only if both the id and the autoRun flag
                    // are equal. A rule whose autoRun setting changed is treated as new and takes
                    // its state from autoRun.
                    Boolean findOne = false;
                    JsAlarmFilterRuleVM found = null;
                    foreach (JsAlarmFilterRuleVM ruleVM in oldClientFilterRules)
                    {
                        if (ruleVM.Model.id == item.Model.id && ruleVM.Model.autoRun == item.Model.autoRun)
                        {
                            findOne = true;
                            found = ruleVM;
                            break;
                        }
                    }
                    // Worked cases. Old rule "7" with autoRun 1 in state BEGIN, reloaded as "7"
                    // with autoRun 1, keeps BEGIN. If autoRun is now 0, no match is found and the
                    // rule starts as BEGIN. A brand-new rule with autoRun 1 starts as STOP.
                    if (!findOne)
                    {
                        // autoRun equal to 0 is the value that starts a rule automatically. Any
                        // other value leaves a new rule stopped.
                        if (item.Model.autoRun == 0)
                        {
                            item.TrySetPropertyByName("state", ALARM_FILTER_STATE.BEGIN);
                            // DeleteAlarmByFilter is called once per reloaded rule, right after
                            // that rule's state is set, whichever branch is taken.
                            AlarmManager.Instance.DeleteAlarmByFilter();
                        }
                        else
                        {
                            item.TrySetPropertyByName("state", ALARM_FILTER_STATE.STOP);
                            AlarmManager.Instance.DeleteAlarmByFilter();
                        }
                    }
                    else
                    {
                        //根据之前状态判断
                        if (found != null)
                        {
                            // Carries over the running state from the previous load, so a rule the
                            // user had started or stopped keeps that state across a reload.
                            if (found.Model.state == ALARM_FILTER_STATE.BEGIN)
                            {
                                item.TrySetPropertyByName("state", ALARM_FILTER_STATE.BEGIN);
                                AlarmManager.Instance.DeleteAlarmByFilter();
                            }
                            else
                            {
                                item.TrySetPropertyByName("state", ALARM_FILTER_STATE.STOP);
                                AlarmManager.Instance.DeleteAlarmByFilter();
                            }
                        }
                    }
                }
            }
            // Needed because the setter above does not notify, and bound views would otherwise
            // keep showing the old collection.
            Notify("ClientFilterRules");

            //获得所有规则
            List<JsAlarmMasterSlaveRule> ruleMSList = GetLocalAlarmMasterSlaveFromSvr();

            // Master/slave rules are not compared with the previous set. Their state comes only
            // from autoRun.
            AlarmMasterSlaveRules = new CollectionVMBase<JsAlarmMasterSlaveRuleVM>(ruleMSList);
            if (AlarmMasterSlaveRules != null)
            {
                foreach (JsAlarmMasterSlaveRuleVM vm in this.AlarmMasterSlaveRules)
                {
                    JsAlarmMasterSlaveRuleVM item = vm;
                    // The state must be BEGIN before RunMasterSlave is called, because
                    // RunMasterSlave only walks the alarms when the rule's state is BEGIN. It then
                    // hides or shows the current alarms according to this rule.
                    if (item.Model.autoRun == 0)
                    {
                        item.TrySetPropertyByName("state", ALARM_MASTERSLAVE_STATE.BEGIN);
                        this.RunMasterSlave(item.Model);
                    }
                    else
                    {
                        // Stopped rules are set to STOP without calling StopMasterSlave, so slaves
                        // hidden before the reload are not revealed here.
                        item.TrySetPropertyByName("state", ALARM_MASTERSLAVE_STATE.STOP);
                    }
                }
            }
            // Raised explicitly because the AlarmMasterSlaveRules setter does not notify.
            Notify("AlarmMasterSlaveRules");
        }

        /// <summary>
        /// Reads the stored "alarmfilter" user parameters into rule objects and returns them, with
        /// ids filled in.
        /// </summary>
        public List<JsAlarmFilterRule> GetLocalAlarmFilterFromSvr()
        {
            List<JsAlarmFilterRule> ruleList = new List<JsAlarmFilterRule>();
            List<String> ruleIdList = new List<String>();
            // QueryUserParams fills two parallel lists: deserialized rules and their ids, with
            // matching positions. The id list must be at least as long as the rule list, or the
            // indexing below fails.
            UserManager.Instance.QueryUserParams<JsAlarmFilterRule>("alarmfilter", ruleList, ruleIdList);
            for (int i = 0; i < ruleList.Count; i++)
            {
                // Each id is copied onto the model by position. For example, ruleList[2] receives
                // ruleIdList[2]. The models then carry the server ids that DeleteAlarmFilter and
                // Init match on.
                ruleList[i].id = ruleIdList[i];
            }
            return ruleList;
        }
        /// <summary>
        /// Same as GetLocalAlarmFilterFromSvr, but for master/slave rules stored under
        /// "alarmmasterslavefilter". The id is written to the capitalised Id property of these
        /// models.
        /// </summary>
        public List<JsAlarmMasterSlaveRule> GetLocalAlarmMasterSlaveFromSvr()
        {
            List<JsAlarmMasterSlaveRule> ruleList = new List<JsAlarmMasterSlaveRule>();
            List<String> ruleIdList = new List<String>();
            UserManager.Instance.QueryUserParams<JsAlarmMasterSlaveRule>("alarmmasterslavefilter", ruleList, ruleIdList);
            for (int i = 0; i < ruleList.Count; i++)
            {
                ruleList[i].Id = ruleIdList[i];
            }
            return ruleList;
        }

        /// <summary>
        /// 增加过滤规则
        /// </summary>
        /// <param name="filterRule"></param>
        public void AddAlarmFilter(JsAlarmFilterRule filterRule)
        {
            // Rule names act as the local key. If a rule with the same name is already present,
            // the call does nothing and reports nothing.
            JsAlarmFilterRuleVM findVM = this.ClientFilterRules.Where(
                delegate(JsAlarmFilterRuleVM x)
                {
                    return x.Model.name == filterRule.name;
                }).FirstOrDefault();

            if (findVM == null)
            {
                // Only the local collection changes. Nothing is written to the server, so
                // AddFilterRuleSvr or SaveFilterRuleSvr is needed for the rule to survive a
                // reload.
                this.ClientFilterRules.Add(new JsAlarmFilterRuleVM(filterRule));

            }

        }
        /// <summary>
        /// 删除过滤规则
        /// </summary>
        /// <param name="filterRule"></param>
        public void DelAlarmFilter(JsAlarmFilterRule filterRule)
        {
            // A null rule is ignored. Otherwise the first local rule with the same name is
            // removed. The stored copy is left alone; DeleteAlarmFilter removes it from the
            // server.
            if (filterRule != null)
            {
                JsAlarmFilterRuleVM findVM = this.ClientFilterRules.Where(
                    delegate(JsAlarmFilterRuleVM x)
                    {
                        return x.Model.name == filterRule.name;
                    }).FirstOrDefault();

                if (findVM != null)
                {
                    this.ClientFilterRules.Remove(findVM);
                }
            }
        }

        /// <summary>
        /// Removes the first entry in AlarmManager.AlarmFiltered that has both the same alarm Id
        /// and the same DeviceId as the given alarm.
        /// </summary>
        public void AlarmFilterClear(JsAlarm alarm)
        {
            foreach (JsAlarm alarmItem in AlarmManager.Instance.AlarmFiltered)
            {
                if (alarm.Id == alarmItem.Id && alarm.DeviceId == alarmItem.DeviceId)
                {
                    AlarmManager.Instance.AlarmFiltered.Remove(alarmItem);
                    // Leaving the loop right after Remove stops the enumeration from continuing
                    // over a collection that has just been changed.
                    break;
                }
            }
        }
        /// <summary>
        /// 过滤告警,符合条件隐藏,否则显示
        /// </summary>
        /// <param name="alarm"></param>
        /// <returns></returns>
        public Boolean SearchFilter(JsAlarm alarm)
        {
            // Returns true when some running filter rule matches the alarm. Per the summary above,
            // true means the alarm is hidden. The first matching rule decides, and later rules are
            // not consulted.
            if (alarm == null || this.ClientFilterRules == null)
            {
                return false;
            }
            ObjMonitoredVM objVM = null;
            VMObjBase<MeteInstance> meteVM = null;
            
            foreach (JsAlarmFilterRuleVM ruleVM in this.ClientFilterRules)
            {
                // Stopped rules are skipped entirely, so a rule only filters while its state is
                // not STOP.
                if (ruleVM.Model.state == ALARM_FILTER_STATE.STOP)
                {
                    continue;
                }
                //通过指标匹配
                if (ruleVM.Model.filterCondition == ALARM_FILTER_CONDITION.METE)
                {
                    // Metric match: the rule's meteId is compared with the alarm Id converted to a
                    // string, and its objId must equal the alarm's DeviceId. For example, meteId
                    // "12" with objId "D1" matches alarm Id 12 on device D1 only.
                    if (ruleVM.Model.meteId == alarm.Id.ToString() && ruleVM.Model.objId == alarm.DeviceId)
                    {
                        return true;
                    }
                }
                //通过设备匹配
                else if (ruleVM.Model.filterCondition == ALARM_FILTER_CONDITION.AREA
                        || ruleVM.Model.filterCondition == ALARM_FILTER_CONDITION.DEVICE)
                {
                    // For AREA and DEVICE rules, objId names the root of a subtree. The alarm
                    // matches if its device is that node or any node below it.
                    objVM = ObjCfgManager.Instance.FindWorthObj(ruleVM.Model.objId);
                    if (SearchChildren(objVM, alarm.DeviceId))
                    {
                        return true;
                    }
                }
                //通过级别匹配
                else if (ruleVM.Model.filterCondition == ALARM_FILTER_CONDITION.LEVEL)
                {
                    // A LEVEL rule applies only when the alarm's device exposes a logic mete whose
                    // id equals the alarm Id. Alarms from unknown devices, or with no such mete,
                    // are never hidden by level.
                    objVM = ObjCfgManager.Instance.FindWorthObj(alarm.DeviceId);
                    meteVM = objVM != null ? objVM.FindLogicMete(alarm.Id.ToString()) : null;
                    if (meteVM != null)
                    {
                        // The level is compared as text. For example, AlarmLevel 3 becomes "3" and
                        // matches a rule whose level is exactly "3".
                        if (alarm.AlarmLevel.ToString() == ruleVM.Model.level)
                        {
                            return true;
                        }
                    }
                }
            }
            // No running rule matched, so the alarm stays visible.
            return false;
        }

        /// <summary>
        /// Depth-first search downward from objVM through Children. It returns true as soon as a
        /// node's Id equals objId, and false for a null start node or when the subtree has no
        /// match.
        /// </summary>
        private Boolean SearchChildren(ObjMonitoredVM objVM, String objId)
        {
            if (objVM == null) return false;
            if (objId == objVM.Id)
            {
                return true;
            }
            // Recursion ends at leaves, because a node with no children skips the loop and returns
            // false.
            if (objVM.Children.Count > 0)
            {
                foreach (ObjMonitoredVM child in objVM.Children)
                {
                    if (SearchChildren(child, objId))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// The rule is written to the server only when a local rule with the same name exists.
        /// It returns false when no such rule exists or the write fails, and the id the server
        /// returns is not stored back on the rule.
        /// </summary>
        public Boolean SaveFilterRuleSvr(JsAlarmFilterRuleVM filterRuleVM)
        {
            JsAlarmFilterRule rule = filterRuleVM.Model;
            if (rule != null)
            {
                JsAlarmFilterRuleVM editVM = this.ClientFilterRules.Where(
                    delegate(JsAlarmFilterRuleVM x)
                    {
                        return x.Model.name == rule.name;
                    }).FirstOrDefault();
                if (editVM != null)
                {
                    String id = filterRuleVM.Model.id;
                    // The id that comes back through ref is dropped here. This method therefore
                    // only updates a stored rule and never gives the local model a new id.
                    if (AddObjToClient(ref id, filterRuleVM.Model, "alarmfilter", filterRuleVM.Model.name))
                    {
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
        /// Writes a rule to the server only if it has never been stored, which means its id is
        /// empty, whitespace or "0". On success the id assigned by the server is stored on the
        /// model. The rule is not added to ClientFilterRules here.
        /// </summary>
        public Boolean AddFilterRuleSvr(JsAlarmFilterRuleVM filterRuleVM)
        {
            JsAlarmFilterRule rule = filterRuleVM.Model;
            if (rule != null)
            {
                // A rule that already has a real id returns false without a server call.
                // SaveFilterRuleSvr is the path for updates.
                if (String.IsNullOrWhiteSpace(rule.id) || rule.id == "0")
                {
                    String id = rule.id;
                    if (AddObjToClient(ref id, rule, "alarmfilter", rule.name))
                    {
                        // Storing the returned id lets later DeleteAlarmFilter calls, which match
                        // on id, find this rule.
                        rule.id = id;
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Shared writer for both rule kinds. It serialises the object to JSON, wraps it in a
        /// JsUserParam with the type key, name and current id, and passes the result to
        /// UserManager.SetUserParam.
        /// </summary>
        private Boolean AddObjToClient(ref String id, Object obj, String type, String name)
        {
            JsUserParam jup = UserManager.Instance.SetUserParam(new JsUserParam("0", type, name, id, SerializableObject.ToJsonString(obj)), "-1");
            if (jup != null)
            {
                // A non-null result counts as success, and its ObjInstanceId replaces the caller's
                // id through the ref parameter. On a null result the id is left as it was and
                // false is returned.
                id = jup.ObjInstanceId;
                return true;
            }
            return false;
        }

        /// <summary>
        /// The rule is looked up by name in ClientFilterRules rather than used directly, so the
        /// state change lands on the held VM even if the caller passed a different instance with
        /// the same name.
        /// </summary>
        public Boolean StopAlarmFilter(JsAlarmFilterRuleVM filterRule)
        {
            if (filterRule != null)
            {
                JsAlarmFilterRuleVM findVM = this.ClientFilterRules.Where(
                    delegate(JsAlarmFilterRuleVM x)
                    {
                        return x.Model.name == filterRule.Model.name;
                    }).FirstOrDefault();

                if (findVM != null)
                {
                    findVM.TrySetPropertyByName("state",ALARM_FILTER_STATE.STOP);
                    // Refreshes the alarm statistics, because alarms hidden by this rule are no
                    // longer filtered once it stops. BeginAlarmFilter below does not make this
                    // call.
                    AlarmManager.Instance.RefeshAlarmStatisticalNotify();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Mirrors StopAlarmFilter: it finds the held VM by name and sets it to BEGIN. It returns
        /// false for null input or an unknown name.
        /// </summary>
        public Boolean BeginAlarmFilter(JsAlarmFilterRuleVM filterRule)
        {
            if (filterRule != null)
            {
                JsAlarmFilterRuleVM findVM = this.ClientFilterRules.Where(
                    delegate(JsAlarmFilterRuleVM x)
                    {
                        return x.Model.name == filterRule.Model.name;
                    }).FirstOrDefault();

                if (findVM != null)
                {
                    findVM.TrySetPropertyByName("state",ALARM_FILTER_STATE.BEGIN);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Resolves a name to the held rule, then uses DeleteAlarmFilter, so the rule is removed on
        /// the server first and locally only after that succeeds.
        /// </summary>
        public Boolean RemoveAlarmFilter(String name)
        {
            JsAlarmFilterRuleVM findVM = this.ClientFilterRules.Where(
                    delegate(JsAlarmFilterRuleVM x)
                    {
                        return x.Model.name == name;
                    }).FirstOrDefault();
            if (findVM != null)
            {
                return this.DeleteAlarmFilter(findVM.Model);
            }
            return false;
        }

        /// <summary>
        /// Deletes on the server and then locally. A null rule, or a failed server delete, returns
        /// false and leaves the local collection untouched.
        /// </summary>
        public Boolean DeleteAlarmFilter(JsAlarmFilterRule filterRule)
        {
            if (filterRule != null)
			{
                // The server delete sends the same "alarmfilter" key, name, id and JSON content
                // that AddObjToClient stores.
                if (UserManager.Instance.DeleteResourceInfo(new JsUserParam("0", "alarmfilter", filterRule.name, filterRule.id, SerializableObject.ToJsonString(filterRule))))
				{
                    JsAlarmFilterRuleVM findVM = this.ClientFilterRules.Where(
                        delegate(JsAlarmFilterRuleVM x)
                        {
                            // The local entry is matched by id here, unlike the name lookups used
                            // elsewhere. A rule that never received a server id may therefore not
                            // be found and would stay in the collection.
                            return x.Model.id == filterRule.id;
                        }).FirstOrDefault();
                    

					if (findVM != null)
					{
						this.ClientFilterRules.Remove(findVM);
					}
                    // Raised whether or not a local entry was found, so bound views refresh after
                    // every successful server delete.
                    Notify("ClientFilterRules");
					return true;
				}
				else
					return false;
			}else
				return false;
        }

        #region 主从告警过滤
        /// <summary>
        /// 主从告警过滤
        /// 主告警在视为为已读，从告警消除，或修改名称（状态、区域），提附属于主告警的次要告警，
        /// 主告警消除、在区域内有其他主告警时继续显示次要告警
        /// </summary>
        /// <param name="alarm"></param>
        /// <returns></returns>
        public Boolean MasterSlaveFilter(JsAlarm alarm)
        {
            // The first running rule that recognises the alarm as its master or one of its slaves
            // decides the result. Alarms that match no rule fall through and return false.
            if (alarm == null || this.AlarmMasterSlaveRules == null)
            {
                return false;
            }
            ObjMonitoredVM objVM = null;
            ObjMonitoredVM masterobjVM = null;
            JsSlave jsSlave = null;
            foreach (JsAlarmMasterSlaveRuleVM ruleVM in this.AlarmMasterSlaveRules)
            {
                // The loop variables declared above are reused across rules. Each scope branch
                // sets them before use.
                if (ruleVM.Model.state == ALARM_MASTERSLAVE_STATE.STOP) continue; //状态是停止，规则无效
                //主从过滤规则
                bool alarmMasterView = false;
                // AREA scope: the alarm's device must have the rule's AreaId among its ancestors,
                // found by IsInArea walking Parent links.
                if (ruleVM.Model.condition == ALARM_MASTERSLAVE_CONDITION.AREA)
                {
                    //同区域告警
                    if (IsInArea(alarm, ruleVM.Model.AreaId))
                    {
                        // A master is recognised by its alarm Id and by the device's template id.
                        // A matching alarm id on a device with another template is not treated as
                        // the master.
                        objVM = ObjCfgManager.Instance.FindWorthObj(alarm.DeviceId);
                        //主告警 false
                        if (alarm.Id.ToString() == ruleVM.Model.MasterId && objVM != null && objVM.Model.Template.Id == ruleVM.Model.templateId)
                        {
                            // A closed master reveals the hidden slaves tied to its device through
                            // DoUnVisibleView. An open master hides the slaves in scope through
                            // DoAlarmView. In both cases the master itself is reported as not
                            // filtered.
                            if (alarm.State.currentState == "closed")
                            {
                                DoUnVisibleView(ruleVM.Model, objVM); //消除主告警，关联的从告警显示
                            }
                            else
                            {
                                DoAlarmView(ruleVM.Model, objVM);
                            }
                            return false;
                        }
                        //从告警 同区域主告警消除，alarmMasterView = true 需要显示从告警
                        foreach (JsSlave slave in ruleVM.Model.listSlaves)
                        {
                            jsSlave = slave;
                            // A slave is matched by alarm Id alone, with no template check,
                            // against the ids in listSlaves.
                            if (jsSlave.Id == alarm.Id.ToString()) //从告警
                            {
                                alarmMasterView = false;
                                // Looks through the alarms currently in AlarmView for this rule's
                                // master with the matching template and inside the same area. For
                                // example, if master "100" is open in area A1, slave "101" in A1
                                // returns true.
                                foreach (AlarmVM alarmVM in AlarmManager.Instance.AlarmView)
                                {                                    
                                    if (alarmVM.Model.Id.ToString() == ruleVM.Model.MasterId && alarmVM.ObjVM.Model.Template.Id == ruleVM.Model.templateId) //主告警
                                    { 
                                        if (IsInArea(alarmVM.Model, ruleVM.Model.AreaId))
                                        {                                       
                                            alarmMasterView = true;
                                            break;
                                        }                                        
                                    }
                                }
                                // Returns true only when such a master is present. This is the
                                // same condition under which RunMasterSlave sets a slave's
                                // IsVisible to false.
                                return alarmMasterView;
                            }
                        }
                    }
                    else
                    {
                        //非同区域告警，无影响
                    }
                }
                else if (ruleVM.Model.condition == ALARM_MASTERSLAVE_CONDITION.DEVICE)
                {
                    // DEVICE scope: the alarm's device must be DevId or one of its ancestors below
                    // the nearest AREA node, which is the test IsInDevice applies.
                    if (IsInDevice(alarm, ruleVM.Model.DevId))
                    {
                        // From here the DEVICE branch follows the AREA branch, except that the
                        // master and its slaves are placed by IsInDevice against DevId.
                        masterobjVM = ObjCfgManager.Instance.FindWorthObj(alarm.DeviceId);
                        //主告警 false
                        if (alarm.Id.ToString() == ruleVM.Model.MasterId && masterobjVM != null && masterobjVM.Model.Template.Id == ruleVM.Model.templateId)
                        {
                            if (alarm.State.currentState == "closed")
                            {
                                DoUnVisibleView(ruleVM.Model, masterobjVM);
                            }
                            else
                            {
                                DoAlarmView(ruleVM.Model, masterobjVM);
                            }
                            return false;
                        }
                        //从告警 同区域主告警消除，alarmMasterView = true 需要显示从告警
                        foreach (JsSlave slave in ruleVM.Model.listSlaves)
                        {
                            jsSlave = slave;
                            if (jsSlave.Id == alarm.Id.ToString()) //从告警
                            {
                                alarmMasterView = false;
                                foreach (AlarmVM alarmVM in AlarmManager.Instance.AlarmView)
                                {
                                    if (alarmVM.Model.Id.ToString() == ruleVM.Model.MasterId && alarmVM.ObjVM.Model.Template.Id == ruleVM.Model.templateId) //主告警
                                    {
                                        if (IsInDevice(alarmVM.Model, ruleVM.Model.DevId))
                                        {
                                            alarmMasterView = true;
                                            break;
                                        }
                                    }
                                }
                                // Outside the DEVICE scope the alarm is ignored by this rule, and
                                // the loop moves on to the next rule.
                                return alarmMasterView;
                            }
                        }
                    }
                    else
                    {
                        //非同区域告警，无影响
                    }
                }
                else if (ruleVM.Model.condition == ALARM_MASTERSLAVE_CONDITION.ALL)
                {
                    //全域
                    masterobjVM = ObjCfgManager.Instance.FindWorthObj(alarm.DeviceId);
                    //主告警 false
                    if (alarm.Id.ToString() == ruleVM.Model.MasterId && masterobjVM != null && masterobjVM.Model.Template.Id == ruleVM.Model.templateId)
                    {
                        // ALL scope has no location test: the master is found on any device with
                        // the rule's template, and is reported as not filtered.
                        if (alarm.State.currentState == "closed")
                        {
                            DoUnVisibleView(ruleVM.Model, masterobjVM);
                        }
                        else
                        {
                            DoAlarmView(ruleVM.Model, masterobjVM);
                        }
                        return false;
                    }
                    //从告警 同区域主告警消除，alarmMasterView = true 需要显示从告警
                    foreach (JsSlave slave in ruleVM.Model.listSlaves)
                    {
                        jsSlave = slave;
                        if (jsSlave.Id == alarm.Id.ToString()) //从告警
                        {
                            alarmMasterView = false;
                            foreach (AlarmVM alarmVM in AlarmManager.Instance.AlarmView)
                            {
                                // With ALL scope, any open alarm in AlarmView carrying the master
                                // id and template counts, wherever its device sits.
                                if (alarmVM.Model.Id.ToString() == ruleVM.Model.MasterId && alarmVM.ObjVM.Model.Template.Id == ruleVM.Model.templateId) //主告警
                                {
                                        alarmMasterView = true;
                                        break;
                                }
                            }
                            return alarmMasterView;
                        }
                    }
                }
            }

            //不是主从过滤告警内容
            return false;
        }

        /// <summary>
        /// True when the alarm's device is found and the area id matches that device or one of its
        /// ancestors. An empty DeviceId or an empty areaId gives false.
        /// </summary>
        private bool IsInArea(JsAlarm alarm, String areaId)
        {
            if (!String.IsNullOrEmpty(alarm.DeviceId) && !String.IsNullOrEmpty(areaId))
            {
                ObjMonitoredVM deviceVM = ObjCfgManager.Instance.FindWorthObj(alarm.DeviceId);
                return deviceVM != null && SearchInParentArea(areaId, deviceVM.Model);
            }
            return false;
        }

        //寻找区域内所有父设备,再次区域内，返回true
       
        //由于有可能存在跨区域的情况，所以需要判断同区域下的多个父设备
        private bool SearchInParentArea(String areaId, ObjMonitored objvm)
        {
            // Walks upward through Parent from the given object, comparing each Id with areaId. It
            // stops with true at the first match and with false past the root. For example, chain
            // D3 → D2 → A1 with areaId "A1" returns true at the third step.
            if (objvm != null)
            {
                if (areaId == objvm.Id)
                {
                    return true;
                }
                else
                {
                    return SearchInParentArea(areaId, objvm.Parent); //某个父设备不在同区域个，但是下一级父设备可能还在同区域
                }
            }
            else
            {
                return false;
            }

        }
        
        /// <summary>
        /// Like IsInArea, but bounded by areas. A null alarm, an empty devId or an empty DeviceId
        /// give false, as does a device that cannot be resolved.
        /// </summary>
        private bool IsInDevice(JsAlarm alarm, String devId)
        {
            if (!String.IsNullOrEmpty(devId) && alarm != null && !String.IsNullOrEmpty(alarm.DeviceId))
            {
                ObjMonitoredVM deviceVM = ObjCfgManager.Instance.FindWorthObj(alarm.DeviceId);
                if (deviceVM != null)
                {                   
                    return SearchInParentDevice(devId, deviceVM.Model);
                }
            }
            return false;
        }

        //寻找区域内所有父设备,再次区域内，返回true
        private bool SearchInParentDevice(String deviceId, ObjMonitored objvm)
        {
            // Walks up through Parent from the device, comparing Ids with deviceId, and stops at
            // the first node whose template type is AREA.
            if (objvm != null)
            {
                // The AREA check comes before the id comparison, so even an area whose own id
                // equals deviceId returns false. For example, chain D3 → D2 → A1 returns true for
                // "D2" but false for "A1".
                if (objvm.Template.Type == TEMPLATETYPE.AREA)
                {
                    return false;
                }

                if (deviceId == objvm.Id)
                {
                    return true;
                }
                else
                {
                    return SearchInParentDevice(deviceId, objvm.Parent);
                }
            }
            else
            {
                return false;
            }

        }

        /// <summary>
        /// Handles an alarm being cleared. A hidden alarm is simply dropped from AlarmUnvisible. A
        /// cleared master reveals its hidden slaves within the rule's scope.
        /// </summary>
        public void MasterSlaveAlarmClear(JsAlarm alarm)
        {
            if (alarm == null || this.AlarmMasterSlaveRules == null)
            {
                return;
            }
            // If the cleared alarm is itself hidden, it is removed from AlarmUnvisible and the
            // method ends. No rules are evaluated for it.
            foreach (AlarmVM  alarmItem in AlarmManager.Instance.AlarmUnvisible)
            {
                if (alarmItem.Model.Id == alarm.Id && alarm.DeviceId == alarmItem.ObjVM.Id)
                {
                    // Returning right after Remove means the foreach does not continue over the
                    // changed list.
                    AlarmManager.Instance.AlarmUnvisible.Remove(alarmItem);
                    return;
                }
            }
            
            // Every running rule is processed, so a master shared by several rules reveals slaves
            // for each of them.
            foreach (JsAlarmMasterSlaveRuleVM ruleVM in this.AlarmMasterSlaveRules)
            {
                if (ruleVM.Model.state == ALARM_MASTERSLAVE_STATE.STOP) continue; //状态是停止，规则无效
                //主从过滤规则
                if (ruleVM.Model.condition == ALARM_MASTERSLAVE_CONDITION.AREA)
                {
                    //同区域告警
                    if (IsInArea(alarm, ruleVM.Model.AreaId))
                    {
                        //主告警消除
                        if (alarm.Id.ToString() == ruleVM.Model.MasterId)
                        {
                            //相应从告警
                            for (int i = AlarmManager.Instance.AlarmUnvisible.Count - 1; i >= 0; i--)
                            {
                                // The master is matched by alarm id only in this method. Hidden
                                // alarms are visited from the last index down, and each one in the
                                // area that is listed as a slave is made visible.
                                if (IsInArea(AlarmManager.Instance.AlarmUnvisible[i].Model, ruleVM.Model.AreaId))
                                {
                                    foreach (JsSlave slave in ruleVM.Model.listSlaves) //从告警
                                    {
                                        JsSlave jsSlave = slave;
                                        if (AlarmManager.Instance.AlarmUnvisible[i].Model.Id.ToString() == jsSlave.Id)
                                        {
                                            // After IsVisible is set to true, RefeshAlarmView and
                                            // the statistics refresh are called for each revealed
                                            // alarm, one slave at a time.
                                            AlarmManager.Instance.AlarmUnvisible[i].TrySetPropertyByName("IsVisible",true);
                                            AlarmManager.Instance.RefeshAlarmView(AlarmManager.Instance.AlarmUnvisible[i]);
                                            AlarmManager.Instance.RefeshAlarmStatisticalNotify();
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            //非主告警，无影响
                        }
                        //判断从告警
                        //修改从告警属性IsVisible，刷新通知对应告警视图
                    }
                    else
                    {
                        //非在同区域，无影响
                    }
                }
                else if (ruleVM.Model.condition == ALARM_MASTERSLAVE_CONDITION.DEVICE)
                {
                    // The DEVICE rule applies only when the cleared alarm lies under DevId before
                    // the nearest area, the same test MasterSlaveFilter uses for this scope.
                    if (IsInDevice(alarm, ruleVM.Model.DevId))
                    {
                        //主告警消除
                        if (alarm.Id.ToString() == ruleVM.Model.MasterId)
                        {
                            //相应从告警
                            for (int i = AlarmManager.Instance.AlarmUnvisible.Count - 1; i >= 0; i--)
                            {
                                // For a DEVICE rule the hidden slaves are matched by DevId, the
                                // same scope used when they were hidden.
                                if (IsInDevice(AlarmManager.Instance.AlarmUnvisible[i].Model, ruleVM.Model.DevId))
                                {
                                    foreach (JsSlave slave in ruleVM.Model.listSlaves) //从告警
                                    {
                                        JsSlave jsSlave = slave;
                                        // The inner break stops scanning listSlaves once this
                                        // hidden alarm has matched, so each hidden alarm is
                                        // revealed at most once per rule.
                                        if (AlarmManager.Instance.AlarmUnvisible[i].Model.Id.ToString() == jsSlave.Id)
                                        {
                                            AlarmManager.Instance.AlarmUnvisible[i].TrySetPropertyByName("IsVisible",true);
                                            AlarmManager.Instance.RefeshAlarmView(AlarmManager.Instance.AlarmUnvisible[i]);
                                            AlarmManager.Instance.RefeshAlarmStatisticalNotify();
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        else
                        {
                            //非主告警，无影响
                        }
                        //判断从告警
                        //修改从告警属性IsVisible，刷新通知对应告警视图                   
                    }
                }
                else if (ruleVM.Model.condition == ALARM_MASTERSLAVE_CONDITION.ALL)
                {
                    //全域
                    //主告警消除
                    if (alarm.Id.ToString() == ruleVM.Model.MasterId)
                    {
                        //相应从告警
                        for (int i = AlarmManager.Instance.AlarmUnvisible.Count - 1; i >= 0; i--)
                        {
                            // ALL scope filters by AreaId only when the rule has one set.
                            if (String.IsNullOrEmpty(ruleVM.Model.AreaId) || IsInArea(AlarmManager.Instance.AlarmUnvisible[i].Model, ruleVM.Model.AreaId))
                            {
                                foreach (JsSlave slave in ruleVM.Model.listSlaves) //从告警
                                {
                                    JsSlave jsSlave = slave;
                                    // When the rule's AreaId is empty, every hidden alarm whose id
                                    // is in listSlaves is revealed, wherever its device is.
                                    if (AlarmManager.Instance.AlarmUnvisible[i].Model.Id.ToString() == jsSlave.Id)
                                    {
                                        AlarmManager.Instance.AlarmUnvisible[i].TrySetPropertyByName("IsVisible",true);
                                        AlarmManager.Instance.RefeshAlarmView(AlarmManager.Instance.AlarmUnvisible[i]);
                                        AlarmManager.Instance.RefeshAlarmStatisticalNotify();
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        //非主告警，无影响
                    }
                    //判断从告警
                    //修改从告警属性IsVisible，刷新通知对应告警视图                   
                    
                }
            }
        }

        /// <summary>
        /// 执行过滤规则，隐藏从告警
        /// </summary>
        /// <param name="filterMSRule"></param>
        /// <param name="objCurrentAlarm"></param>
        public void DoAlarmView(JsAlarmMasterSlaveRule filterMSRule, ObjMonitoredVM objCurrentAlarm)
        {
            // Hides slaves of the given rule among the alarms in AlarmView. It walks from the last
            // index down, and for each alarm inside the rule's scope whose id is in listSlaves it
            // sets IsVisible to false and refreshes it.
            for (int i = AlarmManager.Instance.AlarmView.Count - 1; i >= 0; i--)
            {
                ObjMonitoredVM alarmdoamin = ObjCfgManager.Instance.FindWorthObj(AlarmManager.Instance.AlarmView[i].Model.DeviceId);
                // The scope test mirrors MasterSlaveFilter: AREA uses IsInArea with AreaId, and
                // DEVICE uses IsInDevice with DevId.
                if (filterMSRule.condition == ALARM_MASTERSLAVE_CONDITION.AREA)
                {
                    if (IsInArea(AlarmManager.Instance.AlarmView[i].Model, filterMSRule.AreaId))
                    {
                        foreach (JsSlave slave in filterMSRule.listSlaves)   //从告警
                        {
                            JsSlave jsSlave = slave;
                            if (jsSlave.Id == AlarmManager.Instance.AlarmView[i].Model.Id.ToString())
                            {
                                AlarmManager.Instance.AlarmView[i].TrySetPropertyByName("IsVisible",false);
                                AlarmManager.Instance.RefeshAlarmView(AlarmManager.Instance.AlarmView[i]);
                                break;
                            }
                        }
                    }
                }
                else if (filterMSRule.condition == ALARM_MASTERSLAVE_CONDITION.DEVICE)
                {
                    if (IsInDevice(AlarmManager.Instance.AlarmView[i].Model, filterMSRule.DevId))
                    {
                        foreach (JsSlave slave in filterMSRule.listSlaves)   //从告警
                        {
                            JsSlave jsSlave = slave;
                            if (jsSlave.Id == AlarmManager.Instance.AlarmView[i].Model.Id.ToString())
                            {
                                AlarmManager.Instance.AlarmView[i].TrySetPropertyByName("IsVisible",false);
                                AlarmManager.Instance.RefeshAlarmView(AlarmManager.Instance.AlarmView[i]);
                                break;
                            }
                        }
                    }
                }
                else
                {
                    // Any condition other than AREA or DEVICE, ALL included, hides listed slaves
                    // regardless of where their devices sit.
                    foreach (JsSlave slave in filterMSRule.listSlaves)   //从告警
                    {
                        JsSlave jsSlave = slave;
                        if (jsSlave.Id == AlarmManager.Instance.AlarmView[i].Model.Id.ToString())
                        {
                            AlarmManager.Instance.AlarmView[i].TrySetPropertyByName("IsVisible", false);
                            AlarmManager.Instance.RefeshAlarmView(AlarmManager.Instance.AlarmView[i]);
                            break;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// 是否在同一个设备下，主告警删除，从设备在显示
        /// </summary>
        /// <param name="objAlarm">从告警设备</param>
        /// <param name="objCurrentAlarm">主告警设备</param>
        /// <returns></returns>
        private bool IsInSameObj(ObjMonitored objAlarm,ObjMonitored objCurrentAlarm)
        {
            // True when objAlarm is objCurrentAlarm or a descendant of it, searched upward through
            // Parent. Any null, or any AREA or ORGANIZATION node on either side, ends the search
            // with false.
            if (objAlarm == null || objCurrentAlarm == null)
            {              
               return false;
            }
            // Areas and organizations are excluded as both start and target, so only
            // device-to-device relations count.
            if (objAlarm.Template.Type == TEMPLATETYPE.AREA || objAlarm.Template.Type == TEMPLATETYPE.ORGANIZATION)
            {
                return false;
            }
            if (objCurrentAlarm.Template.Type == TEMPLATETYPE.AREA || objCurrentAlarm.Template.Type == TEMPLATETYPE.ORGANIZATION)
            {
                return false;
            }

            // Example: slave device D3 with parent D2, master on D2, gives true at the second
            // step. If D3's parent were an AREA, the result would be false before D2 is reached.
            if (objAlarm.Id == objCurrentAlarm.Id)
            {
                return true;
            }

            if (objAlarm.Parent != null)
            {
                // The parent is checked before recursing, so the climb ends at the first area or
                // organization boundary and never compares across it.
                if (objAlarm.Parent.Template.Type == TEMPLATETYPE.AREA || objAlarm.Parent.Template.Type == TEMPLATETYPE.ORGANIZATION)
                {
                    return false;
                }
                return IsInSameObj(objAlarm.Parent, objCurrentAlarm);
            }
            return false;
        }

        /// <summary>
        /// 执行过滤规则，显示从告警
        /// </summary>
        /// <param name="filterMSRule"></param>
        /// <param name="objAlarm"></param>
        public void DoUnVisibleView(JsAlarmMasterSlaveRule filterMSRule, ObjMonitoredVM objAlarm)
        {
            // Reveals hidden slaves for a closed master. It walks AlarmUnvisible from the end, and
            // a slave is shown only if it is in the rule's scope and its device is the master's
            // device or lies below it.
            for (int i = AlarmManager.Instance.AlarmUnvisible.Count - 1; i >= 0; i--)
            {
                ObjMonitoredVM alarmdoamin;
                if (filterMSRule.condition == ALARM_MASTERSLAVE_CONDITION.AREA)
                {
                    if (IsInArea(AlarmManager.Instance.AlarmUnvisible[i].Model, filterMSRule.AreaId))
                    {
                        alarmdoamin = ObjCfgManager.Instance.FindWorthObj(AlarmManager.Instance.AlarmUnvisible[i].Model.DeviceId);
                        // IsInSameObj narrows the rule's scope further, to slaves on the master's
                        // device or its descendants. Slaves elsewhere in the area stay hidden.
                        if (IsInSameObj(alarmdoamin.Model, objAlarm.Model))
                        {
                            foreach (JsSlave slave in filterMSRule.listSlaves)   //从告警
                            {
                                JsSlave jsSlave = slave;
                                if (jsSlave.Id == AlarmManager.Instance.AlarmUnvisible[i].Model.Id.ToString())
                                {
                                    AlarmManager.Instance.AlarmUnvisible[i].TrySetPropertyByName("IsVisible",true);
                                    AlarmManager.Instance.RefeshAlarmView(AlarmManager.Instance.AlarmUnvisible[i]);
                                    break;
                                }
                            }
                        }
                    }
                }
                else if (filterMSRule.condition == ALARM_MASTERSLAVE_CONDITION.DEVICE)
                {
                    if (IsInDevice(AlarmManager.Instance.AlarmUnvisible[i].Model, filterMSRule.DevId))
                    {
                        alarmdoamin = ObjCfgManager.Instance.FindWorthObj(AlarmManager.Instance.AlarmUnvisible[i].Model.DeviceId);
                        if (IsInSameObj(alarmdoamin.Model, objAlarm.Model))
                        {
                            foreach (JsSlave slave in filterMSRule.listSlaves)   //从告警
                            {
                                JsSlave jsSlave = slave;
                                if (jsSlave.Id == AlarmManager.Instance.AlarmUnvisible[i].Model.Id.ToString())
                                {
                                    AlarmManager.Instance.AlarmUnvisible[i].TrySetPropertyByName("IsVisible",true);
                                    AlarmManager.Instance.RefeshAlarmView(AlarmManager.Instance.AlarmUnvisible[i]);
                                    break;
                                }
                            }
                        }
                    }
                }
                else
                {
                    // For ALL and any other condition, only the device relation with the master is
                    // checked. A device that cannot be resolved is skipped.
                    alarmdoamin = ObjCfgManager.Instance.FindWorthObj(AlarmManager.Instance.AlarmUnvisible[i].Model.DeviceId);
                    if (alarmdoamin != null && IsInSameObj(alarmdoamin.Model, objAlarm.Model))
                    {
                        foreach (JsSlave slave in filterMSRule.listSlaves)   //从告警
                        {
                            JsSlave jsSlave = slave;
                            if (jsSlave.Id == AlarmManager.Instance.AlarmUnvisible[i].Model.Id.ToString())
                            {
                                AlarmManager.Instance.AlarmUnvisible[i].TrySetPropertyByName("IsVisible", true);
                                AlarmManager.Instance.RefeshAlarmView(AlarmManager.Instance.AlarmUnvisible[i]);
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        ///开始过滤规则，执行已有告警
        /// </summary>
        /// <param name="filterMSRule"></param>
        public void RunMasterSlave(JsAlarmMasterSlaveRule filterMSRule)
        {
            // Applies a started rule to the alarms already displayed. Nothing is changed unless
            // the rule's state is BEGIN, so callers must set the state before calling.
            if (filterMSRule.state == ALARM_MASTERSLAVE_STATE.BEGIN)
            {
                //显示符合条件的view，隐藏从属view
                for (int i = AlarmManager.Instance.AlarmView.Count - 1; i >= 0; i--)
                {
                    // Walks AlarmView from the last index down. Alarms outside the rule's scope
                    // are left as they are.
                    if (filterMSRule.condition == ALARM_MASTERSLAVE_CONDITION.AREA)
                    {
                        if (IsInArea(AlarmManager.Instance.AlarmView[i].Model, filterMSRule.AreaId))
                        {
                            // A master, matched by id and template, is forced visible, and
                            // continue moves on so the slave test below is not run on it.
                            if (AlarmManager.Instance.AlarmView[i].Model.Id.ToString() == filterMSRule.MasterId && filterMSRule.templateId == AlarmManager.Instance.AlarmView[i].ObjVM.Model.Template.Id)
                            {
                                AlarmManager.Instance.AlarmView[i].TrySetPropertyByName("IsVisible", true);
                                AlarmManager.Instance.RefeshAlarmView(AlarmManager.Instance.AlarmView[i]);
                                continue;
                            }
                            foreach (JsSlave slave in filterMSRule.listSlaves)   //从告警
                            {
                                JsSlave jsSlave = slave;
                                if (jsSlave.Id == AlarmManager.Instance.AlarmView[i].Model.Id.ToString())
                                {
                                    // For a listed slave, AlarmView is searched again for this
                                    // rule's master inside the same area.
                                    bool alarmMasterView = false;
                                    foreach (AlarmVM alarmVM in AlarmManager.Instance.AlarmView)
                                    {
                                        if (alarmVM.Model.Id.ToString() == filterMSRule.MasterId && alarmVM.ObjVM.Model.Template.Id == filterMSRule.templateId)//主告警
                                        {
                                            if (IsInArea(alarmVM.Model, filterMSRule.AreaId))
                                            {
                                                alarmMasterView = true;
                                                break;
                                            }
                                        }
                                    }
                                    // A master present in the area hides the slave. Without one,
                                    // the slave is set visible, which undoes an earlier hide. For
                                    // example, slave "101" is hidden while master "100" is open in
                                    // its area.
                                    if (alarmMasterView)
                                    {
                                        //再次界面隐藏
                                        AlarmManager.Instance.AlarmView[i].TrySetPropertyByName("IsVisible",false);
                                        AlarmManager.Instance.RefeshAlarmView(AlarmManager.Instance.AlarmView[i]);
                                    }
                                    else
                                    {
                                        //再次界面显示
                                        AlarmManager.Instance.AlarmView[i].TrySetPropertyByName("IsVisible", true);
                                        AlarmManager.Instance.RefeshAlarmView(AlarmManager.Instance.AlarmView[i]);
                                    }
                                    // Stops scanning listSlaves for this alarm once it has been
                                    // handled.
                                    break;
                                }
                            }
                        }
                    }
                    else if (filterMSRule.condition == ALARM_MASTERSLAVE_CONDITION.DEVICE)
                    {
                        if (IsInDevice(AlarmManager.Instance.AlarmView[i].Model, filterMSRule.DevId))
                        {
                            // Same steps as the AREA branch, with IsInDevice and DevId deciding
                            // both whether the alarm is in scope and where the master must be.
                            if (AlarmManager.Instance.AlarmView[i].Model.Id.ToString() == filterMSRule.MasterId && filterMSRule.templateId == AlarmManager.Instance.AlarmView[i].ObjVM.Model.Template.Id)
                            {
                                AlarmManager.Instance.AlarmView[i].TrySetPropertyByName("IsVisible", true);
                                AlarmManager.Instance.RefeshAlarmView(AlarmManager.Instance.AlarmView[i]);
                                continue;
                            }
                            foreach (JsSlave slave in filterMSRule.listSlaves)   //从告警
                            {
                                JsSlave jsSlave = slave;
                                if (jsSlave.Id == AlarmManager.Instance.AlarmView[i].Model.Id.ToString())
                                {
                                    bool alarmMasterView = false;
                                    foreach (AlarmVM alarmVM in AlarmManager.Instance.AlarmView)
                                    {
                                        if (alarmVM.Model.Id.ToString() == filterMSRule.MasterId && alarmVM.ObjVM.Model.Template.Id == filterMSRule.templateId)//主告警
                                        {
                                            if (IsInDevice(alarmVM.Model, filterMSRule.DevId))
                                            {
                                                alarmMasterView = true;
                                                break;
                                            }
                                        }
                                    }
                                    if (alarmMasterView)
                                    {
                                        //再次界面隐藏
                                        AlarmManager.Instance.AlarmView[i].TrySetPropertyByName("IsVisible", false);
                                        AlarmManager.Instance.RefeshAlarmView(AlarmManager.Instance.AlarmView[i]);
                                    }
                                    else
                                    {
                                        //再次界面显示
                                        AlarmManager.Instance.AlarmView[i].TrySetPropertyByName("IsVisible", true);
                                        AlarmManager.Instance.RefeshAlarmView(AlarmManager.Instance.AlarmView[i]);
                                    }
                                    break;
                                }
                            }
                        }
                    }
                    else if (filterMSRule.condition == ALARM_MASTERSLAVE_CONDITION.ALL)
                    {
                        // ALL scope: no location test. A master anywhere in AlarmView hides every
                        // listed slave.
                        if (AlarmManager.Instance.AlarmView[i].Model.Id.ToString() == filterMSRule.MasterId && filterMSRule.templateId == AlarmManager.Instance.AlarmView[i].ObjVM.Model.Template.Id)
                        {
                            AlarmManager.Instance.AlarmView[i].TrySetPropertyByName("IsVisible", true);
                            AlarmManager.Instance.RefeshAlarmView(AlarmManager.Instance.AlarmView[i]);
                            continue;
                        }
                        foreach (JsSlave slave in filterMSRule.listSlaves)   //从告警
                        {
                            JsSlave jsSlave = slave;
                            if (jsSlave.Id == AlarmManager.Instance.AlarmView[i].Model.Id.ToString())
                            {
                                bool alarmMasterView = false;
                                foreach (AlarmVM alarmVM in AlarmManager.Instance.AlarmView)
                                {
                                    if (alarmVM.Model.Id.ToString() == filterMSRule.MasterId && alarmVM.ObjVM.Model.Template.Id == filterMSRule.templateId)//主告警
                                    {
                                            alarmMasterView = true;
                                            break;
                                    }
                                }
                                if (alarmMasterView)
                                {
                                    //再次界面隐藏
                                    AlarmManager.Instance.AlarmView[i].TrySetPropertyByName("IsVisible", false);
                                    AlarmManager.Instance.RefeshAlarmView(AlarmManager.Instance.AlarmView[i]);
                                }
                                else
                                {
                                    //再次界面显示
                                    AlarmManager.Instance.AlarmView[i].TrySetPropertyByName("IsVisible", true);
                                    AlarmManager.Instance.RefeshAlarmView(AlarmManager.Instance.AlarmView[i]);
                                }
                                break;
                            }
                        }
                    }
                }
            }
            // The statistics refresh happens whether or not the rule was in BEGIN state.
            AlarmManager.Instance.RefeshAlarmStatisticalNotify();
        }

        /// <summary>
        ///停止过滤规则，恢复显示已隐藏的从告警
        /// </summary>
        /// <param name="filterMSRule"></param>
        public void StopMasterSlave(JsAlarmMasterSlaveRule filterMSRule)
        {
            // Reveals every hidden slave of the rule within its scope, and acts only when the
            // rule's state is already STOP. DeleteAlarmMasterSlaveFilter and
            // SaveMasterSlaveRuleSvr set STOP before calling it.
            if (filterMSRule.state == ALARM_MASTERSLAVE_STATE.STOP)
            {
                //显示被隐藏的从属view
                for (int i = AlarmManager.Instance.AlarmUnvisible.Count - 1; i >= 0; i--)
                {
                    // Walks AlarmUnvisible from the last index down. For AREA, only alarms inside
                    // AreaId whose id is listed as a slave are made visible and refreshed.
                    if (filterMSRule.condition == ALARM_MASTERSLAVE_CONDITION.AREA)
                    {
                        if (IsInArea(AlarmManager.Instance.AlarmUnvisible[i].Model, filterMSRule.AreaId))
                        {
                            foreach (JsSlave slave in filterMSRule.listSlaves)   //从告警
                            {
                                JsSlave jsSlave = slave;
                                if (AlarmManager.Instance.AlarmUnvisible[i].Model.Id.ToString() == jsSlave.Id)
                                {
                                    AlarmManager.Instance.AlarmUnvisible[i].TrySetPropertyByName("IsVisible", true);
                                    AlarmManager.Instance.RefeshAlarmView(AlarmManager.Instance.AlarmUnvisible[i]);
                                    break;
                                }
                            }
                        }
                    }
                    else if (filterMSRule.condition == ALARM_MASTERSLAVE_CONDITION.DEVICE)
                    {
                        if (IsInArea(AlarmManager.Instance.AlarmUnvisible[i].Model, filterMSRule.DevId))
                        {
                            foreach (JsSlave slave in filterMSRule.listSlaves)   //从告警
                            {
                                JsSlave jsSlave = slave;
                                if (AlarmManager.Instance.AlarmUnvisible[i].Model.Id.ToString() == jsSlave.Id)
                                {
                                    AlarmManager.Instance.AlarmUnvisible[i].TrySetPropertyByName("IsVisible", true);
                                    AlarmManager.Instance.RefeshAlarmView(AlarmManager.Instance.AlarmUnvisible[i]);
                                    break;
                                }
                            }
                        }
                    }
                    else if(filterMSRule.condition == ALARM_MASTERSLAVE_CONDITION.ALL)
                    {
                        // ALL scope reveals every hidden alarm whose id is in listSlaves, with no
                        // location test.
                        foreach (JsSlave slave in filterMSRule.listSlaves)   //从告警
                        {
                            JsSlave jsSlave = slave;
                            if (AlarmManager.Instance.AlarmUnvisible[i].Model.Id.ToString() == jsSlave.Id)
                            {
                                AlarmManager.Instance.AlarmUnvisible[i].TrySetPropertyByName("IsVisible", true);
                                AlarmManager.Instance.RefeshAlarmView(AlarmManager.Instance.AlarmUnvisible[i]);
                                break;
                            }
                        }
                    }
                }
            }
            // The statistics refresh runs even when the rule was not in STOP state and nothing was
            // revealed.
            AlarmManager.Instance.RefeshAlarmStatisticalNotify();
        }
        /// <summary>
        /// Stores a new master/slave rule on the server and, on success, records its server id and
        /// appends a new VM to AlarmMasterSlaveRules. Rules that already have an id, or a failed
        /// write, return false and leave the collection unchanged.
        /// </summary>
        public Boolean AddMasterSlaveRuleSvr(JsAlarmMasterSlaveRule filterMSRule)
        {
            JsAlarmMasterSlaveRule rule = filterMSRule;
            if (rule != null)
            {
                if (String.IsNullOrWhiteSpace(rule.Id) || rule.Id == "0")
                {
                    String id = rule.Id;
                    if (AddObjToClient(ref id, rule, "alarmmasterslavefilter", rule.Name))
                    {
                        rule.Id = id;
                        if (AlarmMasterSlaveRules == null)
                        {
                            AlarmMasterSlaveRules = new CollectionVMBase<JsAlarmMasterSlaveRuleVM>();
                        }
                        // The new VM is added without a state change or a RunMasterSlave call, so
                        // it does not affect displayed alarms until it is started.
                        AlarmMasterSlaveRules.Add(new JsAlarmMasterSlaveRuleVM(rule));
                        // Raised explicitly because adding to the collection here does not go
                        // through a notifying setter.
                        Notify("AlarmMasterSlaveRules");
                        return true;
                    }
                }
                
            }
            return false;
        }
         

        /// <summary>
        /// Updates a stored rule located by name. On a successful write it replaces the held VM
        /// with the caller's VM and stops both, so alarms hidden under the old definition are
        /// revealed.
        /// </summary>
        public Boolean SaveMasterSlaveRuleSvr(JsAlarmMasterSlaveRuleVM filterRuleVM)
        {
            JsAlarmMasterSlaveRule rule = filterRuleVM.Model;
            if (rule != null)
            {
                // Name is the key for finding the rule to replace, so renaming a rule through this
                // path finds no match.
                JsAlarmMasterSlaveRuleVM editVM = this.AlarmMasterSlaveRules.Where(
                    delegate(JsAlarmMasterSlaveRuleVM x)
                    {
                        return x.Model.Name == rule.Name;
                    }).FirstOrDefault();
                if (editVM != null)
                {
                    String id = filterRuleVM.Model.Id;
                    // The returned id is written back to the caller's model before the VM swap, so
                    // the new entry carries the server id.
                    if (AddObjToClient(ref id, filterRuleVM.Model, "alarmmasterslavefilter", filterRuleVM.Model.Name))
                    {
                        filterRuleVM.Model.Id = id;
                        // The caller's VM takes the position the old VM held, which keeps the list
                        // order. The old VM stays reachable through editVM.
                        int index = AlarmMasterSlaveRules.IndexOf(editVM);
                        AlarmMasterSlaveRules[index] = filterRuleVM;
                        //删除，重新生成关联，此时暂定为全停全开
                        AlarmMasterSlaveRules[index].TrySetPropertyByName("state", ALARM_MASTERSLAVE_STATE.STOP);
                        // StopAlarmMasterSlaveFilter looks up by name and now finds the new VM at
                        // this index, setting it to STOP again.
                        if (AlarmMasterSlaveRules[index] != null) // 总是全部停止
                        {
                            Instance.StopAlarmMasterSlaveFilter(AlarmMasterSlaveRules[index]);
                            editVM.TrySetPropertyByName("state", ALARM_MASTERSLAVE_STATE.STOP);
                            // StopMasterSlave gets the old model, set to STOP just before, so
                            // slaves hidden under the old scope and slave list are revealed.
                            // Without the STOP it would do nothing.
                            StopMasterSlave(editVM.Model);
                            // Raises a state notification on the new VM so bound views show it as
                            // stopped.
                            AlarmMasterSlaveRules[index].Notify("state");
                        }                                                   
                        Notify("AlarmMasterSlaveRules");
                        return true;
                    }                    
                }
            }
            // This line returns true too, so the method reports true on every path, whether or not
            // a rule was found or written.
            return true;
        }
        /// <summary>
        /// Sets the held rule with the same name to STOP and returns true. Hidden slaves are not
        /// revealed here; that needs a separate StopMasterSlave call.
        /// </summary>
        public Boolean StopAlarmMasterSlaveFilter(JsAlarmMasterSlaveRuleVM filterRuleVM)
        {
            if (filterRuleVM != null)
            {
                JsAlarmMasterSlaveRuleVM findVM = this.AlarmMasterSlaveRules.Where(
                    delegate(JsAlarmMasterSlaveRuleVM x)
                    {
                        return x.Model.Name == filterRuleVM.Model.Name;
                    }).FirstOrDefault();
                if (findVM != null)
                {
                    findVM.TrySetPropertyByName("state",ALARM_MASTERSLAVE_STATE.STOP);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Deletes on the server first. Only after success is the local rule stopped, its hidden
        /// slaves revealed and the rule removed, matched by id.
        /// </summary>
        public Boolean DeleteAlarmMasterSlaveFilter(JsAlarmMasterSlaveRule filterRule)
        {
            if (filterRule != null)
            {
                // Uses the same "alarmmasterslavefilter" key, name, id and JSON as AddObjToClient,
                // so the server can identify the stored entry.
                if (UserManager.Instance.DeleteResourceInfo(new JsUserParam("0", "alarmmasterslavefilter", filterRule.Name, filterRule.Id, SerializableObject.ToJsonString(filterRule))))
                {
                    JsAlarmMasterSlaveRuleVM findVM = this.AlarmMasterSlaveRules.Where(
                        delegate(JsAlarmMasterSlaveRuleVM x)
                        {
                            return x.Model.Id == filterRule.Id;
                        }).FirstOrDefault();
                    if (findVM != null)
                    {
                        // StopMasterSlave acts only when the rule's state is already STOP, so a
                        // rule that is still running is set to STOP first.
                        findVM.TrySetPropertyByName("state", ALARM_MASTERSLAVE_STATE.STOP);
                        StopMasterSlave(findVM.Model);
                        // Removal comes after StopMasterSlave, so the alarms this rule hid are
                        // shown again before the rule disappears.
                        this.AlarmMasterSlaveRules.Remove(findVM);
                        
                        
                    }
                    // Raised after every successful server delete, even when no local entry had
                    // the id.
                    Notify("AlarmMasterSlaveRules");
                    return true;
                }
                
                else
                    return false;
            }
            else
                return false;
        }
        #endregion
    }
}
