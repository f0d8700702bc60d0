/*
 * Query input and output for recordings. A time window, where an empty time means no limit, goes
 * in. A playback address and the matching files come back.
 */
using System.Collections.Generic;

namespace FenroRen.ObjM.JsObj
{
    /// <summary>
    /// 录像查询条件，时间为空表示不限
    /// </summary>
    public class JsFileQueryCondition
    {
        public string beginTime { get; set; }

        public string endTime { get; set; }
    }

    /// <summary>
    /// 录像查询结果：回放地址和录像文件
    /// </summary>
    public class JsFileQueryResult
    {
        public string rtsp { get; set; }

        /// <summary>
        /// 回放地址需要转换时为 true
        /// </summary>
        public bool needTranslate { get; set; }

        /// <summary>
        /// A newly created result starts with an empty list rather than null.
        /// </summary>
        public List<JsFileInfo> files { get; set; } = new List<JsFileInfo>();
    }

    /// <summary>
    /// 一个录像文件
    /// </summary>
    public class JsFileInfo
    {
        public string fileName { get; set; }

        public string beginTime { get; set; }

        public string endTime { get; set; }
    }
}
