/*
 * Opens the video round tour view from a menu click or a spoken command, and reports identity data
 * for permission control. It follows the same path as the configuration command: the constructor
 * registers an open phrase and a close phrase, then activates itself with SpeechRecognition.
 * Execute routes Open to Run and Close to WorkbenchSingleton.CloseWindow for
 * PEVideoRoundTourViewContent. Run focuses an existing round tour view instead of adding another
 * one through this command. Its assembly display label matches the configuration command's label,
 * while its class label differs.
 */
namespace SoltaRo.MenuCmd
{
    using ICSharpCode.Core;
    using ICSharpCode.SharpDevelop.Gui;
    using TelsaFen.Common;
    using SolteVan.Ctrl;
    using IsFitDomain.Interface;
    using System.Collections.Generic;

    internal class PEVideoRoundTourViewCommand : AbstractMenuCommand, ISpeechCommand, IPermissionControlInfo
    {
        public PEVideoRoundTourViewCommand()
        {
            // Phrases are registered first, then the command instance is handed to the recognizer.
            this.AddCommand();
            SpeechRecognition.ActivateCommand(this);
        }

        public override void Run()
        {
            foreach (IViewContent content in WorkbenchSingleton.Workbench.ViewContentCollection)
            {
                // Selecting the first matching view and returning keeps this command from opening
                // a second round tour view.
                if (content is PEVideoRoundTourViewContent)
                {
                    content.WorkbenchWindow.SelectWindow();
                    return;
                }
            }
            // Only reached when no round tour view is open, so each call here builds a new
            // VideoRoundTourUC inside the new content.
            WorkbenchSingleton.Workbench.ShowView(new PEVideoRoundTourViewContent());
        }

        public string Execute(CommandAction action, string text)
        {
            // Localized prefix plus the recognized text, for example prefix + "X"; with a null
            // text the reply is just the prefix.
            string str = IsFitLanguageService.GetString("LNG_ForYou") + text;
            if (action == CommandAction.Open)
            {
                // The prefixed reply is returned whether the view was focused or newly created.
                this.Run();
                return str;
            }
            // Actions other than Open and Close fall through with the reply unchanged.
            if ((action == CommandAction.Close) && !WorkbenchSingleton.CloseWindow(typeof(PEVideoRoundTourViewContent)))
            {
                // When CloseWindow returns false, the reply becomes empty.
                str = string.Empty;
            }
            return str;
        }

        public void AddCommand()
        {
            // Both phrases use LNG_VideoTour as the shared third argument and this type's full
            // name as the identifier passed to the recognizer.
            SpeechRecognition.AddCommand(IsFitLanguageService.GetString("LNG_CustomKey639"), IsFitLanguageService.GetString("LNG_CustomKey640"), IsFitLanguageService.GetString("LNG_VideoTour"), base.GetType().FullName, CommandAction.Open);
            SpeechRecognition.AddCommand(IsFitLanguageService.GetString("LNG_CustomKey641"), IsFitLanguageService.GetString("LNG_CustomKey642"), IsFitLanguageService.GetString("LNG_VideoTour"), base.GetType().FullName, CommandAction.Close);
        }

        public string AssemblyDisplayName
        {
            get
            {
                // Same assembly label as the configuration command, so both commands are grouped
                // under one assembly display name.
                return string.Format("{0}({1})", "配置管理", this.AssemblyName);
            }
        }

        public string AssemblyName
        {
            get
            {
                return "SoltaRo.dll";
            }
        }

        public string ClassDisplayName
        {
            get
            {
                // Class label plus the runtime full type name, for example
                // label(SoltaRo.MenuCmd.PEVideoRoundTourViewCommand).
                return string.Format("{0}({1})", "视频轮巡", this.ClassName);
            }
        }

        public string ClassName
        {
            get
            {
                return base.GetType().FullName;
            }
        }

        public List<string> UINames
        {
            get
            {
                // A new empty list on each read, so additions by a caller do not persist.
                return new List<string>();
            }
        }
    }
}
