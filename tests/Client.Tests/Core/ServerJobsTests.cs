using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows;
using System.Xml.Linq;
using FenroRen.Alarm.JsObj;
using FenroRen.Alarm.Manager;
using FenroRen.Alarm.VM;
using FenroRen.CFG;
using FenroRen.ManagerBase;
using FenroRen.ObjM.JsObj;
using FenroRen.ObjM.Manager;
using FenroRen.ObjM.Model;
using FenroRen.Template.Manager;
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
            // SqlManager.LoadSqlCache cannot run under Mono (ReflexHelper's static constructor cuts
            // its assembly path at the last backslash): the cache is filled from the same file here.
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            foreach (XElement sql in XDocument.Load(Path.Combine(dir, "xml", "sqlcfg.xml")).Descendants("sqldefine"))
            {
                SqlManager.Instance.SQLdefineCache[(string)sql.Attribute("id")] = (string)sql.Attribute("detail");
            }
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

        public int Login(string userName, string password)
        {
            return UserManager.Instance.LoginEx(userName, password, null, "127.0.0.1", Port, false, false, true);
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
            string desc = "mains failure " + Guid.NewGuid();
            List<JsAlarm> seen = new List<JsAlarm>();
            AlarmManager.AlarmEventS onAlarm = (count, alarm) =>
            {
                lock (seen)
                {
                    seen.Add(alarm);
                }
            };
            AlarmManager.Instance.AlarmChangedEvent += onAlarm;
            try
            {
                AlarmManager.Instance.AddProtocol<JsAlarm, JsAlarm>(ParamManager.ALARM_RESOURCE, new JsAlarm { DeviceId = "3", Id = 1, AlarmLevel = 1, AlarmDesc = desc });
                Assert.True(SpinWait.SpinUntil(() => { lock (seen) { return seen.Any(a => a != null && a.AlarmDesc == desc); } }, 10000));
            }
            finally
            {
                AlarmManager.Instance.AlarmChangedEvent -= onAlarm;
            }
            JsAlarm pushed = seen.First(a => a != null && a.AlarmDesc == desc);
            Assert.Equal("BEGIN", pushed.AlarmFlag);
            Assert.Equal("alarm", pushed.State.currentState);
        }

        [Fact]
        public void MasterSlaveRulesLoadAtLogin()
        {
            string name = "mains-" + Guid.NewGuid().ToString("N");
            JsAlarmMasterSlaveRule rule = new JsAlarmMasterSlaveRule { Name = name, MasterId = "1", autoRun = 1 };
            Assert.NotNull(UserManager.Instance.SetUserParam(new JsUserParam(null, "alarmmasterslavefilter", name, null, rule.ToJsonString())));
            Assert.Equal(1, standIn.Login("admin", "admin"));
            Assert.True(SpinWait.SpinUntil(() => AlarmFilterManager.Instance.AlarmMasterSlaveRules.Any(r => r.Model.Name == name), 10000));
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
