/*
 * Holds lazily built, process-wide lookup lists for filters and tree pickers, plus extension
 * methods that search trees and update their check states. Each public property reads a private
 * static field and calls its loader when that field is null or empty, so the first read builds the
 * list and InitDataSourceCache makes every list rebuild on its next read. Flat lists come from
 * fixed localized entries, a stored SQL query or the template registry. Tree lists wrap top-level
 * monitored objects from ObjCfgManager as DataTreeItem roots tagged with a DataTreeType, and
 * GetItemChildrens searches those cached trees by type to return a node's children.
 */
using FenroRen.ManagerBase;
using FenroRen.ObjM.Manager;
using FenroRen.ObjM.Model;
using FenroRen.ObjM.VM;
using FenroRen.Template.Extend;
using FenroRen.Template.Manager;
using FenroRen.Template.Model;
using FenroRen.User.Mananger;
using TelsaFen.Common;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace FenroRen.Cache
{
    /// <summary>
    /// 数据源缓存
    /// </summary>
    public static class DataSourceCache
    {
        /// <summary>
        /// Backing fields for the flat dictionary lists; null or empty means not loaded, and the
        /// matching property fills the field on its next read.
        /// </summary>
        private static List<DataItem> alarmLevels;
        private static List<DataItem> stationTypes;
        private static List<DataItem> devTypes;
        private static List<DataItem> alarmTypes;

        /// <summary>
        /// Backing fields for the tree lists, each holding root DataTreeItems tagged with a single
        /// DataTreeType; null or empty triggers a load in the matching property.
        /// </summary>
        private static List<DataTreeItem> areas;
        private static List<DataTreeItem> stations;
        private static List<DataTreeItem> videos;
        private static List<DataTreeItem> devices;
        private static List<DataTreeItem> worthdevices;
        private static List<DataTreeItem> fourGdevices;
        private static List<DataTreeItem> facedevices;
        /// <summary>
        /// 初始化缓存
        /// </summary>
        public static void InitDataSourceCache()
        {
            // Resets all eleven cached lists to null so each property reloads from its source on
            // its next read; lists a caller already holds are left as they are.
            alarmLevels = null;
            stationTypes = null;
            devTypes = null;
            alarmTypes = null;

            areas = null;
            stations = null;
            videos = null;
            devices = null;
            fourGdevices = null;
            worthdevices = null;
            facedevices = null;
        }

        #region 数据源系列之字典数据源

        /// <summary>
        /// 告警级别
        /// </summary>
        public static List<DataItem> AlarmLevels
        {
            get
            {
                // An empty list counts as not loaded, so a loader that returns null or an empty
                // list runs again on every read; LoadAlarmLevels always returns five entries, so
                // here it runs once per reset.
                if (alarmLevels == null || alarmLevels.Count == 0)
                {
                    alarmLevels = LoadAlarmLevels();
                }

                return alarmLevels;
            }
        }

        /// <summary>
        /// 站点类型
        /// </summary>
        public static List<DataItem> StationTypes
        {
            get
            {
                // LoadStationTypes always yields five fixed entries, so after the first read this
                // list stays until InitDataSourceCache.
                if (stationTypes == null || stationTypes.Count == 0)
                {
                    stationTypes = LoadStationTypes();
                }

                return stationTypes;
            }
        }

        /// <summary>
        /// 设备类型
        /// </summary>
        public static List<DataItem> DevTypes
        {
            get
            {
                // LoadDevTypes returns null while the template registry is empty, so this property
                // returns null and retries on each read until templates exist.
                if (devTypes == null || devTypes.Count == 0)
                {
                    devTypes = LoadDevTypes();
                }

                return devTypes;
            }
        }

        /// <summary>
        /// 告警类型
        /// </summary>
        public static List<DataItem> AlarmTypes
        {
            get
            {
                // When the alarm type query gives no rows the list stays empty and the database is
                // queried again on the next read.
                if (alarmTypes == null || alarmTypes.Count == 0)
                {
                    alarmTypes = LoadAlarmTypes();
                }

                return alarmTypes;
            }
        }
        #endregion

        #region 数据源系列之树形结构数据源

        /// <summary>
        ///区域数据源
        /// </summary>
        public static List<DataTreeItem> Areas
        {
            get
            {
                // Areas, Stations, Videos, Devices and FourGDevices all wrap the same top-level
                // area objects from FindFirstArea and differ only in the DataTreeType tag; each is
                // null while ObjWorthViews is null or empty.
                if (areas == null || areas.Count == 0)
                {
                    areas = LoadAreas();
                }

                return areas;
            }
        }

        /// <summary>
        /// 站点数据源
        /// </summary>
        public static List<DataTreeItem> Stations
        {
            get
            {
                // Stations is a list separate from Areas: the same area objects are wrapped in new
                // DataTreeItem instances tagged Station.
                if (stations == null || stations.Count == 0)
                {
                    stations = LoadStations();
                }

                return stations;
            }
        }

        /// <summary>
        /// 视频数据源
        /// </summary>
        public static List<DataTreeItem> Videos
        {
            get
            {
                // Tagged Video; reload rules match Areas.
                if (videos == null || videos.Count == 0)
                {
                    videos = LoadVideos();
                }

                return videos;
            }
        }

        /// <summary>
        /// 设备数据源
        /// </summary>
        public static List<DataTreeItem> Devices
        {
            get
            {
                // Tagged Device over the area roots, unlike WorthDevices, which wraps every
                // top-level tree entry under the same tag.
                if (devices == null || devices.Count == 0)
                {
                    devices = LoadDevices();
                }

                return devices;
            }
        }

        /// <summary>
        /// 有价值的设备
        /// </summary>
        public static List<DataTreeItem> WorthDevices
        {
            get
            {
                // Built from GetEachDevice instead of the area search, so it has one root per
                // top-level tree entry, still tagged Device.
                if (worthdevices == null || worthdevices.Count == 0)
                {
                    worthdevices = LoadWorthDevices();
                }

                return worthdevices;
            }
        }

        /// <summary>
        /// 4G摄像头数据源
        /// </summary>
        public static List<DataTreeItem> FourGDevices
        {
            get
            {
                // Tagged FourGCamera over the same area roots.
                if (fourGdevices == null || fourGdevices.Count == 0)
                {
                    fourGdevices = Load4GDevices();
                }

                return fourGdevices;
            }
        }
        /// <summary>
        /// 人脸抓拍设备数据源
        /// </summary>
        public static List<DataTreeItem> FaceDevices
        {
            get
            {
                // Holds only top-level entries that have children; if none do, the list is empty
                // and is rebuilt on every read.
                if (facedevices == null || facedevices.Count == 0)
                {
                    facedevices = LoadFaceNvrDevices();
                }

                return facedevices;
            }
        }

        /// <summary>
        /// 清除树选中状态
        /// </summary>
        /// <param name="lstData"></param>
        public static void ClearCheckState(this List<DataTreeItem> lstData)
        {
            // Extension method: a null list is ignored; otherwise every node is unchecked
            // depth-first, descending through NodeChildren when HasChildren is set.
            if (lstData != null)
            {
                foreach (DataTreeItem item in lstData)
                {
                    item.IsChecked = false;

                    if (item.HasChildren)
                    {
                        ClearCheckState(item.NodeChildren);
                    }
                }
            }
        }
        /// <summary>
        /// 获取剩余设备
        /// </summary>
        /// <param name="item">数据项</param>
        /// <param name="treeType">来源类型</param>
        /// <returns></returns>
        public static List<DataTreeItem> GetItemChildrens(this DataTreeItem item, DataTreeType treeType)
        {
            // Returns the direct children of the node whose Id equals item.Id, searched in every
            // cached tree list that holds a root of treeType. With treeType Device both Devices
            // and WorthDevices qualify, and a non-empty result from whichever of them is visited
            // later replaces the earlier one.
            List<DataTreeItem> lstItem = null;

            // Gathers the values of the class's static List<DataTreeItem> properties through
            // ReflexHelper; a null result leaves lstItem null.
            List<List<DataTreeItem>> lstVMs = ReflexHelper.GetStaticPropertyValues<List<DataTreeItem>>(typeof(DataSourceCache));
            if (lstVMs != null)
            {
                foreach (var lstDatas in lstVMs)
                {
                    foreach (var dataItem in lstDatas)
                    {
                        // lstItem is replaced by a list's result only when that result has children
                        // or nothing is set yet, and stays null if no list holds a node of the
                        // requested type.
                        if (dataItem.DataTreeType != treeType)
                        {
                            continue;
                        }
                        // The search covers the whole list, not only dataItem, so a list with
                        // several roots of treeType runs the same search once per such root and
                        // gets the same result each time.
                        var lstFound = GetItemById(item.Id, lstDatas);
                        if (lstItem == null || lstFound.Count > 0)
                        {
                            lstItem = lstFound;
                        }
                    }
                }
            }

            return lstItem;
        }
        /// <summary>
        /// 根据ID获取树节点
        /// </summary>
        /// <param name="id">ID</param>
        /// <param name="lstTreeItems">树节点列表</param>
        /// <returns></returns>
        static List<DataTreeItem> GetItemById(string id, List<DataTreeItem> lstTreeItems)
        {
            // Returns a new list, empty when no node has the id or when the first matching node
            // has no children.
            List<DataTreeItem> lstData = new List<DataTreeItem>();

            bool hasFindChildren = false;

            GetChildren(id, lstTreeItems, lstData, ref hasFindChildren);

            return lstData;
        }
        /// <summary>
        /// 根据ID获取树节点
        /// </summary>
        /// <param name="id">ID</param>
        /// <param name="lstTreeItems">树结点列表</param>
        /// <param name="lstRetItems">返回列表</param>
        /// <param name="hasFindChildren">是否已找到子结点</param>
        static void GetChildren(string id, List<DataTreeItem> lstTreeItems, List<DataTreeItem> lstRetItems, ref bool hasFindChildren)
        {
            // Depth-first search over Children; the ref flag is shared by all recursion levels, so
            // once the first node with the id is found each enclosing loop stops at its next
            // iteration, and only that node's direct children are added, not its grandchildren.
            foreach (DataTreeItem item in lstTreeItems)
            {
                // Example: roots [R1 with child A (children X, Y), R2]; searching A's id recurses
                // from R1, adds X and Y, and R1's level then breaks at R2 without testing it.
                if (hasFindChildren)
                {
                    break;
                }

                if (item.Id == id)
                {
                    hasFindChildren = true;

                    lstRetItems.AddRange(item.Children);

                    break;
                }

                if (item.Children.Count > 0)
                {
                    GetChildren(id, item.Children, lstRetItems, ref hasFindChildren);
                }
            }
        }
        /// <summary>
        /// 查找指定节点
        /// </summary>
        /// <param name="lstData">数据源</param>
        /// <param name="id">指定原的ID</param>
        /// <returns></returns>
        public static DataTreeItem FindItem(this List<DataTreeItem> lstData, string id)
        {
            // Declared as null first so the lambda can call itself through the captured variable;
            // the search is pre-order depth-first and returns the first node whose Id equals id,
            // or null. It descends through Children without testing HasChildren.
            Func<List<DataTreeItem>, DataTreeItem> funcItem = null;
            funcItem = (lstItems) =>
            {
                foreach (DataTreeItem item in lstItems)
                {
                    if (item.Id == id)
                    {
                        return item;
                    }

                    DataTreeItem nextItem = funcItem(item.Children);
                    if (nextItem != null)
                    {
                        return nextItem;
                    }
                }

                return null;
            };

            return funcItem(lstData);
        }
        /// <summary>
        /// 查找指定节点集合，当综合编码或名称字串匹配任意结点，则返回该结点
        /// </summary>
        /// <param name="lstData">数据源</param>
        /// <param name="codeOrName">指定结点的编码或名称字符串</param>
        /// <returns></returns>
        public static List<DataTreeItem> FindItems(this List<DataTreeItem> lstData, string codeOrName)
        {
            // Results are in pre-order traversal order, with each matching node listed once.
            List<DataTreeItem> lstResult = new List<DataTreeItem>();

            FindItems(lstResult, lstData, codeOrName);

            return lstResult;
        }

        /// <summary>
        /// 查找指定树节点项目
        /// </summary>
        /// <param name="lstResult">结果集合</param>
        /// <param name="lstSource">查找来源</param>
        /// <param name="codeOrName">编码或名称</param>
        static void FindItems(List<DataTreeItem> lstResult, IEnumerable lstSource, string codeOrName)
        {
            // Takes IEnumerable so NodeChildren can be passed directly; foreach casts each element
            // to DataTreeItem.
            foreach (DataTreeItem item in lstSource)
            {
                // Id must match exactly, while the name test compares the unchanged term against
                // the upper- and lower-cased name: 'ab' and 'AB' both match a node named 'xAbc',
                // but 'Ab' matches neither form.
                if (item.Id == codeOrName
                    || item.Name.ToUpper().Contains(codeOrName)
                    || item.Name.ToLower().Contains(codeOrName)
                    )
                {
                    lstResult.Add(item);
                }

                // The cap of 20 is tested at each recursion level after that level's own match
                // test, so when a nested call returns at 20 the enclosing loop can still add its
                // next sibling before breaking.
                if (lstResult.Count >= 20)
                {
                    break;
                }

                // Descent happens after the node's own test, so a parent always comes before its
                // descendants in the result.
                if (item.HasChildren)
                {
                    FindItems(lstResult, item.NodeChildren, codeOrName);
                }
            }
        }


        /// <summary>
        /// 设置关联选中状态
        /// </summary>
        /// <param name="item"></param>
        /// <param name="IsSetParent">是否设置父节点，默认为true，不使用参数可以不改变父节点状态</param>
        public static void SetAssociatedCheckState(this DataTreeItem item, bool IsSetParent = true)
        {
            // Copies the item's current IsChecked to all descendants, then, unless IsSetParent is
            // false, updates its ancestors; the caller sets item.IsChecked to the new state before
            // calling.
            SetTreeChildrenCheckState(item.Children, item.IsChecked);
            if (IsSetParent)
            {
                SetTreeParentCheckState(item, item.IsChecked);
            }
        }

        /// <summary>
        /// 设置树节点子节点选中状态
        /// </summary>
        /// <param name="treeItems"></param>
        /// <param name="state"></param>
        static void SetTreeChildrenCheckState(List<DataTreeItem> treeItems, bool state)
        {
            // Null or empty child lists end the recursion; every descendant gets the same state
            // with no per-child test.
            if (treeItems != null && treeItems.Count > 0)
            {
                foreach (DataTreeItem item in treeItems)
                {
                    item.IsChecked = state;

                    SetTreeChildrenCheckState(item.Children, state);
                }
            }
        }

        /// <summary>
        /// 设置树节点父节点选中状态
        /// </summary>
        /// <param name="treeItem"></param>
        /// <param name="state"></param>
        static void SetTreeParentCheckState(DataTreeItem treeItem, bool state)
        {
            if (treeItem != null)
            {
                // Unchecking clears every ancestor up to the root without looking at siblings.
                if (!state)
                {
                    if (treeItem.Parent != null)
                    {
                        treeItem.Parent.IsChecked = state;

                        SetTreeParentCheckState(treeItem.Parent, state);
                    }
                }
                else
                {
                    if (treeItem.Parent != null)
                    {
                        // Checking sets the parent only when all of its children are checked; e.g.
                        // parent P with children A and B: checking A while B is unchecked leaves P
                        // alone, and checking B afterwards sets P.
                        bool hasChildChecked = true;
                        foreach (DataTreeItem item in treeItem.Parent.Children)
                        {
                            if (!item.IsChecked)
                            {
                                hasChildChecked = false;
                                break;
                            }
                        }

                        if (hasChildChecked)
                        {
                            treeItem.Parent.IsChecked = state;
                        }

                        // The walk goes on upward even when the parent stayed unchecked; the
                        // grandparent then sees an unchecked child and is left unchanged.
                        SetTreeParentCheckState(treeItem.Parent, state);
                    }
                }
            }
        }
        #endregion

        #region 根据数据源返回呈现数据

        /// <summary>
        /// 获取站点类型对应的站点名
        /// </summary>
        /// <param name="stationType">站点类型</param>
        /// <returns></returns>
        public static string GetStationTypeName(int stationType)
        {
            // The property loads the list when needed; ids are stored as strings, so stationType 3
            // is looked up as "3" and -1 finds the all entry; an unknown value returns an empty
            // string.
            if (StationTypes != null)
            {
                DataItem sItem = StationTypes.Find(item => item.Id == stationType.ToString());
                if (sItem != null)
                {
                    return sItem.Name;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// 获取告警级别对应的告警名称
        /// </summary>
        /// <param name="alarmLevel">告警级别</param>
        /// <returns></returns>
        public static string GetAlarmLevelName(int alarmLevel)
        {
            // Same lookup as GetStationTypeName, but an unknown level returns null rather than an
            // empty string.
            if (AlarmLevels != null)
            {
                DataItem sItem = AlarmLevels.Find(item => item.Id == alarmLevel.ToString());
                if (sItem != null)
                {
                    return sItem.Name;
                }
            }

            return null;
        }
        #endregion


        /// <summary>
        /// 返回第一个Catalog=city的节点
        /// </summary>
        /// <returns></returns>
        public static DataTreeItem GetFirstCity()
        {
            // Areas is null when no worth views are loaded, and the result is then null without a
            // search.
            var lstAreas = Areas;
            DataTreeItem ret = lstAreas == null ? null : FindFirstCity(lstAreas);
            return ret;
        }

        /// <summary>
        /// 返回第一个节点Catalog=city的子项
        /// </summary>
        /// <param name="lstDataItems"></param>
        /// <returns></returns>
        private static DataTreeItem FindFirstCity(IList<DataTreeItem> lstDataItems)
        {
            // Pre-order depth-first: a node is tested before its children, and a node whose
            // ObjSource is not an ObjMonitoredVM is skipped while its children are still searched.
            foreach (var item in lstDataItems)
            {

                ObjMonitoredVM objVM = item.ObjSource as ObjMonitoredVM;
                if (objVM != null)
                {
                    if (objVM.Model.Template.IsCity())
                    {
                        return item;
                    }
                }

                if (item.HasChildren)
                {
                    var retVM = FindFirstCity(item.Children);
                    if (retVM != null)
                    {
                        return retVM;
                    }
                }

            }
            return null;
        }

        #region 加载各数据源(非通用数据源)

        /// <summary>
        /// 加载告警级别数据
        /// </summary>
        /// <returns></returns>
        private static List<DataItem> LoadAlarmLevels()
        {
            // Fixed list: "-1" is the all entry and "1" to "4" the alarm levels, with display text
            // from IsFitLanguageService; the texts are fixed when the list loads, so new texts
            // need InitDataSourceCache.
            return new List<DataItem>()
                        {
                            new DataItem("-1", TelsaFen.Common.IsFitLanguageService.GetString("LNG_All")),
                            new DataItem("1",  TelsaFen.Common.IsFitLanguageService.GetString("LNG_PrimaryAlarm")),
                            new DataItem("2", TelsaFen.Common.IsFitLanguageService.GetString("LNG_SecondLevelAlarm")),
                            new DataItem("3", TelsaFen.Common.IsFitLanguageService.GetString("LNG_ThreeLevelAlarm")),
                            new DataItem("4", TelsaFen.Common.IsFitLanguageService.GetString("LNG_FourLevelAlarm")),
                        };
        }
        /// <summary>
        /// 加载告警类型
        /// </summary>
        /// <returns></returns>
        private static List<DataItem> LoadAlarmTypes()
        {
            var lstItems = new List<DataItem>();

            var lstTypes = GetAlarmTypes();
            if (lstTypes.Count > 0)
            {
                foreach (var at in lstTypes)
                {
                    // Each row becomes an item with its typeid as Id, its typeName as Name and the
                    // row itself as the source object.
                    lstItems.Add(new DataItem(at.typeid.ToString(), at.typeName, at));
                }
            }

            // Sorted by display name, so the order does not follow typeid; no rows give an empty
            // list.
            lstItems = lstItems.OrderBy(item => item.Name).ToList();

            return lstItems;
        }

        /// <summary>
        /// 获取告警类型
        /// </summary>
        /// <returns></returns>
        public static List<alarmTypes> GetAlarmTypes()
        {
            var lstAlarmTypes = new List<alarmTypes>();
            string sql = "select 1 ret";
            // The out argument replaces the initial text whatever the lookup finds, so the query
            // that runs is only the one stored under the key GetAlarmTypes; a null or empty value
            // returns the empty list without touching the database.
            SqlManager.Instance.SQLdefineCache.TryGetValue("GetAlarmTypes", out sql);

            if (!String.IsNullOrEmpty(sql))
            {
                lstAlarmTypes = SqliteOper.Instance.GetLstFromDB<alarmTypes>(sql);
            }

            return lstAlarmTypes;
        }

        /// <summary>
        /// 加载站点分级列表
        /// </summary>
        /// <returns></returns>
        private static List<DataItem> LoadStationTypes()
        {
            // Same shape as the alarm levels: "-1" for all, then station levels one to four.
            return new List<DataItem>()
                        {
                            new DataItem("-1", TelsaFen.Common.IsFitLanguageService.GetString("LNG_All")),
                            new DataItem("1",  TelsaFen.Common.IsFitLanguageService.GetString("LNG_OneLevelStation")),
                            new DataItem("2", TelsaFen.Common.IsFitLanguageService.GetString("LNG_TwoLevelStation")),
                            new DataItem("3", TelsaFen.Common.IsFitLanguageService.GetString("LNG_ThreeLevelStation")),
                            new DataItem("4", TelsaFen.Common.IsFitLanguageService.GetString("LNG_FourLevelStation")),
                        };
        }

        /// <summary>
        /// 加载设备类型
        /// </summary>
        /// <returns></returns>
        private static List<DataItem> LoadDevTypes()
        {
            // Returns null while no templates are registered, which the DevTypes property treats
            // as not loaded.
            if(TemplatesManager.Instance.Md5Templates.Count ==0)
            {
                return null;
            }

            List<DataItem> lstData = new List<DataItem>();
            lstData.Add(new DataItem("-1", TelsaFen.Common.IsFitLanguageService.GetString("LNG_All")));

            foreach (var objTemplate in TemplatesManager.Instance.Md5Templates.Values)
            {
                // Templates with no catalog, an unknown type or the organization type are left
                // out.
                if (String.IsNullOrEmpty(objTemplate.Catalog) || objTemplate.Type == TEMPLATETYPE.ENUNKNOWN || objTemplate.Type == TEMPLATETYPE.ORGANIZATION)
                {
                    continue;
                }

                // One entry per distinct Catalog, with the catalog as both Id and Name and the
                // first template seen as the source; e.g. catalogs A, A, B give the entries -1, A,
                // B.
                if (lstData.Find(item => item.Id == objTemplate.Catalog) == null)
                {
                    lstData.Add(new DataItem(objTemplate.Catalog, objTemplate.Catalog, objTemplate));
                }
            }
            return lstData;
        }

        /// <summary>
        /// 加载地区数据
        /// </summary>
        /// <returns></returns>
        private static List<DataTreeItem> LoadAreas()
        {
            // The guard checks ObjWorthViews while the nodes come from ObjTreeItems, so both must
            // be loaded for a non-null result.
            if (ObjCfgManager.Instance.ObjWorthViews == null || ObjCfgManager.Instance.ObjWorthViews.Count == 0)
            {
                return null;
            }

            List<DataTreeItem> lstData = new List<DataTreeItem>();

            var lstObjs = FindFirstArea(ObjCfgManager.Instance.ObjTreeItems);
            if (lstObjs != null)
            {
                foreach (var obj in lstObjs)
                {
                    // Each area object becomes a root with no parent, keeping the object as its
                    // source and tagged Area.
                    lstData.Add(new DataTreeItem(null, obj.Id, obj.Name, obj, DataTreeType.Area));
                }
            }

            return lstData;
        }

        /// <summary>
        /// 加载站点数据
        /// </summary>
        /// <returns></returns>
        private static List<DataTreeItem> LoadStations()
        {
            if (ObjCfgManager.Instance.ObjWorthViews == null || ObjCfgManager.Instance.ObjWorthViews.Count == 0)
            {
                return null;
            }

            List<DataTreeItem> lstData = new List<DataTreeItem>();

            var lstObjs = FindFirstArea(ObjCfgManager.Instance.ObjTreeItems);
            // FindFirstArea never returns null, so testing Count is enough here.
            if (lstObjs.Count > 0)
            {
                foreach (var obj in lstObjs)
                {
                    lstData.Add(new DataTreeItem(null, obj.Id, obj.Name, obj, DataTreeType.Station));
                }
            }

            return lstData;
        }

        /// <summary>
        /// 加载视频数据
        /// </summary>
        /// <returns></returns>
        private static List<DataTreeItem> LoadVideos()
        {
            if (ObjCfgManager.Instance.ObjWorthViews == null || ObjCfgManager.Instance.ObjWorthViews.Count == 0)
            {
                return null;
            }

            List<DataTreeItem> lstData = new List<DataTreeItem>();

            var lstObjs = FindFirstArea(ObjCfgManager.Instance.ObjTreeItems);
            if (lstObjs.Count > 0)
            {
                foreach (var obj in lstObjs)
                {
                    // Tagged Video, so GetItemChildrens selects this list only for that tree type.
                    lstData.Add(new DataTreeItem(null, obj.Id, obj.Name, obj, DataTreeType.Video));
                }
            }

            return lstData;
        }

        /// <summary>
        /// 加载电源数据
        /// </summary>
        /// <returns></returns>
        private static List<DataTreeItem> LoadBatteries()
        {
            // Built like LoadAreas over the same area roots, tagged Power.
            if (ObjCfgManager.Instance.ObjWorthViews == null || ObjCfgManager.Instance.ObjWorthViews.Count == 0)
            {
                return null;
            }

            List<DataTreeItem> lstData = new List<DataTreeItem>();

            var lstObjs = FindFirstArea(ObjCfgManager.Instance.ObjTreeItems);
            if (lstObjs.Count > 0)
            {
                foreach (var obj in lstObjs)
                {
                    lstData.Add(new DataTreeItem(null, obj.Id, obj.Name, obj, DataTreeType.Power));
                }
            }

            return lstData;
        }

        /// <summary>
        /// 加载设备数据
        /// </summary>
        /// <returns></returns>
        private static List<DataTreeItem> LoadDevices()
        {
            if (ObjCfgManager.Instance.ObjWorthViews == null || ObjCfgManager.Instance.ObjWorthViews.Count == 0)
            {
                return null;
            }

            List<DataTreeItem> lstData = new List<DataTreeItem>();

            var lstObjs = FindFirstArea(ObjCfgManager.Instance.ObjTreeItems);
            if (lstObjs.Count > 0)
            {
                foreach (var obj in lstObjs)
                {
                    lstData.Add(new DataTreeItem(null, obj.Id, obj.Name, obj, DataTreeType.Device));
                }
            }

            return lstData;
        }

        /// <summary>
        /// 加载有价值的设备
        /// </summary>
        /// <returns></returns>
        private static List<DataTreeItem> LoadWorthDevices()
        {
            if (ObjCfgManager.Instance.ObjWorthViews == null || ObjCfgManager.Instance.ObjWorthViews.Count == 0)
            {
                return null;
            }

            List<DataTreeItem> lstData = new List<DataTreeItem>();

            // Takes the object of every top-level tree entry, with no filtering by template kind.
            var lstObjs = GetEachDevice(ObjCfgManager.Instance.ObjTreeItems);
            if (lstObjs.Count > 0)
            {
                foreach (var obj in lstObjs)
                {
                    lstData.Add(new DataTreeItem(null, obj.Id, obj.Name, obj, DataTreeType.Device));
                }
            }

            return lstData;
        }

        /// <summary>
        /// 获取星形结构树的每个节点
        /// </summary>
        /// <param name="lstObjTree"></param>
        /// <returns></returns>
        static public List<ObjMonitoredVM> GetEachDevice(IList<ObjMonitoredTree> lstObjTree)
        {
            // Returns one object per top-level tree entry in the same order and does not descend
            // into children.
            List<ObjMonitoredVM> retlst = new List<ObjMonitoredVM>();
            foreach (var objtree in lstObjTree)
            {
                retlst.Add(objtree.MonitoredVM);
            }
            return retlst;
        }

        /// <summary>
        /// 加载4G摄像头数据
        /// </summary>
        /// <returns></returns>
        private static List<DataTreeItem> Load4GDevices()
        {
            if (ObjCfgManager.Instance.ObjWorthViews == null || ObjCfgManager.Instance.ObjWorthViews.Count == 0)
            {
                return null;
            }

            List<DataTreeItem> lstData = new List<DataTreeItem>();

            var lstObjs = FindFirstArea(ObjCfgManager.Instance.ObjTreeItems);
            if (lstObjs.Count > 0)
            {
                foreach (var obj in lstObjs)
                {
                    // Same area roots as LoadAreas, tagged FourGCamera.
                    lstData.Add(new DataTreeItem(null, obj.Id, obj.Name, obj, DataTreeType.FourGCamera));
                }
            }

            return lstData;
        }
        /// <summary>
        /// 加载抓拍设备数据
        /// </summary>
        /// <returns></returns>
        private static List<DataTreeItem> LoadFaceNvrDevices()
        {
            if (ObjCfgManager.Instance.ObjWorthViews == null || ObjCfgManager.Instance.ObjWorthViews.Count == 0)
            {
                return null;
            }

            List<DataTreeItem> lstData = new List<DataTreeItem>();

            // Starts from every top-level entry like LoadWorthDevices, then prunes the roots
            // below.
            var lstObjs = GetEachDevice(ObjCfgManager.Instance.ObjTreeItems);
            if (lstObjs.Count > 0)
            {
                foreach (var obj in lstObjs)
                {
                    lstData.Add(new DataTreeItem(null, obj.Id, obj.Name, obj, DataTreeType.FaceNvr));
                }
            }
            if (lstData.Count > 0)
            {
                // Removes roots whose Children list is empty; i-- keeps the index on the element
                // that shifted into the removed slot. Example: [A without children, B with
                // children]: A is removed at i = 0, i becomes -1 and then 0, and B is tested and
                // kept.
                for (int i = 0; i < lstData.Count; i++)
                {
                    var dr = lstData[i];
                    if (!(dr.Children.Count > 0))
                    {
                        lstData.Remove(dr);
                        i--;
                    }
                }
            }

            return lstData;
        }
        /// <summary>
        /// 加载FSU数据
        /// </summary>
        /// <returns></returns>
        private static List<DataTreeItem> LoadFSUs()
        {
            // Same construction as LoadAreas over the area roots, tagged FSU.
            if (ObjCfgManager.Instance.ObjWorthViews == null || ObjCfgManager.Instance.ObjWorthViews.Count == 0)
            {
                return null;
            }

            List<DataTreeItem> lstData = new List<DataTreeItem>();

            var lstObjs = FindFirstArea(ObjCfgManager.Instance.ObjTreeItems);
            if (lstObjs.Count > 0)
            {
                foreach (var obj in lstObjs)
                {
                    lstData.Add(new DataTreeItem(null, obj.Id, obj.Name, obj, DataTreeType.FSU));
                }
            }

            return lstData;
        }

        /// <summary>
        /// 寻找第一个省、市、区县、站点
        /// </summary>
        /// <param name="lstObjTree"></param>
        /// <returns></returns>
        public static List<ObjMonitoredVM> FindFirstArea(IList<ObjMonitoredTree> lstObjTree)
        {
            // Seeds the search with the object of each top-level tree entry and returns the area
            // objects in the order they are found.
            List<ObjMonitoredVM> lstAreaObj = new List<ObjMonitoredVM>();

            List<ObjMonitoredVM> lstFirstAreaObjs = new List<ObjMonitoredVM>();
            foreach (var objTree in lstObjTree)
            {
                lstFirstAreaObjs.Add(objTree.MonitoredVM);
            }
            FindFirstLevelArea(lstFirstAreaObjs, lstAreaObj);

            return lstAreaObj;
        }
        /// <summary>
        /// 寻找顶级节点
        /// </summary>
        /// <param name="lstObjVM"></param>
        /// <param name="lstFirstAreaObjs"></param>
        private static void FindFirstLevelArea(IList<ObjMonitoredVM> lstObjVM, List<ObjMonitoredVM> lstFirstAreaObjs)
        {
            // IsFind is set once per call and never reset, so after the first match at a level,
            // later non-matching siblings are not descended into while earlier ones were, and
            // matched nodes are never descended into. E.g. at a level [X with no area template but
            // with children, province P, Y]: X's subtree is searched, P is added and Y is skipped.
            bool IsFind = false;
            foreach (var objVM in lstObjVM)
            {
                // A node counts as an area when its template is a country, province, city,
                // district or station, or its Catalog is AREA in any letter case.
                if (objVM.Model.Template.IsCountry()
                    || objVM.Model.Template.IsProvince()
                    || objVM.Model.Template.IsCity()
                    || objVM.Model.Template.IsDistrict()
                    || objVM.Model.Template.IsStation()
                    || objVM.Model.Template.Catalog.ToUpper() == "AREA")
                {
                    IsFind = true;
                    lstFirstAreaObjs.Add(objVM);
                }

                if (!IsFind)
                {
                    if (objVM.Children.Count > 0)
                    {
                        FindFirstLevelArea(objVM.Children, lstFirstAreaObjs);
                    }

                }

            }
        }

        #endregion

    }

}
