/*
 * Each test builds a fresh tree: city area 1 over station 2 over devices 3 and 4. Tree wraps it in
 * a DataTreeItem of the chosen DataTreeType, and the tests check the children kept, how check
 * state spreads, and search.
 */
using System.Collections.Generic;
using FenroRen.Cache;
using FenroRen.ObjM.JsObj;
using FenroRen.ObjM.VM;
using Xunit;

namespace Client.Tests.Core
{
    /// <summary>
    /// Data-source trees built from monitored objects, their check rules, and the default root area.
    /// </summary>
    public class TreeTests
    {
        private static DataTreeItem Tree(DataTreeType type)
        {
            ObjMonitoredVM city = AlarmFilterTests.Obj("1", "AREA");
            ObjMonitoredVM station = AlarmFilterTests.Obj("2", IsFitDomain.Config.ConfigDef.CatlogAreaConf.Station);
            // Devices 3 and 4 differ only in catalog. The Power tree keeps only 4, the one with
            // catalog "开关电源".
            station.Children.Add(AlarmFilterTests.Obj("3", "UPS设备"));
            station.Children.Add(AlarmFilterTests.Obj("4", "开关电源"));
            city.Children.Add(station);
            return new DataTreeItem(null, city.Id, city.Name, city, type);
        }

        [Fact]
        public void TreeTypeChoosesTheChildren()
        {
            // A Station tree stops at the station, a Device tree keeps both devices, and a Power
            // tree keeps only device 4, still parented to station 2.
            Assert.Empty(Tree(DataTreeType.Station).Children[0].Children);
            Assert.Equal(2, Tree(DataTreeType.Device).Children[0].Children.Count);
            DataTreeItem power = Tree(DataTreeType.Power).Children[0].Children[0];
            Assert.Equal("4", power.Id);
            Assert.Equal("2", power.Parent.Id);
        }

        [Fact]
        public void ParentIsCheckedOnlyWhenAllChildrenAre()
        {
            DataTreeItem station = Tree(DataTreeType.Device).Children[0];
            station.Children[0].IsChecked = true;
            // Setting IsChecked alone changes only that item. SetAssociatedCheckState spreads the
            // change, and the station turns checked only once both children are.
            station.Children[0].SetAssociatedCheckState();
            Assert.False(station.IsChecked);
            station.Children[1].IsChecked = true;
            station.Children[1].SetAssociatedCheckState();
            Assert.True(station.IsChecked && station.Parent.IsChecked);
            // Unchecking the station must clear its children and its parent too, so the state
            // spreads both down and up.
            station.IsChecked = false;
            station.SetAssociatedCheckState();
            Assert.False(station.Children[0].IsChecked || station.Parent.IsChecked);
        }

        [Fact]
        public void FindItemsMatchesIdOrOneCaseOfName()
        {
            List<DataTreeItem> roots = new List<DataTreeItem> { Tree(DataTreeType.Device) };
            Assert.Equal("3", roots.FindItem("3").Id);
            // Names run from "obj1" to "obj4". All-capital "OBJ" finds all four, but mixed-case
            // "Obj" finds none.
            Assert.Equal(4, roots.FindItems("OBJ").Count);
            Assert.Empty(roots.FindItems("Obj"));
        }

        [Fact]
        public void DefaultRootAreaIsOneWhenUnset()
        {
            Assert.Equal("1", DeviceTreeHelper.DefaultRootAreaID);
        }
    }
}
