using System.Collections.Generic;
using System.Linq;
using Client.Tests.Core;
using FenroRen.ObjM.Extend;
using FenroRen.User.Mananager;
using IsFitVideo.ObjM.JsObj;
using IsFitVideo.ObjM.Manager;
using Xunit;

namespace Client.Tests.Video
{
    /// <summary>
    /// Round tours: routines kept as the user's settings in the local store, and the rules the tour
    /// name window checks before it closes.
    /// </summary>
    public class RoundTourTests : IClassFixture<StandIn>
    {
        private static List<JsVideoRoundTour> StoredTours()
        {
            List<JsVideoRoundTour> tours = new List<JsVideoRoundTour>();
            List<string> ids = new List<string>();
            UserManager.Instance.QueryUserParams("videoRoundTour", tours, ids);
            Assert.Equal(ids, tours.Select(t => t.id));
            return tours;
        }

        [Fact]
        public void ARoutineIsSavedEditedAndDeleted()
        {
            VideoRoundTourManager tours = VideoRoundTourManager.Instance;
            JsVideoRoundTour tour = new JsVideoRoundTour { Name = "Gate", Mode = 4, KeepTime = 10 };
            tour.ListAction = new List<TourAction> { new TourAction { SerNm = 1, ObjId = "4", PreSet = "2", KeepTime = 10, RunState = true } };
            Assert.True(tours.AddVideoRoundTourRuleSvr(tour));

            JsVideoRoundTour stored = Assert.Single(StoredTours(), t => t.id == tour.id);
            Assert.Equal(4, stored.Mode);
            TourAction step = Assert.Single(stored.ListAction);
            Assert.Equal("2", step.PreSet);
            Assert.False(step.RunState);

            tour.Name = "Gate 2";
            Assert.True(tours.EditVideoRoundTourRuleSvr(tour));
            Assert.Equal("Gate 2", StoredTours().Single(t => t.id == tour.id).Name);

            Assert.True(tours.DeleteVideoRoundTour(tour));
            Assert.DoesNotContain(StoredTours(), t => t.id == tour.id);
            Assert.False(tours.DeleteVideoRoundTour(null));
        }

        /// <summary>
        /// VideoRoundTourManager.Init gives the stored tours the type ROUND_TOUR (it cannot run here:
        /// it names the root from the application's resources); the tree's selection handler opens
        /// only the nodes of type Object.
        /// </summary>
        [Fact]
        public void AStoredTourIsOfTheTypeTheTreeOpens()
        {
            Assert.Equal(NODE_TYPE.Object, NODE_TYPE.ROUND_TOUR);
        }

        [Fact]
        public void ANameAndADwellOfFiveSecondsAreRequired()
        {
            JsVideoRoundTour tour = new JsVideoRoundTour { Name = " ", KeepTime = 4 };
            Assert.Equal("LNG_PleaseNameIsEmpty", tour.Error);
            Assert.Equal("LNG_CustomKey2531", tour["KeepTime"]);
            tour.KeepTime = 5;
            Assert.Null(tour["keeptime"]);
            Assert.Equal("", tour["Mode"]);
        }
    }
}
