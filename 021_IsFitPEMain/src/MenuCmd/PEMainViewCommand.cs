/*
 * Menu and voice command that opens or closes the home page view in the workbench and supplies the
 * names used for permission control. Construction registers spoken phrases for opening and
 * closing, then activates this object with the speech recognizer. Execute sends a recognized Open
 * to Run and a Close to the workbench. Run reuses an open PEMainViewContent if there is one.
 */
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Gui;
using TelsaFen.Common;
using SolteVan.Ctrl;
using IsFitDomain.Interface;
using System.Collections.Generic;
using System.Text;

namespace IsFitPEMain.MenuCmd
{
    /// <summary>
    /// 界面视图菜单命令
    /// </summary>
    public class PEMainViewCommand : AbstractMenuCommand, ISpeechCommand,IPermissionControlInfo
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public PEMainViewCommand()
        {
            AddCommand();
            SpeechRecognition.ActivateCommand(this);
        }

        public override void Run()
        {
            // The first open PEMainViewContent is focused and Run returns, so a repeated command
            // never creates a second home page view from here.
            foreach (IViewContent item in WorkbenchSingleton.Workbench.ViewContentCollection)
            {
                if (item is PEMainViewContent)
                {
                    item.WorkbenchWindow.SelectWindow();
                    return;
                }
            }

            PEMainViewContent content = new PEMainViewContent();
            WorkbenchSingleton.Workbench.ShowView(content);
        }

        public string Execute(CommandAction action, string text)
        {
            // The localized prefix plus recognized text is the reply for Open and for any action
            // that is neither Open nor Close.
            string strResult = IsFitLanguageService.GetString("LNG_ForYou") + text;
            if (action == CommandAction.Open)
            {
                this.Run();
            }
            else if (action == CommandAction.Close)
            {
                // When no home page window was closed, the reply becomes an empty string.
                if (!WorkbenchSingleton.CloseWindow(typeof(PEMainViewContent)))
                {
                    strResult = string.Empty;
                }
            }
            return strResult;
        }

        /// <summary>
        /// 添加语音命令
        /// </summary>
        public void AddCommand()
        {
            SpeechRecognition.AddCommand(IsFitLanguageService.GetString("LNG_CustomKey1614"/*打开首页*/),
                IsFitLanguageService.GetString("LNG_CustomKey1615"/*打开,首页,首页窗口*/),
                IsFitLanguageService.GetString("LNG_CustomKey1024"/*已打开首页*/),
                this.GetType().FullName, CommandAction.Open);

            SpeechRecognition.AddCommand(IsFitLanguageService.GetString("LNG_CustomKey1616"/*关闭首页*/),
                IsFitLanguageService.GetString("LNG_CustomKey1617"/*关闭,首面,首面窗口*/),
                IsFitLanguageService.GetString("LNG_CustomKey1024"/*已打开首页*/),
                this.GetType().FullName, CommandAction.Close);
        }


        #region IPermissionControlInfo 成员

        /// <summary>
        /// 菜单显示名
        /// </summary>
        public string AssemblyDisplayName
        {
            // Gives 实时监控(IsFitPEMain.dll).
            get { return string.Format("{0}({1})","实时监控"/*实时监控*/, this.AssemblyName); }
        }

        /// <summary>
        /// 程序集名称
        /// </summary>
        public string AssemblyName
        {
            get { return "IsFitPEMain.dll"; }
        }

        /// <summary>
        /// 菜单显示名
        /// </summary>
        public string ClassDisplayName
        {
            // Gives 首页(IsFitPEMain.MenuCmd.PEMainViewCommand): the label followed by this type's
            // full name.
            get { return string.Format("{0}({1})", "首页", this.ClassName); }
        }

        /// <summary>
        /// 自定义UI的类名
        /// </summary>
        public string ClassName
        {
            get { return this.GetType().FullName; }
        }

        public List<string> UINames
        {
            get 
            {
                // Built new on every read and left empty, so no UI names are reported.
                List<string> uiNames = new List<string>();
                return uiNames;
            }
        }

        #endregion
    }
}
