/*
 * Fetches picture records from the server for a time range, either per camera and preset or per
 * mete. Both queries send a QueryCondition whose times are text in yyyy-MM-dd HH:mm:ss form
 * through ObjCfgManager.GetProtocol, and the typed wrappers fix the result element to JsPic.
 */
#region using system library


#region import system namespace

using System;
using System.Collections.Generic;

#endregion

#region import thirdty namespace

using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
#endregion

#region import business namespace

using FenroRen.ObjM.VM;
using FenroRen.ObjM.JsObj;
using FenroRen.ObjM.Model;
using FenroRen.ObjM.Manager;

using GARNOVIA.Common;
#endregion

#region import common namespace

using TelsaFen.Common;
#endregion


#endregion
namespace FenroRen.ObjM.Extend
{
    public static class QueryPic
    {
        #region QueryPic
        /// <summary>
        /// Request body: both times use a 24-hour clock with no time zone, so 2:05 pm becomes
        /// 14:05:00.
        /// </summary>
        private class QueryCondition
        {
            public string beginTime;
            public string endTime;
        }
        public static List<T> QueryPicByCameraEx<T>(this ObjMonitoredVM obj, DateTime beginTimeSet, DateTime endTimeSet, int preset)
        {
            // A camera without a stream mete gets null rather than an empty list, and no request
            // is made.
            if(obj.HasStreamMete)
            {
                QueryCondition condition = new QueryCondition();
                condition.beginTime = beginTimeSet.ToString("yyyy-MM-dd HH:mm:ss");
                condition.endTime = endTimeSet.ToString("yyyy-MM-dd HH:mm:ss");
                // The preset number is part of the path, e.g. object id 7 and preset 3 give
                // /records/picdic/7/3.
                return ObjCfgManager.Instance.GetProtocol<QueryCondition, List<T>>("/records/picdic/" + obj.Id + "/" + preset.ToString(), condition);
            }
            return null;
        }
        public static List<JsPic> QueryPicByCamera(this ObjMonitoredVM obj,  DateTime beginTimeSet, DateTime endTimeSet, int preset)
        {
            return QueryPicByCameraEx<JsPic>(obj, beginTimeSet, endTimeSet, preset);
        }

        public static List<T> QueryPicByVideoRelationEx<T>(this VMObjBase<MeteInstance> mete, DateTime beginTimeSet, DateTime endTimeSet, int preset)
        {            
            QueryCondition condition = new QueryCondition();
            condition.beginTime = beginTimeSet.ToString("yyyy-MM-dd HH:mm:ss");
            condition.endTime = endTimeSet.ToString("yyyy-MM-dd HH:mm:ss");
            // The path uses only the object id and the mete id, e.g. /records/pic/7/12 for object
            // 7 and mete 12; preset does not reach the request.
            return ObjCfgManager.Instance.GetProtocol<QueryCondition, List<T>>("/records/pic/" + mete.Model.Obj.Id + "/" + mete.Model.Id, condition);
        }
        public static List<JsPic> QueryPicByVideoRelation(this VMObjBase<MeteInstance> mete, DateTime beginTimeSet, DateTime endTimeSet, int preset)
        {
            return QueryPicByVideoRelationEx<JsPic>(mete, beginTimeSet, endTimeSet, preset);
        }

        #endregion
    }
}
