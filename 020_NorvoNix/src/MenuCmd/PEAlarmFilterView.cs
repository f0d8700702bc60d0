/*
 * Settings page for alarm filtering. It wraps one AlarmFilterUC created with the page and returns
 * that same control from Control. Its title comes from a resource reference, and it reports fixed
 * names for permission control.
 */
using System.Collections.Generic;
using NorvoNix.UI;
using SolteVan.Ctrl;
using System.Windows.Controls;
using IsFitDomain.Interface;
using TelsaFen.Common;

namespace NorvoNix.MenuCmd
{
    public class PEAlarmFilterView : AbstractSetting, IPermissionControlInfo
    {
        #region Private List
        AlarmFilterUC gisView = new AlarmFilterUC();
        #endregion

        #region Public Methods
        /// <summary>
        /// PEAlarmFilterView
        /// </summary>
        public PEAlarmFilterView()
        {
            SetLocalizedTitle("${res:MSJ.MainMenu.AlarmManage.AlarmFiltering}");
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
                // Produces the filtering label with the full class name in parentheses.
                // AssemblyDisplayName does the same with the fixed assembly name, giving
                // 告警管理(NorvoNix.dll).
                return string.Format("告警过滤({0})", this.ClassName);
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
                // Returns a fresh empty list on each read, so nothing added to it is kept.
                return new List<string>();
            }
        }

        #endregion
    }
}
