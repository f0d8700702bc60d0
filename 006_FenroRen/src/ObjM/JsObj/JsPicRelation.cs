using TelsaFen.Common;

namespace FenroRen.ObjM.JsObj
{
    /// <summary>
    /// Links a camera to the gateway that uses its pictures for alarms. The camera id doubles as
    /// the resource instance id.
    /// </summary>
    public class JsPicRelation : IJsResouce
    {
        private int _cameraId;
        private int _picGatewayId;

        /// <summary>
        /// The object id who is catching picture.This object can be Camera.
        /// </summary>
        public int cameraId
        {
            get { return _cameraId; }
            set { _cameraId = value; }
        }

        /// <summary>
        /// The platform object, which needs picture as device alarm.This  object identifiy its device_id by cameraId .
        /// </summary>
        public int picGatewayId
        {
            get { return _picGatewayId; }
            set { _picGatewayId = value; }
        }


        #region IJsResouce 成员

        public string ObjInstanceId
        {
            get
            {
                return cameraId.ToString();
            }
            set
            {
                // A value that is not a whole number throws, so ids read as strings must be digits
                // only.
                cameraId = int.Parse(value);
            }
        }

        public string ResouceURI
        {
            get
            {
                return "picrelation";
            }
        }

        /// <summary>
        /// An object that is not a JsPicRelation is ignored and nothing changes.
        /// </summary>
        public void Set(IJsResouce other)
        {
            JsPicRelation jsr = other as JsPicRelation;
            if (jsr != null)
            {
                this.picGatewayId = jsr.picGatewayId;
                this.cameraId = jsr.cameraId;
            }
        }

        #endregion
    }
}
