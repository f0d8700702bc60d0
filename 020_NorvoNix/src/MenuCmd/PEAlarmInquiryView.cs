/*
 * Settings page for alarm search. It holds one AlarmInquiryUC created with the page and hands that
 * same instance out through Control. The title is set from a resource reference, and fixed
 * assembly and class names are exposed for permission control.
 */
using System.Collections.Generic;
using SolteVan.Ctrl;
using System.Windows.Controls;
using IsFitDomain.Interface;
using NorvoNix.UI;

namespace NorvoNix.MenuCmd
{
    public class PEAlarmInquiryView : AbstractSetting, IPermissionControlInfo
    {
        #region Private List
        AlarmInquiryUC alarmQueryView = new AlarmInquiryUC();
        #endregion

        #region Public Methods
        /// <summary>
        /// PEAlarmInquiryView
        /// </summary>
        public PEAlarmInquiryView()
        {
            SetLocalizedTitle("${res:MSJ.MainMenu.AlarmManage.AlarmSearch}");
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
                return alarmQueryView;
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
                // Gives the search label followed by this class's full name in parentheses, for
                // example 告警查询(NorvoNix.MenuCmd.PEAlarmInquiryView).
                return string.Format("告警查询({0})", this.ClassName);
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
                // Each read creates a new empty list, so callers cannot add UI names that persist.
                return new List<string>();
            }
        }

        #endregion
    }
}
