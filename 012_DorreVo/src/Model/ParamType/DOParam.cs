/*
 * Combobox parameter offering three fixed choices stored as "1", "0" and "2", each with a
 * localized label.
 */
using FenroRen.ObjM.JsObj;
using TelsaFen.Common;
using System.Collections.Generic;
using System.Text;

namespace DorreVo.Model.ParamType
{
    public class DOParam : ParamCombobox
    {
        private static List<KeyValue> _G_ItemsSource = null;
        public override IEnumerable<object> ItemsSource
        {
            get
            {
                // The list is static and built on first read. Every DOParam shares it, and the
                // labels keep the language active at that moment.
                if (_G_ItemsSource == null)
                {
                    _G_ItemsSource = new List<KeyValue>();
                    _G_ItemsSource.Add(new KeyValue(IsFitLanguageService.GetString("LNG_CustomKey393"), "1"));
                    _G_ItemsSource.Add(new KeyValue(IsFitLanguageService.GetString("LNG_CustomKey394"), "0"));
                    _G_ItemsSource.Add(new KeyValue(IsFitLanguageService.GetString("LNG_CustomKey395"), "2"));
                }
                return _G_ItemsSource;
            }
        }
    }
}
