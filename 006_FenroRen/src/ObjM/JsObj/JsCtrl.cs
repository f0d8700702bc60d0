/*
 * Plain data for one measuring-point control command: target object and point, command and action,
 * parameters, and the issuing user.
 */
using System.Collections.Generic;

namespace FenroRen.ObjM.JsObj
{
    /// <summary>
    /// 测点控制命令
    /// </summary>
    public class JsCtrl
    {
        public string objId { get; set; }

        public string meteId { get; set; }

        public string aliasMeteName { get; set; }

        public string cmdName { get; set; }

        public string action { get; set; }

        /// <summary>
        /// The @ prefix lets the C# keyword params be used as the property name.
        /// </summary>
        public List<KeyValue> @params { get; set; }

        public int ctrType { get; set; }

        public string userId { get; set; }

        public string userName { get; set; }
    }
}
