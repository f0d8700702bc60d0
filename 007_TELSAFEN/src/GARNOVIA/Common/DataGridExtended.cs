/*
 * Removes the rows a user has selected in a DataGrid from the list bound as its ItemsSource;
 * nothing happens when there is no source, no selection, or a source that is not an IList.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Collections; 

namespace GARNOVIA.Common
{
    /// <summary>
    /// DataGrid 扩展方法
    /// </summary>
    public static class DataGridExtended
    {
        /// <summary>
        /// 删除选定行
        /// </summary>
        /// <param name="db"></param>
        public static void RemoveSelected(this DataGrid db)
        {
            if (db.ItemsSource != null)
            {
                if (db.SelectedItems != null && db.SelectedItems.Count > 0)
                {
                    // The selection is copied first because removing items from the bound list
                    // changes SelectedItems, which would otherwise be modified while it is being
                    // enumerated.
                    object[] items = new object[db.SelectedItems.Count];
                    db.SelectedItems.CopyTo(items, 0);
                    IList ilist = db.ItemsSource as IList;
                    if (ilist != null)
                    {
                        foreach (object item in items)
                        {
                            ilist.Remove(item);
                        }
                    }
                }
            }
        }
    }
}
