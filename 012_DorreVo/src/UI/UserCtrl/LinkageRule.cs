/*
 * A binding-group validation rule that reads the group's first item as a linkage view model and
 * always reports the group as valid.
 */
using DorreVo.jsObj;
using DorreVo.VM;
using System.Windows.Controls;
using System.Windows.Data;

namespace DorreVo.UI.UserCtrl
{
    public class LinkageRule : ValidationRule
    {
        public override ValidationResult Validate(object value, System.Globalization.CultureInfo cultureInfo)
        {
            // Throws if value is not a BindingGroup, or if its first item is missing or of another
            // type.
            var grp = (BindingGroup)value;
            var data = (JsAlarmSampleLinkageVM)grp.Items[0];
            return new ValidationResult(true, null);
        }
    }
}
