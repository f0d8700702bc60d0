/*
 * Tests SystemMenuManager against JalneLix.addin as loaded into the ICSharpCode AddInTree. It
 * covers the classes reported per assembly, which paths count as modules or as menus, and how
 * saving a menu under a module rewrites the add-in file. Each test gets a fresh copy of the file
 * in the AddIns folder, and Dispose deletes it, so a rewrite made by one test does not carry into
 * the next. The tree is loaded only when its UserManage node is not there yet.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using FenroRen.User.jsObj;
using ICSharpCode.Core;
using IsFitDomain.Const;
using JalneLix.Manager;
using Xunit;

namespace Client.Tests.JalneLix
{
    /// <summary>
    /// The permission screen's assemblies, classes and codes, read from the program's add-in tree
    /// (JalneLix.addin as the Shell loads it from AddIns), and the menu layout it writes back.
    /// </summary>
    public class SystemMenuTests : IDisposable
    {
        /// <summary>
        /// Path of the working copy. This class only reads the JalneLix.addin beside the test
        /// binaries and copies it here.
        /// </summary>
        private readonly string addInFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AddIns", "JalneLix.addin");

        public SystemMenuTests()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(addInFile));
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "JalneLix.addin"), addInFile, true);
            // AddInTree is process-wide, so the file is loaded only when no earlier test has
            // already put the UserManage node in place.
            if (!AddInTree.ExistsTreeNode("/Workbench/MainMenu/UserManage"))
            {
                AddInTree.Load(addInFile);
            }
        }

        public void Dispose()
        {
            File.Delete(addInFile);
        }

        [Fact]
        public void RegisteredCommandsAreGroupedByAssembly()
        {
            var dll = Assert.Single(SystemMenuManager.ClassInfos.Keys, k => k.AssemblyName == "JalneLix.dll");
            // Assert.Equal compares order too, so the four command classes must come back in
            // exactly this sequence.
            Assert.Equal(new[] { "JalneLix.UsersMenuCommand", "JalneLix.UserGroupsMenuCommand", "JalneLix.PermissionsMenuCommand", "JalneLix.CompanyViewMenuCommand" },
                SystemMenuManager.GetDllClass("JalneLix.dll").Select(c => c.ClassName));
            Assert.Contains("btnSearch", SystemMenuManager.GetDllClass(dll.AssemblyName).First().UINames);
            // An assembly with no registered commands yields an empty sequence.
            Assert.Empty(SystemMenuManager.GetDllClass("Other.dll"));
        }

        [Fact]
        public void ModulesAreSubmenusAndMenusAreCommands()
        {
            // UserManage is listed as a module and never as a menu. Permissions is listed as a
            // menu item.
            Assert.Contains(SystemMenuManager.ModuleItems, m => m.Id == "UserManage" && m.Lable == "用户权限");
            Assert.Contains(SystemMenuManager.MenuItems, m => m.Id == "Permissions" && m.Lable == "权限管理");
            Assert.DoesNotContain(SystemMenuManager.MenuItems, m => m.Id == "UserManage");
        }

        [Fact]
        public void MenuSavedUnderAModuleMovesItsItemInTheAddInFile()
        {
            JsPermission menu = new JsPermission { type = (int)EnumDef.PermissionType.Menu, dllName = "JalneLix.dll", className = "JalneLix.PermissionsMenuCommand" };
            JsPermission module = new JsPermission { type = (int)EnumDef.PermissionType.Module, code = "Security" };
            // Saving this menu under module code Security moves its Item element under
            // /Workbench/MainMenu/Security and keeps its id, Permissions.
            SystemMenuManager.SaveSystemMenuConfig(menu, module);

            XElement moved = XDocument.Load(addInFile).Descendants("Item").Single(i => (string)i.Attribute("class") == menu.className);
            Assert.Equal("/Workbench/MainMenu/Security", (string)moved.Parent.Attribute("name"));
            Assert.Equal("Permissions", (string)moved.Attribute("id"));

            // A button under a menu is no menu item: the file stays as it is.
            string before = File.ReadAllText(addInFile);
            SystemMenuManager.SaveSystemMenuConfig(new JsPermission { type = (int)EnumDef.PermissionType.Button }, menu);
            Assert.Equal(before, File.ReadAllText(addInFile));
            // Saving a menu whose assembly is Other.dll throws FileNotFoundException.
            Assert.Throws<FileNotFoundException>(() => SystemMenuManager.SaveSystemMenuConfig(new JsPermission { type = menu.type, dllName = "Other.dll" }, module));
        }
    }
}
