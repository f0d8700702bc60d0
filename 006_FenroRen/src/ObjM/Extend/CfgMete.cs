/*
 * Sends and fetches values of configuration-type metrics (MeteType CFG) through ObjCfgManager's
 * "/objs/cfgvalue" endpoint. Saving builds MeteValue records holding the metric id, the object id
 * parsed to int from its string Id, and the value. These are posted as one list or one request at
 * a time. Reading fetches values for one object id, or -1 for all objects, and writes each value
 * onto the matching metric model or view model. A null reply counts as failure: the Set methods
 * return false and the Save methods throw.
 */
using FenroRen.ObjM.JsObj;
using FenroRen.ObjM.Manager;
using FenroRen.ObjM.Model;
using FenroRen.ObjM.VM;
using GARNOVIA.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FenroRen.ObjM.Extend
{
    /// <summary>
    /// 配置性指标的扩展类
    /// </summary>
    public static class CfgMete
    {
        #region 1.设置
            /// <summary>
            /// 单指标设置一个值，并保存-对应不同的调用方式 
            /// </summary>
            /// <param name="mete"></param>
            /// <param name="value"></param>
            /// <returns></returns>
            public static bool SetCfgValue(this VMObjBase<MeteInstance> mete,string value)
            {
                List<MeteValue> meteValues = new List<MeteValue>();
                // A non-CFG metric leaves the list empty, but the empty list is still posted and
                // the reply decides the result. int.Parse throws if the object's Id is not
                // numeric.
                if (mete.Model.MeteTemplate.MeteType == Template.Model.METETYPE.CFG)
                {
                    meteValues.Add(new MeteValue()
                    {
                        meteId = mete.Model.Id,
                        objId = int.Parse(mete.Model.Obj.Id),
                        value = value,
                        reportTime = string.Empty
                    });
                }
                // reportTime is sent as an empty string.
                var result = ObjCfgManager.Instance.AddProtocol<List<MeteValue>, String>("/objs/cfgvalue", meteValues);
                if (result == null)
                {
                    return false;
                }
                return true;
            }
            /// <summary>
            /// Unlike the overload above, this is not an extension method. It skips non-CFG metrics
            /// and null values, and posts one batch even when nothing qualifies.
            /// </summary>
            public static bool SetCfgValue(List<VMObjBase<MeteInstance>> lstMete)
            {
                List<MeteValue> meteValues = new List<MeteValue>();
                foreach (var vmMeteInstace in lstMete)
                {
                    if (vmMeteInstace.Model.MeteTemplate.MeteType == Template.Model.METETYPE.CFG)
                    {
                        // Only null is filtered out; an empty string is still sent.
                        if (vmMeteInstace.Model.Value != null)
                        {
                            meteValues.Add(new MeteValue()
                            {
                                meteId = vmMeteInstace.Model.Id,
                                objId = int.Parse(vmMeteInstace.Model.Obj.Id),
                                value = vmMeteInstace.Model.Value,
                                reportTime = string.Empty
                            });
                        }
                    }
                }
                var result = ObjCfgManager.Instance.AddProtocol<List<MeteValue>, String>("/objs/cfgvalue", meteValues);
                if (result == null)
                {
                    return false;
                }
                return true;
            }

            /// <summary>
            /// 一个对象整体保存时存储
            /// </summary>
            /// <param name="obj"></param>
            /// <returns></returns>
            public static bool SaveCfgValues(this ObjMonitoredVM obj)
            {
                string ret;
                // Sends one request per CFG metric, including metrics whose Value is null, and
                // never sets reportTime. The first null reply throws, and values posted before it
                // are not undone.
                foreach (var item in obj.MetesView)
                {
                    if (item.Model.MeteTemplate.MeteType == Template.Model.METETYPE.CFG)
                    {
                        ret = ObjCfgManager.Instance.AddProtocol<MeteValue, String>("/objs/cfgvalue",
                            new MeteValue()
                            {
                                meteId = item.Model.Id,
                                objId = int.Parse(item.Model.Obj.Id),
                                value = item.Model.Value
                            });
                        if (ret == null)
                        {
                            throw new Exception("error set " + item.Model.Id + " value:" + item.Model.Value);
                        }
                    }
                }
                return true;
            }
            /// <summary>
            /// Batches every non-null CFG value into one request, and takes the object id from
            /// obj.Id rather than from each metric's own Obj.
            /// </summary>
            public static bool SaveCfgValues(this ObjMonitored obj)
            {
                List<MeteValue> meteValues = new List<MeteValue>();
                foreach (var item in obj.Metes)
                {
                    if (item.MeteTemplate.MeteType == Template.Model.METETYPE.CFG)
                    {
                        if (item.Value != null)
                        {
                            meteValues.Add(new MeteValue()
                            {
                                meteId = item.Id,
                                objId = int.Parse(obj.Id),
                                value = item.Value,
                                reportTime = string.Empty
                            });
                        }
                    }
                }
                // With nothing to send no request is made, and the method still returns true.
                if (meteValues.Count > 0)
                {
                    string ret = ObjCfgManager.Instance.AddProtocol<List<MeteValue>, String>("/objs/cfgvalue", meteValues);
                    if (ret == null)
                    {
                        // Ids and values are each comma-joined in the same order; for example,
                        // metrics a and b with values 1 and 2 give "error set a,b value:1,2".
                        throw new Exception("error set " + string.Join(",",meteValues.Select(item => item.meteId).ToList()) + " value:" + string.Join(",",meteValues.Select(item => item.value).ToList()));
                    }
                }
                return true;
            }
        #endregion
        #region 2.读取
            /// <summary>
            /// 对象级批量读取
            /// </summary>
            /// <returns></returns>
            public static List<MeteValue> GetCfgValue(this ObjMonitored obj)
            {
                // Returns the fetched list, or null when the reply is null, in which case no
                // metric is touched.
                var meteValues = ObjCfgManager.Instance.GetProtocol<object, List<MeteValue>>("/objs/cfgvalue/" + obj.Id);
                if (meteValues != null)
                {
                    foreach (var mV in meteValues)
                    {
                        // Each fetched value is written to every metric with a matching Id, not
                        // just the first one.
                        foreach (var meteModel in obj.Metes)
                        {
                            if (meteModel.Id == mV.meteId)
                            {
                                meteModel.Value = mV.value;
                            }
                        }
                    }
                }
                return meteValues;
            }

            /// <summary>
            /// 获取所有的配置性指标值
            /// </summary>
            /// <returns></returns>
            public static bool GetAllCfgValues()
            {
                // -1 in place of an object id asks for the values of all objects in one reply.
                var meteValues = ObjCfgManager.Instance.GetProtocol<object, List<MeteValue>>("/objs/cfgvalue/-1");
                if (meteValues != null)
                {
                    int objId = -1;
                    ObjMonitoredVM targetObjm = null;
                    foreach (var mV in meteValues)
                    {
                        // The object lookup is reused while consecutive values share an objId. For
                        // example, the objIds 3, 3, 7 cause two lookups; unsorted input still
                        // works but repeats lookups.
                        if (objId != mV.objId)
                        {
                            objId = mV.objId;
                            targetObjm = ObjCfgManager.Instance.FindWorthObj(objId.ToString());
                        }
                        // Values for an object that cannot be found are dropped, and so are the
                        // values that follow it with the same objId, because the null target is
                        // kept.
                        if (targetObjm == null)
                        {
                            continue;
                        }
                        var targetMeteVM = targetObjm.FindMete(mV.meteId);
                        if (targetMeteVM != null)
                        {
                            // The view model is updated through TrySetPropertyByName, whereas the
                            // ObjMonitored overload assigns Value on the model directly.
                            targetMeteVM.TrySetPropertyByName("Value", mV.value);
                        }
                    }
                    // true only means a reply arrived; it does not mean any metric matched.
                    return true;
                }
                return false;
            }
            /// <summary>
            /// Each fetched value is routed through FindMete on the view model; values with no
            /// matching metric are ignored.
            /// </summary>
            public static List<MeteValue> GetCfgValue(this ObjMonitoredVM obj)
            {
                var meteValues = ObjCfgManager.Instance.GetProtocol<object, List<MeteValue>>("/objs/cfgvalue/" + obj.Id);
                if (meteValues != null)
                {
                    foreach (var mV in meteValues)
                    {
                        var targetMeteVM = obj.FindMete(mV.meteId);
                        if (targetMeteVM != null)
                        {
                            targetMeteVM.TrySetPropertyByName("Value", mV.value);
                        }
                    }
                }
                return meteValues;
            }
        #endregion

        /// <summary>
        /// Linear search of the object's metrics by Id; it returns the first match, or null when
        /// none matches.
        /// </summary>
        public static MeteInstance GetSourceMeteByAlarmMete(this VMObjBase<ObjMonitored> obj,string meteId)
        {
            foreach (var v in obj.Model.Metes)
            {
                if (v.Id == meteId)
                {
                    return v;
                }
            }
            return null;
        }
    }
    /// <summary>
    /// 数据来源
    /// </summary>
    public enum DataSource
    {
        /// <summary>
        /// 手动操作
        /// </summary>
        MANUAL,
        /// <summary>
        /// 计算引擎
        /// </summary>
        CALENGINE,
        /// <summary>
        /// 组态
        /// </summary>
        CONFIGURATION,
        /// <summary>
        /// 自动报警
        /// </summary>
        AUTOALARM

    }
    /// <summary>
    /// Plain data holder that tags a metric with the DataSource its value came from.
    /// </summary>
    public class SetMeteSource
    {
        /// <summary>
        /// 数据来源
        /// </summary>
        public DataSource myDataSource { get; set; }
        /// <summary>
        /// 指标
        /// </summary>
        public MeteInstance mete { get; set; }
        /// <summary>
        /// 来源对象可能为空
        /// </summary>
        public ObjMonitored sourceObj { get; set; }
    }
}
