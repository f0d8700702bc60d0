/*
 * Adds property-grid attributes to the base video router: the source device id is hidden, the
 * forwarding server id is shown under forwarding settings, and Clone copies through the
 * serialization helper.
 */
using System;
using System.ComponentModel;
using TelsaFen.Common;

namespace PelreTor.Model.JsObjEx
{
    [DisplayName("视频路由信息")]
    public class JsVideoRouterEx : FenroRen.ObjM.JsObj.JsVideoRouter, ICloneable
    {
        [Browsable(false)]
        public override int videoSourceDevId { get; set; }

        [Description("转发服务器")]
        [DisplayName("转发服务器"), Category("转发属性")]
        public override int serverId { get; set; }

        #region ICloneable 成员

        public object Clone()
        {
            return SerializableObject.Clone<JsVideoRouterEx>(this);
        }

        #endregion ICloneable 成员
    }
}
