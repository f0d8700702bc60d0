/*
 * Turns an int measurement id into the name of the matching measurement instance. It flattens the
 * monitored object tree and then asks each object in turn whether it owns that id. The first
 * object whose FindMete returns an instance supplies the name; with no match, or an empty name,
 * Convert returns null.
 */
using System;
using System.Collections.Generic;
using System.Windows.Data;
using GARNOVIA.Common;
using FenroRen.ObjM.VM;
using FenroRen.ObjM.Model;
using FenroRen.ObjM;
using FenroRen.ObjM.Manager;

namespace LanmeRix.Converter
{
  public class MeteIdNameConverter : IValueConverter
  {
    private List<ObjMonitoredVM> listVMOB = new List<ObjMonitoredVM>();
    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
			// Only a boxed int is accepted here; for example, 42 becomes "42" for the lookup.
			string mete = ((int)value).ToString();
			if (string.IsNullOrEmpty(mete))
				return null;
			// searchIdName only appends, so the list must be emptied before each rebuild.
			listVMOB.Clear();
      searchIdName(ObjCfgManager.Instance.ObjWorthViews);
      string name= searchNameById(mete);
      if (string.IsNullOrEmpty(name))
        return null;
      return name;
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
				// The search stops at the first object in depth-first order that owns the id, so
				// an id owned by several objects yields the name found first.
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
  }
}
