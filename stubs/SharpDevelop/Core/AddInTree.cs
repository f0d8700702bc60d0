// Stand-in for the shell host: the add-in tree, built from the add-in files.
//
// Each part that registers something ships one add-in file, NNN_Name/Name.addin. The Shell copies
// them into the AddIns folder beside the program and loads them in file-name order:
//
//   <AddIn assembly="NorvoNix.dll">
//     <Path name="/Workbench/MainMenu">
//       <Item id="Alarm" label="Alarm"/>
//     </Path>
//     <Path name="/Workbench/MainMenu/Alarm">
//       <Item id="AlarmView" label="${res:MSJ.MainMenu.AlarmManage.AlarmView}" class="NorvoNix.MenuCmd.PEAlarmViewCommand"/>
//     </Path>
//   </AddIn>
//
// assembly: the part's dll, in the program's folder. class: the full type name, looked up in that
//   dll, then in every loaded assembly; it is created with its constructor without arguments.
// label: the text of a menu item, pad or tool bar button; "${res:Key}" is the string resource Key.
// id: names the item; in the main menu an item without class is a submenu holding the items at
//   "<path>/<id>".
// Items come in file order. The paths that are read:
//   /Workbench/LoadBusiness          IsFitDomain.Interface.ILoadBusiness: Init() is called at start
//   /Workbench/Login                 the login command (AbstractMenuCommand), run before the workbench shows
//   /Workbench/MainMenu              AbstractMenuCommand: a main menu item, clicking it runs it
//   /Workbench/Pads                  AbstractPadContent: a pad in the workbench's side area
//   /Easy/Setting/Register           SolteVan.Ctrl.ISetting: a page of SettingCtrl
//   /Easy/AlarmSetting/Register      SolteVan.Ctrl.ISetting: a page of the alarm tabs (NorvoNix AlarmTabCtrl)
//   /SharpDevelop/Workbench/EasyBusiness/Toolbar   ICommand: a button of the map tool bar (EasyBusiness MapVM)
//   /SharpDevelop/BelviLiaTool/Addin ICommand: a button of the video tool bar (SolteVan SysMsgBar)
//   /SharpDevelop/Workbench/ToolBar  ICommand: a button of the tool bar under the main menu (SolteVan SysToolBar)

using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml.Linq;

namespace ICSharpCode.Core
{
    public static class AddInTree
    {
        private static readonly Dictionary<string, List<AddInItem>> paths = new Dictionary<string, List<AddInItem>>(StringComparer.Ordinal);

        /// <summary>
        /// Reads one add-in file and loads the assembly it names from the program's folder.
        /// </summary>
        public static void Load(string fileName)
        {
            XElement root = XDocument.Load(fileName).Root;
            if (root.Name != "AddIn")
            {
                throw new FormatException(fileName + ": the root element is not AddIn");
            }
            Assembly assembly = null;
            string assemblyFile = (string)root.Attribute("assembly");
            if (!string.IsNullOrEmpty(assemblyFile))
            {
                assembly = Assembly.LoadFrom(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, assemblyFile));
            }
            foreach (XElement pathElement in root.Elements("Path"))
            {
                string path = NormalizePath((string)pathElement.Attribute("name"));
                List<AddInItem> items;
                if (!paths.TryGetValue(path, out items))
                {
                    items = new List<AddInItem>();
                    paths.Add(path, items);
                }
                foreach (XElement itemElement in pathElement.Elements("Item"))
                {
                    items.Add(new AddInItem((string)itemElement.Attribute("id"), (string)itemElement.Attribute("label"),
                        (string)itemElement.Attribute("class"), assembly));
                }
            }
        }

        /// <summary>
        /// Whether some add-in file has the path (with or without its leading '/').
        /// </summary>
        public static bool ExistsTreeNode(string path)
        {
            return paths.ContainsKey(NormalizePath(path));
        }

        /// <summary>
        /// Creates the classes registered at path, in file order, and returns those that are T. A
        /// command gets caller as its Owner. A path that no file has gives an empty list, or throws
        /// when throwOnNotFound is set.
        /// </summary>
        public static List<T> BuildItems<T>(string path, object caller, bool throwOnNotFound)
        {
            if (throwOnNotFound && !ExistsTreeNode(path))
            {
                throw new KeyNotFoundException("No add-in file has the path " + path);
            }
            List<T> result = new List<T>();
            foreach (AddInItem item in GetItems(path))
            {
                if (string.IsNullOrEmpty(item.ClassName))
                {
                    continue;
                }
                object built = item.CreateObject();
                ICommand command = built as ICommand;
                if (command != null)
                {
                    command.Owner = caller;
                }
                if (built is T)
                {
                    result.Add((T)built);
                }
                else
                {
                    LoggingService.Warn(string.Format("{0} at {1} is not a {2}", item.ClassName, path, typeof(T).FullName));
                }
            }
            return result;
        }

        /// <summary>
        /// The paths that the add-in files have (without the leading '/'), in the order first read.
        /// </summary>
        public static IEnumerable<string> Paths
        {
            get { return paths.Keys; }
        }

        /// <summary>
        /// The items registered at path, in file order (none when no file has the path).
        /// </summary>
        public static IList<AddInItem> GetItems(string path)
        {
            List<AddInItem> items;
            if (paths.TryGetValue(NormalizePath(path), out items))
            {
                return items.AsReadOnly();
            }
            return new AddInItem[0];
        }

        private static string NormalizePath(string path)
        {
            return (path ?? string.Empty).Trim('/');
        }
    }

    /// <summary>
    /// One Item element of an add-in file.
    /// </summary>
    public sealed class AddInItem
    {
        private readonly Assembly assembly;

        internal AddInItem(string id, string label, string className, Assembly assembly)
        {
            this.Id = id ?? string.Empty;
            this.Label = label ?? this.Id;
            this.ClassName = className;
            this.assembly = assembly;
        }

        public string Id { get; private set; }

        public string Label { get; private set; }

        public string ClassName { get; private set; }

        /// <summary>
        /// A new instance of the item's class.
        /// </summary>
        public object CreateObject()
        {
            Type type = this.FindType();
            if (type == null)
            {
                throw new TypeLoadException("Add-in class not found: " + this.ClassName);
            }
            return Activator.CreateInstance(type, true);
        }

        /// <summary>
        /// The item's class, looked up in the add-in's assembly, then in every loaded assembly (null
        /// when not found or the item has no class).
        /// </summary>
        public Type FindType()
        {
            if (string.IsNullOrEmpty(this.ClassName))
            {
                return null;
            }
            Type type = this.assembly != null ? this.assembly.GetType(this.ClassName, false) : null;
            if (type == null)
            {
                foreach (Assembly loaded in AppDomain.CurrentDomain.GetAssemblies())
                {
                    type = loaded.GetType(this.ClassName, false);
                    if (type != null)
                    {
                        break;
                    }
                }
            }
            return type;
        }
    }
}
