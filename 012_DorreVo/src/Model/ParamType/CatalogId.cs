/*
 * Combobox parameter for a catalog id whose ItemsSource getter always returns null.
 */
using System.Collections.Generic;
using FenroRen.ObjM.Extend;

namespace DorreVo.Model.ParamType
{
    public class CatalogId : ParamCombobox
    {
        public override IEnumerable<object> ItemsSource
        {
            get
            {
                return null;
            }
        }
    }
}
