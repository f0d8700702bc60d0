/*
 * View-model over a JsAlarmLevel wrapped by VMObjBase, adding a list of child levels for tree
 * display.
 */
using LanmeRix.ObjM.JsObj;
using GARNOVIA.Common;
using System.Collections.Generic;

namespace LanmeRix.ObjM.VM
{
    public class AlarmLevelVM : VMObjBase<JsAlarmLevel>
    {
        public AlarmLevelVM(JsAlarmLevel obj)
            : base(obj)
        {
        }


        #region [属性]
        List<AlarmLevelVM> _Children;
        /// <summary>
        /// 树的子对象
        /// </summary>
        public List<AlarmLevelVM> Children
        {
            // Created on first read, so adding needs no null check; even after the setter assigns
            // null, the next read supplies a new empty list.
            get
            {
                if (_Children == null) { _Children = new List<AlarmLevelVM>(); }
                return _Children;
            }
            set { _Children = value; }
        }
        #endregion
    }
}
