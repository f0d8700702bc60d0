/*
 * Holds one preset position: its name, preset code, token and owning object id. Name, presetid and
 * token start as empty strings rather than null. IsChecked, Tag and ChildPreset carry JsonIgnore,
 * so Newtonsoft.Json leaves them out.
 */
using Newtonsoft.Json;
using System.Collections.ObjectModel;


namespace EasyBusiness
{
    public class Preset 
    {
        private ObservableCollection<Preset> m_ChildPreset; 
        private string m_name = string.Empty;//预置位名
        private string m_presetid = string.Empty;//预置位编码
        private string m_token = string.Empty;//视频编码
        public string name { get { return m_name; } set { m_name = value; } }
        public int objId { get; set; }
        public string presetid { get { return m_presetid; } set { m_presetid = value; } }
        public string token { get { return m_token; } set { m_token = value; } }
        /// <summary>
        /// 是否选中
        /// </summary>
        [JsonIgnore]
        public bool IsChecked { get; set; }
        [JsonIgnore]
        public object Tag { get; set; }
        [JsonIgnore]
        public ObservableCollection<Preset> ChildPreset
        {
            get
            {
                // The child list is created on first read, so callers can add to it without
                // checking for null.
                if (m_ChildPreset == null)
                {
                    m_ChildPreset = new ObservableCollection<Preset>();
                }
                return m_ChildPreset;
            }
            set
            {
                // Assigning null lets the next read create a fresh empty list.
                if (m_ChildPreset != value)
                {
                    m_ChildPreset = value;
                }
            }
        }

    }
}
