// Stand-in for the shell host: the one workbench of the program, and the host's own calls on it.

using System;
using System.Windows;

namespace ICSharpCode.SharpDevelop.Gui
{
    public static class WorkbenchSingleton
    {
        private static DefaultWorkbench workbench;

        /// <summary>
        /// The workbench window, created on first use (on the UI thread); the Shell shows it.
        /// </summary>
        public static DefaultWorkbench Workbench
        {
            get
            {
                if (workbench == null)
                {
                    workbench = new DefaultWorkbench();
                }
                return workbench;
            }
        }

        /// <summary>
        /// Closes the view contents of the type; false when none was open.
        /// </summary>
        public static bool CloseWindow(Type type)
        {
            return Workbench.CloseWindows(type);
        }

        /// <summary>
        /// Hides the pads of the type.
        /// </summary>
        public static void ClosePad(Type type)
        {
            Workbench.WorkbenchLayout.ClosePad(type);
        }

        /// <summary>
        /// Rebuilds the main menu after a new login.
        /// </summary>
        public static void ResetMenuOnLogin()
        {
            Workbench.BuildMenu();
        }

        /// <summary>
        /// Puts the tool bar under the main menu (replacing the one there).
        /// </summary>
        public static void AddSystemToolBar(UIElement toolBar)
        {
            Workbench.SetToolBar(toolBar);
        }

        /// <summary>
        /// Puts the message bar at the bottom of the workbench (replacing the one there).
        /// </summary>
        public static void AddSystemMsgBar(UIElement msgBar)
        {
            Workbench.SetMsgBar(msgBar);
        }
    }
}
