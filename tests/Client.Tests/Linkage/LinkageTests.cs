/*
 * These tests check that alarms reach the right linkage actions. Each test registers a RecordCmd
 * action under its own name and adds linkage definitions to ObjCfgManager under the linkage-list
 * path. It then calls LinkageManager.Instance.RefreshServerLinkages, raises alarms and checks
 * which "device/point" keys the action recorded. Alarms are raised through the shared StandIn
 * fixture's PostAlarm or by assigning a point's AlarmInfo directly. The managers are singletons
 * shared by every test in the class, so each test uses its own device ids, point ids and action
 * names. The last tests call the condition classes and JsAction parameters directly.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Client.Tests.Core;
using DorreVo.jsObj;
using DorreVo.Manager;
using DorreVo.Model;
using DorreVo.Model.ParamType;
using DorreVo.VM;
using FenroRen.Alarm.JsObj;
using FenroRen.Alarm.Manager;
using FenroRen.Alarm.VM;
using FenroRen.Cache;
using FenroRen.ManagerBase;
using FenroRen.ObjM.JsObj;
using FenroRen.ObjM.Manager;
using FenroRen.ObjM.VM;
using Newtonsoft.Json;
using Xunit;

namespace Client.Tests.Linkage
{
    /// <summary>
    /// 012's alarm linkage: the client-run linkages LinkageManager starts from the server's list
    /// (AlarmManager hands them each measuring point's alarm change), the device linkage rules, the
    /// server's action list, combined conditions and action parameters. The shipped actions play
    /// sounds, speak (System.Speech) or open video windows, which Mono cannot run: the rules here
    /// name a recording action registered with LinkageCmdManager the way LinkageManager.Init
    /// registers them.
    /// </summary>
    public class LinkageTests : IClassFixture<StandIn>
    {
        /// <summary>
        /// Every server-linkage test adds its definitions under this path and then calls
        /// RefreshServerLinkages, which builds ClientLinkages from them.
        /// </summary>
        private const string LinkageList = "/ruleEngine/linkagelist";

        /// <summary>
        /// xUnit creates the fixture once and hands the same instance to every test in the class;
        /// the tests use it to post alarms.
        /// </summary>
        private readonly StandIn standIn;

        public LinkageTests(StandIn standIn)
        {
            this.standIn = standIn;
        }

        /// <summary>
        /// An action that only records what it was run for, so a test can assert which device or
        /// point set it off and how often.
        /// </summary>
        private class RecordCmd : LinkageCmd
        {
            /// <summary>
            /// The list is written from whichever thread runs the linkage and read by Fired, so
            /// every access locks the list itself.
            /// </summary>
            public readonly List<string> Seen = new List<string>();

            public RecordCmd(string name)
            {
                Name = name;
                // Registration happens in the constructor, so the action must be created before
                // RefreshServerLinkages for a linkage naming it to find it.
                LinkageCmdManager.Instance.Register(this);
            }

            public override bool Execute(MeteVM mete)
            {
                lock (Seen)
                {
                    // The key is the device id and point id joined by a slash: device 901's point
                    // 11 gives "901/11", the form the tests compare against.
                    Seen.Add(mete.ObjVM.Id + "/" + mete.Model.Id);
                }
                return true;
            }

            public override bool Execute(ObjMonitoredVM objvm)
            {
                lock (Seen)
                {
                    // The device-level overload records only the device id, for example "904" when
                    // a device linkage rule fires.
                    Seen.Add(objvm.Id);
                }
                return true;
            }
        }

        private static JsSampleAlarmLinkage Linkage(string id, string action, int meteId, ALARM_CONDITION condition, LINKAGE_POS pos = LINKAGE_POS.CLIENT)
        {
            // The rule targets one measuring point by id and fires on the given alarm condition.
            // pos decides whether the client keeps it: CLIENT is the default and SERVER is left to
            // the server.
            JsAlarmRule rule = new JsAlarmRule { meteCondition = condition, pos = pos };
            rule.alarmTarget.id = meteId;
            rule.actions.Add(new JsAction { name = action });
            // The rule travels as a JSON string, as in the server's list. A test that needs
            // another rule field deserializes it, edits it and serializes it again.
            return new JsSampleAlarmLinkage { id = id, name = "linkage " + id, rule = JsonConvert.SerializeObject(rule) };
        }

        /// <summary>
        /// The alarm handed over the way AlarmManager's push handler does.
        /// </summary>
        private static void Raise(ObjMonitoredVM obj, string meteId)
        {
            // Raise skips the push path and imitates it directly on the point's view model.
            MeteVM mete = (MeteVM)obj.FindLogicMete(meteId);
            // SerialNo is the hash of the "device/point" text, so repeated raises of one pair
            // carry the same serial number within a run.
            JsAlarm alarm = new JsAlarm { SerialNo = (obj.Id + "/" + meteId).GetHashCode(), DeviceId = obj.Id, AlarmFlag = "BEGIN", State = new JsAlarmState { currentState = "alarm" } };
            // Value is set to "BEGIN" before AlarmInfo is assigned, so the point already reads as
            // begun when the new alarm arrives.
            mete.TrySetPropertyByName("Value", alarm.AlarmFlag);
            mete.AlarmInfo = new AlarmVM(alarm, obj, mete);
        }

        private static bool Fired(RecordCmd cmd, string what)
        {
            // SpinUntil polls for up to 10000 ms and returns false on timeout, so a linkage that
            // never runs fails the assertion instead of hanging the test.
            return SpinWait.SpinUntil(() => { lock (cmd.Seen) { return cmd.Seen.Contains(what); } }, 10000);
        }

        [Fact]
        public void AlarmPostedToTheServerRunsTheClientLinkage()
        {
            // Two linkages on point 11 differ only in pos. Only the CLIENT one (id 1) should land
            // in ClientLinkages; the SERVER one (id 2) is left out.
            RecordCmd record = new RecordCmd("RecordBegin");
            StandIn.Device("901", "11");
            StandIn.Device("911", "12");
            ObjCfgManager.Instance.AddProtocol<JsSampleAlarmLinkage, JsSampleAlarmLinkage>(LinkageList, Linkage("1", "RecordBegin", 11, ALARM_CONDITION.BEGIN));
            ObjCfgManager.Instance.AddProtocol<JsSampleAlarmLinkage, JsSampleAlarmLinkage>(LinkageList, Linkage("2", "RecordBegin", 11, ALARM_CONDITION.BEGIN, LINKAGE_POS.SERVER));

            LinkageManager.Instance.RefreshServerLinkages();
            Assert.Contains(LinkageManager.Instance.ClientLinkages, l => l.Model.id == "1");
            Assert.DoesNotContain(LinkageManager.Instance.ClientLinkages, l => l.Model.id == "2");

            // the linkage names point 11 only: device 911's point 12 does not run it
            standIn.PostAlarm(new JsAlarm { DeviceId = "911", Id = 12, AlarmLevel = 1, AlarmDesc = "smoke" });
            // The alarm on 911/12 is posted first and names a point no linkage targets; only this
            // second alarm matches linkage 1.
            standIn.PostAlarm(new JsAlarm { DeviceId = "901", Id = 11, AlarmLevel = 1, AlarmDesc = "door open" });
            Assert.True(Fired(record, "901/11"));
            // After the expected key appears, exactly one entry shows that neither the 911/12
            // alarm nor the server-side linkage also ran the action.
            Assert.Single(record.Seen);
        }

        [Fact]
        public void LinkageOnOneDeviceRunsOnlyForItsPoint()
        {
            RecordCmd record = new RecordCmd("RecordOnDevice");
            // Device 902 has points 21 and 22 and device 903 also has a point 21, so the point id
            // alone cannot tell the target apart.
            ObjMonitoredVM device = StandIn.Device("902", "21", "22");
            StandIn.Device("903", "21");
            JsSampleAlarmLinkage linkage = Linkage("3", "RecordOnDevice", 21, ALARM_CONDITION.BEGIN);
            // TO_ID limits linkage 3 to the object with id 902, on top of the point-21 target in
            // its rule.
            linkage.target.objTarget.type = OBJ_TARGET_TYPE.TO_ID;
            linkage.target.objTarget.id = 902;
            ObjCfgManager.Instance.AddProtocol<JsSampleAlarmLinkage, JsSampleAlarmLinkage>(LinkageList, linkage);
            LinkageManager.Instance.RefreshServerLinkages();

            // The three raises are: the right device with the wrong point, the right point on the
            // wrong device, then both right.
            foreach (string at in new[] { "902/22", "903/21", "902/21" })
            {
                Raise(ObjCfgManager.Instance.FindWorthObj(at.Split('/')[0]), at.Split('/')[1]);
            }
            // The test compares at once without Fired, so it expects the AlarmInfo assignment to
            // run matching client linkages before Raise returns.
            Assert.Equal(new[] { "902/21" }, record.Seen);
        }

        [Fact]
        public void LastingAlarmRunsTheLinkageOnceItsTimeIsUp()
        {
            RecordCmd record = new RecordCmd("RecordLasting");
            ObjMonitoredVM device = StandIn.Device("905", "31");
            JsSampleAlarmLinkage linkage = Linkage("8", "RecordLasting", 31, ALARM_CONDITION.BEGIN);
            JsAlarmRule rule = JsonConvert.DeserializeObject<JsAlarmRule>(linkage.rule);
            // One second of alarm time turns the BEGIN rule into one that fires only after the
            // alarm has lasted that long.
            rule.alarmTimeCondition.seconds = 1;
            linkage.rule = JsonConvert.SerializeObject(rule);
            ObjCfgManager.Instance.AddProtocol<JsSampleAlarmLinkage, JsSampleAlarmLinkage>(LinkageList, linkage);
            LinkageManager.Instance.RefreshServerLinkages();

            Raise(device, "31");
            // Nothing is recorded right after the raise: the action waits for the lasting time,
            // and Fired then allows up to 10 s for it.
            Assert.Empty(record.Seen);
            Assert.True(Fired(record, "905/31"));
        }

        [Fact]
        public void ConfirmAndEndOfAnAlarmRunTheirOwnLinkages()
        {
            RecordCmd confirmed = new RecordCmd("RecordConfirmed");
            RecordCmd closed = new RecordCmd("RecordClosed");
            StandIn.Device("906", "41");
            // Two linkages on the same point 41 fire on different stages of one alarm:
            // confirmation and closing.
            ObjCfgManager.Instance.AddProtocol<JsSampleAlarmLinkage, JsSampleAlarmLinkage>(LinkageList, Linkage("9", "RecordConfirmed", 41, ALARM_CONDITION.CONFIRMED));
            ObjCfgManager.Instance.AddProtocol<JsSampleAlarmLinkage, JsSampleAlarmLinkage>(LinkageList, Linkage("10", "RecordClosed", 41, ALARM_CONDITION.CLOSED));
            LinkageManager.Instance.RefreshServerLinkages();

            // PostAlarm hands back the begun alarm. Its SerialNo is reused below to end that same
            // alarm.
            JsAlarm begun = standIn.PostAlarm(new JsAlarm { DeviceId = "906", Id = 41, AlarmLevel = 2, AlarmDesc = "water leak" });
            // The confirmation is built from the posted alarm with no object view model and the
            // remark "seen". ComfirAlarm should report success.
            Assert.True(AlarmManager.Instance.ComfirAlarm(new AlarmVM(begun, null), "seen"));
            Assert.True(Fired(confirmed, "906/41"));
            // An END flag with the begun alarm's serial number closes that alarm rather than
            // starting a new one.
            standIn.PostAlarm(new JsAlarm { SerialNo = begun.SerialNo, DeviceId = "906", Id = 41, AlarmFlag = "END" });
            Assert.True(Fired(closed, "906/41"));
            // A single entry in each list shows that confirmation and closing each ran only their
            // own linkage, and only once.
            Assert.Single(confirmed.Seen);
            Assert.Single(closed.Seen);
        }

        [Fact]
        public void ServerLinkageThatCannotBeReadIsSkipped()
        {
            // Three entries: a rule that is not JSON, a rule whose action has no name, and a valid
            // one. The refresh is expected to keep going past the bad ones.
            ObjCfgManager.Instance.AddProtocol<JsSampleAlarmLinkage, JsSampleAlarmLinkage>(LinkageList, new JsSampleAlarmLinkage { id = "11", rule = "not json" });
            ObjCfgManager.Instance.AddProtocol<JsSampleAlarmLinkage, JsSampleAlarmLinkage>(LinkageList, Linkage("12", null, 51, ALARM_CONDITION.BEGIN));
            ObjCfgManager.Instance.AddProtocol<JsSampleAlarmLinkage, JsSampleAlarmLinkage>(LinkageList, Linkage("13", "RecordBegin", 51, ALARM_CONDITION.BEGIN));
            LinkageManager.Instance.RefreshServerLinkages();
            // Only the valid linkage 13 must survive. Linkage 12, with its null action name, must
            // be dropped.
            Assert.Contains(LinkageManager.Instance.ClientLinkages, l => l.Model.id == "13");
            Assert.DoesNotContain(LinkageManager.Instance.ClientLinkages, l => l.Model.id == "12");
        }

        [Fact]
        public void DeviceRuleRunsItsActionsForTheChosenAlarmTypes()
        {
            RecordCmd record = new RecordCmd("RecordDevice");
            ObjMonitoredVM camera = StandIn.Device("904");
            // The rule picks alarm type id "7" and one checked action. It names no device; devices
            // are bound to it through the device_link table.
            LinkageRuleVM rule = new LinkageRuleVM
            {
                RuleName = "camera tamper",
                ConditionAlarmTypes = new List<DataTreeItem> { new DataTreeItem(null, "7", "tamper", null, DataTreeType.Custom) },
                CfgActionRules = new List<JsAction> { new JsAction { name = "RecordDevice", IsChecked = true } }
            };
            string ruleId = LinkageManager.Instance.AddRuleNew(rule);
            // AddRuleNew returns "-1" when the rule could not be stored, otherwise the new rule
            // id.
            Assert.NotEqual("-1", ruleId);
            Assert.Contains(LinkageManager.Instance.GetAllRules(), r => r.RuleId == ruleId && r.RuleName == "camera tamper");
            // The binding is written straight into SQLite with LinkageState 1. The rule id is put
            // into the SQL text, so it must not contain quotes.
            SqliteOper.Instance.Fun().RunCmd("insert into device_link (DeviceId, LinkageRuleId, LinkageState) values ('904', '" + ruleId + "', 1)");

            // The device linkages are rebuilt from the device_link rows read back for this rule
            // id, so the insert above must come first.
            LinkageManager.Instance.RefleshDeviceLinkages(LinkageManager.Instance.GetDeviceLinkModelsCmdByLinkageRuleId(ruleId));
            // Alarm type 3 is not chosen by the rule, so only the second assignment, type 7,
            // should record "904", and it records it straight away.
            camera.AlarmInfo = new AlarmVM(new JsAlarm { Id = 3, DeviceId = "904" }, camera);
            camera.AlarmInfo = new AlarmVM(new JsAlarm { Id = 7, DeviceId = "904" }, camera);
            Assert.Equal(new[] { "904" }, record.Seen);

            // Cleanup removes the rule and the binding row so later tests and runs do not find
            // device 904 still bound.
            Assert.True(LinkageManager.Instance.DelRuleByid(ruleId));
            Assert.DoesNotContain(LinkageManager.Instance.ClientRules, r => r.RuleId == ruleId);
            SqliteOper.Instance.Fun().RunCmd("delete from device_link where DeviceId = '904'");
        }

        [Fact]
        public void RuleEditorOffersTheAlarmTypesTheCameraCallbackRaises()
        {
            // GetAlarmTypes is expected to return one root node. Sorting the child ids makes the
            // check independent of their order.
            DataTreeItem all = Assert.Single(AlarmManager.Instance.GetAlarmTypes());
            Assert.Equal(new[] { "45001", "45002", "45003" }, all.Children.Select(t => t.Id).OrderBy(id => id));
        }

        [Fact]
        public void ServerActionsAreListedWithTheirGroup()
        {
            JsClassification group = new JsClassification { classification = "lights", actions = new List<JsAction> { new JsAction { name = "LightOn" } } };
            // The server's action list comes in groups. GetActionFromSvr should flatten it and
            // stamp each action with its group's classification, as "lights" here.
            ObjCfgManager.Instance.AddProtocol<JsClassification, JsClassification>("/ruleEngine/actionlist", group);
            LinkageCmdManager.Instance.GetActionFromSvr();
            JsAction action = Assert.Single(LinkageCmdManager.Instance.CmdForServer);
            Assert.Equal("lights", action.classification);
            // An action name nobody registered makes ExecuteCmd return false rather than throw.
            Assert.False(LinkageCmdManager.Instance.ExecuteCmd(null, "NoSuchAction", null, null));
        }

        /// <summary>
        /// A condition with a fixed result. Its name is what ComponetCondition's expression refers
        /// to as $name$.
        /// </summary>
        private class Fixed : LinkageCondition
        {
            private readonly bool result;

            public Fixed(string name, bool result) : base(name)
            {
                this.result = result;
            }

            public override bool CheckImp(MeteVM mete)
            {
                return result;
            }

            /// <summary>
            /// Fixed takes no settings, so there is nothing to apply.
            /// </summary>
            public override void SetConditon(object obj)
            {
            }
        }

        [Fact]
        public void CombinedConditionComputesItsExpression()
        {
            // With a = true and b = true: true && (true || !true) = true && true = true.
            ComponetCondition both = new ComponetCondition { logicExpression = "$a$ && ($b$ || !$a$)" };
            both.AddCondition(new Fixed("a", true));
            both.AddCondition(new Fixed("b", true));
            Assert.True(both.CheckImp(null));

            both.logicExpression = "!$a$";
            Assert.False(both.CheckImp(null));
            // An expression cut off after && counts as false; the evaluation error does not
            // propagate.
            both.logicExpression = "$a$ &&";
            Assert.False(both.CheckImp(null));
            // Adding c = false: a || c = true || false = true, so conditions added later join the
            // expression.
            both.AddCondition(new Fixed("c", false));
            both.logicExpression = "$a$ || $c$";
            Assert.True(both.CheckImp(null));
        }

        [Fact]
        public void LastingConditionWithNoTimeWaitsForItsInnerCondition()
        {
            // Zero seconds does not make the lasting condition pass by itself: it still reports
            // false while its inner condition is false.
            ContinueCondition lasting = new ContinueCondition { Conditon = new Fixed("a", false), Seconds = 0 };
            Assert.False(lasting.CheckImp(null));
        }

        [Fact]
        public void AlarmEndClearsWhileAnotherAlarmIsOn()
        {
            MeteVM mete = (MeteVM)StandIn.Device("907", "61").FindLogicMete("61");
            AlarmClearCondition clear = new AlarmClearCondition();
            bool cleared = false;
            // Alarm 1 begins, alarm 2 begins, then alarm 1 ends. Only the last result is kept, and
            // it must be true although alarm 2 is still on.
            foreach (string at in new[] { "1/BEGIN", "2/BEGIN", "1/END" })
            {
                // The model is set directly, without AlarmVM, so only AlarmClearCondition's own
                // view of serial number and flag is tested.
                mete.Model.AlarmInfo = new JsAlarm { SerialNo = int.Parse(at.Split('/')[0]) };
                mete.Model.Value = at.Split('/')[1];
                cleared = clear.CheckImp(mete);
            }
            Assert.True(cleared);
        }

        [Fact]
        public void ActionParametersTakeTheirStoredValues()
        {
            // One mandatory parameter of type "FilePath" and no stored values yet.
            JsAction action = new JsAction
            {
                name = "LocalSoundAlert",
                childParams = new List<JsParam> { new JsParam { name = "file", type = "FilePath", isMust = true } },
                paramList = new List<KeyValue>()
            };
            // UpdateParamsCfg turns the type name into a typed value. With nothing stored, the
            // mandatory parameter stays empty and GetParamErrorInfo reports it.
            action.UpdateParamsCfg();
            Assert.IsType<FilePath>(action.childParams[0].value);
            Assert.NotNull(action.GetParamErrorInfo());

            // Once a stored value named "file" exists, rebuilding the configuration fills the
            // parameter and the error goes away.
            action.paramList.Add(new KeyValue("file", "alarm.wav"));
            action.UpdateParamsCfg();
            Assert.Null(action.GetParamErrorInfo());
            // UpdateParams writes the values back into paramList. A single entry shows the
            // existing "file" pair is updated, not added again.
            action.UpdateParams();
            Assert.Equal("alarm.wav", Assert.Single(action.paramList).value);
        }
    }
}
