/*
 * Filters a CollectionVMBase of VMObjBase<MeteInstance> items by a category named in the converter
 * parameter and returns the matches as a new List. Four categories compare the template's
 * MeteType, and "Video" compares TransType instead.
 */
using GARNOVIA.Common;
using FenroRen.ObjM.Model;
using FenroRen.Template.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;

namespace LanmeRix.Converter
{
    /// <summary>
    /// 测点设备类型 转换器
    /// </summary>
    public class MeteTypeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Any other value type, or null, returns null rather than an empty list.
            var values = value as CollectionVMBase<VMObjBase<MeteInstance>>;
            if (values != null)
            {
                // A missing parameter becomes an empty string. Like any unknown name, it reaches
                // the default case, so the result is an empty list.
                string strPara = parameter != null ? parameter.ToString() : string.Empty;
                var items = new List<VMObjBase<MeteInstance>>();
                // Matching is exact and case-sensitive; for example, "alarm" gives an empty list.
                switch (strPara)
                {
                    case "Alarm":
                        {
                            // Each item's Model.MeteTemplate must be non-null or the filter
                            // throws. ToList takes a snapshot, so items later added to or removed
                            // from the source appear only when the binding runs the converter
                            // again.
                            items = values.Where(item => item.Model.MeteTemplate.MeteType == METETYPE.ALARM).ToList();
                        }
                        break;

                    case "Ctrl":
                        {
                            items = values.Where(item => item.Model.MeteTemplate.MeteType == METETYPE.CTRL).ToList();
                        }
                        break;

                    case "Pick":
                        {
                            items = values.Where(item => item.Model.MeteTemplate.MeteType == METETYPE.PICK).ToList();
                        }
                        break;

                    case "Cfg":
                        {
                            items = values.Where(item => item.Model.MeteTemplate.MeteType == METETYPE.CFG).ToList();
                        }
                        break;

                    case "Video":
                        {
                            // Because Video tests TransType STREAM rather than MeteType, one item
                            // can appear both here and in one of the MeteType lists.
                            items = values.Where(item => item.Model.MeteTemplate.TransType == TRANSTYPE.STREAM).ToList();
                        }
                        break;
                    default:
                        break;
                }
                return items;
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
