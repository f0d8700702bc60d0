/*
 * Binding converter that maps a measurement id to the measurement's name. Convert flattens the
 * monitored object tree under ObjCfgManager.Instance.ObjWorthViews into listVMOB. It then asks
 * each object in turn for a measurement with that id and returns the first name found. ConvertBack
 * returns null.
 */
using System;
using System.Collections.Generic;
using System.Windows.Data;
using FenroRen.ObjM.Manager;
using FenroRen.ObjM.Model;
using FenroRen.ObjM.VM;
using GARNOVIA.Common;

namespace NorvoNix.UI
{
    /// <summary>
    /// 量的idName转换
    /// </summary>
    public class MeteIdNameConverter : IValueConverter
    {
        #region Public Methods
        List<ObjMonitoredVM> listVMOB = new List<ObjMonitoredVM>();
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The bound value is treated as an int and turned into its decimal text, so 7 is
            // looked up as "7".
            string strObjId = ((int)value).ToString();
            if (string.IsNullOrEmpty(strObjId))
            {
                return null;
            }
            listVMOB.Clear();
            searchIdName(ObjCfgManager.Instance.ObjWorthViews);
            string strName = searchNameById(strObjId);
            if (string.IsNullOrEmpty(strName))
            {
                return null;
            }
            return strName;
        }

        private void searchIdName(CollectionVMBase<ObjMonitoredVM> obj)
        {
            foreach (ObjMonitoredVM item in obj)
            {
                if (item != null)
                {
                    listVMOB.Add(item);
                }
                if (item != null && item.Children != null)
                {
                    searchIdName(item.Children);
                }
            }
        }

        private string searchNameById(string strId)
        {
            foreach (ObjMonitoredVM item in listVMOB)
            {
                // Objects are tried in parent-before-child order, so when several objects report a
                // measurement for the id, the name comes from the first one reached. No match, or
                // an empty name, returns null.
                VMObjBase<MeteInstance> mete = item.FindMete(strId);
                if (mete != null)
                {
                    return mete.Model.Name;
                }
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
        #endregion
    }
}
