/*
 * Reads the add-in tree of ICSharpCode.Core to list modules, menus and permission classes, and
 * rewrites .addin files to move a menu item under a module. Submenus under /Workbench/MainMenu
 * become modules keyed by their path below it, items with a command class become menus keyed by
 * id, and classes implementing IPermissionControlInfo are created once and grouped by assembly
 * name in a lazily built static cache. SaveSystemMenuConfig only edits the file on disk; the
 * in-memory add-in tree and the cache are left as they are.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using FenroRen.User.jsObj;
using ICSharpCode.Core;
using IsFitDomain.Const;
using IsFitDomain.Interface;
using JalneLix.Model;

namespace JalneLix.Manager
{
    /// <summary>
    /// 程序的菜单与权限类：读自插件树（各部分的 .addin 注册），主菜单的子菜单为模块、菜单项为菜单；
    /// 注册的类中实现 IPermissionControlInfo 的按程序集分组
    /// </summary>
    public static class SystemMenuManager
    {
        private const string MainMenuPath = "/Workbench/MainMenu";

        /// <summary>
        /// 插件文件所在目录（程序目录下的 AddIns）
        /// </summary>
        private static readonly string AddInFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AddIns");

        private static Dictionary<IPermissionControlInfo, List<IPermissionControlInfo>> classInfos;

        /// <summary>
        /// 程序集（每个程序集取其第一个类作键）-> 该程序集中注册的权限类，首次读取时建立
        /// </summary>
        public static Dictionary<IPermissionControlInfo, List<IPermissionControlInfo>> ClassInfos
        {
            get
            {
                // Built on first access and kept for the rest of the process; later add-in changes
                // are not picked up.
                if (classInfos == null)
                {
                    classInfos = LoadClassInfos();
                }
                return classInfos;
            }
        }

        /// <summary>
        /// 模块编码：主菜单下的子菜单，编码为其在主菜单下的路径（如 User、User/Sub）
        /// </summary>
        public static List<MenuItemInfo> ModuleItems
        {
            get { return GetMainMenuItems(false); }
        }

        /// <summary>
        /// 菜单编码：主菜单中带命令类的菜单项，编码为其 id
        /// </summary>
        public static List<MenuItemInfo> MenuItems
        {
            get { return GetMainMenuItems(true); }
        }

        /// <summary>
        /// 程序集中注册的权限类，程序集不在其中时为空
        /// </summary>
        public static List<IPermissionControlInfo> GetDllClass(string assemblyName)
        {
            IPermissionControlInfo dll = ClassInfos.Keys.FirstOrDefault(item => item.AssemblyName == assemblyName);
            // Returns the cached list itself, so changes by the caller alter the cache; an unknown
            // assembly gets a fresh empty list.
            return dll == null ? new List<IPermissionControlInfo>() : ClassInfos[dll];
        }

        /// <summary>
        /// 保存菜单配置：菜单权限挂在模块下时，把该菜单类在主菜单中的菜单项移到模块的子菜单下，
        /// 写入该类所在程序集的插件文件（下次启动生效）；其它类型的权限不涉及菜单
        /// </summary>
        public static void SaveSystemMenuConfig(JsPermission permission, JsPermission parentPermission)
        {
            // Only a Menu permission under a Module permission moves anything; every other pair
            // returns without touching files.
            if (permission.type != (int)EnumDef.PermissionType.Menu || parentPermission.type != (int)EnumDef.PermissionType.Module)
            {
                return;
            }
            // Each .addin file is parsed until one whose root assembly attribute equals dllName
            // ignoring case is found; the first match wins.
            string fileName = Directory.GetFiles(AddInFolder, "*.addin")
                .FirstOrDefault(file => string.Equals((string)XDocument.Load(file).Root.Attribute("assembly"), permission.dllName, StringComparison.OrdinalIgnoreCase));
            if (fileName == null)
            {
                throw new FileNotFoundException("No add-in file registers " + permission.dllName, permission.dllName);
            }
            XDocument document = XDocument.Load(fileName);
            // Only items under the main menu or its submenus are candidates and the class must
            // match exactly; if none is found, nothing is written.
            XElement item = document.Root.Elements("Path")
                .Where(path => IsMainMenuPath((string)path.Attribute("name")))
                .Elements("Item")
                .FirstOrDefault(element => (string)element.Attribute("class") == permission.className);
            if (item == null)
            {
                return;
            }
            // The module code is a path below the main menu, e.g. code User/Sub gives
            // /Workbench/MainMenu/User/Sub.
            string modulePath = MainMenuPath + "/" + parentPermission.code;
            // Path names are compared with trailing slashes trimmed, so
            // "/Workbench/MainMenu/User/" also matches.
            XElement moduleElement = document.Root.Elements("Path").FirstOrDefault(path => ((string)path.Attribute("name")).TrimEnd('/') == modulePath);
            if (moduleElement == null)
            {
                moduleElement = new XElement("Path", new XAttribute("name", modulePath));
                document.Root.Add(moduleElement);
            }
            // When the item already sits under the module, returning here skips the save and the
            // file stays unchanged.
            if (item.Parent == moduleElement)
            {
                return;
            }
            XElement oldPath = item.Parent;
            item.Remove();
            // The old Path is dropped once it has no items left, so no empty Path element is
            // written.
            if (!oldPath.HasElements)
            {
                oldPath.Remove();
            }
            moduleElement.Add(item);
            document.Save(fileName);
        }

        private static bool IsMainMenuPath(string path)
        {
            string name = (path ?? string.Empty).TrimEnd('/');
            // The slash check keeps names such as /Workbench/MainMenuX out while accepting the
            // main menu itself and any depth below it.
            return name == MainMenuPath || name.StartsWith(MainMenuPath + "/", StringComparison.Ordinal);
        }

        private static Dictionary<IPermissionControlInfo, List<IPermissionControlInfo>> LoadClassInfos()
        {
            Dictionary<IPermissionControlInfo, List<IPermissionControlInfo>> infos = new Dictionary<IPermissionControlInfo, List<IPermissionControlInfo>>();
            HashSet<Type> types = new HashSet<Type>();
            // Every registered path is scanned, not just the menu, so permission classes
            // registered anywhere are found.
            foreach (string path in AddInTree.Paths.ToList())
            {
                foreach (AddInItem item in AddInTree.GetItems(path))
                {
                    // 只创建实现 IPermissionControlInfo 的类，同一个类注册在多处只取一次
                    Type type = item.FindType();
                    // Abstract types, types not implementing the interface and types already seen
                    // are skipped before CreateObject, so each class gets a single instance.
                    if (type == null || type.IsAbstract || !typeof(IPermissionControlInfo).IsAssignableFrom(type) || !types.Add(type))
                    {
                        continue;
                    }
                    IPermissionControlInfo info = (IPermissionControlInfo)item.CreateObject();
                    // Grouping is by AssemblyName text: the first instance of an assembly becomes
                    // the key and the first entry of its list, later ones are appended, e.g. every
                    // JalneLixMenuCommand subclass found here lands in one group.
                    IPermissionControlInfo dll = infos.Keys.FirstOrDefault(key => key.AssemblyName == info.AssemblyName);
                    if (dll == null)
                    {
                        infos.Add(info, new List<IPermissionControlInfo> { info });
                    }
                    else
                    {
                        infos[dll].Add(info);
                    }
                }
            }
            return infos;
        }

        private static List<MenuItemInfo> GetMainMenuItems(bool commands)
        {
            List<MenuItemInfo> items = new List<MenuItemInfo>();
            AddMainMenuItems(items, MainMenuPath, string.Empty, commands);
            return items;
        }

        private static void AddMainMenuItems(List<MenuItemInfo> items, string path, string modulePath, bool commands)
        {
            foreach (AddInItem item in AddInTree.GetItems(path))
            {
                // Labels are passed through StringParser so tags in them are resolved before
                // display.
                string label = StringParser.Parse(item.Label);
                // An item without a class is a submenu: it becomes a module only in module mode
                // but is always descended into, so menus nested in submenus are found in both
                // modes.
                if (string.IsNullOrEmpty(item.ClassName))
                {
                    // The code joins ids from the top: submenu Sub under User gives User/Sub.
                    string code = modulePath.Length == 0 ? item.Id : modulePath + "/" + item.Id;
                    if (!commands)
                    {
                        items.Add(new MenuItemInfo { Id = code, Lable = label });
                    }
                    AddMainMenuItems(items, path + "/" + item.Id, code, commands);
                }
                else if (commands)
                {
                    // Menus keep their bare id, unlike modules, and are listed only in command
                    // mode.
                    items.Add(new MenuItemInfo { Id = item.Id, Lable = label });
                }
            }
        }
    }
}
