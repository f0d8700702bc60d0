/*
 * Scene records as exchanged through Newtonsoft.Json. Only the ids, name, type, contentid and the
 * cameras string are serialized; the parsed SceneCameras, the child list and Tag are ignored.
 * SceneCameras wraps a Preset collection. PresetPostion has the same four fields as Preset, but
 * with objId as a string.
 */
using Newtonsoft.Json;
using System.Collections.ObjectModel;

namespace EasyBusiness
{
    public class Scene 
    {
        private ObservableCollection<Scene> m_ChildScenes;
        /// <summary>
        /// 预置点  数据类型为json字符串
        /// </summary>
        public string cameras { get; set; }
        /// <summary>
        /// 通过cameras可以得到的结构体，序列化以后就是cameras
        /// </summary>
        [JsonIgnore]
        public SceneCameras SceneCameras { get; set; }
        /// <summary>
        /// 子级列表
        /// </summary>
        [JsonIgnore]
        public ObservableCollection<Scene> ChildScenes
        {
            get
            {
                // Created on first read, so tree-building code such as SceneTree can iterate it
                // without a null check.
                if (m_ChildScenes == null)
                {
                    m_ChildScenes = new ObservableCollection<Scene>();
                }
                return m_ChildScenes;
            }
            set
            {
                // Assigning null is allowed; the next read then returns a new empty collection,
                // never null.
                if (m_ChildScenes != value)
                {
                    m_ChildScenes = value;
                }
            }
        }
        /// <summary>
        ///父级场景ID
        /// </summary>
        public int parentid { get; set; }
        /// <summary>
        ///AreaID
        /// </summary>
        public int areaid { get; set; }
        /// <summary>
        /// 场景ID-主键
        /// </summary>
        public int sceneid { get; set; }
        /// <summary>
        /// 场景名字
        /// </summary>
        public string scenename { get; set; }
        /// <summary>
        /// 场景类型
        /// ----1预览--2轮训--3绑定报警
        /// </summary>
        public int scenetype { get; set; }
        [JsonIgnore]
        public object Tag { get; set; }
        public int contentid { get; set; }
    }
    public class SceneCameras
    {
        public ObservableCollection<Preset> cameras { get; set; }
    }
    /// <summary>
    /// Unlike Preset, objId here is a string and there is no child list or ignored UI state.
    /// </summary>
    public class PresetPostion
    {
        public string name { get; set; }
        public string objId { get; set; }
        public string presetid { get; set; }
        public string token { get; set; }
    }
}
