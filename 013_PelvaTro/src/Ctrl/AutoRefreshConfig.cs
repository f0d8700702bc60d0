/*
 * Holds one auto-refresh setting as XML attributes: an Id key naming the owning control, whether
 * auto refresh is on, and the interval in seconds.
 */
using TelsaFen.Common;

namespace PelvaTro.Ctrl
{
    [XmlNodeAttribute("AutoRefreshConfig", "RefreshTimeConfig")]
    public class AutoRefreshConfig
    {
        private string id = string.Empty;
        [XmlAttribute]
        public string Id
        {
            get { return id; }
            set { id = value; }
        }

        [XmlAttribute]
        public bool IsAuto { get; set; }

        [XmlAttribute]
        public int Seconds { get; set; }


        public AutoRefreshConfig()
        { }

        public AutoRefreshConfig(string id)
        {
            Id = id;
        }
    }
}
