/*
 * Tests three things: the local alarm path from a device callback to the alarm list, the progress
 * counter used while confirming and closing alarms, and the Excel export. Deliver feeds one alarm
 * into LocalAlarmViewManager's singleton and collects whatever it raises through
 * NotifyAlarmToInterFace. The known-handle test first puts the camera into ObjCfgManager's caches
 * and maps the SDK handle to its id, so the alarm resolves to names. The export test writes a
 * temporary .xls and reads it back with NPOI's HSSFWorkbook.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using Client.Tests.Core;
using FenroRen;
using FenroRen.ObjM.JsObj;
using FenroRen.ObjM.Manager;
using FenroRen.ObjM.VM;
using LanmeRix.ObjM.Manager;
using LanmeRix.ObjM.Model;
using LanmeRix.ObjM.VM;
using LanmeRix.Windows;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using TelsaFen.Common;
using Xunit;

namespace Client.Tests.LanmeRix
{
    /// <summary>
    /// Local device alarms (AlarmUCLocal), the progress of confirming and closing alarms
    /// (ConfirmAlarmWindow, CloseAlarmWindow) and the alarm export's file (AlarmViewUC).
    /// </summary>
    public class AlarmHandlingTests
    {
        /// <summary>
        /// Flags only the given channel and returns the bindings raised for it. The handler is
        /// removed in finally, so a throwing call does not leave it subscribed to the singleton.
        /// </summary>
        private static List<LocalDeviceAlarmBinding> Deliver(int handle, int channel)
        {
            // byChannel gets 64 entries, so any channel index from 0 to 63 can be flagged.
            DEVICE_ALARM_COMM info = new DEVICE_ALARM_COMM { byChannel = new byte[64] };
            info.byChannel[channel] = 1;
            List<LocalDeviceAlarmBinding> shown = new List<LocalDeviceAlarmBinding>();
            EventHandler onAlarm = (sender, e) => shown.Add((LocalDeviceAlarmBinding)sender);
            LocalAlarmViewManager.Instance.NotifyAlarmToInterFace += onAlarm;
            try
            {
                LocalAlarmViewManager.Instance.DealDeviceAlarm(handle, new DEVICE_ALARMER_INFO(), info, "motion");
            }
            finally
            {
                LocalAlarmViewManager.Instance.NotifyAlarmToInterFace -= onAlarm;
            }
            return shown;
        }

        [Fact]
        public void DeviceAlarmOfAKnownHandleIsShownAsLevelTwo()
        {
            // The area and device names asserted below, obj800 and obj801, come from these two
            // objects.
            ObjMonitoredVM area = AlarmFilterTests.Obj("800", "AREA");
            ObjMonitoredVM camera = AlarmFilterTests.Obj("801", "CAMERA");
            camera.Model.Parent = area.Model;
            // Together, the object cache, the gateway info and the mapping from handle 4801 to id
            // 801 let the alarm resolve to this camera and its parent area.
            ObjCfgManager.Instance.ObjWorthCache["801"] = camera;
            ObjCfgManager.Instance.GatewayInfoCache["801"] = new JsGatewayInfoForDevlogin();
            ObjCfgManager.Instance.ReplaceSdkIdMapId(4801, "801");

            // Handle 4801 with channel 2 yields exactly one binding.
            LocalDeviceAlarmBinding alarm = Assert.Single(Deliver(4801, 2));
            Assert.Equal("obj800", alarm.AreaName);
            Assert.Equal("801", alarm.DeviceId);
            Assert.Equal("obj801", alarm.DeviceName);
            Assert.Equal("motion", alarm.AlarmTypeId);
            Assert.Equal(2, alarm.AlarmLevel);
        }

        [Fact]
        public void LocalAlarmViewShowsTheGridItsViewModelBuilds()
        {
            // The view and its grid are WPF controls, which Mono cannot create: the view's XAML is
            // read as a file and its one binding checked against the view model.
            DirectoryInfo dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            // Walks up from the test binaries' folder until Client.sln is found, so the XAML can
            // be read from the source tree.
            while (!File.Exists(Path.Combine(dir.FullName, "Client.sln")))
            {
                dir = dir.Parent;
            }
            XDocument view = XDocument.Load(Path.Combine(dir.FullName, "004_LanmeRix", "src", "Ctrl", "AlarmView", "AlarmUCLocal.xaml"));
            XElement shown = Assert.Single(view.Root.Elements());
            // The view's single root child must bind its Content to AlarmDataUCLocalGrid. Using
            // nameof makes a rename of that property break the build rather than this string.
            Assert.Equal("{Binding " + nameof(AlarmUCLocalVM.AlarmDataUCLocalGrid) + "}", (string)shown.Attribute("Content"));
        }

        [Fact]
        public void DeviceAlarmOfAnUnknownHandleIsDropped()
        {
            // Handle 4999 has no mapping here, so nothing is raised.
            Assert.Empty(Deliver(4999, 0));
        }

        [Fact]
        public void ProgressCountsUpToTheTotal()
        {
            // With a total of 3, one step gives 1/3, shown as 33.33. A further step of 5 stops at
            // 3, so the count is capped at the total and the percentage reads 100.
            AlarmProcess process = new AlarmProcess();
            process.SetTotal(3);
            process.IncreaseProcess(1);
            Assert.Equal(33.33, process.PercentageValue);
            process.IncreaseProcess(5);
            Assert.Equal(3, process.CurrentValue);
            Assert.Equal(100, process.PercentageValue);
        }

        [Fact]
        public void ExportWritesAHeaderRowAndOneRowPerAlarm()
        {
            // A GUID file name in the temp folder avoids clashes, and finally deletes the file.
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xls");
            List<ExportRow> alarms = new List<ExportRow> { new ExportRow { CurrentState = "alarm", AlarmLevel = "2" } };
            try
            {
                Assert.True(ExcelHelperEx.Export(file, alarms));
                using (FileStream stream = File.OpenRead(file))
                {
                    ISheet sheet = new HSSFWorkbook(stream).GetSheetAt(0);
                    // LastRowNum is zero-based, so 1 means the header row plus one alarm row.
                    Assert.Equal(1, sheet.LastRowNum);
                    Assert.Equal("LNG_Status", sheet.GetRow(0).GetCell(0).StringCellValue);
                    Assert.Equal("LNG_AlarmLevelN", sheet.GetRow(0).GetCell(2).StringCellValue);
                    // LastCellNum is one past the last cell, so there are 3 columns: Status, Area
                    // and AlarmLevelN. Note, which has no ExcelColumn, is left out.
                    Assert.Equal(3, sheet.GetRow(0).LastCellNum);
                    Assert.Equal("alarm", sheet.GetRow(1).GetCell(0).StringCellValue);
                    // StationName was not set, yet its cell exists and holds an empty string.
                    Assert.Equal("", sheet.GetRow(1).GetCell(1).StringCellValue);
                    Assert.Equal("2", sheet.GetRow(1).GetCell(2).StringCellValue);
                }
            }
            finally
            {
                File.Delete(file);
            }
        }

        /// <summary>
        /// Columns as AlarmViewUC.ActiveAlarm marks them (that nested type needs its UserControl,
        /// which Mono lacks); a property without ExcelColumn is not exported.
        /// </summary>
        private class ExportRow
        {
            [ExcelColumn("LNG_Status")]
            public string CurrentState { get; set; }

            [ExcelColumn("LNG_Area")]
            public string StationName { get; set; }

            public string Note { get; set; }

            [ExcelColumn("LNG_AlarmLevelN")]
            public string AlarmLevel { get; set; }
        }
    }
}
