/*
 * Holds a name and a string value as a plain pair, with no checks.
 */
namespace DorreVo.Model.ParamType
{
    public class FSUInfo
    {
        private string evValue;
        private string euName;

        public string Name
        {
            get { return euName; }
            set { euName = value; }
        }

        public string value
        {
            get { return evValue; }
            // Here value means the setter parameter, not this property.
            set { evValue = value; }
        }

    }
}
