using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Client.Tests.Core;
using FenroRen.Alarm.JsObj;
using FenroRen.Alarm.Manager;
using FenroRen.CFG;
using FenroRen.ManagerBase;
using FenroRen.User.jsObj;
using FenroRen.User.Mananager;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Gui;
using IsFitDomain.Interface;
using IsFitDomain.Model;
using IsFitPEMain;
using IsFitPEMain.Helper;
using IsFitPEMain.MenuCmd;
using IsFitPEMain.Model;
using Xunit;

namespace Client.Tests.IsFitPEMain
{
    /// <summary>
    /// 021's jobs as its screens run them: the home layout kept in the user's parameters (home view,
    /// layout configuration view), the statistics of the home charts, the login as the login view
    /// follows it, and the add-in file the start reads.
    /// </summary>
    public class HomeTests : IClassFixture<StandIn>
    {
        private readonly StandIn standIn;

        public HomeTests(StandIn standIn)
        {
            this.standIn = standIn;
        }

        [Fact]
        public void WithoutASavedLayoutTheHomeAndAreaLayoutsAreEmpty()
        {
            // Saving and reading a layout serializes LayoutConfigModel, whose Control property is a
            // WPF type that Mono cannot load: only the paths without a layout run here.
            SqliteOper.Instance.Fun().RunCmd("delete from user_param where param_type in ('HomeViewSet', 'AreaViewSet')");
            Assert.Empty(LayoutConfigHelper.ReadHomeConfigs());
            Assert.Empty(LayoutConfigHelper.ReadAreaViewConfigs());
            Assert.False(LayoutConfigHelper.SaveHomeConfigs(null));
            Assert.False(LayoutConfigHelper.SaveAreaViewConfigs(null));
            List<JsUserParam> stored;
            UserManager.Instance.QueryUserParams("HomeViewSet", out stored);
            Assert.Empty(stored);
        }

        [Fact]
        public void AlarmHistoryChartCoversTheLast72HoursUpToTheCurrentOne()
        {
            // The list the 72-hour home widget (HistoryAlarmChartCtrl) loads and shows.
            AlarmManager.Instance.AddProtocol<JsAlarm, JsAlarm>(ParamManager.ALARM_RESOURCE, new JsAlarm { DeviceId = "3", Id = 1, AlarmLevel = 2, AlarmDesc = "history " + Guid.NewGuid() });
            PEStatisChartManager manager = new PEStatisChartManager();
            string hourBefore = DateTime.Now.ToString("yyyyMMddHH");
            manager.GetHistoryAlarmChartData();
            string hourAfter = DateTime.Now.ToString("yyyyMMddHH");

            Assert.Null(manager.NetErr);
            List<ChartDataModel> hours = manager.HistoryAlarmChartData;
            Assert.Equal(72, hours.Count);
            // Hours without alarms are filled in, so the points are consecutive hours.
            List<DateTime> times = hours.Select(h => DateTime.ParseExact(h.XValue, "yyyyMMddHH", CultureInfo.InvariantCulture)).ToList();
            Assert.All(times.Skip(1).Zip(times, (next, previous) => next - previous), step => Assert.Equal(TimeSpan.FromHours(1), step));
            Assert.Contains(hours.Last().XValue, new[] { hourBefore, hourAfter });
            Assert.True(hours.Last().YValue >= 1 || hourAfter != hourBefore);
        }

        [Fact]
        public void LevelChartShowsTheFourLevelsAndTheOthersKeepTenBars()
        {
            PEStatisChartManager manager = new PEStatisChartManager();
            manager.GetAlarmLevelStatisData();
            manager.GetDeviceTypeAlarmChartData();

            Assert.Equal(new[] { "1", "2", "3", "4" }, manager.AlarmLevelStatisData.Select(d => d.AxisXLabel).OrderBy(l => l));
            Assert.Equal(10, manager.DeviceTypeAlarmChartData.Count);
            Assert.Equal(manager.DeviceTypeAlarmChartData.Select(d => d.YValue).OrderByDescending(v => v), manager.DeviceTypeAlarmChartData.Select(d => d.YValue));
        }

        [Fact]
        public void ALoginAfterLoggingOffIsARelogin()
        {
            // The login view exits the program when the first login is cancelled (IsLoginSucc
            // false) and rebuilds the menu only on a relogin (IsResetLogin).
            Assert.True(UserManager.Instance.IsLoginSucc);
            UserManager.Instance.LogOff();
            Assert.False(UserManager.Instance.IsLoginSucc);
            Assert.Equal(-1, standIn.Login("admin", "wrong"));
            Assert.False(UserManager.Instance.IsLoginSucc);

            Assert.Equal(1, standIn.Login("admin", "admin"));
            standIn.SeedTree();
            Assert.True(UserManager.Instance.IsLoginSucc);
            Assert.True(UserManager.Instance.IsResetLogin);
        }

        [Fact]
        public void TheStartRunsTheModuleThenTheLoginAndOffersHomeConfigurationAndThePad()
        {
            // Read as a file: loading it into the program's add-in tree would have other tests create
            // the commands, whose voice registration needs WPF.
            XElement addIn = XDocument.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "IsFitPEMain.addin")).Root;
            Assert.Equal("IsFitPEMain.dll", (string)addIn.Attribute("assembly"));
            Func<string, string> registered = path => (string)addIn.Elements("Path").Single(p => (string)p.Attribute("name") == path).Element("Item").Attribute("class");

            // The module's Init registers the configuration panels (013's ConfigurationRegister).
            Assert.Equal(typeof(StartPEBusiness).FullName, registered("/Workbench/LoadBusiness"));
            Assert.True(typeof(ILoadBusiness).IsAssignableFrom(typeof(StartPEBusiness)));
            Assert.Equal(typeof(UserLoginMenuCommand).FullName, registered("/Workbench/Login"));
            Assert.Equal(typeof(PEMainViewCommand).FullName, registered("/Workbench/MainMenu"));
            Assert.Equal(typeof(HomeControlConfigViewCommand).FullName, registered("/Workbench/MainMenu/ConfigManage"));
            Assert.Equal(typeof(PEMainPadContent).FullName, registered("/Workbench/Pads"));
            Assert.True(typeof(UserLoginMenuCommand).IsSubclassOf(typeof(AbstractMenuCommand)));
            Assert.True(typeof(PEMainPadContent).IsSubclassOf(typeof(AbstractPadContent)));
        }
    }
}
