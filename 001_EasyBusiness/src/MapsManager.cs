/*
 * Lazily created singleton holding two kinds of saved map, both read from user parameters when
 * Instance is first used. A lookup by tree node id searches the flat maps before the scene maps.
 * The two lists are public and mutable.
 */
using System.Collections.Generic;
using FenroRen.User.Mananager;

namespace EasyBusiness
{
    /// <summary>
    /// 已保存的地图：设备平面图（用户参数 "FlatMaps"）和区域场景图（"SceneMaps"），
    /// 第一次使用时从本地库读出；ItemMap.SetMemento 保存后把新地图加入这里
    /// </summary>
    public class MapsManager
    {
        private static MapsManager instance;

        public static MapsManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new MapsManager();
                }
                return instance;
            }
        }

        private MapsManager()
        {
            SubItemMaps = Load<SubItemMap>("FlatMaps");
            SceneItemMaps = Load<SceneItemMap>("SceneMaps");
        }

        public List<SubItemMap> SubItemMaps { get; private set; }

        public List<SceneItemMap> SceneItemMaps { get; private set; }

        /// <summary>
        /// 树节点 id 的已保存地图（平面图或场景图），没有为 null
        /// </summary>
        public ItemMap FindSubItemMap(string id)
        {
            // Flat maps come first, so if a node id has both kinds of map, the scene map is never
            // returned.
            ItemMap map = SubItemMaps.Find(m => m.DataTreeItemID == id);
            return map ?? SceneItemMaps.Find(m => m.DataTreeItemID == id);
        }

        /// <summary>
        /// 读出一种地图；参数的实例 id 成为地图的 id，再保存时是修改而不是新增
        /// </summary>
        private static List<T> Load<T>(string type) where T : ItemMap
        {
            List<T> maps = new List<T>();
            List<string> ids = new List<string>();
            // Fills maps and ids in step; the loop below relies on ids[i] belonging to maps[i].
            UserManager.Instance.QueryUserParams<T>(type, maps, ids);
            for (int i = 0; i < maps.Count; i++)
            {
                // The stored instance id is set before Init runs on each map.
                maps[i].id = ids[i];
                maps[i].Init();
            }
            return maps;
        }
    }
}
