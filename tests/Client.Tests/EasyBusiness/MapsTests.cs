/*
 * Checks device maps and inspection types as they are stored for the user. A SubItemMap is
 * serialized to JSON and saved as a FlatMaps user parameter. It is then found again in
 * MapsManager.Instance.SubItemMaps by the instance id that the save returns. Inspection types are
 * saved through IntelligentQueue and reread with InitUserQueue.
 */
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Client.Tests.Core;
using EasyBusiness;
using FenroRen.User.jsObj;
using FenroRen.User.Mananager;
using TelsaFen.Common;
using Xunit;

namespace Client.Tests.EasyBusiness
{
    /// <summary>
    /// Device maps kept as the user's settings ("FlatMaps", as SubItemMap.SetMemento saves them) and
    /// read back by MapsManager; inspection types kept in the user's XML file.
    /// </summary>
    public class MapsTests : IClassFixture<StandIn>
    {
        [Fact]
        public void ADeviceMapIsReadBackWithItsPointsAndId()
        {
            // RealPath is relative; the map that is read back is expected to have its MapPath
            // under the program's base directory.
            SubItemMap map = new SubItemMap(null) { DataTreeItemID = "2", RealPath = Path.Combine("images", "floor.png") };
            map.ItemPoints = new ObservableCollection<ItemPoint>
            {
                new ItemPoint { id = "3", x = 10, y = 20 },
                new ItemPoint { id = "3", x = 30, y = 40 },
                new ItemPoint { id = "999", x = 1, y = 1 },
            };
            JsUserParam saved = UserManager.Instance.SetUserParam(new JsUserParam("0", "FlatMaps", "2_FSU 1", map.id, SerializableObject.ToJsonString(map)), "-1");

            SubItemMap read = Assert.Single(MapsManager.Instance.SubItemMaps, m => m.id == saved.ObjInstanceId);
            Assert.Equal("FSU 1", read.TreeItem.Name);
            Assert.Equal(Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "images", "floor.png"), read.MapPath);
            // Of the three points, the second repeats id 3 and the third names no device in the
            // tree, so only the first, at (10, 20), is kept.
            ItemPoint point = Assert.Single(read.ItemPoints);
            Assert.Equal(new[] { "3", "10", "20" }, new[] { point.id, point.x.ToString(), point.y.ToString() });
            // FindSubItemMap looks maps up by tree item id; item 4 has no map.
            Assert.Equal("2", MapsManager.Instance.FindSubItemMap("2").DataTreeItemID);
            Assert.Null(MapsManager.Instance.FindSubItemMap("4"));
        }

        [Fact]
        public void TheFourInspectionTypesAreSeededAndOneIsRenamedInPlace()
        {
            // Runs before InitUserQueue so the user's XML file is in place when running on Unix.
            Shared.SharedLogicTests.LinkUserFileOnUnix();
            IntelligentQueue.InitUserQueue();
            Assert.Equal(new[] { 1, 2, 3, 4 }, IntelligentQueue.Types.Select(t => t.Id).OrderBy(id => id));

            // Saving type 4 renames it in place rather than adding a type: after the reread there
            // are still four types.
            Assert.True(IntelligentQueue.SaveInspectType(new InspectType { Id = 4, Name = "Temporary" }));
            IntelligentQueue.InitUserQueue();
            Assert.Equal(4, IntelligentQueue.Types.Count);
            Assert.Equal("Temporary", IntelligentQueue.Types.Single(t => t.Id == 4).Name);
            // Type 4 is given the name 临时巡检, and this save is checked the same way as the first.
            Assert.True(IntelligentQueue.SaveInspectType(new InspectType { Id = 4, Name = "临时巡检" }));
        }
    }
}
