// Stand-in for the shell host: the workbench, one window with the main menu, a tool bar slot,
// the view contents in tabs, the pads in a side area and a message bar slot.

using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using ICSharpCode.Core;

namespace ICSharpCode.SharpDevelop.Gui
{
    public sealed class DefaultWorkbench : Window
    {
        private const string MainMenuPath = "/Workbench/MainMenu";
        private const string PadsPath = "/Workbench/Pads";

        private readonly Menu mainMenu = new Menu();
        private readonly ContentControl toolBarSlot = new ContentControl();
        private readonly ContentControl msgBarSlot = new ContentControl();
        private readonly TabControl documents = new TabControl();
        private readonly List<WorkbenchWindow> windows = new List<WorkbenchWindow>();
        private bool menuBuilt;
        private bool padsBuilt;

        internal DefaultWorkbench()
        {
            this.Title = "Workbench";
            this.WindowState = WindowState.Maximized;

            // The stub places pads in a plain tab control, 260 wide and docked left, and documents
            // in another tab control. SharpDevelop's workbench uses dockable AvalonDock panes for
            // both.
            TabControl padArea = new TabControl();
            padArea.Width = 260;
            padArea.TabStripPlacement = Dock.Bottom;
            this.WorkbenchLayout = new WorkbenchLayout(padArea);

            DockPanel.SetDock(this.mainMenu, Dock.Top);
            DockPanel.SetDock(this.toolBarSlot, Dock.Top);
            DockPanel.SetDock(this.msgBarSlot, Dock.Bottom);
            DockPanel.SetDock(padArea, Dock.Left);
            DockPanel root = new DockPanel();
            root.Children.Add(this.mainMenu);
            root.Children.Add(this.toolBarSlot);
            root.Children.Add(this.msgBarSlot);
            root.Children.Add(padArea);
            root.Children.Add(this.documents);
            this.Content = root;

            // The menu commands and pads are created when the window first shows, after the login.
            this.Loaded += this.OnLoaded;
            this.Closed += this.OnClosed;
        }

        public WorkbenchLayout WorkbenchLayout { get; private set; }

        /// <summary>
        /// The view contents shown, in the order they were opened (a copy: closing one while going
        /// through the list is safe).
        /// </summary>
        public IList<IViewContent> ViewContentCollection
        {
            get
            {
                List<IViewContent> contents = new List<IViewContent>();
                foreach (WorkbenchWindow window in this.windows)
                {
                    contents.Add(window.ViewContent);
                }
                return contents.AsReadOnly();
            }
        }

        /// <summary>
        /// Shows the content in a new tab and selects it; a content already shown is selected.
        /// </summary>
        public void ShowView(IViewContent content)
        {
            if (content.WorkbenchWindow == null)
            {
                WorkbenchWindow window = new WorkbenchWindow(this, content);
                content.WorkbenchWindow = window;
                this.windows.Add(window);
                this.documents.Items.Add(window.Tab);
            }
            content.WorkbenchWindow.SelectWindow();
        }

        internal void SelectWindow(WorkbenchWindow window)
        {
            this.documents.SelectedItem = window.Tab;
        }

        internal void CloseWindow(WorkbenchWindow window)
        {
            if (!this.windows.Remove(window))
            {
                return;
            }
            this.documents.Items.Remove(window.Tab);
            window.ViewContent.WorkbenchWindow = null;
            window.ViewContent.Dispose();
        }

        /// <summary>
        /// Closes the view contents of the type; false when none was open.
        /// </summary>
        internal bool CloseWindows(Type type)
        {
            bool closed = false;
            foreach (WorkbenchWindow window in this.windows.ToArray())
            {
                if (type.IsInstanceOfType(window.ViewContent))
                {
                    this.CloseWindow(window);
                    closed = true;
                }
            }
            return closed;
        }

        internal void SetToolBar(UIElement toolBar)
        {
            this.toolBarSlot.Content = toolBar;
        }

        internal void SetMsgBar(UIElement msgBar)
        {
            this.msgBarSlot.Content = msgBar;
        }

        /// <summary>
        /// (Re)builds the main menu from /Workbench/MainMenu, with new command instances.
        /// </summary>
        internal void BuildMenu()
        {
            this.mainMenu.Items.Clear();
            this.AddMenuItems(this.mainMenu.Items, MainMenuPath);
            this.menuBuilt = true;
        }

        private void AddMenuItems(ItemCollection items, string path)
        {
            foreach (AddInItem item in AddInTree.GetItems(path))
            {
                MenuItem menuItem = new MenuItem();
                menuItem.Header = StringParser.ConvertAccessors(StringParser.Parse(item.Label));
                if (string.IsNullOrEmpty(item.ClassName))
                {
                    this.AddMenuItems(menuItem.Items, path + "/" + item.Id);
                }
                else
                {
                    ICommand command = item.CreateObject() as ICommand;
                    if (command == null)
                    {
                        LoggingService.Warn(string.Format("{0} at {1} is not a command", item.ClassName, path));
                        continue;
                    }
                    command.Owner = this;
                    menuItem.Click += delegate { command.Run(); };
                }
                items.Add(menuItem);
            }
        }

        private void BuildPads()
        {
            foreach (AddInItem item in AddInTree.GetItems(PadsPath))
            {
                if (string.IsNullOrEmpty(item.ClassName))
                {
                    continue;
                }
                AbstractPadContent pad = item.CreateObject() as AbstractPadContent;
                if (pad == null)
                {
                    LoggingService.Warn(string.Format("{0} at {1} is not a pad", item.ClassName, PadsPath));
                    continue;
                }
                this.WorkbenchLayout.AddPad(StringParser.Parse(item.Label), pad);
            }
            this.padsBuilt = true;
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            if (!this.menuBuilt)
            {
                this.BuildMenu();
            }
            if (!this.padsBuilt)
            {
                this.BuildPads();
            }
        }

        private void OnClosed(object sender, EventArgs e)
        {
            foreach (WorkbenchWindow window in this.windows.ToArray())
            {
                this.CloseWindow(window);
            }
            this.WorkbenchLayout.DisposePads();
        }
    }
}
