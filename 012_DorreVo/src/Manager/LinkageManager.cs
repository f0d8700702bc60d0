/*
 * Runs alarm linkages on the client. Init registers the local actions with LinkageCmdManager.
 * RefreshServerLinkages then fetches the linkage list from the server and, for each linkage whose
 * rule runs on the client, builds a Linkage with condition, target and action copies and registers
 * it. Device linkage rules are read from the user's parameters, and each rule's device_link rows
 * are attached to their devices. A one-second timer feeds points held by continuing conditions
 * back to their linkages. _Running and _DeviceLinks are each guarded by a lock on themselves,
 * because the timer fires on a thread-pool thread.
 */
namespace DorreVo.Manager
{
    using System;
    using System.Collections.Generic;
    using System.Data.Common;
    using System.Linq;
    using DorreVo.Action;
    using DorreVo.Action.AutoPlayVideoWithPopupWindow;
    using DorreVo.jsObj;
    using DorreVo.Model;
    using DorreVo.VM;
    using FenroRen.ManagerBase;
    using FenroRen.ObjM.Manager;
    using FenroRen.ObjM.VM;
    using FenroRen.User.jsObj;
    using FenroRen.User.Mananager;
    using FenroRen.User.Mananger;
    using GARNOVIA.Common;
    using Newtonsoft.Json;
    using TelsaFen.Common;

    /// <summary>
    /// 告警联动管理：登录后 Init 注册本地动作，启动在客户端运行的告警联动（挂到告警管理或测点上，
    /// 测点告警变化时由它们检查并执行动作），加载设备联动规则并把设备的联动挂到设备上
    /// </summary>
    public class LinkageManager
    {
        /// <summary>
        /// 服务端的告警联动列表（规则引擎）
        /// </summary>
        private const string LINKAGE_LIST = "/ruleEngine/linkagelist";

        /// <summary>
        /// 设备联动规则保存为本用户的参数，参数编号即规则编号
        /// </summary>
        private const string RULE_PARAM_TYPE = "linkagerule";

        private const string SQL_DEVICE_LINKS = "select pid, DeviceId, LinkageRuleId, LinkageState from device_link where LinkageRuleId = @ruleId";

        /// <summary>
        /// The instance is created with the type, which also starts the timer.
        /// </summary>
        private static LinkageManager _Instance = new LinkageManager();

        /// <summary>
        /// Client-run linkages that are currently registered; RefreshServerLinkages replaces the
        /// list as a whole.
        /// </summary>
        private readonly List<Linkage> _Running = new List<Linkage>();

        /// <summary>
        /// Device links attached to devices, at most one per device and rule, so a refresh can
        /// detach the previous link first.
        /// </summary>
        private readonly List<DeviceLinkModel> _DeviceLinks = new List<DeviceLinkModel>();

        /// <summary>
        /// 持续条件（ContinueCondition）随时间再查：每秒把正在计时的测点再交给它的联动
        /// </summary>
        private readonly System.Timers.Timer _Clock = new System.Timers.Timer(1000);

        public LinkageManager()
        {
            // The timer starts at construction, before Init, and fires every 1000 ms. Until
            // linkages exist, CheckLasting finds nothing to do.
            _Clock.Elapsed += (sender, e) => CheckLasting();
            _Clock.Start();
        }

        public static LinkageManager Instance
        {
            get { return _Instance; }
        }

        /// <summary>
        /// 设备联动规则（DeviceLinkModel 按 LinkageRuleId 在其中查找规则）
        /// </summary>
        public List<LinkageRuleVMBinding> ClientRules { get; } = new List<LinkageRuleVMBinding>();

        /// <summary>
        /// 在客户端运行的告警联动
        /// </summary>
        public CollectionVMBase<JsAlarmSampleLinkageVM> ClientLinkages { get; } = new CollectionVMBase<JsAlarmSampleLinkageVM>();

        /// <summary>
        /// 初始化：注册本地动作，启动告警联动，挂上设备联动
        /// </summary>
        public void Init()
        {
            // These are registered before RefreshServerLinkages, so CreateLinkage can find them by
            // name through GetCmd.
            LinkageCmd[] cmds =
            {
                new SoundAction(), new LocalSoundAction(), new SpeechAction(),
                new AutoPlayVideoWithPopupWindow(), new AutoPlayVideoWithPopupWindowInSameArea(),
                new CapurePictureByVideo(), new CapurePictureByVideoInSameArea()
            };
            foreach (LinkageCmd cmd in cmds)
            {
                LinkageCmdManager.Instance.Register(cmd);
            }
            RefreshServerLinkages();
            // Rules are loaded before device links are read, because
            // GetDeviceLinkModelsCmdByLinkageRuleId looks for the rule's actions in ClientRules
            // first.
            ClientRules.Clear();
            ClientRules.AddRange(GetRules());
            foreach (LinkageRuleVMBinding rule in ClientRules)
            {
                RefleshDeviceLinkages(GetDeviceLinkModelsCmdByLinkageRuleId(rule.RuleId));
            }
        }

        /// <summary>
        /// 从服务端重新读取告警联动及服务端支持的动作；规则在客户端运行（pos 为 CLIENT）的联动
        /// 停下旧的、按新的配置重新注册
        /// </summary>
        public void RefreshServerLinkages()
        {
            // Server actions are fetched before the linkage list, so actions named in the rules
            // can be found when the linkages are built.
            LinkageCmdManager.Instance.GetActionFromSvr();
            List<JsSampleAlarmLinkage> linkages = ObjCfgManager.Instance.GetProtocol<object, List<JsSampleAlarmLinkage>>(LINKAGE_LIST, null);
            lock (_Running)
            {
                // Every old linkage is unregistered and freed before new ones are built, so a
                // refresh does not leave two copies of a linkage active.
                foreach (Linkage linkage in _Running)
                {
                    linkage.UnRegister();
                    linkage.Free();
                }
                _Running.Clear();
                ClientLinkages.Clear();
                // A null response counts as an empty list, so all running linkages are still
                // stopped.
                foreach (JsSampleAlarmLinkage item in linkages ?? new List<JsSampleAlarmLinkage>())
                {
                    // 规则不是 JSON、动作没有名称的联动跳过
                    try
                    {
                        // A null rule string leaves any ruleInstance already on the item. A rule
                        // that is not JSON throws into the catch, and only that linkage is
                        // skipped.
                        if (item.rule != null)
                        {
                            item.ruleInstance = JsonConvert.DeserializeObject<JsAlarmRule>(item.rule);
                        }
                        // Linkages without a rule, or whose pos is not CLIENT, are neither shown
                        // nor registered here.
                        if (item.ruleInstance == null || item.ruleInstance.pos != LINKAGE_POS.CLIENT)
                        {
                            continue;
                        }
                        Linkage linkage = CreateLinkage(item);
                        ClientLinkages.Add(new JsAlarmSampleLinkageVM(item));
                        linkage.Register();
                        _Running.Add(linkage);
                    }
                    catch (Exception ex)
                    {
                        LogHelper.Exception(this, ex);
                    }
                }
            }
        }

        private void CheckLasting()
        {
            List<KeyValuePair<Linkage, MeteVM>> timed = new List<KeyValuePair<Linkage, MeteVM>>();
            lock (_Running)
            {
                foreach (Linkage linkage in _Running)
                {
                    // Only linkages whose outer condition is a ContinueCondition take part.
                    // CreateLinkage wraps the base condition in one when the rule has a positive
                    // number of seconds.
                    MeteVM mete = (linkage.Condition as ContinueCondition)?.TimedMete;
                    if (mete != null)
                    {
                        timed.Add(new KeyValuePair<Linkage, MeteVM>(linkage, mete));
                    }
                }
            }
            // 动作可能等待界面线程，检查放在锁外
            foreach (KeyValuePair<Linkage, MeteVM> pair in timed)
            {
                pair.Key.Check(pair.Value);
            }
        }

        /// <summary>
        /// 由联动配置生成联动：条件按规则的告警条件（告警开始、已确认、已关闭）和持续时间，
        /// 挂到目标（区域、设备）下模板测点编号为规则告警对象的测点上，动作取已注册的本地动作
        /// </summary>
        private static Linkage CreateLinkage(JsSampleAlarmLinkage item)
        {
            // For example, meteCondition CONFIRMED with alarmTimeCondition.seconds 30 yields a
            // 30-second ContinueCondition wrapping AlarmStateCondition("confirmed").
            JsAlarmRule rule = item.ruleInstance;
            Linkage linkage = new Linkage(item.id) { Name = item.name };
            switch (rule.meteCondition)
            {
                case ALARM_CONDITION.BEGIN:
                    linkage.Condition = new AlarmBeginCondition();
                    break;
                case ALARM_CONDITION.CONFIRMED:
                    linkage.Condition = new AlarmStateCondition("confirmed");
                    break;
                case ALARM_CONDITION.CLOSED:
                    linkage.Condition = new AlarmClearCondition();
                    break;
                default:
                    // An unknown alarm condition returns a linkage with no condition, target or
                    // actions, and the caller still registers it.
                    return linkage;
            }
            // A null time condition, or seconds of 0 or less, keeps the plain condition.
            if (rule.alarmTimeCondition != null && rule.alarmTimeCondition.seconds > 0)
            {
                ContinueCondition delay = new ContinueCondition();
                delay.SetConditon(new ContinueConditionParam { Condition = linkage.Condition, Second = rule.alarmTimeCondition.seconds });
                linkage.Condition = delay;
            }
            // The target is set on the outermost condition. Area and object targets are both null
            // when item.target is null.
            linkage.Condition.ConditionTarget = new TargetSelector(item.target?.areaTarget, item.target?.objTarget, rule.alarmTarget);
            // Actions whose name has no registered command are skipped. Each command found is
            // cloned with the action's parameter list. A null actions list throws, and the
            // caller's catch logs it.
            foreach (JsAction action in rule.actions)
            {
                LinkageCmd cmd = LinkageCmdManager.Instance.GetCmd(action.name);
                if (cmd != null)
                {
                    linkage.Cmds.Add(cmd.Clone(action.paramList));
                }
            }
            return linkage;
        }

        #region 设备联动规则

        public List<LinkageRuleVMBinding> GetRules()
        {
            // This reads the same stored rules as GetAllRules, parsed as LinkageRuleVMBinding.
            return LoadRules<LinkageRuleVMBinding>();
        }

        public List<LinkageRuleVM> GetAllRules()
        {
            return LoadRules<LinkageRuleVM>();
        }

        private List<T> LoadRules<T>() where T : LinkageRuleVM
        {
            List<T> rules = new List<T>();
            List<string> ids = new List<string>();
            // QueryUserParams fills rules and ids side by side, and the i-th id becomes the i-th
            // rule's RuleId.
            UserManager.Instance.QueryUserParams<T>(RULE_PARAM_TYPE, rules, ids);
            for (int i = 0; i < rules.Count; i++)
            {
                rules[i].RuleId = ids[i];
            }
            return rules;
        }

        /// <summary>
        /// 保存规则（RuleId 为空时新增），返回规则编号，失败返回 "-1"
        /// </summary>
        public string AddRuleNew(LinkageRuleVM rule)
        {
            // The whole rule is stored as JSON under RULE_PARAM_TYPE, with its name and its RuleId
            // as the parameter number.
            JsUserParam param = new JsUserParam(null, RULE_PARAM_TYPE, rule.RuleName, rule.RuleId, JsonConvert.SerializeObject(rule));
            JsUserParam saved = UserManager.Instance.SetUserParam(param);
            if (saved == null)
            {
                return "-1";
            }
            // ClientRules is reloaded after each save so the new or edited rule is visible there.
            // Device links are not re-attached here.
            ReloadClientRules();
            return saved.ObjInstanceId;
        }

        public bool DelRuleByid(string ruleId)
        {
            string sql;
            // A missing delete statement returns false without reloading ClientRules.
            SqlManager.Instance.SQLdefineCache.TryGetValue("deleteUserParamByParamid", out sql);
            if (string.IsNullOrEmpty(sql))
            {
                return false;
            }
            // The id is inserted as text with single quotes doubled, so ab'c becomes ab''c. A null
            // id becomes an empty string.
            long ret = SqliteOper.Instance.Fun().RunCmd(string.Format(sql, (ruleId ?? string.Empty).Replace("'", "''")));
            ReloadClientRules();
            // Rules are reloaded first; false is returned only when RunCmd reports -1.
            return ret != -1;
        }

        private void ReloadClientRules()
        {
            // The query runs before the list is cleared, so ClientRules is left untouched if
            // GetRules throws.
            List<LinkageRuleVMBinding> rules = GetRules();
            ClientRules.Clear();
            ClientRules.AddRange(rules);
        }

        /// <summary>
        /// 关联到规则的设备（device_link），每个带上规则的动作
        /// </summary>
        public List<DeviceLinkModel> GetDeviceLinkModelsCmdByLinkageRuleId(string ruleId)
        {
            List<DeviceLinkModel> models = new List<DeviceLinkModel>();
            // The rule is looked for in ClientRules, then in a fresh load of all rules. If neither
            // has it, the models carry no commands.
            LinkageRuleVM rule = ClientRules.FirstOrDefault(x => x.RuleId == ruleId) ?? GetAllRules().FirstOrDefault(x => x.RuleId == ruleId);
            DbCommand cmd = SQLiteDBWriter.CreateDbCmd();
            cmd.CommandText = SQL_DEVICE_LINKS;
            DbParameter param = cmd.CreateParameter();
            param.ParameterName = "@ruleId";
            param.Value = ruleId;
            cmd.Parameters.Add(param);
            using (DbDataReader reader = SqliteOper.Instance.Fun().ReadData(cmd))
            {
                // A null reader yields an empty list.
                while (reader != null && reader.Read())
                {
                    DeviceLinkModel model = new DeviceLinkModel
                    {
                        pid = Convert.ToInt32(reader["pid"]),
                        DeviceId = Convert.ToString(reader["DeviceId"]),
                        LinkageRuleId = Convert.ToString(reader["LinkageRuleId"]),
                        LinkageState = Convert.ToInt32(reader["LinkageState"] as long? ?? 0)
                    };
                    if (rule != null && rule.CfgActionRules != null)
                    {
                        foreach (JsAction action in rule.CfgActionRules)
                        {
                            LinkageCmd linkageCmd = LinkageCmdManager.Instance.GetCmd(action.name);
                            if (linkageCmd != null)
                            {
                                // Each device gets its own clones of the rule's actions, made from
                                // the parameter list and the action itself.
                                model.Cmds.Add(linkageCmd.Clone(action.paramList, action));
                            }
                        }
                    }
                    models.Add(model);
                }
            }
            return models;
        }

        /// <summary>
        /// 把设备联动挂到各自的设备上（替换同一设备、同一规则之前挂上的）
        /// </summary>
        public void RefleshDeviceLinkages(List<DeviceLinkModel> models)
        {
            // Devices that FindWorthObj cannot find are skipped and not tracked. An earlier link
            // for the same device and rule is detached and forgotten before the new one is added,
            // so refreshing a rule replaces links rather than duplicating them.
            lock (_DeviceLinks)
            {
                foreach (DeviceLinkModel model in models)
                {
                    ObjMonitoredVM obj = ObjCfgManager.Instance.FindWorthObj(model.DeviceId);
                    if (obj == null)
                    {
                        continue;
                    }
                    DeviceLinkModel old = _DeviceLinks.FirstOrDefault(x => x.DeviceId == model.DeviceId && x.LinkageRuleId == model.LinkageRuleId);
                    if (old != null)
                    {
                        obj.RemoveLinkage(old);
                        _DeviceLinks.Remove(old);
                    }
                    obj.AddLinkage(model);
                    _DeviceLinks.Add(model);
                }
            }
        }

        #endregion
    }
}
