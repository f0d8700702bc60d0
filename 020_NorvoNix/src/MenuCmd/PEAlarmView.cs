/*
 * Settings page showing real-time alarms through one AlarmUCLocal, which Control returns for the
 * page's lifetime. The title is looked up through the language service. Disposing the page
 * disposes that control. Fixed assembly and class names are exposed for permission control.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using LanmeRix.Ctrl.AlarmView;
using SolteVan.Ctrl;
using IsFitDomain.Interface;
using TelsaFen.Common;

namespace NorvoNix.MenuCmd
{
    public class PEAlarmView : AbstractSetting, IPermissionControlInfo
    {
        #region Private List
        AlarmUCLocal alarmUC = new AlarmUCLocal();

        #endregion

        #region Public Methods
        /// <summary>
        /// PEAlarmView
        /// </summary>
        public PEAlarmView()
        {
            SetLocalizedTitle(IsFitLanguageService.GetString("LNG_RealTime_Alarm"));
        }
        #endregion

        #region UI Property
        /// <summary>
        /// 获取用户界面
        /// </summary>
        public override Control Control
        {
            get
            {
                return alarmUC;
            }
        }

        /// <summary>
        /// Passes disposal on to the hosted alarm control, so the page should not be shown again
        /// after this call.
        /// </summary>
        public override void Dispose()
        {
            alarmUC.Dispose();
        }

        #endregion


        #region IPermissionControl Members

        public string AssemblyDisplayName
        {
            get
            {
                return string.Format("告警管理({0})", this.AssemblyName);
            }
        }

        public string AssemblyName
        {
            get
            {
                return "NorvoNix.dll";
            }
        }

        public string ClassDisplayName
        {
            get
            {
                // Gives the alarm view label followed by the class full name in parentheses, e.g.
                // 告警视图(NorvoNix.MenuCmd.PEAlarmView).
                return string.Format("告警视图({0})", this.ClassName);
            }
        }

        public string ClassName
        {
            get { return this.GetType().FullName; }
        }

        public List<string> UINames
        {
            get
            {
                // Each read yields a new empty list.
                return new List<string>();
            }
        }

        #endregion
    }
}
