/*
 * Holds the connection settings for one network video recorder: its IP address, port, login name
 * and password, and a video channel number. Each property is a plain read/write wrapper over its
 * private field with no checks, so a null address or a zero port is kept as set.
 */
namespace FenroRen
{
    /// <summary>
    /// NVR设备信息类
    /// </summary>
    public class NVRDeviceInfo
    {
        private string _ip;
        /// <summary>
        /// NVR设备IP地址
        /// </summary>
        public string IP
        {
            get { return _ip; }
            set { _ip = value; }
        }

        private int _port;
        /// <summary>
        /// NVR设备端口号
        /// </summary>
        public int Port
        {
            get { return _port; }
            set { _port = value; }
        }

        private string _username;
        /// <summary>
        /// NVR登录用户名
        /// </summary>
        public string UserName
        {
            get { return _username; }
            set { _username = value; }
        }

        private string _password;
        /// <summary>
        /// NVR登录密码
        /// </summary>
        public string Password
        {
            get { return _password; }
            set { _password = value; }
        }

        /// <summary>
        /// Stored as an int with no range check, so zero or negative channel numbers are kept.
        /// </summary>
        private int _videochannel;
        /// <summary>
        /// 视频通道
        /// </summary>
        public int VideoChannel
        {
            get { return _videochannel; }
            set { _videochannel = value; }
        }
    }
}
