/*
 * Combobox parameter listing the monitored objects whose template name contains the localized
 * LNG_Light text. The filter is rebuilt on every read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using FenroRen.ObjM.Manager;
using FenroRen.ObjM.VM;
using FenroRen.Template.Model;

namespace DorreVo.Model.ParamType
{
    public class LightObjId : ParamCombobox
    {
        public override IEnumerable<object> ItemsSource
        {
            get
            {
                return ObjCfgManager.Instance.ObjWorthViews.Where(x => x.Model.Template.Name.Contains(TelsaFen.Common.IsFitLanguageService.GetString("LNG_Light")));
            }
        }
    }
}
