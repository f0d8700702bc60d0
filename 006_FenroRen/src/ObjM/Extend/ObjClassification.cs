/*
 * Queries over ObjCfgManager.Instance.ObjWorthViews, either filtering it by template catalog or
 * template, or collecting whole subtrees below those matches or below one area object. The filter
 * methods return lazy LINQ queries that read ObjWorthViews when they are enumerated. The tree
 * methods copy descendants depth-first into a new list that holds the children but not the
 * starting objects. A null result means the template or area was not found.
 */
using FenroRen.ObjM.Manager;
using FenroRen.ObjM.VM;
using System.Collections.Generic;
using System.Linq;

namespace FenroRen.ObjM.Extend
{
    /// <summary>
    /// 为了便于对系统中lstWorthViews里的对象的分类
    /// (前提 lstWorthViews 中存放可显示的类型 ****特别重用)
    /// </summary>
    public static class ObjClassification
    {
        /// <summary>
        /// 大分类(但没区域)的查询，由于 对子成员递归查询后 居然会包含 成员的成员的 情况 
        /// </summary>
        /// <param name="catalog"></param>
        /// <returns></returns>
        public static IEnumerable<ObjMonitoredVM> FindObjsByCatalog(string catalog)
        {
            // Lazy: the match runs on enumeration, so later changes to ObjWorthViews are seen;
            // catalogs are compared by plain string equality.
            return ObjCfgManager.Instance.ObjWorthViews.Where(obj => obj.Model.Template.Catalog == catalog);
        }

        /// <summary>
        /// 具体模板ID的查询
        /// </summary>
        /// <param name="templateId"></param>
        /// <returns></returns>
        public static IEnumerable<ObjMonitoredVM> FindObjsByTemplateId(string templateId)
        {
            var template = Template.Manager.TemplatesManager.Instance.FindById(templateId);
            if (template != null)
            {
                // Templates are compared by reference to the instance that TemplatesManager
                // returns for this id.
                return ObjCfgManager.Instance.ObjWorthViews.Where(obj => obj.Model.Template == template);
            }

            return null;
        }
        /// <summary>
        /// 有树形结构查询具体类别的结果
        /// </summary>
        /// <param name="catalog"></param>
        /// <returns></returns>
        public static IEnumerable<ObjMonitoredVM> FindObjsByAreaCatalog(string catalog)
        {
            var objms = FindObjsByCatalog(catalog);
            // FindObjsByCatalog returns a query, not null, so an unmatched catalog gives an empty
            // list here.
            if (objms != null)
            {
                List<ObjMonitoredVM> results = new List<ObjMonitoredVM>();

                foreach (var objm in objms)
                {
                    // No duplicates are removed. If matches A and B have B as A's child, B is
                    // added once, but B's descendants are added twice.
                    GetChildren(objm, results);
                }

                return results;
            }
            return null;
        }
        
        /// <summary>
        /// 具体区域Id的查询
        /// </summary>
        /// <param name="areaId"></param>
        /// <returns></returns>
        public static IEnumerable<ObjMonitoredVM> FindObjsByAreaId(string areaId)
        {
            // The area is looked up by id among the worth objects; only its descendants are
            // returned, not the area itself.
            var areaObj = ObjCfgManager.Instance.FindWorthObj(areaId);
            if (areaObj == null)
            {
                return null;
            }

            List<ObjMonitoredVM> objms = new List<ObjMonitoredVM>();
            GetChildren(areaObj, objms);

            return objms;
        }
        /// <summary>
        /// 有树形结构查询具体模板的结果
        /// </summary>
        /// <param name="templateId"></param>
        /// <returns></returns>
        public static IEnumerable<ObjMonitoredVM> FindObjsByAreaTemplate(string templateId)
        {
            var objms = FindObjsByTemplateId(templateId);
            if (objms != null)
            {
                List<ObjMonitoredVM> results = new List<ObjMonitoredVM>();

                foreach (var objm in objms)
                {
                    GetChildren(objm, results);
                }

                return results;
            }
            return null;
        }

        /// <summary>
        /// Pre-order walk: each child is added before its own descendants. For example, P with
        /// children C1 (which has child G) and C2 yields C1, G, C2.
        /// </summary>
        private static void GetChildren(ObjMonitoredVM parent, List<ObjMonitoredVM> children)
        {
            if (parent != null && parent.Children != null)
            {
                foreach (var child in parent.Children)
                {
                    children.Add(child);
                    if (child.Children != null)
                    {
                        GetChildren(child, children);
                    }
                }
            }
        }
    }
}
