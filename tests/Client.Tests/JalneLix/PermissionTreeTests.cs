/*
 * Checks how ObjPermission turns a flat list of JsPermission rows into a tree linked by pid, finds
 * nodes by permission id at any depth, and sets expansion on every level. Both tests build their
 * tree from Permissions(), whose rows are out of parent order and include one row whose pid
 * matches no row in the list.
 */
using System.Collections.Generic;
using System.Linq;
using FenroRen.User.jsObj;
using JalneLix.Model;
using Xunit;

namespace Client.Tests.JalneLix
{
    /// <summary>
    /// The permission screen's tree: built from the server's list by pid, searched by id, expanded.
    /// </summary>
    public class PermissionTreeTests
    {
        /// <summary>
        /// Users (pid 2) comes before its parent System, so building the tree cannot rely on list
        /// order. Orphan's pid 8 names no row here.
        /// </summary>
        private static List<JsPermission> Permissions()
        {
            return new List<JsPermission>
            {
                new JsPermission { permissionId = 1, pid = 0, type = 0, name = "Platform" },
                new JsPermission { permissionId = 3, pid = 2, type = 2, name = "Users" },
                new JsPermission { permissionId = 2, pid = 1, type = 1, name = "System" },
                new JsPermission { permissionId = 4, pid = 3, type = 3, name = "btnF1" },
                new JsPermission { permissionId = 9, pid = 8, type = 1, name = "Orphan" },
            };
        }

        [Fact]
        public void TreeFollowsPidAndKeepsOrphansOnTop()
        {
            var tree = ObjPermission.CreatePermissionTree(Permissions());
            // Only two roots come out, in list order: Platform with pid 0, and Orphan, whose
            // parent 8 is absent.
            Assert.Equal(new[] { "Platform", "Orphan" }, tree.Select(p => p.Name));
            ObjPermission button = ObjPermission.GetPermissionById(tree, 4);
            Assert.Equal(3, button.Pid);
            // Assert.Same shows the search returns the very node held in the tree. btnF1 is the
            // only child of Users.
            Assert.Same(button, Assert.Single(ObjPermission.GetPermissionById(tree, 3).Children));
            // An unknown id finds null. A null tree searches as nothing, and a null list builds an
            // empty tree instead of throwing.
            Assert.Null(ObjPermission.GetPermissionById(tree, 7));
            Assert.Null(ObjPermission.GetPermissionById(null, 1));
            Assert.Empty(ObjPermission.CreatePermissionTree(null));
        }

        [Fact]
        public void ExpandAllReachesEveryLevel()
        {
            var tree = ObjPermission.CreatePermissionTree(Permissions());
            // Expanding from the roots must reach btnF1, four levels down the chain Platform,
            // System, Users, btnF1.
            ObjPermission.ExpandOrCollapseAllNode(tree, true);
            Assert.True(ObjPermission.GetPermissionById(tree, 4).IsExpanded);
            ObjPermission.ExpandOrCollapseAllNode(tree, false);
            Assert.False(ObjPermission.GetPermissionById(tree, 2).IsExpanded);
        }
    }
}
