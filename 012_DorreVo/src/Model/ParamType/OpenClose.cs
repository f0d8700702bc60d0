/*
 * Combobox parameter with two fixed choices stored as "0" and "1", each with a localized label.
 */
using System.Collections.Generic;
using System.Text;
using TelsaFen.Common;
using FenroRen.ObjM.JsObj;
namespace DorreVo.Model.ParamType
{
    /// <summary>
    /// 开关量灯的值类型
    /// </summary>
    public class OpenClose : ParamCombobox
    {
        private static List<KeyValue> _G_ItemsSource = null;
        public override IEnumerable<object> ItemsSource
        {
            get
            {
                // Built once and shared by all instances, so a later language change does not
                // relabel the items.
                if (_G_ItemsSource == null)
                {
                    _G_ItemsSource = new List<KeyValue>();
                    _G_ItemsSource.Add(new KeyValue(IsFitLanguageService.GetString("LNG_CustomKey396"), "0"));
                    _G_ItemsSource.Add(new KeyValue(IsFitLanguageService.GetString("LNG_CustomKey397"), "1"));
                }
                return _G_ItemsSource;
            }
        }
    }
}
