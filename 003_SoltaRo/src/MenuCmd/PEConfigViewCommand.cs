/*
 * Opens the system configuration view in the workbench from either a menu click or a spoken
 * command, and exposes identity data for permission control. The constructor registers one speech
 * phrase for opening and one for closing, then activates the command with SpeechRecognition.
 * Spoken commands arrive in Execute: Open goes through the same Run used by the menu, and Close
 * goes to WorkbenchSingleton.CloseWindow for PEConfigViewContent. Run brings an already open
 * PEConfigViewContent to the front instead of creating a second one through this command.
 */
namespace SoltaRo.MenuCmd
{
    using ICSharpCode.Core;
    using ICSharpCode.SharpDevelop.Gui;
    using TelsaFen.Common;
    using SolteVan.Ctrl;
    using IsFitDomain.Interface;
    using System.Collections.Generic;

    internal class PEConfigViewCommand : AbstractMenuCommand, ISpeechCommand, IPermissionControlInfo
    {
        public PEConfigViewCommand()
        {
            // The open and close phrases are registered before the command is activated with the
            // recognizer.
            this.AddCommand();
            SpeechRecognition.ActivateCommand(this);
        }

        public override void Run()
        {
            // The first open view content of the matching type wins; it is selected and the method
            // returns, so no new view is built.
            foreach (IViewContent content in WorkbenchSingleton.Workbench.ViewContentCollection)
            {
                if (content is PEConfigViewContent)
                {
                    content.WorkbenchWindow.SelectWindow();
                    return;
                }
            }
            // Reached only when no open view content is a PEConfigViewContent; a fresh content,
            // and so a fresh ConfigUC, is created each time.
            WorkbenchSingleton.Workbench.ShowView(new PEConfigViewContent());
        }

        public string Execute(CommandAction action, string text)
        {
            // The reply is the localized prefix followed by the recognized text; a null text adds
            // nothing, because C# string concatenation treats null as empty.
            string str = IsFitLanguageService.GetString("LNG_ForYou") + text;
            if (action == CommandAction.Open)
            {
                // Open returns the prefixed reply whether Run focused an existing view or created
                // a new one.
                this.Run();
                return str;
            }
            // Actions other than Open and Close return the reply unchanged and do nothing else.
            if ((action == CommandAction.Close) && !WorkbenchSingleton.CloseWindow(typeof(PEConfigViewContent)))
            {
                // A Close that CloseWindow reports as unsuccessful yields an empty reply instead
                // of the prefixed one.
                str = string.Empty;
            }
            return str;
        }

        public void AddCommand()
        {
            // Both entries share the same third key and pass this type's full name, the same value
            // ClassName returns; only the phrase keys and the action differ.
            SpeechRecognition.AddCommand(IsFitLanguageService.GetString("LNG_CustomKey621"), IsFitLanguageService.GetString("LNG_CustomKey622"), IsFitLanguageService.GetString("LNG_CustomKey612"), base.GetType().FullName, CommandAction.Open);
            SpeechRecognition.AddCommand(IsFitLanguageService.GetString("LNG_CustomKey623"), IsFitLanguageService.GetString("LNG_CustomKey624"), IsFitLanguageService.GetString("LNG_CustomKey612"), base.GetType().FullName, CommandAction.Close);
        }

        public string AssemblyDisplayName
        {
            get
            {
                // Produces the fixed label followed by the assembly name in parentheses, for
                // example label(SoltaRo.dll).
                return string.Format("{0}({1})", "配置管理", this.AssemblyName);
            }
        }

        public string AssemblyName
        {
            get
            {
                // Hard-coded file name, not read from the loaded assembly.
                return "SoltaRo.dll";
            }
        }

        public string ClassDisplayName
        {
            get
            {
                return string.Format("{0}({1})", "系统配置", this.ClassName);
            }
        }

        public string ClassName
        {
            get
            {
                // Uses the runtime type, so this yields SoltaRo.MenuCmd.PEConfigViewCommand.
                return base.GetType().FullName;
            }
        }

        public List<string> UINames
        {
            get
            {
                // A new empty list is returned on every read, so a caller that adds to it changes
                // nothing seen by later reads.
                return new List<string>();
            }
        }
    }
}
