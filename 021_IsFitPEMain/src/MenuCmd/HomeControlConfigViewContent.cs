/*
 * Workbench document that shows a HomeControlConfigView created together with this content, under
 * a title from a localized resource key; Control always returns that same view instance.
 */
using ICSharpCode.SharpDevelop.Gui;
using IsFitPEMain.UI.View;

namespace IsFitPEMain.MenuCmd
{
    /// <summary>
    /// 主界面配置
    /// </summary>
    public class HomeControlConfigViewContent : AbstractViewContent
    {
        private HomeControlConfigView view = new HomeControlConfigView();

        public HomeControlConfigViewContent()
        {
            this.SetLocalizedTitle("${res:MSJ.MainMenu.ConfigManage.InterfaceConfiguration}");
        }

        public override object Control
        {
            get
            {
                return view;
            }
        }
    }
}
