/*
 * View model for an alarm view or group, validating its name through IDataErrorInfo. Only NodeName
 * is checked: it must not be blank and must differ from the names of the views held by
 * AlarmViewManager. SetEditState must be called before validating an already saved view; otherwise
 * its own entry counts as a duplicate.
 */
using System.Collections.Generic;
using System.ComponentModel;
using GARNOVIA.Common;
using LanmeRix.ObjM.JsObj;
using LanmeRix.ObjM.Manager;
using TelsaFen.Common;

namespace LanmeRix.ObjM.VM
{
    /// <summary>
    /// 告警视图（分组或视图）
    /// </summary>
    public class AlarmViewVM : VMObjBase<JsAlarmView>, IDataErrorInfo
    {
        public AlarmViewVM(JsAlarmView obj)
            : base(obj)
        {
        }

        List<AlarmViewVM> _Children;
        /// <summary>
        /// 树的子对象
        /// </summary>
        public List<AlarmViewVM> Children
        {
            get
            {
                // Created on first read so that callers can add children without a null check.
                if (_Children == null) { _Children = new List<AlarmViewVM>(); }
                return _Children;
            }
            set { _Children = value; }
        }

        /// <summary>
        /// 修改已保存的视图：重名检查不把同一 id 的视图算作重名
        /// </summary>
        private bool isEdit;

        public void SetEditState()
        {
            isEdit = true;
        }

        /// <summary>
        /// 错误：名称为空或与其他视图重名
        /// </summary>
        public string Error
        {
            get { return this["NodeName"]; }
        }

        public string this[string columnName]
        {
            get
            {
                if (columnName == "NodeName")
                {
                    if (string.IsNullOrWhiteSpace(this.Model.NodeName))
                    {
                        return IsFitLanguageService.GetString("LNG_NameCannotBeEmpty");
                    }
                    // If the manager has no dictionary yet, only the blank check applies.
                    if (AlarmViewManager.Instance.dictJsAlarmView != null)
                    {
                        foreach (JsAlarmView view in AlarmViewManager.Instance.dictJsAlarmView.Values)
                        {
                            // The comparison is exact and case-sensitive. For a new view, any
                            // entry with the same name fails. For an edited view, the entry with
                            // its own id is skipped.
                            if (view.NodeName == this.Model.NodeName && !(isEdit && view.id == this.Model.id))
                            {
                                return IsFitLanguageService.GetString("LNG_NameAlreadyeExists");
                            }
                        }
                    }
                }
                return null;
            }
        }
    }
}
