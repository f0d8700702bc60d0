/*
 * Wraps a JsSummary in the shared VMObjBase view-model base without adding members.
 */
using FenroRen.ObjM.JsObj;
using GARNOVIA.Common;

namespace FenroRen.ObjM.VM
{
    /// <summary>
    /// 当前对象的概要信息
    /// </summary>
    public class SummaryVM : VMObjBase<JsSummary>
    {
        public SummaryVM(JsSummary summary)
            : base(summary)
        {
        }
    }
}
