/*
 * Runs the user, permission and company managers' operations against the StandIn fixture's store,
 * with SystemCode set to PowerEnvironment. Tests that add rows give them GUID-based names and
 * delete them again, so other tests sharing the fixture still see the seeded data. The fixture is
 * kept in a field because one test logs in through it as a new user, then logs back in as admin in
 * its finally block before deleting that user.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Client.Tests.Core;
using FenroRen.User.jsObj;
using FenroRen.User.Mananger;
using IsFitDomain.Common;
using IsFitDomain.Const;
using JalneLix.Manager;
using TelsaFen.Common;
using Xunit;

namespace Client.Tests.JalneLix
{
    /// <summary>
    /// The users, permission and company screens' jobs through their managers, against the stand-in.
    /// </summary>
    public class UserScreenTests : IClassFixture<StandIn>
    {
        private readonly StandIn standIn;

        public UserScreenTests(StandIn standIn)
        {
            this.standIn = standIn;
            PermissionManager.SystemCode = SystemCode.PowerEnvironment;
        }

        [Fact]
        public void FieldsTheScreensTrimStartEmpty()
        {
            // The users screen edits a clone of the row it read (admin's phone and e-mail are NULL in
            // the store); the permission screen adds a permission given only its type and parent.
            JsUserInfomation admin = SerializableObject.Clone<JsUserInfomation>(UserInfoManager.Instance.QueryUsers(new JsUserInfomation { userName = "admin" }).Single(u => u.userName == "admin"));
            // Trim succeeds here only if phone and email are not null, so the row as read and
            // cloned must hold blank strings for them; joined and trimmed, they give "".
            Assert.Equal("", admin.phone.Trim() + admin.email.Trim());
            JsPermission added = new JsPermission { type = (int)EnumDef.PermissionType.Module, pid = 1 };
            // Likewise, a freshly built JsPermission's name and code are non-null and blank.
            Assert.Equal("", added.name.Trim() + added.code.Trim());
        }

        [Fact]
        public void AddedPermissionIsListedUnderTheSystemCode()
        {
            JsPermission added = new JsPermission { type = (int)EnumDef.PermissionType.Platform, pid = 0, name = "Platform", code = "Platform" };
            // The listing check and the delete both match on added.permissionId, so AddPermission
            // is expected to fill that id in.
            Assert.Null(PermissionManager.Instance.AddPermission(added));
            List<JsPermission> listed = null;
            // LoadPermissions hands the list back by ref and returns null on success, as the
            // managers' other calls in this file do.
            Assert.Null(PermissionManager.Instance.LoadPermissions(ref listed));
            Assert.Contains(listed, p => p.permissionId == added.permissionId && p.name == "Platform");
            Assert.Null(PermissionManager.Instance.DeletePermission(added));
        }

        [Fact]
        public void CompaniesAreAddedPagedEditedAndDeleted()
        {
            string name = "company-" + Guid.NewGuid().ToString("N");
            // The three companies are named with the GUID prefix plus 1, 2 and 3, so a CompanyName
            // filter of the prefix matches only them.
            JsCompanyInfo[] companies = Enumerable.Range(1, 3).Select(i => new JsCompanyInfo { name = name + i, contactPerson = "Li", phone = "123", password = "pw" }).ToArray();
            Assert.All(companies, c => Assert.Null(UserInfoManager.Instance.AddCompany(c)));
            // QueryCompanies' Result is cast to the paged result, and the lambda keeps each query
            // below to one line.
            Func<JsCompanyCondition, PageQueryResult<JsCompanyInfo>> query = c => (PageQueryResult<JsCompanyInfo>)UserInfoManager.Instance.QueryCompanies(c).Result;

            // With 3 matches and a page size of 2, page 2 holds only the third company. maxCount
            // is the total number of matches, 3, not the size of the page. The empty contact and
            // phone filters do not narrow the result.
            PageQueryResult<JsCompanyInfo> page = query(new JsCompanyCondition { CompanyName = name, ContractPersoon = "", Phone = "", PageSize = 2, PageNo = 2 });
            Assert.Equal(3, page.maxCount);
            Assert.Equal(companies[2].id, Assert.Single(page.data).id);

            companies[0].contactPerson = "Wang";
            Assert.Null(UserInfoManager.Instance.EditCompany(companies[0]));
            Assert.Null(UserInfoManager.Instance.DeleteCompany(companies[1].id));
            // After company 1's contact is changed to Wang and company 2 is deleted, filtering on
            // Wang finds only company 1.
            page = query(new JsCompanyCondition { CompanyName = name, ContractPersoon = "Wang", PageSize = 10, PageNo = 1 });
            Assert.Equal(companies[0].id, Assert.Single(page.data).id);
            // With no page size or number given, the query still returns both remaining companies.
            Assert.Equal(2, query(new JsCompanyCondition { CompanyName = name }).data.Count);
        }

        [Fact]
        public void AUserAddedInTheProgramUsesTheServer()
        {
            string name = "user-" + Guid.NewGuid().ToString("N");
            JsUserInfomation user = new JsUserInfomation { userName = name, password = "secret", realName = "New", groupId = 1 };
            Assert.Null(UserInfoManager.Instance.AddUser(user));
            try
            {
                // The users screen's condition picks the group.
                Assert.Single(UserInfoManager.Instance.QueryUsers(new JsUserInfomation { userName = name, groupId = 1 }));
                // The same name with group 2 finds nothing, so the group id narrows the query.
                Assert.Empty(UserInfoManager.Instance.QueryUsers(new JsUserInfomation { userName = name, groupId = 2 }));
                // Login returns -1 for a wrong password and 1 for the right one.
                Assert.Equal(-1, standIn.Login(name, "wrong"));
                Assert.Equal(1, standIn.Login(name, "secret"));
                List<JsPermission> listed = null;
                // Permissions still load while the new user is the one logged in.
                Assert.Null(PermissionManager.Instance.LoadPermissions(ref listed));
                Assert.NotEmpty(listed);
            }
            finally
            {
                // The admin login runs first in finally, so the delete runs as admin even when an
                // assert above failed.
                Assert.Equal(1, standIn.Login("admin", "admin"));
                Assert.Null(UserInfoManager.Instance.DeleteUser(user));
            }
        }

        [Fact]
        public void SeedMenuSavedUnderItsModuleStaysInItsMenu()
        {
            List<JsPermission> seed = null;
            Assert.Null(PermissionManager.Instance.LoadPermissions(ref seed));
            // Takes the first seeded Menu permission. Single then requires its pid to name exactly
            // one seeded row, which is passed as its module.
            JsPermission menu = seed.First(p => p.type == (int)EnumDef.PermissionType.Menu);
            string addInFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AddIns", "NorvoNix.addin");
            Directory.CreateDirectory(Path.GetDirectoryName(addInFile));
            // A fresh copy of NorvoNix.addin is placed in AddIns and deleted in finally.
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "NorvoNix.addin"), addInFile, true);
            try
            {
                // The menu's item is where its module's menu shows it, so saving moves nothing.
                string before = File.ReadAllText(addInFile);
                SystemMenuManager.SaveSystemMenuConfig(menu, seed.Single(p => p.permissionId == menu.pid));
                Assert.Equal(before, File.ReadAllText(addInFile));
                // The Item for the menu's class still carries the menu's code as its id.
                Assert.Equal(menu.code, (string)XDocument.Load(addInFile).Descendants("Item").Single(i => (string)i.Attribute("class") == menu.className).Attribute("id"));
            }
            finally
            {
                File.Delete(addInFile);
            }
        }
    }
}
