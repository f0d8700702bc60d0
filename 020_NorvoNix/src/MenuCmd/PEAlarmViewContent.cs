/*
 * Workbench view content wrapping one AlarmTabCtrl, created with the instance and returned by
 * Control each time. The title comes from a resource reference.
 */
using ICSharpCode.SharpDevelop.Gui;
using NorvoNix.UI;
namespace NorvoNix.MenuCmd
{
    public class PEAlarmViewContent : AbstractViewContent
    {
        #region Private List
        AlarmTabCtrl alarmUC = new AlarmTabCtrl();

        #endregion

        #region Public Methods
        /// <summary>
        /// PEAlarmView
        /// </summary>
        public PEAlarmViewContent()
        {
            SetLocalizedTitle("${res:MSJ.MainMenu.AlarmManage.AlarmView}");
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
                return alarmUC;
            }
        }

        #endregion
    }
}
