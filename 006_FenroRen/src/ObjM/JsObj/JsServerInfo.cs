/*
 * Models a server entry: its address, several ports, login fields and integer capability flags,
 * exposed as an IJsResouce whose instance id is the numeric serverId. The constructor fills in
 * default ports, login and flags, so a fresh object carries usable values before anything is
 * assigned. Every data property is a virtual wrapper around a private field, so a subclass can
 * override any of them. Two resource URIs come from ParamManager, a base one and an extended one.
 * Set copies a subset of fields from another server entry.
 */
using System.Text;
using TelsaFen.Common;

namespace FenroRen.ObjM.JsObj
{
    public class JsServerInfo : IJsResouce,JsIAddr
    {
        private int serverIdP;
        private string ipP;
        private int portP;
        private string heartBeatUrlP;
        private string classNameP;
        private string userNameP;
        private string pswdP;
        private int hasVideoP;
        private int hasDbP;
        private int hasDataP;
        private int parentIdP;
        private int rtspPortP;
        private int msgPortP;
        private int rtmpPortP;
        private int hasPicP;
		private int hasDpP;


        public virtual int serverId
        {
            get { return serverIdP; }
            set { serverIdP = value; }
        }

        public virtual string ip
        {
            get { return ipP; }
            set { ipP = value; }
        }

        public virtual int port
        {
            get { return portP; }
            set { portP = value; }
        }

        public virtual string heartBeatUrl
        {
            get { return heartBeatUrlP; }
            set { heartBeatUrlP = value; }
        }

        public virtual string className
        {
            get { return classNameP; }
            set { classNameP = value; }
        }

        public virtual string userName
        {
            get { return userNameP; }
            set { userNameP = value; }
        }

        public virtual string pswd
        {
            get { return pswdP; }
            set { pswdP = value; }
        }

        public virtual int hasVideo
        {
            get { return hasVideoP; }
            set { hasVideoP = value; }
        }

        public virtual int hasDb
        {
            get { return hasDbP; }
            set { hasDbP = value; }
        }

        public virtual int hasData
        {
            get { return hasDataP; }
            set { hasDataP = value; }
        }

        public virtual int parentId
        {
            get { return parentIdP; }
            set { parentIdP = value; }
        }

        public virtual int rtspPort
        {
            get { return rtspPortP; }
            set { rtspPortP = value; }
        }

        public virtual int msgPort
        {
            get { return msgPortP; }
            set { msgPortP = value; }
        }

        public virtual int rtmpPort
        {
            get { return rtmpPortP; }
            set { rtmpPortP = value; }
        }

        public virtual int hasPic
        {
            get { return hasPicP; }
            set { hasPicP = value; }
        }

        public virtual int hasDp
        {
            get { return hasDpP; }
            set { hasDpP = value; }
        }

        /// <summary>
        /// Defaults are port 8080, RTSP 554, message port 9999 and RTMP 1935. hasData starts at 1
        /// while hasDb, hasVideo, hasPic and hasDp start at 0, and ip, heartBeatUrl, className,
        /// serverId and parentId keep their type defaults. Because the properties are virtual,
        /// these assignments run through any subclass override.
        /// </summary>
        public JsServerInfo()
        {
            port = 8080;
            hasDb = 0;
            hasVideo = 0;
            hasData = 1;

            //新增属性
            rtspPort = 554;
            userName = "admin";
            pswd = "admin";
            msgPort = 9999;
            rtmpPort = 1935;
            hasPic = 0;
            hasDp = 0;
        }

        /// <summary>
        /// Returns a localized caption looked up by a fixed key, not any field of the instance, so
        /// every server entry shows the same text.
        /// </summary>
        public override string ToString()
        {
            return IsFitLanguageService.GetString("LNG_ServerDeviceInfo");
        }

        #region IJsResouce 成员

        /// <summary>
        /// serverId round-trips as decimal text, so 42 becomes "42" and back. The setter uses
        /// int.Parse, which throws on null, non-numeric text or a value outside the int range
        /// instead of storing anything.
        /// </summary>
        public string ObjInstanceId
        {
            get
            {
                return this.serverId.ToString();
            }
            set
            {       
                this.serverId = int.Parse(value);
            }
        }

        public string ResouceURI
        {
            get { return FenroRen.CFG.ParamManager.SERVER_RESOURCE; }
        }

        /// <summary>
        /// A second resource constant beside ResouceURI, likewise read from ParamManager on every
        /// access.
        /// </summary>
        public string ResouceURI_EXTEND
        {
            get { return FenroRen.CFG.ParamManager.SERVER_RESOURCE_EXTEND; }
        }

        /// <summary>
        /// Only seven fields are copied: parentId, port, pswd, rtspPort, serverId, userName and
        /// msgPort. ip, heartBeatUrl, className, rtmpPort and the has* flags keep this object's
        /// values, and a source that is not a JsServerInfo leaves everything unchanged.
        /// </summary>
        public void Set(IJsResouce otherRouter)
        {
            JsServerInfo tmp = otherRouter as JsServerInfo;
            if(tmp!=null)
            {
                this.parentId = tmp.parentId;
                this.port = tmp.port;
                this.pswd = tmp.pswd;
                this.rtspPort = tmp.rtspPort;
                this.serverId = tmp.serverId;
                this.userName = tmp.userName;
                this.msgPort = tmp.msgPort;
            }
        }
        #endregion
    }
}
