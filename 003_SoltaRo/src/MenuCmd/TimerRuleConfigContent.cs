/*
 * Workbench view content that hosts one TimerRuleConfig panel, created with the content, under the
 * localized timer rule title; Control hands that panel to the workbench.
 */
namespace SoltaRo.MenuCmd
{
    using ICSharpCode.SharpDevelop.Gui;
    using SoltaRo.UI;

    public class TimerRuleConfigContent : AbstractViewContent
    {
        private TimerRuleConfig timerRuleConfig = new TimerRuleConfig();

        public TimerRuleConfigContent()
        {
            base.SetLocalizedTitle("${res:MSJ.MainMenu.ConfigManage.TimerRule}");
        }

        public override object Control
        {
            get
            {
                return this.timerRuleConfig;
            }
        }
    }
}
