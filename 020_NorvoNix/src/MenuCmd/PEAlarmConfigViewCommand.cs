/*
 * Menu command that opens the alarm configuration view in the workbench, answers voice commands to
 * open or close it, and describes itself for permission control. The constructor registers the
 * open and close phrases and then activates this instance with speech recognition. Execute maps an
 * Open action onto Run and a Close action onto closing the PEAlarmConfigViewContent window.
 */
using System.Collections.Generic;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Gui;
using IsFitDomain.Interface;
using SolteVan.Ctrl;
using TelsaFen.Common;

namespace NorvoNix.MenuCmd
{
    class PEAlarmConfigViewCommand : AbstractMenuCommand, ISpeechCommand, IPermissionControlInfo
    {
        #region 生成函数
        public PEAlarmConfigViewCommand()
        {
            AddCommand();
            SpeechRecognition.ActivateCommand(this);
        }
        #endregion

        #region 窗口操作
        /// <summary>
        /// 运行功能
        /// </summary>
        public override void Run()
        {
            // An alarm configuration view that is already open is brought forward and reused, so
            // repeated runs do not open a second copy from this command. A new one is shown only
            // when none is found.
            foreach (IViewContent content in WorkbenchSingleton.Workbench.ViewContentCollection)
            {
                if (content is PEAlarmConfigViewContent)
                {
                    content.WorkbenchWindow.SelectWindow();
                    return;
                }
            }

            WorkbenchSingleton.Workbench.ShowView(new PEAlarmConfigViewContent());
        }
        #endregion

        #region ISpeechCommand成员
        /// <summary>
        /// 语音指令实现
        /// </summary>
        /// <param name="action"></param>
        /// <param name="text"></param>
        /// <returns></returns>
        public string Execute(CommandAction action, string text)
        {
            // The reply is the localized prefix followed by the recognized text. It is cleared
            // only when a close request finds no window to close. Actions other than Open and
            // Close return it without doing anything.
            string result = IsFitLanguageService.GetString("LNG_ForYou") + text;
            if (action == CommandAction.Open)
            {
                this.Run();
            }
            else if (action == CommandAction.Close)
            {
                if (!WorkbenchSingleton.CloseWindow(typeof(PEAlarmConfigViewContent)))
                {
                    result = string.Empty;
                }
            }
            return result;
        }

        public void AddCommand()
        {
            // Each call pairs two localized phrase keys with the alarm configuration name and this
            // class's full name, once for Open and once for Close, so Execute later receives the
            // matching action.
            SpeechRecognition.AddCommand(IsFitLanguageService.GetString("LNG_CustomKey452"), //请打开
                IsFitLanguageService.GetString("LNG_CustomKey453"),
                IsFitLanguageService.GetString("LNG_AlarmConfiguration"),
                this.GetType().FullName,
                CommandAction.Open);

            SpeechRecognition.AddCommand(IsFitLanguageService.GetString("LNG_CustomKey454"), //请关闭
                IsFitLanguageService.GetString("LNG_CustomKey455"),
                IsFitLanguageService.GetString("LNG_AlarmConfiguration"),
                this.GetType().FullName,
                CommandAction.Close);
        }
        #endregion


        #region IPermissionControl Members

        public string AssemblyDisplayName
        {
            get
            {
                return string.Format("告警管理({0})", this.AssemblyName);
            }
        }

        public string AssemblyName
        {
            get
            {
                return "NorvoNix.dll";
            }
        }

        public string ClassDisplayName
        {
            get
            {
                // Yields the label followed by the class full name in parentheses, e.g.
                // 告警配置(NorvoNix.MenuCmd.PEAlarmConfigViewCommand).
                return string.Format("告警配置({0})", this.ClassName);
            }
        }

        public string ClassName
        {
            get { return this.GetType().FullName; }
        }

        public List<string> UINames
        {
            get
            {
                // A new empty list is returned on every read, so anything a caller adds is not
                // kept.
                return new List<string>();
            }
        }

        #endregion
    }
}
