/*
 * JSON model holding main, sub and third strings; third carries JsonIgnore, so Newtonsoft.Json
 * neither writes nor reads it.
 */
using Newtonsoft.Json;

namespace FenroRen.Template.Model
{
    public class StreamType
    {
        private string _main;
        public string main
        {
            get { return _main; }
            set { _main = value; }
        }

        private string _sub;
        public string sub
        {
            get { return _sub; }
            set { _sub = value; }
        }

        private string _third;
        [JsonIgnore]
        public string third
        {
            get { return _third; }
            set { _third = value; }
        }

    }
}
