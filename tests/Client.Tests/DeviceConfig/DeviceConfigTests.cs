/*
 * Drives ConfigManager through the device configuration jobs against a shared fixture. Each test
 * starts with Load, which resets the gateway and router rows in the local SQLite store, seeds the
 * tree and rebuilds the manager's relations. Tests then add, edit, delete or route devices, call
 * RefreshRelation and look the result up again with FindObjRelation. That way each assertion
 * checks what came back, not the object that was passed in. Record relations are saved with
 * SaveStorageRelation and checked after a second Load. The last test builds an upgrade task row
 * from plain models, without the manager.
 */
using System.Collections.Generic;
using System.Linq;
using Client.Tests.Core;
using FenroRen.ManagerBase;
using FenroRen.ObjM.JsObj;
using FenroRen.ObjM.Manager;
using FenroRen.Template.Manager;
using PelreTor.Ctrl;
using PelreTor.Manager;
using PelreTor.Model;
using PelreTor.Model.JsObjEx;
using TELSAFEN.JSONRPC;
using Xunit;

namespace Client.Tests.DeviceConfig
{
    /// <summary>
    /// The device configuration tool's jobs through its ConfigManager, as its screens call it, against
    /// the local store and the server stand-in: the device tree, adding, editing and deleting devices,
    /// router parameters and the record relations kept on the server. The screens themselves (and the
    /// UDP device searches, which send beyond loopback) are not run here.
    /// </summary>
    public class DeviceConfigTests : IClassFixture<StandIn>
    {
        /// <summary>
        /// The FSU (2) is a gateway at 127.0.0.2 with 4 channels; the UPS (3) is routed through it.
        /// </summary>
        private const string Links = @"delete from gateway; delete from router;
insert into gateway (gateway_id, ip, port, channel_cnt, user_name, pswd, uuid) values (2, '127.0.0.2', 9008, 4, 'admin', 'pw', 'u2');
insert into router (obj_id, gateway_id, param, mapsdk_channel) values (3, 2, '1', '1');";

        /// <summary>
        /// The class fixture xUnit passes to the constructor, shared by every test here; Load uses
        /// it to seed the device tree.
        /// </summary>
        private readonly StandIn standIn;

        public DeviceConfigTests(StandIn standIn)
        {
            this.standIn = standIn;
        }

        /// <summary>
        /// Returns the manager every test works on, loaded from the rows that Links and SeedTree
        /// have just put in place.
        /// </summary>
        private ConfigManager Load()
        {
            // Links deletes all gateway and router rows before inserting. Running it in each test
            // therefore leaves exactly one gateway row, for object 2, and one router row, for
            // object 3, whatever an earlier test saved.
            SqliteOper.Instance.Fun().RunCmd(Links);
            standIn.SeedTree();
            // Instance is cleared before LoadRelations is called on it, so a test does not start
            // from a manager that an earlier test added to, edited or deleted from.
            ConfigManager.Instance = null;
            ConfigManager.Instance.LoadRelations();
            return ConfigManager.Instance;
        }

        [Fact]
        public void DeviceTreeIsBuiltFromTheLocalStore()
        {
            ConfigManager manager = Load();
            ObjRelation area = Assert.Single(manager.ViewRelations);
            Assert.Equal("Area 1", area.Name);
            ObjRelation fsu = manager.FindObjRelation("2", manager.ViewRelations);
            Assert.Same(area, fsu.Parent);
            Assert.Equal("127.0.0.2", fsu.GatewayProperty.ip);
            Assert.Equal(4, manager.GetNVRInputProxyNums("2"));
            // The children's ids are sorted, so the check does not depend on the order in which
            // Children holds them.
            Assert.Equal(new[] { "3", "4" }, fsu.Children.Values.Select(item => item.Id).OrderBy(id => id));
            // The UPS (3) gets gatewayId 2 from its router row in Links.
            Assert.Equal("2", manager.FindObjRelation("3", manager.ViewRelations).ConnectorProperty.gatewayId);
            Assert.Equal("FSU 1", manager.GetGatewayName("2"));
        }

        [Fact]
        public void NewDeviceIsAddedUnderItsParentAndFoundByIp()
        {
            ConfigManager manager = Load();
            // The third argument, "1", is the id later asserted as the new camera's parent, the
            // area.
            ObjRelation camera = new ObjRelation(TemplatesManager.Instance.FindById("CAMERA"), manager.CurrentViewName, "1");
            camera.BasicProperty.MonitoredName = "Camera 2";
            camera.GatewayProperty.ip = "127.0.0.9";
            string id;
            // A null result means the add succeeded; the new device's id comes back through the
            // out parameter.
            Assert.Null(manager.AddMonitored(camera, 1, out id));

            // The relations are refreshed before the lookup, so the camera is found through the
            // manager's refreshed relations rather than through the object that was passed in.
            manager.RefreshRelation();
            ObjRelation added = manager.FindObjRelation(id, manager.ViewRelations);
            Assert.Equal("Camera 2", added.Name);
            Assert.Equal("1", ((ObjRelation)added.Parent).Id);
            Assert.Equal("127.0.0.9", added.GatewayProperty.ip);

            List<GateWayExUUID> found = manager.GetMonitoredGatewayByIpBat(new List<GateWayExUUID>
            {
                new GateWayExUUID { ip = "127.0.0.9" }, new GateWayExUUID { ip = "127.0.0.99" }
            });
            Assert.Equal(new[] { 1, 0 }, found.Select(item => item.exist));
            Assert.Equal(id, found[0].objId.ToString());
        }

        [Fact]
        public void EditsOfACopyAreSavedOnlyWhenSaved()
        {
            ConfigManager manager = Load();
            ObjRelation ups = manager.FindObjRelation("3", manager.ViewRelations);
            // The clone is edited apart from the original, so renaming it leaves ups.Name as UPS 1
            // until SaveRelation writes the copy back.
            ObjRelation copy = (ObjRelation)ups.Clone();
            // An object read from the server has its parent id but no Parent yet; a copy keeps the id.
            FenroRen.ObjM.Model.ObjMonitored read = new FenroRen.ObjM.Model.ObjMonitored(new JsObjInfo { objId = "9", parentId = "2" }, ups.Monitored.Template);
            Assert.Equal("2", read.Clone().ParentId);
            copy.BasicProperty.MonitoredName = "UPS A";
            Assert.Equal("UPS 1", ups.Name);

            // Saving the copy stores it under id 3; after the refresh, the lookup shows the new
            // name.
            Assert.Null(manager.SaveRelation(copy));
            manager.RefreshRelation();
            Assert.Equal("UPS A", manager.FindObjRelation("3", manager.ViewRelations).Name);
        }

        [Fact]
        public void DeletingADeviceDeletesItsChildren()
        {
            ConfigManager manager = Load();
            // Deleting the FSU (2) also removes the UPS (3) and the camera (4) under it. The
            // area's child list is empty at once and again after a refresh, and the object cache
            // no longer finds object 3.
            Assert.Null(manager.DeleteRelation(manager.FindObjRelation("2", manager.ViewRelations)));
            Assert.Empty(manager.ViewRelations[0].Children);

            manager.RefreshRelation();
            Assert.Empty(manager.ViewRelations[0].Children);
            Assert.Null(ObjCfgManager.Instance.FindWorthObj("3"));
        }

        [Fact]
        public void RouterParametersAreSaved()
        {
            ConfigManager manager = Load();
            // Changes the UPS's router param from the 1 that Links inserted to 5.
            Assert.Null(manager.SaveRouter(new JsRouterEx { objId = "3", gatewayId = "2", param = "5" }));
            manager.RefreshRelation();
            Assert.Equal("5", manager.FindObjRelation("3", manager.ViewRelations).ConnectorProperty.param);
        }

        [Fact]
        public void RecordRelationsAreKeptOnTheServer()
        {
            ConfigManager manager = Load();
            ObjRelation recorder = manager.FindObjRelation("2", manager.ViewRelations);
            ObjRelation camera = manager.FindObjRelation("4", manager.ViewRelations);
            // Two relations for camera 4. Profile_1 is stored on recorder 2 at channel 3;
            // Profile_2 has recorderId 4, the camera itself. State 1 asks for a save, and State 0,
            // used further down, asks for a delete.
            JsRecordRelationEx onRecorder = new JsRecordRelationEx { id = new JsVideoRecourdRouterId { objId = 4, profile = "Profile_1" }, recorderId = 2, recordChannel = 3, State = 1 };
            JsRecordRelationEx inCamera = new JsRecordRelationEx { id = new JsVideoRecourdRouterId { objId = 4, profile = "Profile_2" }, recorderId = 4, State = 1 };
            recorder.Property.Add(onRecorder);
            recorder.Property.Add(inCamera);
            int saved = 0;
            // The callback runs once for each saved relation, hence the count of 2.
            Assert.Null(manager.SaveStorageRelation(recorder, value => saved++));
            Assert.Equal(2, saved);

            // A fresh Load reads the relations back, with ObjInstanceId built as objId|profile,
            // e.g. 4|Profile_1. The recorder lists only the relation stored on it, and
            // GetCameraRecordRelation returns the one kept in the camera. GetOtherRecordRelation
            // for the camera returns the one on recorder 2, at channel 3.
            manager = Load();
            recorder = manager.FindObjRelation("2", manager.ViewRelations);
            Assert.Equal("4|Profile_1", Assert.Single(recorder.Property.OfType<JsRecordRelationEx>()).ObjInstanceId);
            Assert.Equal("4|Profile_2", Assert.Single(manager.GetCameraRecordRelation()).ObjInstanceId);
            Assert.Equal(3, Assert.Single(manager.GetOtherRecordRelation(manager.FindObjRelation("4", manager.ViewRelations))).recordChannel);

            // Both relations are put on the recorder and set to State 0, so one save deletes them
            // both; the next Load then finds none for the camera.
            foreach (JsRecordRelationEx record in manager.GetCameraRecordRelation())
            {
                recorder.Property.Add(record);
            }
            foreach (JsRecordRelationEx record in recorder.Property.OfType<JsRecordRelationEx>())
            {
                record.State = 0;
            }
            Assert.Null(manager.SaveStorageRelation(recorder, null));
            Assert.Empty(Load().GetOtherRecordRelation(camera));
        }

        [Fact]
        public void ARecordRelationTheServerDoesNotHaveIsNotDeleted()
        {
            ConfigManager manager = Load();
            ObjRelation recorder = manager.FindObjRelation("2", manager.ViewRelations);
            // Profile_9 was never saved, so asking to delete it (State 0) returns an error and the
            // relation stays in the recorder's Property list.
            JsRecordRelationEx missing = new JsRecordRelationEx { id = new JsVideoRecourdRouterId { objId = 4, profile = "Profile_9" }, recorderId = 2, State = 0 };
            recorder.Property.Add(missing);
            SendError error = manager.SaveStorageRelation(recorder, null);
            Assert.NotNull(error);
            Assert.Contains(missing, recorder.Property);
        }

        [Fact]
        public void UpgradeTaskRowShowsItsPackageAndOutcome()
        {
            // A task in state 5 for package p2 and area -1. Its single run has 2 successes, 1
            // failure and 40 percent.
            ServerTaskModel task = new ServerTaskModel
            {
                taskID = "7",
                taskName = "Firmware",
                state = 5,
                taskInfoJson = new List<TaskInfoJsonModel>
                {
                    new TaskInfoJsonModel { name = "packageid", value = "p2" },
                    new TaskInfoJsonModel { name = "areaid", value = "-1" }
                }
            };
            List<ServerTaskRunInfo> runs = new List<ServerTaskRunInfo> { new ServerTaskRunInfo { taskID = "7", success = 2, fail = 1, percent = 40f } };
            List<JsUpgradePackage> packages = new List<JsUpgradePackage> { new JsUpgradePackage { id = "p2", name = "FSU 2.0", suitVersion = "" } };

            // The row finds the package name by its id. An empty suitVersion shows as LNG_All1 and
            // area -1 as LNG_All. With state 5 the row shows LNG_Finish and percent 100, not the
            // run's 40. SuccessPercent is 2 of 3 runs, 66.7, which comes out as 67.
            TasksShowClass row = new TasksShowClass(task, runs, packages);
            Assert.Equal("FSU 2.0", row.taskPackage);
            Assert.Equal("LNG_All1", row.suitVersion);
            Assert.Equal("LNG_All", row.area);
            Assert.Equal(100f, row.percent);
            Assert.Equal(67f, row.SuccessPercent, 3);
            Assert.Equal("LNG_Finish", row.stateStr);
        }
    }
}
