/*
 * Holds the display labels for the six area levels, from country down to station, as XML
 * attributes. ConfigDef fills an instance with defaults and overrides them from the catlog XML
 * file.
 */
using TelsaFen.Common;

namespace IsFitDomain.Config
{
    /// <summary>
    /// 编目配置，当前只有区域划分语义
    /// </summary>
    [XmlNode("IsFitCatlogAreaConfig", "CatlogAreaConfig")]
    public class CatlogAreaConfig
    {

        [XmlAttribute]
        public string Id
        {
            // The Id is constant and read-only, so every instance serializes the same key.
            get
            {
                return "CatlogAreaConfig";
            }
        }

        [XmlAttribute]
        public string Country
        {
            get;
            set;
        }

        [XmlAttribute]
        public string Province
        {
            get;
            set;
        }
        [XmlAttribute]
        public string City
        {
            get;
            set;
        }
        [XmlAttribute]
        public string District
        {
            get;
            set;
        }
        [XmlAttribute]
        public string MachineRoom
        {
            get;
            set;
        }
        [XmlAttribute]
        public string Station
        {
            get;
            set;
        }
    }

}
