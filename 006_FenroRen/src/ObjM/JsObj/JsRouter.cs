/*
 * Router resources that link an object to where it is reached, each implementing IJsResouce with
 * an instance id, a resource URI and a Set copy method. JsRouter ties an object to a gateway, a
 * channel and a parent id, using string ids throughout. JsVideoRouter ties a video source device
 * to a server using int ids. JsVideoRecourdRouterId is a small key whose ToString joins objId and
 * profile.
 */
using System;
using System.Text;

using TelsaFen.Common;

namespace FenroRen.ObjM.JsObj
{
    public class JsRouter : IJsResouce
    {
        private string _objId;
        private string _param;
        private string _gatewayId;
        private string _mapsdk_channel;
        private string _meteId;
        private string _parentIdInGateway;

        /// <summary>
        /// Object id
        /// </summary>
        public virtual string objId
        {
            get { return _objId; }
            set { _objId = value; }
        }

        public virtual string param
        {
            get { return _param; }
            set { _param = value; }
        }

        /// <summary>
        /// Which Gateway this object belongs to
        /// </summary>
        public virtual string gatewayId
        {
            get { return _gatewayId; }
            set { _gatewayId = value; }
        }

        /// <summary>
        /// which channel this object belongs to
        /// </summary>
        public virtual string mapSDK_channel
        {
            get { return _mapsdk_channel; }
            set { _mapsdk_channel = value; }
        }

        /// <summary>
        /// Meta data id
        /// </summary>
        public string meteId
        {
            get { return _meteId; }
            set { _meteId = value; }
        }

        public virtual string parentIdInGateway
        {
            get { return _parentIdInGateway; }
            set { _parentIdInGateway = value; }
        }

        /// <summary>
        /// Returns the same localized label for every router and contains no instance data.
        /// </summary>
        public override string ToString()
        {
            return IsFitLanguageService.GetString("LNG_ConnectRouterInfo");
        }

        #region IJsResouce 成员

        public string ObjInstanceId
        {
            get
            {
                return objId.ToString();
            }
            set
            {
                // Stored as given with no parsing, unlike JsVideoRouter, which parses to int.
                objId = value;
            }
        }

        public string ResouceURI
        {
            get
            {
                // Both router types take their URI from ParamManager constants, so changing those
                // constants changes where the resources are addressed.
                return FenroRen.CFG.ParamManager.OBJROUTER_RESOURCE;
            }
        }

        public void Set(IJsResouce otherRouter)
        {
            JsRouter jr = otherRouter as JsRouter;
            // A null argument or a different type is ignored silently. Only objId, param and
            // gatewayId are copied, so mapSDK_channel, meteId and parentIdInGateway keep their
            // current values.
            if (jr != null)
            {
                this.objId = jr.objId;
                this.param = jr.param;
                this.gatewayId = jr.gatewayId;
            }
        }

        #endregion
    }


    public class JsVideoRouter : IJsResouce
    {
        private int _videoSourceDevId;
        private int _serverid;

        /// <summary>
        /// Virtual so a derived type can change how the id is stored.
        /// </summary>
        public virtual int videoSourceDevId
        {
            get
            {
                return _videoSourceDevId;
            }
            set
            {
                _videoSourceDevId = value;
            }
        }

        public virtual int serverId
        {
            get
            {
                return _serverid;
            }
            set
            {
                _serverid = value;
            }
        }

        public override string ToString()
        {
            return IsFitLanguageService.GetString("LNG_VideoRouterInfo");
        }

        #region IJsResouce 成员

        public string ObjInstanceId
        {
            get
            {
                return videoSourceDevId.ToString();
            }
            set
            {
                // int.Parse throws on null or non-numeric text, so the id must be a decimal
                // integer string.
                videoSourceDevId = int.Parse(value);
            }
        }

        public string ResouceURI
        {
            get
            {
                return FenroRen.CFG.ParamManager.VIDEOROUTER_RESOURCE;
            }
        }

        public void Set(IJsResouce otherRouter)
        {
            JsVideoRouter jr = otherRouter as JsVideoRouter;
            // Copies both fields; any argument that is not a JsVideoRouter leaves this instance
            // unchanged.
            if (jr != null)
            {
                this.videoSourceDevId = jr.videoSourceDevId;
                this.serverId = jr.serverId;
            }
        }

        #endregion
    }

    public class JsVideoRecourdRouterId
    {
        private int _objId;
        private string _profile;
        private int _meteId;

        public int objId
        {
            get { return _objId; }
            set { _objId = value; }
        }

        public string profile
        {
            get { return _profile; }
            set { _profile = value; }
        }

        public override string ToString()
        {
            // For example, objId 12 and profile "main" give "12|main". meteId is left out, so keys
            // that differ only in meteId print the same.
            return objId.ToString() + "|" + profile;
        }

        public int meteId
        {
            get { return _meteId; }
            set { _meteId = value; }
        }
    }
}
