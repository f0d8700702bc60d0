/*
 * Holds the display labels for the gateway device kinds as XML attributes. ConfigDef fills an
 * instance with defaults and overrides them from the catlog XML file.
 */
using TelsaFen.Common;

namespace IsFitDomain.Config
{
    [XmlNode("IsFitCatlogGatewayConfig","CatlogGatewayConfig")]
    public class CatlogGatewayConfig
    {
        [XmlAttribute]
        public string Id
        {
            // The Id is constant and read-only, so every instance has the same key.
            get
            {
                return "CatlogGatewayConfig";
            }
        }

        [XmlAttribute]
        public string FSU
        {
            get;
            set;
        }
        [XmlAttribute]
        public string PE_FSU
        {
            get;
            set;
        }
        [XmlAttribute]
        public string NVR
        {
            get;
            set;
        }

        [XmlAttribute]
        public string DomeCameras
        {
            get;
            set;
        }
        [XmlAttribute]
        public string GunCameras
        {
            get;
            set;
        }
 
    }
}
