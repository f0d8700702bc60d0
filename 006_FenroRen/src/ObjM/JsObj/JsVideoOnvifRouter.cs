/*
 * Records how a video source is reached. It holds the source device id, the profile within that
 * device, an RTSP address, login credentials and a video profile token, all under a numeric
 * serialId. As an IJsResouce it reports serialId as its instance id and takes its URI from a
 * ParamManager constant. Every property is a plain field wrapper, so updates to a router take
 * effect only by assigning properties directly.
 */
using FenroRen.CFG;

namespace FenroRen.ObjM.JsObj
{
	/// <summary>
	/// 视频ONVIF路由信息。用来连接视频服务器的视频和PTZ监控
	/// </summary>
	public class JsVideoOnvifRouter : IJsResouce
	{

        private int serialIdP;

        /// <summary>
        /// 视频ONVIF路由ID
        /// </summary>
        public int serialId
        {
            get { return serialIdP; }
            set { serialIdP = value; }
        }

        private int videoSourceDevIdP;

        /// <summary>
        /// 视频ONVIF路由的VideoSource设备(Onvif设备)ID
        /// </summary>
        public int videoSourceDevId
        {
            get { return videoSourceDevIdP; }
            set { videoSourceDevIdP = value; }
        }

        private string profileInDevP;

        /// <summary>
        /// 视频ONVIF路由的VideoSource设备(Onvif设备)的Profile 
        /// </summary>
        public string profileInDev
        {
            get { return profileInDevP; }
            set { profileInDevP = value; }
        }

        private string rtspP;
        /// <summary>
        /// Onvif设备RTSP地址
        /// </summary>
        public string rtsp 
        {
            get { return rtspP; }
            set { rtspP = value; }
        }

        private string userNameP;
        /// <summary>
        /// 访问设备的用户名
        /// </summary>
        public string userName
        {
            get { return userNameP; }
            set { userNameP = value; }
        }

        private string passwordP;
        /// <summary>
        /// 用户密码
        /// </summary>
        public string password
        {
            get { return passwordP; }
            set { passwordP = value; }
        }

        private string videoProfileTokenP;
        /// <summary>
        /// 图像参数
        /// </summary>
        public string videoProfileToken 
        {
            get { return videoProfileTokenP; }
            set { videoProfileTokenP = value; }
        }
        #region IJsResouce 成员

        /// <summary>
        /// serialId travels as decimal text, so 7 becomes "7" and back. The setter's int.Parse
        /// throws on null, non-numeric or out-of-range text, and serialId then keeps its previous
        /// value.
        /// </summary>
        public string ObjInstanceId
        {
            get
            {
                return this.serialId.ToString();
            }
            set
            {
                this.serialId = int.Parse(value);
            }
        }

        public string ResouceURI
        {
            get { return ParamManager.ONVIF_VIDEO_ROUTER; }
        }

        /// <summary>
        /// The body is empty: it accepts any IJsResouce and returns without changing this object,
        /// so merging another router through this interface has no effect.
        /// </summary>
        public void Set(IJsResouce other)
        {
            
        }

        #endregion
    }

}
