/*
 * Loads, edits and saves the server's SMTP mail settings through UserManager. QueryEmailInfo
 * fetches the "server_params_mail_smtp" records, keeping the first record's id in strId and its
 * key/value list in listParamsKeyValue. The refresh handler copies that list into an EmailInfo
 * bound to emailGrid and into the password box. The confirm handler validates through
 * EmailInfo.Error, asks for confirmation, saves four key/value pairs as JSON under strId, then
 * keeps the returned instance id so later saves target the same record. EmailInfo raises change
 * notifications and supplies per-field validation messages.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using FenroRen.ObjM.JsObj;
using FenroRen.User.jsObj;
using FenroRen.User.Mananager;
using SolteVan.Windows;
using TelsaFen.Common;

namespace SoltaRo.UI
{
    /// <summary>
    /// PageRemoteManager.xaml 的交互逻辑
    /// </summary>
    [DesignTimeVisible(false)]
    public partial class PageRemoteManager : UserControl
    {
        /// <summary>
        /// Id of the stored settings record passed to SetUserParam; empty until a query or save
        /// supplies one.
        /// </summary>
        string strId = "";
        /// <summary>
        /// Replaced as a whole by QueryEmailInfo; if a query finds nothing, the previously loaded
        /// list is kept.
        /// </summary>
        List<KeyValue> listParamsKeyValue = new List<KeyValue>();

        public PageRemoteManager()
        {
            InitializeComponent();

            // Must be assigned before the refresh call below, because that handler writes into it.
            emailinfo = new EmailInfo();
            emailGrid.DataContext = emailinfo;

            // Fills the form once on construction by reusing the refresh handler.
            btnRefesh_Click(this, new RoutedEventArgs());
        }

        EmailInfo emailinfo { get; set; }
        private void btnRefesh_Click(object sender, RoutedEventArgs e)
        {
            QueryEmailInfo();            
            if (listParamsKeyValue.Count > 0)
            {
                foreach (var item in listParamsKeyValue)
                {
                    // Unknown names are ignored, and if a name repeats, the last value wins.
                    switch (item.name)
                    {
                        case "mail.smtp.host":
                            emailinfo.host = item.value;
                            break;
                        case "mail.smtp.port":
                           emailinfo.port = item.value;
                            break;
                        case "mail.smtp.user":
                            emailinfo.user = item.value;
                            break;
                        case "mail.smtp.user.pswd":
                            // The password box is not bound to EmailInfo, so it is set directly
                            // alongside pswd.
                            tbEmailPswd.Password = item.value;
                            emailinfo.pswd = item.value;
                            break;
                    }
                }              
            }
        }

        private void btnConfirm_Click(object sender, RoutedEventArgs e)
        {         

            // Only host, port and user are validated; the password may be empty.
            string strError = emailinfo.Error;

            if (!string.IsNullOrWhiteSpace(strError))
            {
                MsgBox.Error(strError);
                return;
            }

            // Any answer other than Yes leaves the settings unsaved.
            if (MsgBox.Question(IsFitLanguageService.GetString("LNG_CustomKey675")) != MessageBoxResult.Yes)
                return;

            List<KeyValue> listParam = new List<KeyValue>();

            listParam.Add(new KeyValue() { name = "mail.smtp.host", value = emailinfo.host });

            listParam.Add(new KeyValue() { name = "mail.smtp.port", value = emailinfo.port });

            listParam.Add(new KeyValue() { name = "mail.smtp.user", value = emailinfo.user });

            // Taken from the password box rather than emailinfo.pswd, so edits made in the box are
            // what gets saved.
            listParam.Add(new KeyValue() { name = "mail.smtp.user.pswd", value = tbEmailPswd.Password.ToString() });

            // Without a known id, looks up the stored record first so an existing record is
            // targeted; this also replaces listParamsKeyValue but does not touch the form.
            if (string.IsNullOrEmpty(strId))
            {
                QueryEmailInfo();                
            }
            var obj = UserManager.Instance.SetUserParam(new JsUserParam("0", "server_params_mail_smtp", "server.params.mail.smtp", strId, listParam.ToJsonString()), "0");

            if (obj != null)
            {
                // A null result leaves strId as it was.
                strId = obj.ObjInstanceId;
            }
        }

        void QueryEmailInfo()
        {
            List<List<KeyValue>> listParame = new List<List<KeyValue>>();
            List<string> listMail = new List<string>();
            // Fills both lists; the code treats index 0 of each as belonging to the same record.
            UserManager.Instance.QueryUserParams("server_params_mail_smtp", listParame, listMail);
            if (listParame.Count > 0)
            {
               // If listMail is empty while listParame is not, strId becomes null.
               strId  = listMail.FirstOrDefault();
                listParamsKeyValue = listParame.FirstOrDefault();
            }
        }
    }

    /// <summary>
    /// View model for the SMTP form: each setter notifies only when the value actually changes, and
    /// the indexer returns a localized message for an invalid field or null when it is valid.
    /// </summary>
    public class EmailInfo : INotifyPropertyChanged, IDataErrorInfo
    {
        string _host;
        public string host
        {
            get { return _host; }
            set
            {
                if (_host != value)
                {
                    _host = value;
                    Notify("host");
                }
            }
        }

        string _port;
        public string port
        {
            get { return _port; }
            set
            {
                if (_port != value)
                {
                    _port = value;
                    Notify("port");
                }
            }
        }


        string _user;
        public string user
        {
            get { return _user; }
            set
            {
                if (_user != value)
                {
                    _user = value;
                    Notify("user");
                }
            }
        }


        string _pswd;
        public string pswd
        {
            get { return _pswd; }
            set
            {
                if (_pswd != value)
                {
                    _pswd = value;
                    Notify("pswd");
                }
            }
        }


        public event PropertyChangedEventHandler PropertyChanged;
        public virtual void Notify(string propName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
        }

        /// <summary>
        /// Joins the host, port and user messages with no separator. For example, an empty host and
        /// port with a valid user gives the host message followed by the port message; when all
        /// three are valid, the result is null.
        /// </summary>
        public string Error
        {
            get
            {
                string msg = this["host"];

                if (string.IsNullOrWhiteSpace(msg))
                    msg = this["port"];
                else
                    msg += this["port"];

                if (string.IsNullOrWhiteSpace(msg))
                    msg = this["user"];
                else
                    msg += this["user"];

                return msg;
            }
        }

        public string this[string columnName]
        {
            get
            {
                // Field names are lowercased before matching, and "pswd" or any other name returns
                // null. A null name would throw here.
                switch (columnName.ToLower())
                {
                    case "host":
                        if (host == null || string.IsNullOrEmpty(host))
                        {
                            return IsFitLanguageService.GetString("LNG_CustomKey676");
                        }
                        break;
                    case "port":
                        if (port == null || string.IsNullOrEmpty(port))
                        {
                            return IsFitLanguageService.GetString("LNG_CustomKey677");
                        }
                        break;
                    case "user":
                        string strPattern = @"^[a-zA-Z0-9._%+-]+@(?!.*\.\..*)[a-zA-Z0-9.-]+\.[a-zA-Z]{2,4}$";
                        if (user == null || string.IsNullOrEmpty(user))
                        {
                            return IsFitLanguageService.GetString("LNG_CustomKey678");
                        }
                        else
                        {
                            string strInput = this.user;

                            if (!Regex.IsMatch(strInput, strPattern))
                            {
                                return IsFitLanguageService.GetString("LNG_CustomKey679");
                            }
                        }
                        break;

                    default:
                        return null;
                }

                return null;
            }

        }
    }
}
