/*
 * Extension methods that show a WPF Window modally, either under a given owner or under the
 * application's main window, and that test whether a window is currently being shown as a dialog.
 */
using System;
using System.Windows;
using System.Reflection;

namespace GARNOVIA.Common
{
    public static class ShowDialogExtension
    {
        public static Nullable<bool> ShowDialog(this Window win, Window owner)
        {
            // Owner has to be set before ShowDialog, which blocks until the window closes and then
            // returns its DialogResult.
            win.Owner = owner;
            return win.ShowDialog();
        }

        /// <summary>
        /// 判断窗口是否是以模式对话框显示
        /// </summary>
        /// <param name="window"></param>
        /// <returns></returns>
        public static bool IsModal(this Window window)
        {
            FieldInfo fi = typeof(Window).GetField("_showingAsDialog",
                BindingFlags.Instance | BindingFlags.NonPublic);
            // Reads a non-public Window field by reflection; if the field cannot be found, the
            // result is false rather than an exception.
            return fi != null && (bool)fi.GetValue(window);
        }

        /// <summary>
        /// 以模式对话框显示窗体，可选以应用程序主窗口为所有者
        /// </summary>
        /// <param name="win"></param>
        /// <param name="bSetOwner"></param>
        /// <returns></returns>
        public static Nullable<bool> ShowDialogEx(this Window win, bool bSetOwner =true)
        {
            if (bSetOwner)
            {
                var owner = Application.Current.MainWindow;
                // If there is no main window, the dialog is shown with no owner instead of
                // failing.
                if (owner != null)
                    win.Owner = owner;
            }
            return win.ShowDialog();
        }
    }


 
}
