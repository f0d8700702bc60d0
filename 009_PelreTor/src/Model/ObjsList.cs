/*
 * Supplies dropdown choices for a property grid from the object manager's monitored-object views,
 * each labelled with its model name. ObjsList implements the grid's items-source interface and
 * skips the view held in _CurrenObj. ServerList is called directly and returns only server-type
 * objects whose template matches.
 */
using System;
using Xceed.Wpf.Toolkit.PropertyGrid.Attributes;
using FenroRen.ObjM.VM;
using FenroRen.ObjM.Manager;

namespace PelreTor.Model
{
    public class ObjsList : IItemsSource
    {

        private static ObjMonitoredVM _CurrenObj = null;
        #region IItemsSource 成员

        public ItemCollection GetValues()
        {
            ItemCollection items = new ItemCollection();
            foreach (var objMVM in ObjCfgManager.Instance.ObjWorthViews)
            {
                if (objMVM == _CurrenObj)
                {
                    continue;
                }
                items.Add(objMVM, objMVM.Model.Name);
            }
            return items;
        }

        #endregion
    }

    public class ServerList
    {

        public static ItemCollection GetValues(string serverType)
        {
            ItemCollection items = new ItemCollection();
            foreach (var objMVM in ObjCfgManager.Instance.ObjWorthViews)
            {
                if (objMVM == null || !objMVM.Model.Template.IsServer)
                {
                    continue;
                }
                // A view matches when serverType equals either its template name or its template
                // id, so passing the name or the id of the same template yields the same list.
                if (objMVM.Model.Template.Name.Equals(serverType) || objMVM.Model.Template.Id.Equals(serverType))
                {
                    items.Add(objMVM, objMVM.Model.Name);
                }
            }
            return items;
        }


    }
}
