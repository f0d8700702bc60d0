/*
 * Tests AlarmViewManager's singleton, which keeps alarm views as user_param rows of type alarmView
 * and builds PEAlarmViewTrees from them. It also tests AlarmViewVM's name check. Before each test,
 * the constructor deletes those rows, clears currentAlarmView and calls Init, so each test starts
 * with no saved views. A new view goes under currentAlarmView, so tests set it from
 * GetTreeNodeById before adding a child.
 */
using System.Collections.Generic;
using FenroRen.ObjM.Extend;
using Client.Tests.Core;
using FenroRen.ManagerBase;
using LanmeRix.ObjM.JsObj;
using LanmeRix.ObjM.Manager;
using LanmeRix.ObjM.Model;
using LanmeRix.ObjM.VM;
using Xunit;

namespace Client.Tests.LanmeRix
{
    /// <summary>
    /// The real-time alarm views (AlarmUC): groups and views kept as the user's parameters, the
    /// view tree built from them, and the dialog's name rule.
    /// </summary>
    public class AlarmViewTests : IClassFixture<StandIn>
    {
        private static AlarmViewManager Views
        {
            get { return AlarmViewManager.Instance; }
        }

        public AlarmViewTests(StandIn standIn)
        {
            // Only alarmView rows are deleted, so the store's other user parameters stay in place.
            SqliteOper.Instance.Fun().RunCmd("delete from user_param where param_type = 'alarmView'");
            Views.currentAlarmView = null;
            Views.Init();
        }

        [Fact]
        public void WithoutViewsTheTreeShowsTheFullAlarmGroup()
        {
            // With nothing saved, Init still yields one root: a group node whose model id is "0".
            AlarmViewTree root = Assert.Single(Views.PEAlarmViewTrees);
            Assert.Equal(NODE_TYPE.NODE_GROUP, root.nodeType);
            Assert.Equal("0", root.AVPEVM.Model.id);
        }

        [Fact]
        public void ViewAddedUnderAGroupIsLoadedAsItsChild()
        {
            AlarmViewVM group = new AlarmViewVM(new JsAlarmView { NodeName = "Site A", nodeType = NODE_TYPE.node_branch });
            Assert.True(Views.AddAlarmViewRuleSvr(group));
            // Making the saved group the current view places the next add under it.
            Views.currentAlarmView = Views.GetTreeNodeById(group.Model.id);
            JsAlarmView ups = new JsAlarmView
            {
                NodeName = "UPS alarms",
                nodeType = NODE_TYPE.node_leaf,
                treeType = TREETYPE.Device,
                dictIdAlarmDevice = new Dictionary<int, string> { { 3, "UPS 1" } },
                AlarmLevel = new List<ALARMLEVEL> { ALARMLEVEL.Two }
            };
            Assert.True(Views.AddAlarmViewRuleSvr(new AlarmViewVM(ups)));

            // Calling Init again reloads from the store, so the asserts below check what was
            // stored.
            Views.Init();
            AlarmViewTree root = Assert.Single(Views.PEAlarmViewTrees);
            Assert.Equal("Site A", root.Name);
            JsAlarmView loaded = Assert.Single(root.NodeChildren).AVPEVM.Model;
            // ParentId links the child to the group. Its tree type, device dictionary and alarm
            // level all survive the round trip.
            Assert.Equal(group.Model.id, loaded.ParentId);
            Assert.Equal(TREETYPE.Device, loaded.treeType);
            Assert.Equal("UPS 1", loaded.dictIdAlarmDevice[3]);
            Assert.Equal(ALARMLEVEL.Two, Assert.Single(loaded.AlarmLevel));
        }

        [Fact]
        public void ViewAddedUnderAViewIsLoadedOnlyUnderIt()
        {
            AlarmViewVM ups = new AlarmViewVM(new JsAlarmView { NodeName = "UPS alarms", nodeType = NODE_TYPE.node_leaf });
            Assert.True(Views.AddAlarmViewRuleSvr(ups));
            Views.currentAlarmView = Views.GetTreeNodeById(ups.Model.id);
            // A leaf view can also be a parent: the second view is added under the first.
            Assert.True(Views.AddAlarmViewRuleSvr(new AlarmViewVM(new JsAlarmView { NodeName = "UPS 1 alarms", nodeType = NODE_TYPE.node_leaf })));

            Views.Init();
            AlarmViewTree root = Assert.Single(Views.PEAlarmViewTrees);
            // The nested view appears once, under its parent, and not as a second root.
            Assert.Equal("UPS 1 alarms", Assert.Single(root.NodeChildren).Name);
        }

        [Fact]
        public void EachChildOfTheViewModelIsShownOnce()
        {
            AlarmViewVM group = new AlarmViewVM(new JsAlarmView { id = "1", NodeName = "Site A", nodeType = NODE_TYPE.node_branch });
            group.Children.Add(new AlarmViewVM(new JsAlarmView { id = "2", NodeName = "UPS alarms", nodeType = NODE_TYPE.node_leaf }));
            // A child already in the view model's Children comes out exactly once in NodeChildren.
            Assert.Equal("UPS alarms", Assert.Single(new AlarmViewTree(group, null).NodeChildren).Name);
        }

        [Fact]
        public void SavedViewIsNotAddedTwice()
        {
            AlarmViewVM view = new AlarmViewVM(new JsAlarmView { NodeName = "Once", nodeType = NODE_TYPE.node_leaf });
            Assert.True(Views.AddAlarmViewRuleSvr(view));
            // Adding the same view model a second time returns false.
            Assert.False(Views.AddAlarmViewRuleSvr(view));
        }

        [Fact]
        public void NameMustBeGivenAndUnlikeTheOtherViews()
        {
            // A view named Batteries is put straight into dictJsAlarmView, which the name check
            // reads.
            Views.dictJsAlarmView["7"] = new JsAlarmView { id = "7", NodeName = "Batteries" };
            // A name of only a space counts as empty.
            Assert.Equal("LNG_NameCannotBeEmpty", new AlarmViewVM(new JsAlarmView { NodeName = " " }).Error);
            Assert.Equal("LNG_NameAlreadyeExists", new AlarmViewVM(new JsAlarmView { NodeName = "Batteries" }).Error);

            AlarmViewVM edited = new AlarmViewVM(Views.dictJsAlarmView["7"]);
            // A view built from the stored entry finds its own name taken; after SetEditState, the
            // same name passes.
            Assert.Equal("LNG_NameAlreadyeExists", edited.Error);
            edited.SetEditState();
            Assert.Null(edited.Error);
        }
    }
}
