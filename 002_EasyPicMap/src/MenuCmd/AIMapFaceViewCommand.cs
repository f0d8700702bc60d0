/*
 * Opens or closes the AIMapFace view from the main menu and from spoken commands, and reports
 * permission metadata for this command. The constructor registers an open phrase and a close
 * phrase, then activates this instance with speech recognition. Execute routes a recognized action
 * either to Run or to WorkbenchSingleton.CloseWindow, and returns the reply text. Run reuses an
 * already open AIMapFaceContent instead of creating a second one. The permission properties give
 * the class and assembly names in fixed formats.
 */
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Gui;
using TelsaFen.Common;
using SolteVan.Ctrl;
using IsFitDomain.Interface;
using System.Collections.Generic;

namespace EasyPicMap.MenuCmd
{
    public class AIMapFaceViewCommand : AbstractMenuCommand, ISpeechCommand, IPermissionControlInfo
    {
        public AIMapFaceViewCommand()
        {
            // The phrases are registered first, and only then is this instance activated with
            // speech recognition.
            this.AddCommand();
            SpeechRecognition.ActivateCommand(this);
        }
        public override void Run()
        {
            // Returns after selecting the first open AIMapFaceContent, so at most one such view is
            // created through this command.
            foreach (IViewContent iContent in WorkbenchSingleton.Workbench.ViewContentCollection)
            {
                if (iContent is AIMapFaceContent)
                {
                    iContent.WorkbenchWindow.SelectWindow();
                    return;
                }
            }
            WorkbenchSingleton.Workbench.ShowView(new AIMapFaceContent());

        }

        public string Execute(CommandAction action, string text)
        {
            // The reply is a localized prefix followed by the recognized text. For Open it is
            // always returned. For Close it is cleared to empty when CloseWindow returns false.
            // Any other action returns it unchanged and does nothing else.
            string ret = IsFitLanguageService.GetString("LNG_ForYou") + text;
            if (action == CommandAction.Open)
            {
                this.Run();
            }
            else if (action == CommandAction.Close)
            {
                if (!WorkbenchSingleton.CloseWindow(typeof(AIMapFaceContent)))
                {
                    ret = string.Empty;
                }
            }
            return ret;
        }
        public void AddCommand()
        {
            // Each registration ties two localized phrase strings and the AIFace menu title to
            // this class's full name and one action. The next line does the same for Close.
            SpeechRecognition.AddCommand(IsFitLanguageService.GetString("LNG_OpenLocalPic"), IsFitLanguageService.GetString("LNG_CustomKey1615"), IsFitLanguageService.GetString("MSJ.MainMenu.AIFace"), this.GetType().FullName, CommandAction.Open);
            SpeechRecognition.AddCommand(IsFitLanguageService.GetString("LNG_CloseLocalPic"), IsFitLanguageService.GetString("LNG_CustomKey1617"), IsFitLanguageService.GetString("MSJ.MainMenu.AIFace"), this.GetType().FullName, CommandAction.Close);
        }
        #region 权限配置
        /// <summary>
        /// 类名全称
        /// </summary>
        public string ClassName
        {
            get
            {
                return this.GetType().FullName;
            }
        }

        /// <summary>
        /// 类的说明（描述）
        /// </summary>
        public string ClassDisplayName
        {
            get
            {
                string dllName = "地图";
                // For example, this yields "地图(EasyPicMap.MenuCmd.AIMapFaceViewCommand)".
                return string.Format("{0}({1})", dllName, this.ClassName);
            }
        }

        /// <summary>
        /// 所在的程序集名称
        /// </summary>
        public string AssemblyName
        {
            get
            {
                // This is a fixed literal and is not read from the running assembly.
                return "EasyPicMap.dll";
            }
        }

        /// <summary>
        /// 所在的程序集说明（描述）
        /// </summary>
        public string AssemblyDisplayName
        {
            get
            {
                string dllName = "地图";
                return string.Format("{0}({1})", dllName, this.AssemblyName);
            }
        }

        public List<string> UINames
        {
            get
            {
                // A new empty list is built on every read, so no UI names are ever reported.
                return new List<string>();
            }
        }
        #endregion
    }
}
