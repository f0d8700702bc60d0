/*
 * Workbench view content that hosts one AlarmConfigUC. The control is created with the instance
 * and Control returns that same control on every read. The title comes from a resource reference.
 */
using ICSharpCode.SharpDevelop.Gui;

namespace NorvoNix.MenuCmd
{
    public class PEAlarmConfigViewContent : AbstractViewContent
    {
        #region Private List
        NorvoNix.UI.AlarmConfigUC gisView = new NorvoNix.UI.AlarmConfigUC();

        #endregion

        #region Public Methods
        /// <summary>
        /// PEAlarmConfigViewContent
        /// </summary>
        public PEAlarmConfigViewContent()
        {
            SetLocalizedTitle("${res:MSJ.MainMenu.ConfigManage.AlarmConfiguration}");
        }
        #endregion

        #region UI Property
        /// <summary>
        /// 获取用户界面
        /// </summary>
        public override object Control
        {
            get
            {
                return gisView;
            }
        }

        #endregion
    }
}
