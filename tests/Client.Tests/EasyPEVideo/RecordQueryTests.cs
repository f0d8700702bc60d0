using System;
using System.Reflection;
using Client.Tests.Core;
using EasyPEVideo.Model;
using FenroRen;
using FenroRen.ObjM.Manager;
using FenroRen.ObjM.VM;
using Xunit;

namespace Client.Tests.EasyPEVideo
{
    /// <summary>
    /// The record query view's logic that runs without WPF and the camera SDK: a device's record
    /// turned into a row of the file list, and a download refused for a camera that is not
    /// connected. The query itself (in a progress box) and the playback (a WinForms panel) need
    /// both, so they are not run here.
    /// </summary>
    public class RecordQueryTests : IClassFixture<StandIn>
    {
        private readonly StandIn standIn;

        public RecordQueryTests(StandIn standIn)
        {
            this.standIn = standIn;
        }

        [Fact]
        public void ADeviceRecordBecomesARowOfTheFileList()
        {
            standIn.SeedTree();
            ObjMonitoredVM camera = ObjCfgManager.Instance.FindWorthObj("4");
            DeviceVideoFileInfo device = new DeviceVideoFileInfo { VM = camera };
            DEVICE_RECORD record = new DEVICE_RECORD { chFileName = "ch01_0001.dav", chBeginTime = "2024-05-06 07:00:00", chEndTime = "2024-05-06 08:30:15", dwFileSize = 1024 };

            typeof(VideoFileQueryHelper).GetMethod("AddDeviceRECORD", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(VideoFileQueryHelper.Instance, new object[] { record, device, camera });

            VideoFileInfoEx row = Assert.IsType<VideoFileInfoEx>(Assert.Single(device.VideoFiles));
            Assert.Equal(new DateTime(2024, 5, 6, 7, 0, 0), row.startTime);
            Assert.Equal("2024-05-06 07:00:00", row.beginTime);
            Assert.Equal("2024-05-06 08:30:15", row.endTime);
            Assert.Equal("1024", row.fileLength);
            Assert.Equal("ch01_0001.dav", row.fileName);
            Assert.Same(camera, row.VM);
            Assert.Same(row, row.Tag);
            Assert.Equal(record.chFileName, row.chContext.chFileName);
        }

        [Fact]
        public void ACameraThatIsNotConnectedIsNotDownloaded()
        {
            standIn.SeedTree();
            ObjMonitoredVM camera = ObjCfgManager.Instance.FindWorthObj("4");
            Assert.Equal(0, camera.Model.DevHandle);

            VideoFileDownloadEx download = new VideoFileDownloadEx(camera, new DateTime(2024, 5, 6, 7, 0, 0), new DateTime(2024, 5, 6, 8, 30, 15));
            Assert.False(download.Download());
            Assert.Null(download.FileName);
            Assert.Equal(0, download.Percent);
        }
    }
}
