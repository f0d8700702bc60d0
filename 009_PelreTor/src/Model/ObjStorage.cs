/*
 * Holds static, process-wide caches of routers, gateways, record relations and ObjRelation nodes,
 * together with the lists that feed the view and video trees. Each cache is a ConcurrentDictionary
 * keyed by string, and the first entry stored under a key is kept until it is removed or Clear
 * runs. The static constructor calls Clear, so every cache exists before first use. Clear swaps in
 * new empty dictionaries and lists rather than emptying the old ones. SetViewRelations and
 * SetVideoRelations copy the stored lists into a caller's observable collection after emptying it.
 */
namespace PelreTor.Model
{
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Windows;
    using PelreTor.Model.JsObjEx;
    public static class ObjStorage
    {
        /// <summary>
        /// 路由缓存
        /// </summary>
        private static ConcurrentDictionary<string, JsRouterEx> jsRouterCache;

        /// <summary>
        /// 网关缓存
        /// </summary>
        private static ConcurrentDictionary<string, JsGatewayInfoEx> jsGateWayCache;

        /// <summary>
        /// 通道关系缓存
        /// </summary>
        private static ConcurrentDictionary<string, JsRecordRelationEx> jsRecordRelationCache;

        /// <summary>
        /// 对象与组织关系缓存
        /// </summary>
        private static ConcurrentDictionary<string, ObjRelation> objRelationCache;

        /// <summary>
        /// 路由ID缓存，保证上下级路由ID一致
        /// </summary>
        private static ConcurrentDictionary<string, string> routersIdCache;

        static ObjStorage()
        {
            Clear();
        }

        /// <summary>
        /// 设置对象缓存
        /// </summary>
        /// <param name="objRelation"></param>
        /// <param name="relationType"></param>
        public static void SetObjRelationCache(ObjRelation objRelation, RelationType relationType)
        {
            // The key joins the relation type's byte value with the Id, so a type with byte value
            // 2 and Id "15" gives "2_15" and the same Id can be cached once per relation type.
            string key = string.Format("{0}_{1}", (byte)relationType, objRelation.Id);
            // An existing entry under the key is kept; a later object with the same type and Id is
            // ignored.
            if (!objRelationCache.ContainsKey(key))
            {
                objRelationCache.TryAdd(key, objRelation);
            }
        }

        /// <summary>
        /// 获取组织关系缓存
        /// </summary>
        /// <param name="id"></param>
        /// <param name="relationType"></param>
        /// <returns></returns>
        public static ObjRelation GetobjRelation(string id, RelationType relationType)
        {
            string key = string.Format("{0}_{1}", (byte)relationType, id);
            ObjRelation o = null;
            objRelationCache.TryGetValue(key, out o);
            return o;
        }

        /// <summary>
        /// 设置路由缓存
        /// </summary>
        /// <param name="lstRoutes"></param>
        public static void SetJsRouterCache(List<JsRouterEx> lstRoutes)
        {
            if (lstRoutes != null)
            {
                foreach (JsRouterEx jsRoute in lstRoutes)
                {
                    SetJsRouterCache(jsRoute);
                }
            }
        }

        /// <summary>
        /// 设置路由缓存
        /// </summary>
        /// <param name="jsRoute"></param>
        public static void SetJsRouterCache(JsRouterEx jsRoute)
        {
            if (jsRoute != null)
            {
                // Keyed by ObjInstanceId; if that id is already cached the older router stays, and
                // a null id makes ConcurrentDictionary throw ArgumentNullException.
                jsRouterCache.TryAdd(jsRoute.ObjInstanceId, jsRoute);
            }
        }

        /// <summary>
        /// jsRouter删除缓存
        /// </summary>
        /// <param name="objid"></param>
        public static void RemoveJsRouterCache(string objid)
        {
            JsRouterEx jsRouter = null;
            // Missing ids are ignored; the removed router is discarded.
            jsRouterCache.TryRemove(objid, out jsRouter);
        }

        /// <summary>
        /// 获取路由
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static JsRouterEx GetJsRouter(string id)
        {
            JsRouterEx o = null;
            // Returns null when the id is not cached.
            jsRouterCache.TryGetValue(id, out o);
            return o;
        }

        /// <summary>
        /// 设置网关缓存
        /// </summary>
        /// <param name="lstGateways"></param>
        public static void SetJsGatewayCache(List<JsGatewayInfoEx> lstGateways)
        {
            if (lstGateways != null)
            {
                foreach (JsGatewayInfoEx jsGateway in lstGateways)
                {
                    SetJsGatewayCache(jsGateway);
                }
            }
        }

        public static void RemoveJsGatewayCache(string objid)
        {
            JsGatewayInfoEx jsGateway = null;
            jsGateWayCache.TryRemove(objid, out jsGateway);
        }

        /// <summary>
        /// 设置网关缓存
        /// </summary>
        /// <param name="jsGateway"></param>
        public static void SetJsGatewayCache(JsGatewayInfoEx jsGateway)
        {
            if (jsGateway != null)
            {
                // As with routers, the first gateway cached under an ObjInstanceId is kept until
                // it is removed.
                jsGateWayCache.TryAdd(jsGateway.ObjInstanceId, jsGateway);
            }
        }

        /// <summary>
        /// 移除网关缓存
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static JsGatewayInfoEx RemoveJsGateway(string id)
        {
            JsGatewayInfoEx outJsGateway = null;
            // Unlike RemoveJsGatewayCache, hands back the removed gateway, or null if none was
            // cached.
            jsGateWayCache.TryRemove(id, out outJsGateway);
            return outJsGateway;
        }

        /// <summary>
        /// 获取网关
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static JsGatewayInfoEx GetJsGateway(string id)
        {
            JsGatewayInfoEx o = null;
            jsGateWayCache.TryGetValue(id, out o);
            return o;
        }

        public static void SetJsRecordRelationCache(List<JsRecordRelationEx> lstJsRecordRelations)
        {
            if (lstJsRecordRelations != null)
            {
                foreach (var jsRecordRelation in lstJsRecordRelations)
                {
                    SetJsRecordRelationCache(jsRecordRelation);
                }
            }
        }

        /// <summary>
        /// 设置通道关系对象缓存
        /// </summary>
        /// <param name="jsRecordRelation"></param>
        public static void SetJsRecordRelationCache(JsRecordRelationEx jsRecordRelation)
        {
            if (jsRecordRelation != null)
            {
                // Keyed by ObjInstanceId; a duplicate id leaves the earlier relation in place.
                jsRecordRelationCache.TryAdd(jsRecordRelation.ObjInstanceId, jsRecordRelation);
            }
        }

        /// <summary>
        /// 获取通道关系对象
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public static JsRecordRelationEx GetJsRecordRelation(string id)
        {
            JsRecordRelationEx o = null;
            jsRecordRelationCache.TryGetValue(id, out o);
            return o;
        }

        public static void ForeachJsRouter(Action<JsRouterEx> action)
        {
            // Values on a ConcurrentDictionary is a snapshot, so the action may add or remove
            // cache entries without breaking the loop.
            foreach (var jsRouter in jsRouterCache.Values)
            {
                action(jsRouter);
            }
        }

        public static void ForeachJsGateway(Action<JsGatewayInfoEx> action)
        {
            foreach (var jsGateway in jsGateWayCache.Values)
            {
                action(jsGateway);
            }
        }

        public static List<ObjRelation> ViewRelations { get; set; }

        public static List<ObjRelation> VideoRelations { get; set; }

        public static void SetViewRelations(ObservableCollection<ObjRelation> obsCollection)
        {
            // The target is emptied first, so it ends up holding exactly ViewRelations in list
            // order.
            ClearCollection(obsCollection);
            foreach (ObjRelation objRelation in ViewRelations)
            {
                obsCollection.Add(objRelation);
            }
        }

        public static void SetVideoRelations(ObservableCollection<ObjRelation> obsCollection)
        {
            ClearCollection(obsCollection);
            foreach (ObjRelation objRelation in VideoRelations)
            {
                obsCollection.Add(objRelation);
            }
        }

        /// <summary>
        /// 是否添加过网关
        /// </summary>
        /// <returns></returns>
        public static bool IsContainsGateway(string objId)
        {
            // Test-and-record: the first call for an objId stores it and returns false, and every
            // later call returns true until Clear runs.
            if (!routersIdCache.ContainsKey(objId))
            {
                routersIdCache.TryAdd(objId, objId);
                return false;
            }

            return true;
        }

        public static void Clear()
        {
            // New instances replace the old ones, so a caller still holding an earlier
            // ViewRelations or VideoRelations list keeps its old contents.
            routersIdCache = new ConcurrentDictionary<string, string>();
            ViewRelations = new List<ObjRelation>();
            VideoRelations = new List<ObjRelation>();
            jsRouterCache = new ConcurrentDictionary<string, JsRouterEx>();
            jsGateWayCache = new ConcurrentDictionary<string, JsGatewayInfoEx>();
            jsRecordRelationCache = new ConcurrentDictionary<string, JsRecordRelationEx>();
            objRelationCache = new ConcurrentDictionary<string, ObjRelation>();
        }

        private static void ClearCollection(ObservableCollection<ObjRelation> obsCollection)
        {
            // A null collection is skipped here.
            if (obsCollection != null)
            {
                obsCollection.Clear();
            }
        }
    }
}
