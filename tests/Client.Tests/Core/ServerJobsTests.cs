using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Windows;
using FenroRen.Alarm.JsObj;
using FenroRen.Alarm.Manager;
using FenroRen.Alarm.VM;
using FenroRen.CFG;
using FenroRen.ManagerBase;
using FenroRen.ObjM.JsObj;
using FenroRen.ObjM.Manager;
using FenroRen.ObjM.Model;
using FenroRen.ObjM.VM;
using FenroRen.Template.Manager;
using FenroRen.Template.Model;
using FenroRen.User.jsObj;
using FenroRen.User.Mananager;
using FenroRen.User.Mananger;
using PEServer;
using TelsaFen.Common;
using Xunit;

namespace Client.Tests.Core
{
    /// <summary>
    /// The server stand-in started on a free loopback port, the program's SQL file loaded, and admin
    /// logged in (which creates the local tables). The login screens pass bForceObjs, whose camera
    /// SDK step (LocalPlayManager) needs PresentationFramework's MessageBox, which Mono lacks: the
    /// tests log in without it and load the tree with GetWorthObjs, the step it starts with.
    /// </summary>
    public class StandIn : IDisposable
    {
        /// <summary>
        /// Test data of the local store: an area, an FSU, a UPS and a camera, all seen by admin.
        /// </summary>
        private const string Tree = @"delete from obj; delete from templates; delete from user_device;
insert into templates (templateId, name, body) values ('AREA', 'Area', '{""Name"":""Area"",""Catalog"":""AREA"",""Type"":""AREA""}'),
 ('PE_FSU', 'FSU', '{""Name"":""FSU"",""Catalog"":""FSU"",""Type"":""GATEWAY""}'),
 ('PE_UPS', 'UPS', '{""Name"":""UPS"",""Catalog"":""DEVICE"",""Type"":""SMART_DEV""}'),
 ('CAMERA', 'Camera', '{""Name"":""Camera"",""Catalog"":""CAMERA"",""Type"":""GATEWAY""}');
insert into obj (obj_id, obj_name, templateId, parent_id) values (1, 'Area 1', 'AREA', 0), (2, 'FSU 1', 'PE_FSU', 1), (3, 'UPS 1', 'PE_UPS', 2), (4, 'Camera 1', 'CAMERA', 2);
insert into user_device (user_id, obj_id) values (1, 1), (1, 2), (1, 3), (1, 4);";

        public StandIn()
        {
            if (Application.Current == null)
            {
                new Application();
            }
            SqlManager.Instance.LoadSqlCache();
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            Server.Start(Port, Path.Combine(dir, "seed.json"));
            Assert.Equal(1, Login("admin", "admin"));
            SeedTree();
        }

        public int Port { get; private set; }

        public MonitoringServer Server { get; } = new MonitoringServer();

        /// <summary>
        /// A login on the WebSocket brings an alarmfilter push, whose reload (AlarmFilterManager.Init)
        /// reads the local store on the push's thread; the store's one connection is not safe to share,
        /// so the login waits for it.
        /// </summary>
        public int Login(string userName, string password)
        {
            using (ManualResetEventSlim loaded = new ManualResetEventSlim())
            {
                PropertyChangedEventHandler onLoaded = (sender, e) => { if (e.PropertyName == "AlarmMasterSlaveRules") loaded.Set(); };
                AlarmFilterManager.Instance.PropertyChanged += onLoaded;
                int result = UserManager.Instance.LoginEx(userName, password, null, "127.0.0.1", Port, false, false, true);
                if (result == 1)
                {
                    loaded.Wait(10000);
                }
                AlarmFilterManager.Instance.PropertyChanged -= onLoaded;
                return result;
            }
        }

        /// <summary>
        /// An alarm posted to the stand-in, which pushes it back. A login's GetAlarms restarts the
        /// order of the pushes (they are numbered per server); it needs WPF's
        /// Dispatcher.Invoke(Action), which Mono lacks, so its reset is done here.
        /// </summary>
        public JsAlarm PostAlarm(JsAlarm alarm)
        {
            typeof(AlarmManager).GetField("OldAlarm", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(AlarmManager.Instance, null);
            return AlarmManager.Instance.AddProtocol<JsAlarm, JsAlarm>(ParamManager.ALARM_RESOURCE, alarm);
        }

        /// <summary>
        /// A device with alarm points, in the object tree where AlarmManager looks alarms up.
        /// </summary>
        public static ObjMonitoredVM Device(string id, params string[] meteIds)
        {
            ObjMonitored model = new ObjMonitored
            {
                Id = id,
                Name = "dev" + id,
                Template = new ObjTemplate { Id = "LNK", Catalog = "DEVICE", Type = TEMPLATETYPE.SERSOR },
                Metes = new List<MeteInstance>(),
                Children = new List<ObjMonitored>()
            };
            foreach (string meteId in meteIds)
            {
                model.Metes.Add(new MeteInstance(new MeteRef("point" + meteId, meteId, METETYPE.ALARM, 1, "a" + meteId), null, model));
            }
            ObjMonitoredVM vm = new ObjMonitoredVM(model);
            ObjCfgManager.Instance.ObjWorthCache[id] = vm;
            ObjCfgManager.Instance.ObjWorthViews.Add(vm);
            return vm;
        }

        public void SeedTree()
        {
            SqliteOper.Instance.Fun().RunCmd(Tree);
            ObjCfgManager.Instance.GetWorthObjs();
        }

        public void Dispose()
        {
            UserManager.Instance.DisConnectWebSocket();
            ObjCfgManager.Instance.StopdevLoginRetry();
            Server.Stop();
        }
    }

    /// <summary>
    /// The core's jobs through its own managers, as the screens call them, against the stand-in.
    /// </summary>
    public class ServerJobsTests : IClassFixture<StandIn>
    {
        private readonly StandIn standIn;

        public ServerJobsTests(StandIn standIn)
        {
            this.standIn = standIn;
        }

        [Fact]
        public void LoginChecksThePasswordInTheLocalStore()
        {
            Assert.Equal(-1, standIn.Login("admin", "wrong"));
            Assert.Equal(1, standIn.Login("admin", "admin"));
            Assert.Equal("1", UserManager.Instance.UserId);
        }

        [Fact]
        public void ObjectTreeAndMeasurementPointsLoad()
        {
            standIn.SeedTree();
            ObjMonitoredTree root = Assert.Single(ObjCfgManager.Instance.ObjTreeItems);
            Assert.Equal("Area 1", root.MonitoredVM.Model.Name);
            Assert.Equal(new[] { "3", "4" }, ObjCfgManager.Instance.FindWorthObj("2").Children.Select(c => c.Id).OrderBy(id => id));

            JsDataQuery all = ObjCfgManager.Instance.RefreshDataFromSvr("3", "0", false);
            Assert.Equal(new[] { "220.0", "25.5" }, all.meteValues.Select(v => v.value));
            Assert.Equal("25.5", ObjCfgManager.Instance.RefreshDataFromSvr("3", "2", false).value);
        }

        [Fact]
        public void MonitoredObjectIsAddedEditedAndDeleted()
        {
            standIn.SeedTree();
            ObjCfgManager objs = ObjCfgManager.Instance;
            objs.SetObj(new ObjMonitored(new JsObjInfo { objId = "5", name = "UPS 2", parentId = "2", templateId = "PE_UPS" }, TemplatesManager.Instance.FindById("PE_UPS")));
            Assert.Contains(objs.FindWorthObj("5"), objs.FindWorthObj("2").Children);

            JsObjCreateInfo edit = new JsObjCreateInfo { obj = new JsObjInfo { objId = "3", name = "UPS A", parentId = "2", templateId = "PE_UPS" } };
            Assert.True(objs.EditObj("3", edit));
            Assert.True(objs.DelObj(objs.FindWorthObj("4")));
            Assert.Null(objs.FindWorthObj("4"));

            objs.GetWorthObjs();
            Assert.Equal("UPS A", objs.FindWorthObj("3").Model.Name);
            Assert.Null(objs.FindWorthObj("4"));
        }

        [Fact]
        public void HistoricalAlarmsAreFilteredAndConfirmed()
        {
            AlarmManager alarms = AlarmManager.Instance;
            JsAlarm ups = alarms.AddProtocol<JsAlarm, JsAlarm>(ParamManager.ALARM_RESOURCE, new JsAlarm { DeviceId = "3", Id = 2, AlarmLevel = 2, AlarmDesc = "over temperature" });
            alarms.AddProtocol<JsAlarm, JsAlarm>(ParamManager.ALARM_RESOURCE, new JsAlarm { DeviceId = "4", Id = 1, AlarmLevel = 3, AlarmDesc = "video lost" });

            // the inquiry screen's query: one device, every point (meteid 0), a time span
            JsonHisAlarmQuery query = new JsonHisAlarmQuery { devid = "3", meteid = "0", starttime = "2000-01-01 00:00:00", endtime = DateTime.Now.AddDays(1).ToString("yyyy-MM-dd HH:mm:ss") };
            JsAlarm found = Assert.Single(alarms.QueryHisAlarm(query), a => a.SerialNo == ups.SerialNo);
            Assert.All(alarms.QueryHisAlarm(query), a => Assert.Equal("3", a.DeviceId));

            Assert.True(alarms.ComfirAlarm(new AlarmVM(found, null), "checked on site"));
            JsAlarm confirmed = alarms.QueryHisAlarm(query).Single(a => a.SerialNo == ups.SerialNo);
            Assert.Equal("confirmed", confirmed.State.currentState);
            Assert.Equal("admin", confirmed.State.userName);
        }

        [Fact]
        public void RealTimeAlarmArrivesOverWebSocket()
        {
            // The current and waiting lists (AlarmView, AlarmWaitingConfirming) are filled through
            // WPF's Dispatcher.Invoke(Action), which Mono lacks: the alarm is followed to its point,
            // which AlarmManager sets just before.
            MeteVM point = (MeteVM)StandIn.Device("960", "5").FindLogicMete("5");
            string desc = "mains failure " + Guid.NewGuid();
            standIn.PostAlarm(new JsAlarm { DeviceId = "960", Id = 5, AlarmLevel = 1, AlarmDesc = desc });
            Assert.True(SpinWait.SpinUntil(() => point.AlarmInfo != null && point.AlarmInfo.Model.AlarmDesc == desc, 10000));
            Assert.Equal("BEGIN", point.Model.Value);
            Assert.Equal("alarm", point.AlarmInfo.Model.State.currentState);
        }

        [Fact]
        public void ClearedAlarmLeavesThePoint()
        {
            MeteVM point = (MeteVM)StandIn.Device("961", "5").FindLogicMete("5");
            point.AlarmInfo = new AlarmVM(new JsAlarm { DeviceId = "961", Id = 5 }, null, point);
            point.AlarmInfo = null;
            Assert.Null(point.Model.AlarmInfo);
        }

        [Fact]
        public void MasterSlaveRulesLoadAtLogin()
        {
            string name = "mains-" + Guid.NewGuid().ToString("N");
            JsAlarmMasterSlaveRule rule = new JsAlarmMasterSlaveRule { Name = name, MasterId = "1", autoRun = 1 };
            Assert.NotNull(UserManager.Instance.SetUserParam(new JsUserParam(null, "alarmmasterslavefilter", name, null, rule.ToJsonString())));
            Assert.Equal(1, standIn.Login("admin", "admin"));
            Assert.Contains(AlarmFilterManager.Instance.AlarmMasterSlaveRules, r => r.Model.Name == name);
        }

        [Fact]
        public void UserIsAddedToAGroupWithAPermission()
        {
            string name = "operators-" + Guid.NewGuid().ToString("N");
            Assert.Null(UserGroupManager.Instance.AddGroup(new JsUserGroup { groupName = name, groupType = 3, groupExplain = "night shift" }));
            JsUserGroup group = Assert.Single(UserGroupManager.Instance.LoadGroups(name));

            JsUserInfomation user = new JsUserInfomation { userName = name, password = "secret", realName = "Operator", groupId = group.groupId };
            Assert.Null(UserInfoManager.Instance.AddUser(user));
            List<JsUserInfomation> members = null;
            UserGroupManager.Instance.GetGroupMember(group, ref members);
            Assert.Equal(user.userId, Assert.Single(members).userId);

            JsRelatePermission relation = new JsRelatePermission { userGroupId = group.groupId, permissionId = 2 };
            Assert.Null(UserGroupManager.Instance.SaveRelatePermission(new List<JsRelatePermission> { relation }));
            List<JsRelatePermission> permissions = null;
            UserGroupManager.Instance.GetGroupRelatePermissions(group.groupId, ref permissions);
            Assert.Equal(2, Assert.Single(permissions).permissionId);

            Assert.Null(UserInfoManager.Instance.DeleteUser(user));
            Assert.Null(UserGroupManager.Instance.DeleteGroup(group));
            Assert.Empty(UserGroupManager.Instance.LoadGroups(name));
        }
    }
}
