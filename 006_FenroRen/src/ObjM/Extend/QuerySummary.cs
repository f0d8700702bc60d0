/*
 * Fetches a summary for a monitored object with a GET on summary/ followed by the model id,
 * sending no body and returning null without a request when no object is given.
 */
#region using system library


#region import system namespace


#endregion

#region import thirdty namespace


#endregion

#region import business namespace

using FenroRen.ObjM.VM;
using FenroRen.ObjM.JsObj;
using FenroRen.ObjM.Model;
using FenroRen.ObjM.Manager;

using GARNOVIA.Common;
#endregion

#region import common namespace

#endregion


#endregion

namespace FenroRen.ObjM.Extend
{
    public static class QuerySummary
    {
        public static JsSummary QuerySummaryInfo(this ObjMonitoredVM obj)
        {
            if(obj != null)
            {
                return ObjCfgManager.Instance.GetProtocol<object, JsSummary>("summary/" + obj.Model.Id, null);
            }
            return null;

        }
    }
}
