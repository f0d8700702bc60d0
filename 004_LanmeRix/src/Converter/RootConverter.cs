/*
 * Narrows a bound collection of monitored objects to the top-level ones, meaning those whose model
 * has no Parent. It returns them in a new collection in their original order, and any other kind
 * of value converts to null.
 */
using System;
using System.Windows.Data;
using GARNOVIA.Common;
using FenroRen.ObjM.VM;
using FenroRen.ObjM.Model;
using FenroRen.ObjM;
using FenroRen.ObjM.Manager;

namespace LanmeRix.Converter
{
  /// <summary>
  /// 只抽取根目录
  /// </summary>
  public class RootConverter : IValueConverter
  {
    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      if (value is CollectionVMBase<ObjMonitoredVM>)
      {
        CollectionVMBase<ObjMonitoredVM> coll = new CollectionVMBase<ObjMonitoredVM>();
        CollectionVMBase<ObjMonitoredVM> objOB = value as CollectionVMBase<ObjMonitoredVM>;

        // The bound collection is only read; its items are added to a separate collection, so the
        // source's own membership is left unchanged.
        foreach (ObjMonitoredVM item in objOB)
        {
          if (item.Model.Parent == null)
          {
            coll.Add(item);
          }
        }
        return coll;
      }
      else
        return null;
    }

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
      return null;
    }
  }
}
