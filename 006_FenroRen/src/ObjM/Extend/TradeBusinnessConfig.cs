/*
 * Holds the default and priority business names kept in an XML node, which the XmlNode attribute
 * marks with the names GarnoViaBusinnessConfig and BusinnessConfig.
 */
#region system


#endregion

#region thirdty

using TelsaFen.Common;
using ICSharpCode.Core;
#endregion

#region business

using GARNOVIA.Common;
#endregion

namespace FenroRen.ObjM.Extend
{
    [XmlNode("GarnoViaBusinnessConfig", "BusinnessConfig")]
    public class TradeBusinnessConfig
    {

        [XmlAttribute]
        public string DefaultBusinness { get; set; }
        [XmlAttribute]
        public string PriorityBusinness { get; set; }

        /// <summary>
        /// Id is read-only and is always the fixed text TradeBusinnessConfig.
        /// </summary>
        [XmlAttribute]
        public string Id
        {
            get
            {
                return("TradeBusinnessConfig");
            }
        }
    }
}
