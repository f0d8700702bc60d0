/*
 * Workbench document that shows the home page view, a PEMainView created with this content, titled
 * from a localized resource key; Control returns that same instance each time.
 */
using ICSharpCode.SharpDevelop.Gui;
using IsFitPEMain.UI.View;

namespace IsFitPEMain.MenuCmd
{
    /// <summary>
    /// 首页
    /// </summary>
    public class PEMainViewContent : AbstractViewContent
    {
        private PEMainView mainView = new PEMainView();

        public PEMainViewContent()
        {
            this.SetLocalizedTitle("${res:SharpReport.ReportViewer.FirstPageMessage}");
        }

        public override object Control
        {
            get
            {
                return mainView;
            }
        }
    }
}
