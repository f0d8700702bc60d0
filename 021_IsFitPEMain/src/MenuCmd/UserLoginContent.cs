/*
 * Workbench document holding a UserLoginView created with it, titled from a localized resource
 * key; Control always returns that same view.
 */
using ICSharpCode.SharpDevelop.Gui;
using IsFitPEMain.UI.View;

namespace IsFitPEMain.MenuCmd
{
    public class UserLoginContent : AbstractViewContent
    {
        private UserLoginView loginView = new UserLoginView();

        public UserLoginContent()
        {
            this.SetLocalizedTitle("${res:MSJ.MainMenu.MyWorkPlatform.Login}");
        }

        public override object Control
        {
            get
            {
                return loginView;
            }
        }
    }
}
