/*
 * Builds a scene tree once, on the first read of DataTreeItems. It walks the cached area tree
 * depth-first and queries the server for each area's scenes. It then hangs every scene under the
 * scene whose sceneid matches its parentid. A scene with no such parent, or one that names itself
 * as parent, becomes a root wrapped in a SceneTree.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using FenroRen.Cache;

namespace EasyBusiness
{
    /// <summary>
    /// 场景树：各区域的场景（SceneCmd.GetAllScenes）按 parentid 挂到父场景的 ChildScenes 下，
    /// 第一次读取时从服务器取
    /// </summary>
    public class SceneTreeHelper
    {
        private static SceneTreeHelper instance;
        private List<SceneTree> dataTreeItems;

        public static SceneTreeHelper Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new SceneTreeHelper();
                }
                return instance;
            }
        }

        /// <summary>
        /// 顶层场景的树节点
        /// </summary>
        public List<SceneTree> DataTreeItems
        {
            // Loaded once and cached, so scenes added on the server later are not picked up by
            // this instance.
            get
            {
                if (dataTreeItems == null)
                {
                    dataTreeItems = Load();
                }
                return dataTreeItems;
            }
        }

        private static List<SceneTree> Load()
        {
            List<Scene> scenes = new List<Scene>();
            AddScenes(DataSourceCache.Areas, new SceneCmd(), scenes);
            Dictionary<int, Scene> byId = new Dictionary<int, Scene>();
            foreach (Scene scene in scenes)
            {
                // Duplicate sceneids overwrite each other here, so children attach to the last
                // scene read with that id.
                byId[scene.sceneid] = scene;
            }
            List<SceneTree> roots = new List<SceneTree>();
            foreach (Scene scene in scenes)
            {
                Scene parent;
                // The self-check stops a scene whose parentid equals its own sceneid from being
                // added to its own ChildScenes.
                if (byId.TryGetValue(scene.parentid, out parent) && parent != scene)
                {
                    parent.ChildScenes.Add(scene);
                }
                else
                {
                    roots.Add(new SceneTree(scene) { Name = scene.scenename });
                }
            }
            return roots;
        }

        private static void AddScenes(IList<DataTreeItem> areas, SceneCmd cmd, List<Scene> scenes)
        {
            if (areas == null)
            {
                return;
            }
            foreach (DataTreeItem area in areas)
            {
                // Result blocks until each query finishes. One query runs per area, nested areas
                // included.
                ObservableCollection<Scene> found = cmd.GetAllScenes(area.Id).Result as ObservableCollection<Scene>;
                if (found != null)
                {
                    scenes.AddRange(found);
                }
                AddScenes(area.Children, cmd, scenes);
            }
        }
    }
}
