/*
 * Binding converter that turns an object id into its display name by searching the monitored
 * object tree. Convert normalizes the value to an id string and refills the listVMOB field with
 * every object under ObjCfgManager.Instance.ObjWorthViews. It then returns the name of the first
 * object whose id matches. ConvertBack returns null, so the conversion is one-way.
 */
using System;
using System.Windows.Data;
using FenroRen.ObjM.Manager;
using FenroRen.ObjM.Model;
using FenroRen.ObjM.VM;
using System.Collections.Generic;
using GARNOVIA.Common;

namespace NorvoNix.UI
{
    /// <summary>
    /// 设备的idName转换
    /// </summary>
    public class DeviceIdNameConverter : IValueConverter
    {
        #region Public Methods
        List<ObjMonitoredVM> listVMOB = new List<ObjMonitoredVM>();
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            string strObjId;
            // Example: the int 12 becomes "12" and a string is used as is. Null, an empty string
            // or any other type returns null before the tree is searched.
            if (value is int)
            {
                strObjId = ((int)value).ToString();
            }
            else if (value is string)
            {
                strObjId = (string)value;
            }
            else
            {
                strObjId = null;
            }
            if (string.IsNullOrEmpty(strObjId))
            {
                return null;
            }
            // The list field is cleared and rebuilt on every conversion, so each lookup sees the
            // current tree, but it walks every object each time.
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
            // Depth-first walk: each non-null item is added before its children, so parents
            // precede descendants in the list. Null items and null child collections are skipped.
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
                // String equality, so ids must match exactly. The first match in
                // parent-before-child order wins, and a missing or empty name ends in null.
                if (item.Model.Id == strId)
                {
                    return item.Model.Name;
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
