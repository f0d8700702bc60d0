/*
 * Gives the gateway connection info a Clone that delegates to SerializableObject.Clone, so edits
 * can go to the returned object.
 */
using System;
using FenroRen.ObjM.JsObj;
using TelsaFen.Common;

namespace PelreTor.Model.JsObjEx
{
    /// <summary>
    /// 网关（收录器）连接信息，编辑时在副本上修改
    /// </summary>
    public class JsGatewayInfoEx : JsGatewayInfo, ICloneable
    {
        public object Clone()
        {
            return SerializableObject.Clone<JsGatewayInfoEx>(this);
        }
    }
}
