/*
 * Workbench pad that voice commands can open or close. The constructor registers open and close
 * phrases and activates this pad with the speech recognizer. Execute activates the pad through its
 * own descriptor on Open, or closes pads of this type on Close.
 */
using ICSharpCode.SharpDevelop.Gui;
using TelsaFen.Common;
using SolteVan.Ctrl;
using SolteVan.Helper;
using IsFitPEMain.UI.View;
using System.Text;
using System.Windows.Controls;

namespace IsFitPEMain.MenuCmd
{
    /// <summary>
    /// 小视窗菜单命令内容
    /// </summary>

    public class PEMainPadContent : AbstractPadContent, ISpeechCommand
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public PEMainPadContent()
        {
            AddCommand();
            SpeechRecognition.ActivateCommand(this);
        }

        public override object Control
        {
            // The pad supplies no content of its own.
            get { return null;}
        }

        public string Execute(CommandAction action, string text)
        {
            // The localized prefix plus recognized text is returned for every action, including
            // Close, because the close result is not checked.
            var result = IsFitLanguageService.GetString("LNG_ForYou") + text;
            if (action == CommandAction.Open)
            {
                // Activation goes through this instance's PadDescriptor rather than by type.
                WorkbenchSingleton.Workbench.WorkbenchLayout.ActivatePad(this.PadDescriptor);
            }
            else if (action == CommandAction.Close)
            {
                 WorkbenchSingleton.ClosePad(typeof(PEMainPadContent));
            }
            return result;
        }

        public void AddCommand()
        {
            SpeechRecognition.AddCommand(IsFitLanguageService.GetString("LNG_CustomKey1824"/*打开主展开菜单栏*/),
                IsFitLanguageService.GetString("LNG_CustomKey1825" /*打开,主展开菜单栏,主展开菜单窗口*/),
                 IsFitLanguageService.GetString("LNG_CustomKey484" /*已打开主展开菜单栏*/),
                this.GetType().FullName, CommandAction.Open);

            SpeechRecognition.AddCommand(IsFitLanguageService.GetString("LNG_CustomKey1826"/*关闭主展开菜单栏*/),
                IsFitLanguageService.GetString("LNG_CustomKey1827"/*关闭,主展开菜单栏,主展开菜单窗口*/),
                 IsFitLanguageService.GetString("LNG_CustomKey484" /*已打开主展开菜单栏*/),
                this.GetType().FullName, CommandAction.Close);
        }
    }
}
