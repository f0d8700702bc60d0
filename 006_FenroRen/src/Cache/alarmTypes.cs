/*
 * Pairs an alarm type id with its name, each exposed as a read-write property over its own field.
 */
namespace FenroRen.Cache
{
    public class alarmTypes
    {
        /// <summary>
        /// 告警类型
        /// </summary>
        private int _typeid;
        /// <summary>
        /// 告警类型名称
        /// </summary>
        private string _typeName;

        public int typeid { get { return _typeid; } set { _typeid = value; } }
        public string typeName { get { return _typeName; } set { _typeName = value; } }
    }
}
