/*
 * Byte-sized enumeration with two system message kinds, Message and Connect.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace TelsaFen.Common
{
    public enum SystemMsgType : byte
    {
        Message = 1,
        Connect = 2
    }

}
