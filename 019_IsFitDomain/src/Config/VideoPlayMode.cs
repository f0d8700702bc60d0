/*
 * Stores the remembered play mode for one object as an XML record. Its Id mirrors ObjId, so each
 * object has one record key.
 */
using TelsaFen.Common;

namespace IsFitDomain.Config
{
    /// <summary>
    /// 浏览页面播放模式配置
    /// </summary>
    [XmlNode("IsFitVideoPlayModeConfig", "VideoPlayMode")]
    public class VideoPlayMode
    {

        [XmlAttribute]
        public string Id
        {
            get
            {
                // Id is read-only and mirrors ObjId.
                return ObjId;
            }
        }


        [XmlAttribute]
        public string ObjId
        {
            get;
            set;
        }

        [XmlAttribute]
        public int Mode
        {
            get;
            set;
        }

    }
}
