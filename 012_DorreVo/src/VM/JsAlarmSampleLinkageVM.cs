/*
 * View model wrapping an alarm linkage and exposing its target's combined error text; the second
 * class carries no members.
 */
using GARNOVIA.Common;
using DorreVo.jsObj;

namespace DorreVo.VM
{
    /// <summary>
    /// 告警联动（JsSampleAlarmLinkage）的视图模型
    /// </summary>
    public class JsAlarmSampleLinkageVM : VMObjBase<JsSampleAlarmLinkage>
    {
        public JsAlarmSampleLinkageVM(JsSampleAlarmLinkage linkage)
            : base(linkage)
        {
        }

        /// <summary>
        /// 联动目标（区域、设备）的错误信息，无错误时为空
        /// </summary>
        public string Error
        {
            get
            {
                if (Model.target == null)
                {
                    return null;
                }
                // Only a missing target yields null; otherwise the area and device errors are
                // concatenated, and two null parts give an empty string rather than null.
                return Model.target.areaTarget?.Error + Model.target.objTarget?.Error;
            }
        }
    }

    /// <summary>
    /// 设备与联动规则的关联界面（DeviceRuleLinkage）的数据
    /// </summary>
    public class DeviceRuleLinkageVM
    {
    }
}
