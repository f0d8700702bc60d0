/*
 * Client for the inspection REST endpoints, built on ManagerRemote, whose AddProtocol,
 * EditProtocol, DeleteProtocol and GetProtocol helpers do the transport. Each call builds a
 * relative URL from fixed segments plus ids or query values inserted verbatim. Edit and delete
 * calls, and two of the four add calls, turn the service's string reply into a bool by exact
 * comparison with "Success". Read calls return a RequestResult that pairs the decoded collection
 * with NetErr, read right after the request.
 */
using System.Collections.Generic;
using FenroRen.ManagerBase;
using TELSAFEN.JSONRPC;
using FenroRen;
using System.Collections.ObjectModel;
namespace EasyBusiness
{
    public class RouteCmd : ManagerRemote
    {
        /// <summary>
        /// 添加巡检内容
        /// </summary>
        /// <param name="para"></param>
        public List<int> PostInspectionContent(InspectionContent para)
        {
            // Unlike the edit call, there is no Success check here: the decoded List<int> is
            // returned as is, so callers inspect it themselves.
            return AddProtocol<InspectionContent, List<int>>("inspection/content/", para, null, null, null,"");
        }

        /// <summary>
        /// 修改巡检内容
        /// </summary>
        /// <param name="st"></param>
        public bool PutInspectionContent(InspectionContent st)
        { 
             // The id goes into the URL path, for example id 12 gives inspection/content/12, and
             // the whole object is sent as the body.
             string  data = EditProtocol<InspectionContent,  string>("inspection/content/"+st.id, st, null, null, null);
             // Exact, case-sensitive match: a null reply or any other text, including different
             // casing, yields false.
             if (data == "Success")
             {
                 return true;
             }
             else
             {
                 return false;
             }
        }

        /// <summary>
        /// 删除巡检内容
        /// </summary>
        public bool DelInspectionContent(int id)
        {
            // Only the id is sent, and the same Success rule applies as for the edit call.
            string data = DeleteProtocol<string>("inspection/content/" + id, null, null, null);
            if (data == "Success")
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 按照线路编号获取内容
        /// </summary>
        /// <param name="routid"></param>
        /// <returns></returns>
        public RequestResult GetInspectionContent(string routid)
        {
            // Object initializers assign in order, so Result's request runs before NetErr is read,
            // and Error then describes this call.
            return new RequestResult()
            {
                Result = GetProtocol<object, ObservableCollection<InspectionContent>>("inspection/content/" + routid,null, null, null, null),
                Error = NetErr
            };
        }


        /// <summary>
        /// 获取线路
        /// </summary>
        /// <returns></returns>
        public RequestResult GetAllRoute()
        {
            return new RequestResult()
            {
                Result = GetProtocol<object, ObservableCollection<Route>>("inspection/route/basicinfo", null, null, null, null),
                Error = NetErr
            };
        }

        /// <summary>
        /// Same path shape as GetInspectionContent but under inspection/route, with the routeid
        /// string appended as given.
        /// </summary>
        public RequestResult GetRouteInfo(string routeid)
        {
            return new RequestResult()
            {
                Result = GetProtocol<object, ObservableCollection<InspectionRoute>>("inspection/route/"+routeid, null, null, null, null),
                Error = NetErr
            };
        }

        /// <summary>
        /// Area and type form two path segments, for example areaid 5 and typeid 2 give
        /// inspection/route/5/2.
        /// </summary>
        public RequestResult GetAllRouteInfo(int areaid,int typeid)
        {
            return new RequestResult()
            {
                Result = GetProtocol<object, ObservableCollection<InspectionRoute>>("inspection/route/" + areaid + "/" + typeid, null, null, null, null),
                Error = NetErr
            };
        }

        /// <summary>
        /// 添加巡检线路信息
        /// </summary>
        /// <param name="inspection"></param>
        public List<int> PostRoute(InspectionRoute inspection)
        {
            return base.AddProtocol<InspectionRoute, List<int>>("inspection/route/", inspection, null, null, null, "");
        }

        /// <summary>
        /// 修改巡检线路信息
        /// </summary>
        /// <param name="inspection"></param>
        public bool PutInspection(InspectionRoute inspection)
        { 
             // The URL uses inspection.routeid, so the object must carry the id of the route being
             // changed.
             string  data = base.EditProtocol<InspectionRoute,  string>("inspection/route/"+inspection.routeid, inspection, null, null, null);
             if (data == "Success")
             {
                 return true;
             }
             else
             {
                 return false;
             }
        }

        /// <summary>
        /// 删除巡检线路信息
        /// </summary>
        public bool DelInspection(int id)
        {
            string data = base.DeleteProtocol<string>("inspection/route/" + id, null, null, null);
            if (data == "Success")
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 获取巡检计划信息
        /// </summary>
        /// <param name="begintime"></param>
        /// <param name="endtime"></param>
        /// <returns></returns>
        public RequestResult GetPlanResult(string begintime,string endtime)
        {
            // begintime and endtime are inserted into the query string verbatim, so they must
            // already be in the format the service accepts.
            return new RequestResult()
            {
                Result = GetProtocol<object, ObservableCollection<PlanResult>>("inspection/plan?begintime=" + begintime + "&endtime=" + endtime, null, null, null, null),
                Error = NetErr
            };
        }

        /// <summary>
        /// 添加巡检计划信息
        /// </summary>
        /// <param name="planresult"></param>
        /// <returns></returns>
        public bool PostPlan(PlanResult planresult)
        {
            // Unlike PostRoute, the reply is read as a string and mapped through the Success rule.
            string data = base.AddProtocol<PlanResult, string>("inspection/plan/", planresult, null, null, null, "");
            if (data == "Success")
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 获取巡检执行信息
        /// </summary>
        /// <param name="routeid"></param>
        /// <param name="planttime"></param>
        /// <returns></returns>
        public RequestResult GetRecordPlanResult(int routeid, string planttime)
        {
            // routeid forms the path and planttime fills the plantime query parameter, for example
            // routeid 4 gives inspection/record/plan/4?plantime= followed by the text as passed.
            return new RequestResult()
            {
                Result = GetProtocol<object, ObservableCollection<InspectionPlanResult>>("inspection/record/plan/" + routeid + "?plantime=" + planttime, null, null, null, null),
                Error = NetErr
            };
        }

        /// <summary>
        /// 添加巡检结果信息
        /// </summary>
        /// <param name="planresult"></param>
        /// <returns></returns>
        public bool PostPlanResult(InspectionPlanResult planresult)
        {
            // Posts one record. JsonIgnore fields such as scenename and contentname are not sent.
            string data = base.AddProtocol<InspectionPlanResult, string>("inspection/record/", planresult, null, null, null, "");
            if (data == "Success")
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// 获取巡检结果数据
        /// </summary>
        /// <param name="routeid"></param>
        /// <param name="begintime"></param>
        /// <param name="endtime"></param>
        /// <returns></returns>
        public RequestResult GetRecordResult(int routeid, string begintime, string endtime)
        {
            // Unpaged form of the record query; the overload below adds pageNo and pageSize.
            return new RequestResult()
            {
                Result = GetProtocol<object, ObservableCollection<InspectionPlanResult>>("inspection/record/" + routeid + "?begintime=" + begintime + "&endtime=" + endtime, null, null, null, null),
                Error = NetErr
            };
        }

        /// <summary>
        /// Sends all five InspectionCondition values. Because its constructor leaves pageNo and
        /// pageSize at 0, both go out as 0 unless the caller sets them.
        /// </summary>
        public RequestResult GetRecordResult(InspectionCondition condition)
        {
            return new RequestResult()
            {
                Result = GetProtocol<object, ObservableCollection<InspectionPlanResult>>("inspection/record/" + condition.routeid + "?begintime=" + condition.begintime + "&endtime=" + condition.endtime + "&pageNo=" + condition.pageNo + "&pageSize=" + condition.pageSize, null, null, null, null),
                Error = NetErr
            };
        }

    }
}
