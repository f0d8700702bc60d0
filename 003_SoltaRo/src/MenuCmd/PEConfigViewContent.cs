/*
 * Workbench view content that wraps a ConfigUC panel created together with it; the title comes
 * from a resource key and Control hands the panel to the workbench.
 */
namespace SoltaRo.MenuCmd
{
    using ICSharpCode.SharpDevelop.Gui;
    using SoltaRo.UI;

    public class PEConfigViewContent : AbstractViewContent
    {
        private ConfigUC configView = new ConfigUC();

        public PEConfigViewContent()
        {
            base.SetLocalizedTitle("${res:MSJ.MainMenu.SystemManage.SystemConfiguration}");
        }

        public override object Control
        {
            get
            {
                return this.configView;
            }
        }
    }
}
