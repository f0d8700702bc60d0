/*
 * Workbench view content holding one AlarmMasterSlaveCtrl, created with the instance and returned
 * unchanged by Control. Unlike its sibling contents, the title given to SetLocalizedTitle is
 * literal text, not a resource reference.
 */
using LanmeRix.Ctrl.AlarmMasterSlave;
using ICSharpCode.SharpDevelop.Gui;

namespace NorvoNix.MenuCmd
{
    public class PEAlarmMasterSlaveViewContent : AbstractViewContent
    {
        #region Private List
        AlarmMasterSlaveCtrl amsView = new AlarmMasterSlaveCtrl();

        #endregion

        #region Public Methods
        /// <summary>
        /// PEAlarmMasterSlaveViewContent
        /// </summary>
        public PEAlarmMasterSlaveViewContent()
        {
            SetLocalizedTitle("主从告警");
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
                return amsView;
            }
        }

        #endregion
    }
}
