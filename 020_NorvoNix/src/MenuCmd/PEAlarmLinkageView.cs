/*
 * Settings page for client alarm linkage. It holds one AlarmLinkageUC for its whole lifetime and
 * returns it from Control. It also supplies fixed assembly and class descriptions for permission
 * control.
 */
using System.Collections.Generic;
using SolteVan.Ctrl;
using System.Windows.Controls;
using IsFitDomain.Interface;
using TelsaFen.Common;
using NorvoNix.UI;

namespace NorvoNix.MenuCmd
{
    public class PEAlarmLinkageView : AbstractSetting, IPermissionControlInfo
    {
        #region Private List
        AlarmLinkageUC gisView = new AlarmLinkageUC();
        #endregion

        #region Public Methods
        /// <summary>
        /// PEAlarmLinkageView
        /// </summary>
        public PEAlarmLinkageView()
        {
            // Unlike the resource-reference titles of the sibling pages, this title is looked up
            // directly through the language service.
            SetLocalizedTitle(IsFitLanguageService.GetString("LNG_AlarmLianDong"));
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
                // Builds the client linkage label with the class full name in parentheses, e.g.
                // 客户端联动(NorvoNix.MenuCmd.PEAlarmLinkageView).
                return string.Format("客户端联动({0})", this.ClassName);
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
                // Always a new, empty list, so the permission data lists no UI names here.
                return new List<string>();
            }
        }

        #endregion
    }
}
