using FenroRen.ObjM.JsObj;

namespace FenroRen.ObjM.Manager
{
    /// <summary>
    /// 对象动作类
    /// </summary>
    public class ObjReDict
    {
        /// <summary>
        /// 窗体的Uri
        /// </summary>
        public string uri { get; set; }

        /// <summary>
        /// Html要显示的对象的Id
        /// </summary>
        public string objId { get; set; }

        /// <summary>
        /// Redirect details for the target; null until assigned.
        /// </summary>
        public RedirectInfo Dict { get; set; }
    }
}
