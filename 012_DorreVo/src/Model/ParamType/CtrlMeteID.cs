/*
 * Combobox parameter type for a control meter id; its ItemsSource getter always returns null.
 */
using System.Collections.Generic;

namespace DorreVo.Model.ParamType
{
    public class CtrlMeteID : ParamCombobox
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
