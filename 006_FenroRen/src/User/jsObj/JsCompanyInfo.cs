/*
 * Bindable company profile in which most setters call Notify with their property name so bound
 * views refresh. Setting companyLogo or winLogo also builds the matching absolute image URL from
 * UserManager's server IP and port, and setting mapType also notifies the derived mapTypeText. The
 * id, pId, companyLogo, winLogo, userName and password setters do not notify for themselves.
 * mapTypeText is marked JsonIgnore, so Newtonsoft.Json leaves it out.
 */
using TelsaFen.Common;
using GARNOVIA.Common;
using FenroRen.User;
using FenroRen.User.Mananager;
using Newtonsoft.Json;
using System;
using System.Text;
namespace FenroRen.User.jsObj
{
    [Serializable]
    public class JsCompanyInfo : CanNotifyPropertyChanged
    {
        private int _id;
        public int id
        {
            get { return _id; }
            set
            {
                _id = value;
            }
        }

        private int _pId;
        public int pId
        {
            get { return _pId; }
            set
            {
                _pId = value;
            }
        }

        private string _name = string.Empty;
        public string name
        {
            get { return _name; }
            set
            {
                _name = value;
                Notify("name");
            }
        }

        private string _shortName = string.Empty;
        public string shortName
        {
            get { return _shortName; }
            set
            {
                _shortName = value;
                Notify("shortName");
            }
        }

        private string _contactPerson = string.Empty;
        public string contactPerson
        {
            get { return _contactPerson; }
            set
            {
                _contactPerson = value;
                Notify("contactPerson");
            }
        }

        private string _phone = string.Empty;
        public string phone
        {
            get { return _phone; }
            set
            {
                _phone = value;
                Notify("phone");
            }
        }

        private string _email = string.Empty;
        public string email
        {
            get { return _email; }
            set
            {
                _email = value;
                Notify("email");
            }
        }

        /// <summary>
        /// Raw logo path as stored; its setter derives companyLogoUrl at once, so the URL reflects
        /// the server IP and port at the moment of assignment and is not rebuilt if they change
        /// later.
        /// </summary>
        private string _companyLogo;
        public string companyLogo
        {
            get { return _companyLogo; }
            set
            {
                _companyLogo = value;
                // Null or empty clears the URL to empty; otherwise all leading slashes are trimmed
                // so the path follows the port after exactly one slash, e.g. "//img/a.png" becomes
                // the path img/a.png.
                if (!string.IsNullOrEmpty(value))
                {
                    //构造图片连接
                    companyLogoUrl = string.Format(@"http://{0}:{1}/{2}", UserManager.Instance.SERVER_IP, UserManager.Instance.SERVER_PORT, value.TrimStart(new char[] { '/' }));
                }
                else
                {
                    companyLogoUrl = string.Empty;
                }
            }
        }

        /// <summary>
        /// Assigned only through companyLogo in this class; its setter raises the notification that
        /// companyLogo's own setter does not.
        /// </summary>
        private string _companyLogoUrl = string.Empty;
        public string companyLogoUrl
        {
            get { return _companyLogoUrl; }
            set
            {
                _companyLogoUrl = value;
                Notify("companyLogoUrl");
            }
        }

        private string _winLogo;
        public string winLogo
        {
            get { return _winLogo; }
            set
            {
                _winLogo = value;
                // Same URL rule as companyLogo: e.g. "/w.png" becomes the path w.png, and null or
                // empty gives an empty winLogoUrl.
                if (!string.IsNullOrEmpty(value))
                {
                    //构造图片连接
                    winLogoUrl = string.Format(@"http://{0}:{1}/{2}", UserManager.Instance.SERVER_IP, UserManager.Instance.SERVER_PORT, value.TrimStart(new char[] { '/' }));
                }
                else
                {
                    winLogoUrl = string.Empty;
                }
            }
        }

        /// <summary>
        /// Raises the change notification for winLogo, since winLogo's setter does not.
        /// </summary>
        private string _winLogoUrl = string.Empty;
        public string winLogoUrl
        {
            get { return _winLogoUrl; }
            set
            {
                _winLogoUrl = value;
                Notify("winLogoUrl");
            }
        }

        private string _systemName = string.Empty;
        public string systemName
        {
            get { return _systemName; }
            set
            {
                _systemName = value;
                Notify("systemName");
            }
        }

        private string _address = string.Empty;
        public string address
        {
            get { return _address; }
            set
            {
                _address = value;
                Notify("address");
            }
        }

        private string _remark = string.Empty;
        public string remark
        {
            get { return _remark; }
            set
            {
                _remark = value;
                Notify("remark");
            }
        }

        private string _systemVer = string.Empty;
        public string systemVer
        {
            get { return _systemVer; }
            set
            {
                _systemVer = value;
                Notify("systemVer");
            }
        }

        private string _createTimeStr = string.Empty;
        public string createTimeStr
        {
            get { return _createTimeStr; }
            set
            {
                _createTimeStr = value;
                Notify("createTimeStr");
            }
        }

        private int _mapType = 0;
        public int mapType
        {
            get { return _mapType; }
            set
            {
                _mapType = value;
                Notify("mapType");
                // mapTypeText has no setter of its own and is computed from mapType, so it is
                // notified here.
                Notify("mapTypeText");
            }
        }
        /// <summary>
        /// Derived from mapType and looked up through IsFitLanguageService at read time, so it is
        /// excluded from JSON.
        /// </summary>
        [JsonIgnore]
        public string mapTypeText
        {
            get 
            {
                // Only 0 gives the online string; any other value, e.g. 1 or -1, gives the offline
                // string.
                if (mapType == 0)
                {
                    return IsFitLanguageService.GetString("LNG_OnlineMap");
                }
                else
                {
                    return IsFitLanguageService.GetString("LNG_OfflineMap");
                }
            }
        }

        private string _offlineMapAddr = string.Empty;
        public string offlineMapAddr
        {
            get { return _offlineMapAddr; }
            set
            {
                _offlineMapAddr = value;
                Notify("offlineMapAddr");
            }
        }

        private string _webUrl = string.Empty;
        public string webUrl
        {
            get { return _webUrl; }
            set
            {
                _webUrl = value;
                Notify("webUrl");
            }
        }

        /// <summary>
        /// userName and password are plain stored values without change notification, unlike the
        /// other text fields.
        /// </summary>
        private string _userName;

        public string userName
        {
            get { return _userName; }
            set { _userName = value; }
        }
        private string _password;

        public string password
        {
            get { return _password; }
            set { _password = value; }
        }




    }
}
