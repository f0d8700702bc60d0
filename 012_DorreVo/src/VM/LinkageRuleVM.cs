/*
 * Editable linkage rule with change-notifying id and name, the alarm types that trigger it and the
 * actions it runs. Alarm types are held as tree items for the UI, but Json.NET serializes them
 * through a private property as name and id pairs under the same ConditionAlarmTypes key.
 */
using System.Collections.Generic;
using System.Linq;
using FenroRen.Cache;
using FenroRen.ObjM.JsObj;
using GARNOVIA.Common;
using DorreVo.jsObj;
using Newtonsoft.Json;

namespace DorreVo.VM
{
    /// <summary>
    /// 规则编辑的方式：新增或修改
    /// </summary>
    public enum UPDATE_MODE
    {
        NEW = 0,
        UPDATE = 1
    }

    /// <summary>
    /// 设备联动规则：触发的告警类型和执行的动作；设备经 DeviceLinkModel 关联到规则
    /// </summary>
    public class LinkageRuleVM : CanNotifyPropertyChanged
    {
        private string _RuleId;
        private string _RuleName;

        public string RuleId
        {
            get { return _RuleId; }
            // Notify raises the change event after the field is stored, so bindings read the new
            // value.
            set { _RuleId = value; Notify("RuleId"); }
        }

        public string RuleName
        {
            get { return _RuleName; }
            set { _RuleName = value; Notify("RuleName"); }
        }

        /// <summary>
        /// 触发联动的告警类型（告警类型树中勾选的节点，Id 为告警编号）
        /// </summary>
        [JsonIgnore]
        public List<DataTreeItem> ConditionAlarmTypes { get; set; }

        /// <summary>
        /// 保存的形式：告警类型的名称和编号
        /// </summary>
        [JsonProperty("ConditionAlarmTypes")]
        private List<KeyValue> StoredAlarmTypes
        {
            // A null list stays null in both directions; items rebuilt on read are Custom tree
            // items with only the name and id set and the other constructor arguments null.
            get { return ConditionAlarmTypes?.Select(x => new KeyValue(x.Name, x.Id)).ToList(); }
            set { ConditionAlarmTypes = value?.Select(x => new DataTreeItem(null, x.value, x.name, null, DataTreeType.Custom)).ToList(); }
        }

        /// <summary>
        /// 动作列表，IsChecked 的动作被执行
        /// </summary>
        public List<JsAction> CfgActionRules { get; set; }
    }

    /// <summary>
    /// 规则列表（ListRules）中显示的规则
    /// </summary>
    public class LinkageRuleVMBinding : LinkageRuleVM
    {
    }
}
