/*
 * Binding converter that narrows a collection of monitored objects to its root entries for
 * display. It copies each item whose model has no parent into a new collection, in the original
 * order, and returns null for any other input. ConvertBack returns null.
 */
using System;
using System.Windows.Data;
using GARNOVIA.Common;
using FenroRen.ObjM.Manager;
using FenroRen.ObjM.Model;
using FenroRen.ObjM.VM;

namespace NorvoNix.UI
{
    /// <summary>
    /// 区分根目录数据
    /// </summary>
    public class RootConverter : IValueConverter
    {
        #region Public Methods
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is CollectionVMBase<ObjMonitoredVM>)
            {
                CollectionVMBase<ObjMonitoredVM> rootVms = new CollectionVMBase<ObjMonitoredVM>();
                CollectionVMBase<ObjMonitoredVM> temp = value as CollectionVMBase<ObjMonitoredVM>;

                foreach (ObjMonitoredVM view in temp)
                {
                    // Only the top level of the given collection is scanned; children are not
                    // visited. The result is a separate collection, so later changes to the source
                    // are not reflected in it.
                    if (view.Model.Parent == null)
                    {
                        rootVms.Add(view);
                    }
                }

                return rootVms;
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
