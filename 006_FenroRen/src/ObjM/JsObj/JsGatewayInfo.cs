/*
 * Describes a gateway device as a server resource: its id, address, port, channel count and login.
 * It exposes gatewayId as the resource instance id and a fixed resource URI, and Set copies
 * connection fields from another gateway.
 */
#region using system library


#region import system namespace

#endregion

#region import thirdty namespace

using TelsaFen.Common;
#endregion

#region import business namespace

using FenroRen.CFG;
#endregion

#endregion

namespace FenroRen.ObjM.JsObj
{
    public class JsGatewayInfo : IJsResouce, JsIAddr
    {
        /// <summary>
        /// New instances start with port 9008 and default login values that callers can overwrite.
        /// </summary>
        public JsGatewayInfo()
        {
            port = 9008;
            userName = "admin";
            pswd = "<password>";
        }
        public virtual string gatewayId { get; set; }
        public virtual string ip { get; set; }
        public virtual int port { get; set; }
        public virtual int Channelcnt { get; set; }
        public virtual string userName { get; set; }
        public virtual string pswd { get; set; }
        public virtual string uuid { get; set; }

        /// <summary>
        /// Returns a localised label for the device type, not any instance data.
        /// </summary>
        public override string ToString()
        {
            return IsFitLanguageService.GetString("LNG_GatewayDeviceInfo");
        }

        #region 接口实现
        public string ObjInstanceId
        {
            get { return gatewayId; }
            set { gatewayId = value; }
        }

        public string ResouceURI
        {
            get { return ParamManager.GATEWAY_RESOURCE; }
        }

        /// <summary>
        /// Copies id, address, port and login only when otherR is a JsGatewayInfo; Channelcnt and
        /// uuid keep their values, and any other type leaves this object unchanged.
        /// </summary>
        public void Set(IJsResouce otherR)
        {
            JsGatewayInfo otherDevice = otherR as JsGatewayInfo;
            if (otherDevice != null)
            {
                gatewayId = otherDevice.gatewayId;
                ip = otherDevice.ip;
                port = otherDevice.port;
                pswd = otherDevice.pswd;
                userName = otherDevice.userName;
            }
        }
        #endregion
    }
}
