/*
 * Runs scenes and scene types through SceneCmd against the server and checks the tree that
 * SceneTreeHelper builds from them. AreaScenes fetches one area's scenes on every call, so each
 * check after a post, put or delete reads the server's state. The last test posts a parent scene
 * and a child scene. It then gives a SceneItemMap a set of points and checks which of them the map
 * keeps.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Client.Tests.Core;
using EasyBusiness;
using Xunit;

namespace Client.Tests.EasyBusiness
{
    /// <summary>
    /// Scenes and scene types kept on the server (SceneCmd), and the scene tree a scene map finds its
    /// points in.
    /// </summary>
    public class ScenesTests : IClassFixture<StandIn>
    {
        /// <summary>
        /// GetAllScenes' Result is cast to an ObservableCollection of Scene and copied into a list
        /// for the lookups below.
        /// </summary>
        private static List<Scene> AreaScenes(string areaId)
        {
            return ((ObservableCollection<Scene>)new SceneCmd().GetAllScenes(areaId).Result).ToList();
        }

        [Fact]
        public void ASceneIsAddedListedByItsAreaEditedAndDeleted()
        {
            SceneCmd cmd = new SceneCmd();
            Scene scene = new Scene { areaid = 1, scenename = "Gate", scenetype = 1, cameras = "{\"cameras\":[]}" };
            // PostScene returns the new ids. Exactly one is expected, and it is stored as sceneid
            // for the put and the delete.
            scene.sceneid = Assert.Single(cmd.PostScene(scene));

            Assert.Equal("Gate", Assert.Single(AreaScenes("1"), s => s.sceneid == scene.sceneid).scenename);

            scene.scenename = "Gate 2";
            Assert.True(cmd.PutScene(scene));
            Assert.Equal("Gate 2", AreaScenes("1").Single(s => s.sceneid == scene.sceneid).scenename);

            Assert.True(cmd.DelScene(scene.sceneid));
            Assert.DoesNotContain(AreaScenes("1"), s => s.sceneid == scene.sceneid);
            // Deleting an id that is already gone returns false.
            Assert.False(cmd.DelScene(scene.sceneid));
        }

        [Fact]
        public void ASceneTypeIsAddedEditedAndDeletedWithItsIdInThePathOnly()
        {
            SceneCmd cmd = new SceneCmd();
            // The id 99 set here is not kept: PostSceneType returns the server's id, which must
            // differ from it. PutSceneType then passes that id apart from the Params body.
            SceneType type = new SceneType { id = 99, type = 2, name = "Patrol" };
            type.id = Assert.Single(cmd.PostSceneType(new Params(type)));
            Assert.NotEqual(99, type.id);

            type.name = "Night patrol";
            Assert.True(cmd.PutSceneType(type.id, new Params(type)));
            // GetAllSceneType for type 2 must return only this scene type, with the new id and the
            // edited name.
            SceneType stored = Assert.Single((ObservableCollection<SceneType>)cmd.GetAllSceneType("2").Result);
            Assert.Equal(new object[] { type.id, "Night patrol" }, new object[] { stored.id, stored.name });
            Assert.True(cmd.DelSceneType(type.id));
        }

        [Fact]
        public void ASceneMapKeepsOnePointPerSceneOfTheTree()
        {
            SceneCmd cmd = new SceneCmd();
            int hall = cmd.PostScene(new Scene { areaid = 1, scenename = "Hall" })[0];
            // Door is posted with Hall as its parentid, so Hall's node in the tree has Door as its
            // only child.
            int door = cmd.PostScene(new Scene { areaid = 1, parentid = hall, scenename = "Door" })[0];

            SceneTree root = Assert.Single(SceneTreeHelper.Instance.DataTreeItems, t => ((Scene)t.Tag).sceneid == hall);
            Assert.Equal("Door", Assert.Single(root.Children).Name);

            SceneItemMap map = new SceneItemMap(null);
            // Of the three points, the second repeats Door's id and the third names no scene. The
            // map keeps one point for Door, the first one at x 10, and ItemLocation maps Door's
            // Scene to that point.
            map.ItemPoints = new ObservableCollection<SceneItemPoint>
            {
                new SceneItemPoint { id = door.ToString(), x = 10, y = 20, width = 32, height = 32 },
                new SceneItemPoint { id = door.ToString(), x = 50, y = 60 },
                new SceneItemPoint { id = "999", x = 1, y = 1 },
            };
            Assert.Equal(door, ((Scene)Assert.Single(map.ItemLocation).Key).sceneid);
            Assert.Equal(10, Assert.Single(map.ItemPoints).x);
        }
    }
}
