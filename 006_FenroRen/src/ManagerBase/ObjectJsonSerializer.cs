/*
 * Subclasses the Newtonsoft.Json serializer and overrides DateFormatString, passing every get and
 * set straight through to the base property.
 */
using System;
using Newtonsoft.Json;

namespace FenroRen.ManagerBase
{
    public class ObjectJsonSerializer : JsonSerializer
    {
        public override String DateFormatString
        {
            get
            {
                return base.DateFormatString;
            }
            set
            {
                base.DateFormatString = value;
            }
        }
    }
}
