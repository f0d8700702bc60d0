/*
 * Filters a collection of measurement view models for WPF bindings, picking the subset to show
 * from the converter parameter. Convert checks the value's type and reads the parameter as text.
 * It keeps the items whose template, cast to Mete, has the matching MeteType, or for "Video" the
 * matching TransType. ConvertBack returns null, so the binding only works one way.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using FenroRen.ObjM.Model;
using FenroRen.Template.Model;
using GARNOVIA.Common;

namespace NorvoNix.Converter
{
    public class MeteTypeConverter : IValueConverter
    {
        #region Public Methods
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Any other value type, including null, yields null rather than a list.
            if (value is CollectionVMBase<VMObjBase<MeteInstance>>)
            {
                CollectionVMBase<VMObjBase<MeteInstance>> temp = value as CollectionVMBase<VMObjBase<MeteInstance>>;
                // A null parameter becomes an empty string. That, and any unlisted or differently
                // cased text such as "alarm", falls through the switch and returns the empty list
                // created below.
                string tempStr = parameter != null ? parameter.ToString() : string.Empty;

                List<VMObjBase<MeteInstance>> meteList = new List<VMObjBase<MeteInstance>>();

                switch (tempStr)
                {
                    case "Alarm":
                        #region AlarmConfigUC模块需要显示的量
                        meteList = temp.Where(item => ((Mete)item.Model.MeteTemplate).MeteType == METETYPE.ALARM).ToList();
                        #endregion
                        break;

                    case "Ctrl":
                        #region CtrlConfigUC模块需要显示的量
                        // Example: for items typed ALARM, CTRL, CTRL, the parameter "Ctrl" returns
                        // the two CTRL items. ToList builds a new list, so later changes to the
                        // source collection do not appear in it.
                        meteList = temp.Where(item => ((Mete)item.Model.MeteTemplate).MeteType == METETYPE.CTRL).ToList();
                        #endregion
                        break;

                    case "Pick":
                        #region PickConfigUC模块需要显示的量
                        meteList = temp.Where(item => ((Mete)item.Model.MeteTemplate).MeteType == METETYPE.PICK).ToList();
                        #endregion
                        break;

                    case "Cfg":
                        #region PickConfigUC模块需要显示的量
                        meteList = temp.Where(item => ((Mete)item.Model.MeteTemplate).MeteType == METETYPE.CFG).ToList();
                        #endregion
                        break;

                    case "Video":
                        #region VideoConfigUC模块需要显示的量
                        // This is the only case that filters on transfer type, keeping stream
                        // items whatever their MeteType is.
                        meteList = temp.Where(item => ((Mete)item.Model.MeteTemplate).TransType == TRANSTYPE.STREAM).ToList();
                        #endregion
                        break;
                }

                return meteList;
            }
            else
            {
                return null;
            }
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
        #endregion
    }
}
