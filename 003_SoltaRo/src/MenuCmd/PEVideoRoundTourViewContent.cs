/*
 * Workbench view content that hosts a VideoRoundTourUC created with it under the localized video
 * patrol title. Disposing the content first runs the control's own unload routine, then the base
 * disposal.
 */
namespace SoltaRo.MenuCmd
{
    using ICSharpCode.SharpDevelop.Gui;
    using IsFitVideo.Ctrls;

    public class PEVideoRoundTourViewContent : AbstractViewContent
    {
        private VideoRoundTourUC configView = new VideoRoundTourUC();

        public PEVideoRoundTourViewContent()
        {
            base.SetLocalizedTitle("${res:MSJ.MainMenu.RealTimeMonitor.VideoPatrol}");
        }

        public override void Dispose()
        {
            // Each content owns its own control instance, so this unloads only the control that
            // this view created, before the base class tears the content down.
            this.configView.VideoRoundTourUC_Unloaded();
            base.Dispose();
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
