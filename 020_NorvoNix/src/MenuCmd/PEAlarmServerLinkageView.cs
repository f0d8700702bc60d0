/*
 * Settings page for server alarm linkage. It keeps a single AlarmServerLinkageUC created with the
 * page and returns it from Control. The title comes from a resource reference, and the page
 * reports constant assembly and class descriptions for permission control.
 */
using System.Collections.Generic;
using SolteVan.Ctrl;
using System.Windows.Controls;
using IsFitDomain.Interface;

namespace NorvoNix.MenuCmd
{
    public class PEAlarmServerLinkageView : AbstractSetting, IPermissionControlInfo
    {
        #region Private List
        UI.AlarmServerLinkageUC gisView = new UI.AlarmServerLinkageUC();
        #endregion

        #region Public Methods
        /// <summary>
        /// PEAlarmServerLinkageView
        /// </summary>
        public PEAlarmServerLinkageView()
        {
            SetLocalizedTitle("${res:MSJ.MainMenu.AlarmManage.ServerAlarmLinkage}");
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
                return gisView;
            }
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
                // Yields the server linkage label with the full class name in parentheses, e.g.
                // 服务器联动(NorvoNix.MenuCmd.PEAlarmServerLinkageView).
                return string.Format("服务器联动({0})", this.ClassName);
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
                // A fresh empty list is built per read, so additions by callers vanish.
                return new List<string>();
            }
        }

        #endregion
    }
}
