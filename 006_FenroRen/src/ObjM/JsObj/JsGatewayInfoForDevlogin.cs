/*
 * Data objects used around gateway device login and metric configuration. JsGatewayInfoForDevlogin
 * overrides the JsGatewayInfo connection properties with its own backing fields, adds a template
 * id, and copies itself through a serialization-based Clone. JsKeyMete is a query condition for
 * finding object ids from a logical device. JsMeteThreshold carries the high and low thresholds to
 * set for one metric of one object.
 */
using System;
using TelsaFen.Common;

namespace FenroRen.ObjM.JsObj
{
    #region 网关登录信息
    [Serializable]
    public class JsGatewayInfoForDevlogin : JsGatewayInfo,ICloneable
    {
        /// <summary>
        /// Each overridden base property reads and writes these fields, so the values live in this
        /// class rather than in JsGatewayInfo.
        /// </summary>
        private string _gatewayId;
        private string _ip;
        private int _port;
        private int _channelcnt;
        private string _userName;
        private string _pswd;
        /// <summary>
        /// Not part of the base type; it only exists on login information.
        /// </summary>
        private string _templateid;

        public override string gatewayId
        {
            get { return _gatewayId; }
            set { _gatewayId = value; }
        }

        public override string ip
        {
            get { return _ip; }
            set { _ip = value; }
        }

        public override int port
        {
            get { return _port; }
            set { _port = value; }
        }

        public override int Channelcnt
        {
            get { return _channelcnt; }
            set { _channelcnt = value; }
        }

        public override string userName
        {
            get { return _userName; }
            set { _userName = value; }
        }

        public override string pswd
        {
            get { return _pswd; }
            set { _pswd = value; }
        }

        public string templateid
        {
            get { return _templateid; }
            set { _templateid = value; }
        }

        /// <summary>
        /// Copies the object through SerializableObject.Clone rather than MemberwiseClone. This
        /// goes with the [Serializable] mark on the class, and the result must be cast back from
        /// object by the caller.
        /// </summary>
        public object Clone()
        {
            return SerializableObject.Clone<JsGatewayInfoForDevlogin>(this);
        }
    }
    #endregion

    #region 根据逻辑设备获取对象id的查询条件
    /// <summary>
    /// seq orders or identifies the condition, and nodeId comes alongside objId and meteId.
    /// </summary>
    public class JsKeyMete
    {
        private int _seq;
        private int _objId;
        private int _meteId;
        private int _nodeId;

        public int seq
        {
            get { return _seq; }
            set { _seq = value; }
        }

        public int objId
        {
            get { return _objId; }
            set { _objId = value; }
        }

        /// <summary>
        /// 如果是网关，这里是逻辑设备ID，如果是子设备，这里是关注的指标ID。
        /// </summary>
        public int meteId
        {
            get { return _meteId; }
            set { _meteId = value; }
        }

        public int nodeId
        {
            get { return _nodeId; }
            set { _nodeId = value; }
        }
    }
    #endregion

    #region 设置指标高低阈值参数对象
    /// <summary>
    /// The thresholds are passed as strings, so no numeric parsing or range check happens here.
    /// </summary>
    public class JsMeteThreshold
    {
        private int _gatewayId;
        private int _objId;
        private int _meteId;
        private string _highThreshold;
        private string _lowThreshold;

        /// <summary>
        /// 阈值配置的来源应该是网关对象
        /// </summary>
        public int gatewayId
        {
            get { return _gatewayId; }
            set { _gatewayId = value; }
        }

        public int objId
        {
            get { return _objId; }
            set { _objId = value; }
        }

        public int meteId
        {
            get { return _meteId; }
            set { _meteId = value; }
        }

        public string highThreshold
        {
            get { return _highThreshold; }
            set { _highThreshold = value; }
        }

        public string lowThreshold
        {
            get { return _lowThreshold; }
            set { _lowThreshold = value; }
        }
    } 
    #endregion
}
