using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Client.Tests.Core;
using CyroRio.Common;
using ElvaDor.Ctrls;
using FenroRen.ObjM.Manager;
using FenroRen.ObjM.Model;
using FenroRen.ObjM.VM;
using FenroRen.Template.Model;
using FenroRen.User.jsObj;
using FenroRen.User.Mananager;
using Xunit;

namespace Client.Tests.ElvaDor
{
    /// <summary>
    /// The dashboards' data (010): a panel's options find the point and the device they are bound
    /// to, and a board's layout is read back from the server under its template. The boards,
    /// canvas and editors themselves are WPF controls and cannot run under Mono.
    /// </summary>
    public class BoardTests : IClassFixture<StandIn>
    {
        private readonly StandIn standIn;

        public BoardTests(StandIn standIn)
        {
            this.standIn = standIn;
            standIn.SeedTree();
        }

        /// <summary>
        /// A UPS with a temperature point "2", in the object cache the tree was loaded into.
        /// </summary>
        private static void AddUpsWithPoint()
        {
            ObjMonitored ups = new ObjMonitored
            {
                Id = "900",
                Name = "UPS 9",
                Template = new ObjTemplate { Id = "PE_UPS", Catalog = "DEVICE" },
                Metes = new List<MeteInstance>(),
                Children = new List<ObjMonitored>()
            };
            ups.Metes.Add(new MeteInstance(new MeteRef("温度", "2")));
            ObjCfgManager.Instance.ObjWorthCache["900"] = new ObjMonitoredVM(ups);
        }

        [Fact]
        public void PanelOptionsFindTheirPointAndDevice()
        {
            AddUpsWithPoint();
            MeteBaseOpt opt = new MeteBaseOpt { DevId = "900", MeteId = "2" };
            Assert.Equal("温度", opt.FindObjMete().Model.Name);
            Assert.Equal("UPS 9", opt.Obj.Name);

            DeviceBaseOpt device = new DeviceBaseOpt { DevId = "4" };
            Assert.Equal("Camera 1", device.FindObj().Name);
        }

        [Fact]
        public void PanelWithoutAKnownDeviceOrPointHasNoPoint()
        {
            MeteBaseOpt unknown = new MeteBaseOpt { DevId = "99", MeteId = "2" };
            Assert.Null(unknown.FindObjMete());
            Assert.Null(unknown.Obj);

            AddUpsWithPoint();
            MeteBaseOpt noPoint = new MeteBaseOpt { DevId = "900" };
            Assert.Null(noPoint.FindObjMete());
            Assert.NotNull(noPoint.Obj);
            Assert.Null(new MeteBaseOpt { DevId = "900", MeteId = "77" }.FindObjMete());
        }

        [Fact]
        public void BoardLayoutIsReadBackUnderItsTemplate()
        {
            JsUserObjCustomConfiguration saved = new JsUserObjCustomConfiguration();
            saved.id.userId = UserManager.Instance.UserId;
            saved.id.objId = -Math.Abs("BoardCtrlTemplate".GetHashCode());
            saved.paramValue = "<DesignerCanvas><DesignerItems /></DesignerCanvas>";
            Assert.True(UserManager.Instance.SaveResourceInfo(saved));

            XElement layout = DesignerHelper.GetDesignerContent("BoardCtrlTemplate");
            Assert.Equal("DesignerCanvas", layout.Name.LocalName);
            Assert.Null(DesignerHelper.GetDesignerContent("NoSuchTemplate"));
        }
    }
}
