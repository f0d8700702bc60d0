/*
 * Object picker parameter whose items are the monitored objects exposed by the object
 * configuration manager singleton, read again on each access.
 */
using System.Collections.Generic;
using FenroRen.ObjM.Manager;

namespace DorreVo.Model.ParamType
{
    public class ObjCtrlID : ParamCombobox
    {
        public override IEnumerable<object> ItemsSource
        {
            get
            {
                return ObjCfgManager.Instance.ObjWorthViews;
            }
        }
    }
}
