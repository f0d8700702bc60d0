/*
 * Exercises patrol routes on the server through RouteCmd, and the RouteTree built from an
 * InspectionRoute. Routes() fetches the full list on each call, so every check after PostRoute,
 * PutInspection or DelInspection sees the server's current state. The other two tests build
 * routes, scenes and results in memory only.
 */
using System.Collections.ObjectModel;
using System.Linq;
using Client.Tests.Core;
using EasyBusiness;
using Xunit;

namespace Client.Tests.EasyBusiness
{
    /// <summary>
    /// Patrol routes kept on the server (RouteCmd) and the route tree the patrol screens show.
    /// </summary>
    public class RoutesTests : IClassFixture<StandIn>
    {
        /// <summary>
        /// GetAllRoute's Result is cast to the collection type; any other result type would throw
        /// InvalidCastException here.
        /// </summary>
        private static ObservableCollection<Route> Routes()
        {
            return (ObservableCollection<Route>)new RouteCmd().GetAllRoute().Result;
        }

        [Fact]
        public void ARouteIsAddedRenamedAndDeleted()
        {
            RouteCmd cmd = new RouteCmd();
            InspectionRoute route = new InspectionRoute { routename = "North" };
            // PostRoute returns the new ids. Exactly one is expected, and it becomes the route's
            // id for the edit and delete calls that follow.
            route.routeid = Assert.Single(cmd.PostRoute(route));
            Assert.Equal("North", Assert.Single(Routes(), r => r.routeid == route.routeid).routename);

            route.routename = "North 2";
            Assert.True(cmd.PutInspection(route));
            Assert.Equal("North 2", Routes().Single(r => r.routeid == route.routeid).routename);

            Assert.True(cmd.DelInspection(route.routeid));
            Assert.DoesNotContain(Routes(), r => r.routeid == route.routeid);
            // A second delete of the same id returns false.
            Assert.False(cmd.DelInspection(route.routeid));
        }

        [Fact]
        public void TheRouteTreeLeavesOutScenesWithoutPoints()
        {
            InspectionRoute route = new InspectionRoute { routename = "North" };
            InspectionRoute emptyScene = new InspectionRoute { routename = "Empty", Tag = new Scene() };
            InspectionRoute scene = new InspectionRoute { routename = "Hall", Tag = new Scene() };
            scene.ChildRoutes.Add(new InspectionRoute { routename = "Door" });
            route.ChildRoutes.Add(emptyScene);
            route.ChildRoutes.Add(scene);
            route.ChildRoutes.Add(new InspectionRoute { routename = "Pump" });

            // Children tagged with a Scene are kept only if they have child routes. So Empty is
            // dropped, Hall is kept with Door under it, and Pump, which is not a scene, is kept.
            RouteTree tree = new RouteTree(route);
            Assert.Equal(new[] { "Hall", "Pump" }, tree.Children.Select(c => c.Name));
            // Each child node points back to the tree as its Parent.
            Assert.Same(tree, tree.Children[0].Parent);
            Assert.Equal("Door", Assert.Single(tree.Children[0].Children).Name);
        }

        [Fact]
        public void InspectionResultsSortBySceneAndCheckedResultsCopyApart()
        {
            var results = new[] { 7, 2, 5 }.Select(id => new InspectionPlanResult { sceneid = id }).ToList();
            // Sort uses the results' own ordering, which goes by sceneid: 7, 2, 5 becomes 2, 5, 7.
            results.Sort();
            Assert.Equal(new[] { 2, 5, 7 }, results.Select(r => r.sceneid));

            StandardResult result = new StandardResult { name = "leak", IsChecked = true };
            // Clone gives a separate object: clearing IsChecked on the copy leaves the original
            // checked, while the name is carried over.
            StandardResult copy = (StandardResult)result.Clone();
            copy.IsChecked = false;
            Assert.True(result.IsChecked);
            Assert.Equal("leak", copy.name);
        }
    }
}
