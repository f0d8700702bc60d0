/*
 * Holds the display labels for the three server kinds as XML attributes. ConfigDef fills an
 * instance with defaults and overrides them from the catlog XML file.
 */
using TelsaFen.Common;

namespace IsFitDomain.Config
{
    [XmlNode("IsFitCatlogServerConfig", "CatlogServerConfig")]
    public class CatlogServerConfig
    {

        [XmlAttribute]
        public string Id
        {
            get
            {
                return "CatlogServerConfig";
            }
        }

        [XmlAttribute]
        public string MediaServer
        {
            get;
            set;
        }
        [XmlAttribute]
        public string BusinessServer
        {
            get;
            set;
        }
        [XmlAttribute]
        public string ConnectServer
        {
            get;
            set;
        }

    }
}
