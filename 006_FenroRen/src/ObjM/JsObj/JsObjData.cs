using IsFitDomain;
using System;

namespace FenroRen.ObjM.JsObj
{
    /// <summary>
    /// 界面数据类型
    /// </summary>
    public class JsObjData
    {
        /// <summary>
        /// 数据点唯一标识
        /// </summary>
        public int id { get; set; }
        /// <summary>
        /// 设备Id
        /// </summary>
        public int objId { get; set; }
        /// <summary>
        /// 数据类型Id
        /// </summary>
        public int meteId { get; set; }
        /// <summary>
        /// 数据点值
        /// </summary>
        public string value { get; set; }
        /// <summary>
        /// 数值的上报时间
        /// </summary>
        public DateTime reportTime { get; set; }
        /// <summary>
        /// 插入时间
        /// </summary>
        public DateTime insertTime { get; set; }
        /// <summary>
        /// 是否有效
        /// </summary>
        public int validate { get; set; }
    }
}
