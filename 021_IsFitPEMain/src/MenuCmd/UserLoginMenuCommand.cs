/*
 * Login menu command. Construction writes the localized login title and company name into the
 * shared static LoginProperty before Run can be called. Run shows a new UserLoginContent when its
 * search finds nothing, then closes the first UserLoginContent in the workbench, so the login view
 * is open only briefly; the existing comment gives the reason. Execute maps a voice Open to Run
 * and a Close to closing the login window. AddCommand registers no phrases, and the constructor
 * does not activate speech recognition.
 */
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Gui;
using TelsaFen.Common;
using SolteVan.Ctrl;
using IsFitDomain.Interface;
using IsFitPEMain.UI.View;
using System.Text;

namespace IsFitPEMain.MenuCmd
{
    public class UserLoginMenuCommand : AbstractMenuCommand, ISpeechCommand
    {
        public UserLoginMenuCommand()
        {
            SetLoginInfo();
        }

        /// <summary>
        /// 设置登陆信息
        /// </summary>
        private void SetLoginInfo()
        {
            SolteVan.Helper.LoginProperty.LoginTitle = IsFitLanguageService.GetString("LNG_CustomKey1833");//露天矿PE监控
            SolteVan.Helper.LoginProperty.CompanyName = IsFitLanguageService.GetString("LNG_CoLtd");
        }

        public override void Run()
        {
            bool isFindContent = false;
            foreach (IViewContent item in WorkbenchSingleton.Workbench.ViewContentCollection)
            {
                if (item is UserLoginMenuCommand)
                {
                    item.WorkbenchWindow.SelectWindow();
                    isFindContent = true;
                    break;
                }
            }

            if (!isFindContent)
            {
                //先打开自己，再关闭自己，目的为链接sharpdevelop添加自定义UI的过程
                UserLoginContent content = new UserLoginContent();
                WorkbenchSingleton.Workbench.ShowView(content);
            }

            //关闭自己
            foreach (IViewContent viewContent in WorkbenchSingleton.Workbench.ViewContentCollection)
            {
                if (viewContent is UserLoginContent)
                {
                    // Only the first UserLoginContent found is closed, then the loop stops.
                    viewContent.WorkbenchWindow.CloseWindow(true);
                    break;
                }
            }
        }

        public string Execute(CommandAction action, string text)
        {
            string strResult = IsFitLanguageService.GetString("LNG_ForYou") + text;
            if (action == CommandAction.Open)
            {
                this.Run();
            }
            else if (action == CommandAction.Close)
            {
                // If no UserLoginContent window is closed, the reply becomes an empty string.
                if (!WorkbenchSingleton.CloseWindow(typeof(UserLoginContent)))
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
        }
    }
}
