/*
 * Template picker whose items are the ids of every template the templates manager singleton holds,
 * projected lazily with Select on each access.
 */
using System.Collections.Generic;
using System.Linq;
using FenroRen.Template.Manager;

namespace DorreVo.Model.ParamType
{
    public class TemplateId : ParamCombobox
    {
        public override IEnumerable<object> ItemsSource
        {
            get
            {
                return TemplatesManager.Instance.Items.Select(x => x.Id);
            }
        }
    }
}
