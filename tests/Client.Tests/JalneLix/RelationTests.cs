/*
 * Exercises RelationManager's group relations against the StandIn fixture's store. The first test
 * covers which monitored objects a group is linked to. The second covers how a group's permission
 * relations are marked in a permission tree. Before each test, the constructor seeds the tree
 * through the fixture and sets PermissionManager.SystemCode to PowerEnvironment.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Data.Common;
using Client.Tests.Core;
using FenroRen.ManagerBase;
using GARNOVIA.Common;
using FenroRen.User.jsObj;
using FenroRen.User.Mananger;
using JalneLix.Manager;
using JalneLix.Model;
using Xunit;

namespace Client.Tests.JalneLix
{
    /// <summary>
    /// What a group may see and do, through the relation windows' manager, against the stand-in.
    /// </summary>
    public class RelationTests : IClassFixture<StandIn>
    {
        public RelationTests(StandIn standIn)
        {
            standIn.SeedTree();
            PermissionManager.SystemCode = SystemCode.PowerEnvironment;
        }

        [Fact]
        public void GroupMonitoredObjectsAreSavedAndGivenToItsUsers()
        {
            // The GUID suffix makes the group name unique, so LoadGroups(name) finds exactly this
            // group even when other groups exist in the shared store.
            string name = "viewers-" + System.Guid.NewGuid().ToString("N");
            Assert.Null(UserGroupManager.Instance.AddGroup(new JsUserGroup { groupName = name, groupType = 3 }));
            JsUserGroup group = Assert.Single(UserGroupManager.Instance.LoadGroups(name));
            JsUserInfomation user = new JsUserInfomation { userName = name, password = "secret", realName = "Viewer", groupId = group.groupId };
            Assert.Null(UserInfoManager.Instance.AddUser(user));

            List<ObjRelateMonitored> rows;
            // The seeded tree yields objects 1 to 4, in that order. The next step checks only 3
            // and 4 before saving.
            Assert.Null(RelationManager.GetRelateMonitoreds(group.groupId, out rows));
            Assert.Equal(new[] { "1", "2", "3", "4" }, rows.Select(r => r.ObjMonitored.Id));
            rows.ForEach(r => r.IsChecked = r.ObjMonitored.Id == "3" || r.ObjMonitored.Id == "4");
            Assert.Null(RelationManager.SaveRelateMonitoreds(group.groupId, rows));

            // Reloading shows the checked set was stored. The count query then shows that saving
            // also wrote one user_device row per checked object for the group's user: 2 rows, for
            // objects 3 and 4.
            Assert.Null(RelationManager.GetRelateMonitoreds(group.groupId, out rows));
            Assert.Equal(new[] { "3", "4" }, rows.Where(r => r.IsChecked).Select(r => r.ObjMonitored.Id));
            DbCommand count = SQLiteDBWriter.CreateDbCmd();
            count.CommandText = "select count(*) from user_device where user_id = @user";
            DbParameter userId = count.CreateParameter();
            userId.ParameterName = "@user";
            userId.Value = user.userId;
            count.Parameters.Add(userId);
            using (DbDataReader reader = SqliteOper.Instance.Fun().ReadData(count))
            {
                Assert.True(reader.Read());
                Assert.Equal(2L, reader.GetInt64(0));
            }

            // Removes the user, the group and its object relations, so the shared store is left as
            // seeded for the other tests.
            Assert.Null(UserInfoManager.Instance.DeleteUser(user));
            Assert.Null(UserGroupManager.Instance.DeleteGroup(group));
            UserGroupManager.Instance.delRelateObjs(new List<JsRelateObj> { new JsRelateObj { userGroupId = group.groupId } });
        }

        [Fact]
        public void GroupPermissionsAreCheckedInTheTree()
        {
            // One relation is given, linking group 1 to permission 2.
            List<JsRelatePermission> relations = new List<JsRelatePermission> { new JsRelatePermission { userGroupId = 1, permissionId = 2 } };
            ObservableCollection<ObjPermission> tree;
            Assert.Null(RelationManager.GetPermissionTree(relations, out tree));
            // The tree holds one module with one child. Only the child, permission 2, comes back
            // checked, and the module stays unchecked although its child is checked.
            ObjPermission module = Assert.Single(tree);
            Assert.False(module.IsChecked);
            Assert.True(Assert.Single(module.Children).IsChecked);
            // Once the module is checked by hand, GetCheckedPermissionIds returns both ids, parent
            // first: 1 then 2.
            module.IsChecked = true;
            Assert.Equal(new[] { 1, 2 }, RelationManager.GetCheckedPermissionIds(tree));
        }
    }
}
