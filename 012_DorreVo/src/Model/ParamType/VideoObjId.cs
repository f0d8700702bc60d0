/*
 * Combobox parameter listing every object in ObjCfgManager's ObjWorthViews that has a stream mete.
 */
using System.Collections.Generic;
using System.Linq;
using FenroRen.ObjM.Manager;
using FenroRen.ObjM.VM;

namespace DorreVo.Model.ParamType
{
    public class VideoObjId : ParamCombobox
    {
        public override IEnumerable<object> ItemsSource
        {
            get
            {
                return ObjCfgManager.Instance.ObjWorthViews.Where(x => x.HasStreamMete);
            }
        }
    }
}
