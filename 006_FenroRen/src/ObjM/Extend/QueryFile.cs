/*
 * Lets a mete view model ask for video recordings between two times by handing the query to
 * VideoChannel.QueryVideoRecord and returning its result unchanged.
 */
#region using system library


#region import system namespace

using System;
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
    public static class QueryFile
    {
        public static JsFileQueryResult QueryVideoRecord(this VMObjBase<MeteInstance> mete, DateTime beginTime, DateTime endTime)
        {
            return VideoChannel.QueryVideoRecord(mete, beginTime, endTime);
        }        
    }    
}
