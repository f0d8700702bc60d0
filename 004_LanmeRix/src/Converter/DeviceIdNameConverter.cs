/*
 * Turns a device id, bound as an int or a string, into the display name of the matching monitored
 * object for one-way WPF bindings. Each Convert call flattens the whole object tree from
 * ObjCfgManager.Instance.ObjWorthViews into a list field and then scans that list for the first
 * model whose Id equals the id text. If nothing matches, or the id is empty, the result is null.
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
  public class DeviceIdNameConverter : IValueConverter
  {
    /// <summary>
    /// Rebuilt on every Convert call; it holds the flattened tree only between the rebuild and the
    /// lookup that follows.
    /// </summary>
    private List<ObjMonitoredVM> listVMOB = new List<ObjMonitoredVM>();
    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
    {
			string strid;
			if (value is int)
			{
				strid = ((int)value).ToString();
			}
			else if (value is string)
			{
				strid = (string)value;
			}
			else
			{
				strid = null;
			}
			if (string.IsNullOrEmpty(strid))
				return null;

			// searchIdName only appends, so clearing first keeps objects from an earlier call out
			// of this lookup.
			listVMOB.Clear();
      searchIdName(ObjCfgManager.Instance.ObjWorthViews);
      string name = searchNameById(strid);
      if (string.IsNullOrEmpty(name))
        return null;
      return name;
    }

    private void searchIdName(CollectionVMBase<ObjMonitoredVM> obj)
    {
			// The walk is depth-first: each non-null object is added before its children, so the
			// lookup meets a parent before its descendants.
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
  }
}
