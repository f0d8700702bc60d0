/*
 * Holds one saved login (address, port, user name, password and login time) as an object mapped to
 * XML through the attributes on the class and its properties. Each string setter raises
 * PropertyChanged, so bound views pick up edits.
 */
using System;
using System.ComponentModel;

namespace SolteVan.Ctrl
{
    [TelsaFen.Common.XmlNode("IsFitUsers", "User")]
    public class LoginUserInfo:INotifyPropertyChanged
    {
        private string ipAddress;
        private string port;
        private string userName;
        private string password;

        [TelsaFen.Common.XmlAttribute]
        public string Id
        {
            // Recomputed on every read as the hash of "IpAddress-Port-UserName", e.g. "a-1-u". No
            // change event is raised for Id when one of those parts changes.
            get { return string.Format("{0}-{1}-{2}", IpAddress, Port, UserName).GetHashCode().ToString(); }
        }

        [TelsaFen.Common.XmlAttribute]
        public string IpAddress
        {
            get { return ipAddress; }
            set
            {
                ipAddress = value;
                OnPropertyChanged("IpAddress");
            }
        }

        [TelsaFen.Common.XmlAttribute]
        public string Port
        {
            get { return port; }
            set
            {
                port = value;
                OnPropertyChanged("Port");
            }
        }

        [TelsaFen.Common.XmlAttribute]
        public string UserName
        {
            get { return userName; }
            set
            {
                userName = value;
                OnPropertyChanged("UserName");
            }
        }

        [TelsaFen.Common.XmlAttribute]
        public string Password
        {
            get { return password; }
            set {
                password = value;
                OnPropertyChanged("Password");
            }
        }

        /// <summary>
        /// Unlike the string properties, this raises no change notification.
        /// </summary>
        [TelsaFen.Common.XmlAttribute]
        public DateTime LoginTime { get; set; }


        /// <summary>
        /// Port is left null here. string.Format renders null as empty, so a fresh instance hashes
        /// "--".
        /// </summary>
        public LoginUserInfo()
        {
            IpAddress = string.Empty;
            UserName = string.Empty;
            Password = string.Empty;
            LoginTime = new DateTime(2000, 1, 1);
        }


        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The null check covers the case where no handler is attached.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
