// The program's start: a stand-in that does the shell host's part and no more. It loads the add-in
// files from the AddIns folder beside the program (and the part assemblies they name), calls
// Init() on each ILoadBusiness registered at /Workbench/LoadBusiness, applies the default skin
// (008's styles and language strings in the application's resources), runs the login command
// registered at /Workbench/Login, then shows the workbench. The add-in format and paths are
// described in stubs/SharpDevelop/Core/AddInTree.cs.

using System;
using System.IO;
using System.Windows;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Gui;
using IsFitDomain.Interface;
using SolteVan.Helper;

namespace Shell
{
    public static class Program
    {
        [STAThread]
        public static int Main()
        {
            ShellApplication application = new ShellApplication();
            return application.Run();
        }
    }

    public sealed class ShellApplication : Application
    {
        private const string AddInFolder = "AddIns";
        private const string LoadBusinessPath = "/Workbench/LoadBusiness";
        private const string LoginPath = "/Workbench/Login";

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            // The login dialog may be the only window for a while: closing it must not end the
            // program before the workbench is shown.
            this.ShutdownMode = ShutdownMode.OnExplicitShutdown;

            string addInFolder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, AddInFolder);
            if (Directory.Exists(addInFolder))
            {
                string[] addInFiles = Directory.GetFiles(addInFolder, "*.addin");
                Array.Sort(addInFiles, StringComparer.OrdinalIgnoreCase);
                foreach (string addInFile in addInFiles)
                {
                    AddInTree.Load(addInFile);
                }
            }

            DefaultWorkbench workbench = WorkbenchSingleton.Workbench;
            this.MainWindow = workbench;

            foreach (ILoadBusiness business in AddInTree.BuildItems<ILoadBusiness>(LoadBusinessPath, this, false))
            {
                business.Init();
            }
            GarnoViaAppSkin.ApplyDefualtSkin();
            foreach (ICommand login in AddInTree.BuildItems<ICommand>(LoginPath, this, false))
            {
                login.Run();
            }

            this.ShutdownMode = ShutdownMode.OnMainWindowClose;
            workbench.Show();
        }
    }
}
