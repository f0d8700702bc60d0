/*
 * Keeps one process-wide list of object views that modules register, and finds a view by an
 * object's template category. Every read and write locks the list.
 */
using System.Collections.Generic;
using FenroRen.ExtendBusinessInterface;
using FenroRen.ObjM.VM;

namespace FenroRen.GUI.CTRL
{
    /// <summary>
    /// 业务模块登记的对象视图控件，按对象的模板类别取用
    /// </summary>
    public static class ControlStorage
    {
        private static readonly List<ControlView> views = new List<ControlView>();

        public static void Register(ControlView view)
        {
            lock (views)
            {
                if (!views.Contains(view))
                {
                    views.Add(view);
                }
            }
        }

        /// <summary>
        /// 类别含对象模板类别的第一个视图；没有则为 null
        /// </summary>
        public static ControlView GetControl(ObjMonitoredVM objVM)
        {
            lock (views)
            {
                // If several views match, the one registered first wins.
                return views.Find(view => view.ObjCategories != null && view.ObjCategories.Contains(objVM.Model.Template.Catalog));
            }
        }
    }
}
