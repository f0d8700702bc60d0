/*
 * Resolves the IP address of monitored objects and caches the results by object Id in a static
 * dictionary shared by all callers. Only gateway objects are resolved, by having ObjCfgManager
 * fill a JsGatewayInfo; all other objects get null. ClearAddr removes an object's entry so that
 * its next GetAddr asks the manager again.
 */
using FenroRen.ObjM.JsObj;
using FenroRen.ObjM.Manager;
using FenroRen.ObjM.Model;
using FenroRen.ObjM.VM;
using System.Collections.Generic;
namespace FenroRen.ObjM.Extend
{
    /// <summary>
    /// IP/PORT 根据一定的查询链路查询的信息
    /// </summary>
    static class NetInfo
    {
        //存储缓存 就是为了避免重复计算
        static Dictionary<string, JsIAddr> _AddrMap = new Dictionary<string, JsIAddr>();

        /// <summary>
        /// 第一次 找 0->逐级查找得到 1->设置缓存，返回找到的地址信息 
        ///        1->直接返回查找到 的缓存地址信息
        /// </summary>
        /// <param name="objM"></param>
        /// <returns></returns>
        public static JsIAddr GetAddr(this ObjMonitored objM)
        {
            JsIAddr addr = null;

            if (objM == null)
            {
                return null;
            }

            // A cached entry with a blank ip is not returned; resolution is tried again.
            if(_AddrMap.TryGetValue(objM.Id,out addr))
            {
                if (!string.IsNullOrWhiteSpace(addr.ip))
                {
                    return addr;
                }
            }            

            if (objM.Template.IsGateWay)
            {
                JsGatewayInfo gwInfo = new JsGatewayInfo() { gatewayId = objM.Id };
                // Only the gateway id is filled in before this call, and ip is read from the same
                // object afterwards; an address is cached only when that ip is non-blank.
                ObjCfgManager.Instance.RefreshResourceInfo(gwInfo);
                if (gwInfo != null)
                {
                        if (!string.IsNullOrWhiteSpace(gwInfo.ip))
                    {
                        _AddrMap.Add(objM.Id, gwInfo);
                        return gwInfo;
                    }
                }
            }

            return null;
        }
        public static void ClearAddr(this ObjMonitoredVM objM)
        {
            if (objM != null)
            {
                // Removing an id that is not cached does nothing.
                _AddrMap.Remove(objM.Model.Id);
            }
        }
    }
}
