/*
 * Manages one user session for the application: it checks a user name and password against a local
 * SQL table, then drives object, alarm and device logins through other singleton managers, opens a
 * websocket for server notifications, and reads and writes per-user parameter rows. LoginEx is the
 * entry point; it reports progress through an optional callback, stores the session fields, and
 * only then creates the websocket, whose notify handlers must be registered after it exists.
 * LogOff undoes a successful login by clearing manager caches, releasing resources and resetting
 * permission singletons. The parameter methods build SQL from named templates in a shared cache
 * and return a null SendError on success.
 */
using GARNOVIA.Common;
using TELSAFEN;
using TELSAFEN.JSONCLIENT;
using TELSAFEN.JSONRPC;
using FenroRen.Alarm.Manager;
using FenroRen.ManagerBase;
using FenroRen.ObjM.Manager;
using FenroRen.ObjM.Model;
using FenroRen.ObjM.VM;
using FenroRen.User.jsObj;
using TelsaFen.Common;
using IsFitDomain.Model;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Xml.Serialization;
using FenroRen.User.Mananger;






namespace FenroRen.User.Mananager
{
    public class UserManager : ManagerRemote
    {
        public delegate void OnWebSocketConnectionFailedDelegate();

        /// <summary>
        /// Created during static initialization, so the constructor's connection-limit change takes
        /// effect as soon as the type is first used.
        /// </summary>
        static UserManager _Instance = new UserManager();
       
        public static UserManager Instance
        {
            get
            {
                return _Instance;
            }
        }
    
        /// <summary>
        /// DefaultConnectionLimit is process-wide, so raising it to 50 affects every HTTP
        /// connection the application makes, not only this manager's.
        /// </summary>
        public UserManager()
        {
            //增加并发请求的连接数
            System.Net.ServicePointManager.DefaultConnectionLimit = 50;
        }


     
        /// <summary>
        /// One progress object reused across the steps of a single login; SetLoginProcess creates
        /// it on the first reported step and drops it once progress reaches 1.
        /// </summary>
        ProcessEvent eventParam = null;
        private bool _IsLoginSucc = false;
        /// <summary>
        /// Raises a change notification only when the value really changes, so setting true twice
        /// notifies once.
        /// </summary>
        private bool _IsFirst = true;

        #region 配置参数
        private string userName;
        public string UserName
        {
            get { return userName; }
            set
            {
                userName = value;
                Notify("UserName");
            }
        }

        private string server_ip;
        public string SERVER_IP
        {
            get { return server_ip; }
            set
            {
                server_ip = value;
                Notify("SERVER_IP");
            }
        }


        private string server_port;
        public string SERVER_PORT
        {
            get { return server_port; }
            set
            {
                server_port = value;
                Notify("SERVER_PORT");
            }
        }
        #endregion

        #region 登陆数据
        public OnWebSocketConnectionFailedDelegate OnWebSocketDisConnected;
        public event EventHandler OnLogOff;
        public event EventHandler BeforeWebReconnect;//重新连接websocket前,当前websocket静默关闭前
        public string Pswd { get; set; }
        public string WebsocketUrl { get; set; }
        public string UserId { get; set; }
        public string UserData { get; set; }

        public int SessionId { get; set; }

        public bool IsLoginSucc
        {
            get
            {
                return _IsLoginSucc;
            }

            set
            {
                if (_IsLoginSucc != value)
                {
                    _IsLoginSucc = value;
                    Notify("IsLoginSucc");
                }
            }
        }
        #endregion

        /// <summary>
        /// Called when the connection is lost; nothing happens when no handler is attached.
        /// </summary>
        public void OnCMSLostConnection()
        {
            if (this.OnWebSocketDisConnected != null)
            {
                this.OnWebSocketDisConnected();
            }
        }
        public string ObjId { get; set; }

        /// <summary>
        /// Calls LoginEx without a progress callback and with bForceObjs set, so objects, the alarm
        /// callback and the device SDK login are always loaded on this path.
        /// </summary>
        public int Login(string UserNameSet, string pswd,string ip = null,int port = 0)
        {
            return LoginEx(UserNameSet, pswd,null, ip, port,true);
        }

        public bool IsResetLogin { get; set; }

        /// <summary>
        /// Returns 1 on success and -1 when no matching user row is found. Progress is reported at
        /// 0, 0.1, 0.5, 0.8 and 1.
        /// </summary>
        public int LoginEx(String userNameSet, String pswdSet,EventHandler<ProcessEvent> eventProcess,
            string ip = null,int port = 0, bool bForceObjs = false, bool noObjsCanLogin = false, bool isNeedWebsocket = true)
        {
           SetLoginProcess(TelsaFen.Common.IsFitLanguageService.GetString("LNG_Login"), 0, eventProcess);
            // A non-null ip overwrites the stored configuration, so later logins without an ip
            // reuse this server.
            if (ip != null)
            {
                CFG.ParamManager.SERVER_IP = ip;
                CFG.ParamManager.SERVER_PORT = port.ToString();
            }
            SERVER_IP = CFG.ParamManager.SERVER_IP;
            SERVER_PORT = CFG.ParamManager.SERVER_PORT;
           
           jsObj.JSUserInfo info = UserLogin(userNameSet, pswdSet);
            SetLoginProcess(TelsaFen.Common.IsFitLanguageService.GetString("LNG_Authentication"), 0.1, eventProcess);
            if (info.userId != "-1")
            {
                UserName = userNameSet;
                UserId = info.userId;
                UserData = info.userData;
                // int.Parse throws if the user id is not a whole number in int range, which aborts
                // the login after UserName, UserId and UserData are already set.
                SessionId = int.Parse(info.userId);

                SetLoginProcess(TelsaFen.Common.IsFitLanguageService.GetString("LNG_GetUserDetails"), 0.5, eventProcess);
                if (bForceObjs )
                {
                    ObjCfgManager.Instance.GetWorthObjs();
                    AlarmManager.Instance.SetAlarmCallBackToSDK();

                    //登录NetSDK
                    ObjCfgManager.Instance.devLogin();
                }
                //此时已经表示登录成功。以创建的通道为准。重做一次登录SDK
                SetLoginProcess(TelsaFen.Common.IsFitLanguageService.GetString("LNG_GetDevices"), 0.8, eventProcess);
                // Runs whether or not bForceObjs loaded devices above, so a retry of the device
                // login is always attempted after authentication.
                ObjCfgManager.Instance.devLoginRetry();

                if (isNeedWebsocket)
                {
                    // Stops any previous socket first, so a repeated login leaves a single live
                    // connection.
                    DisConnectWebSocket();
                    WebsocketUrl = CFG.ParamManager.WEBSOCKET_ADDR;
                    _WebSocket = new JSonWebScoketClient<jsObj.JSUserInfo>(WebsocketUrl, new jsObj.JSUserInfo { action = "login", userName = UserName, paswd = Pswd, userId = UserId, userData = UserData }, BeforeWebReconnect);
                    _WebSocket.Client.Disconnected += Client_Disconnected;
                    // Handlers are attached to the socket just created; RegNotify does nothing
                    // while the socket is null, so these calls must follow its construction.
                    RegNotify("alarm", AlarmManager.Instance.OnAlarmNotify);
                    RegNotify("alarmfilter", AlarmManager.Instance.OnAlarmfilterNotify);
                    RegNotify("stateChanged", ObjCfgManager.Instance.OnStateChanged);
                    _WebSocket.Begin(OnWebSocketErr);
                }
                SetLoginProcess(TelsaFen.Common.IsFitLanguageService.GetString("LNG_LoginComplete"), 1, eventProcess);
                // Set last, after all steps have succeeded; if an earlier step throws, the flag
                // keeps its old value.
                IsLoginSucc = true;
                return 1;
            }
            else
            {
                return -1;
            }
        }

        /// <summary>
        /// With a null callback nothing is reported, but a value of 1 or more still clears the
        /// cached progress object. On failure LoginEx stops at 0.1, so the object is kept until a
        /// later login reaches 1.
        /// </summary>
        void SetLoginProcess(string processName, double processValue, EventHandler<ProcessEvent> eventProcess)
        {
            if (eventProcess != null)
            {
                if (eventParam == null)
                {
                    eventParam = new ProcessEvent();
                }
                eventParam.CurrentProcess = processValue;
                eventParam.CurrentAction = processName;
                eventProcess(this, eventParam);
            }
            if (processValue >= 1)
            {
                eventParam = null;
            }
        }

        /// <summary>
        /// Accepts a server certificate only when the SSL policy check reports no errors at all.
        /// </summary>
        private static bool RemoteCertificateValidate(object sender, X509Certificate cert, X509Chain chain, SslPolicyErrors error)
        {
            return error == SslPolicyErrors.None;
        }

        /// <summary>
        /// Returns an info object whose userId is "-1" when the query yields no rows; otherwise
        /// only the first row is read.
        /// </summary>
        jsObj.JSUserInfo UserLogin(String userNameSet, String pswdSet)
        {
            jsObj.JSUserInfo userInfo = new jsObj.JSUserInfo();

            Pswd = pswdSet;
            // Passwords are compared as the MD5 of the bytes in the system default encoding, so
            // the stored column must hold a hash built the same way.
            string tmpPasw = GARNOVIA.Common.MD5Common.GetMd5(Encoding.Default.GetBytes(pswdSet));
            UserName = userNameSet;
            string safeName = EscapeSql(UserName);

            string dicUserPass = string.Format("select user_id,user_name,user_data from sys_user where user_name='{0}' and password='{1}'", safeName, tmpPasw);
            // The out argument overwrites the inline query, so the text actually run is whatever
            // the cache lookup yields for "qryuserbyid".
            SqlManager.Instance.SQLdefineCache.TryGetValue("qryuserbyid", out dicUserPass);
            if (!string.IsNullOrEmpty(dicUserPass))
            {
                // Only a template that contains SELECT gets the escaped name as {0} and the hash
                // as {1}; other text is run as it stands.
                if (dicUserPass.ToUpper().Contains("SELECT"))
                {
                    dicUserPass = string.Format(dicUserPass, safeName, tmpPasw);
                }
            }

            System.Data.Common.DbDataReader user = SqliteOper.Instance.Fun().ReadData(dicUserPass);
            if (user.HasRows)
            {
                while (user.Read())
                {
                    userInfo.userId = user["user_id"].ToString();
                    // Name and data are read by position, so the query must return user_id,
                    // user_name and user_data in that order.
                    userInfo.userName = user[1].ToString();
                    userInfo.userData = user[2].ToString();
                    break;
                }
                user.Close();
            }
            else
            {
                userInfo.userId = "-1";
                user.Close();
            }

            return userInfo;
        }

        /// <summary>
        /// Does nothing unless a login succeeded. IsLoginSucc stays true while OnLogOff handlers
        /// run and becomes false only afterwards.
        /// </summary>
        public void LogOff()
        {
            if (IsLoginSucc)
            {
                // Device retries stop before the caches are cleared, so the ids they use are not
                // read after clearing.
                ObjCfgManager.Instance.StopdevLoginRetry();
                ObjCfgManager.Instance.ObjWorthViews.Clear();
                ObjCfgManager.Instance.ObjTreeItems.Clear();
                ObjCfgManager.Instance.IdMapCache.Clear();
                ObjCfgManager.Instance.SdkIdMapIdCache.Clear();
                ObjCfgManager.Instance.IdMapAlarmHandleID.Clear();
                IsResetLogin = true;
                FreeResource();
                ClearUserPerission();
                if (OnLogOff != null)
                {
                    OnLogOff(this, new EventArgs());
                }
                IsLoginSucc = false;
            }
        }

        public void FreeResource()
        {
            VideoChannel.FreeResource();
            ObjCfgManager.Instance.End();
        }

        private void ClearUserPerission()
        {
            // Resets the permission, group and user-info singletons so the next login rebuilds
            // them for the new user.
            FenroRen.User.Mananger.PermissionManager.ResetInstance();
            FenroRen.User.Mananger.UserGroupManager.ResetInstance();
            UserInfoManager.ResetInstance();
        }

        /// <summary>
        /// Registration is silently skipped when no websocket exists, so callers must register
        /// after a login that opened one.
        /// </summary>
        public void RegRequestHandler(string method, EventHandler<RequestArgs> handler)
        {
            if (_WebSocket != null)
            {
                _WebSocket.RegRequestHandler(method, handler);
            }
        }

        public void RegNotify(string name, EventHandler<RequestArgs> eventHanlder)
        {
            if (_WebSocket != null)
            {
                _WebSocket.RegRequestHandler(name, eventHanlder);
            }
        }

        /// <summary>
        /// After Stop the field is null, so RegRequestHandler and RegNotify become no-ops until the
        /// next login.
        /// </summary>
        public void DisConnectWebSocket()
        {
            if (_WebSocket == null)
            {
                return;
            }
            jsObj.JSUserInfo logout = new jsObj.JSUserInfo();
            logout.action = "logout";
            logout.userName = UserName;
            logout.paswd = Pswd;
            logout.userId = UserId;
            logout.userData = UserData;
            _WebSocket.Stop();
            _WebSocket = null;
        }

        #region ================== 字典信息查询函数 ==================
        /// <summary>
        /// 查询当前用户指定类型的参数
        /// </summary>
        /// <param name="paramType">参数类型</param>
        /// <param name="userParams">查询到的参数</param>
        /// <returns></returns>
        public SendError QueryUserParams(string paramType, out List<JsUserParam> userParams)
        {
            // Starts as an empty list, so callers never receive null, even when the query fails or
            // finds no rows.
            userParams = new List<JsUserParam>();
            try
            {
                string query = "select 1 ret";
                // The out argument replaces the default text; a missing or empty template skips
                // the query and still returns success.
                SqlManager.Instance.SQLdefineCache.TryGetValue("getUserParamByType",out query);
                if(!string.IsNullOrEmpty(query))
                {
                    // The template takes the current UserId as {0} and the escaped type as {1}.
                    query = string.Format(query, UserId, EscapeSql(paramType));
                    List<JsUserParam> ps = SqliteOper.Instance.GetLstFromDB<JsUserParam>(query);
                    if (ps.Count > 0)
                    {
                        userParams = ps;
                    }
                }
                return null;
            }
            catch (Exception ee)
            {
                // The error is stored in the inherited NetErr as well as returned; a null return
                // means success.
                NetErr = new SendError(ee);
                return NetErr;
            }
        }

        public SendError QueryUserParamsByParamId(string paramId, out JsUserParam userParams)
        {
            userParams = null;
            try
            {
                string query = "select 1 ret";
                SqlManager.Instance.SQLdefineCache.TryGetValue("getUserParamByParamId", out query);
                if (!string.IsNullOrEmpty(query))
                {
                    // An empty id is replaced by "-2" so the template always receives a value; a
                    // missing row leaves userParams null.
                    paramId = string.IsNullOrEmpty(paramId) ? "-2" : paramId;
                    query = string.Format(query,EscapeSql(paramId));
                    List<JsUserParam> ps = SqliteOper.Instance.GetLstFromDB<JsUserParam>(query);
                    if (ps.Count > 0)
                    {
                        
                        userParams = ps[0];
                    }
                }
                return null;
            }
            catch (Exception ee)
            {
                NetErr = new SendError(ee);
                return NetErr;
            }
        }
        /// <summary>
        /// 查询指定类型参数
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="paramType"></param>
        /// <param name="listValues"></param>
        /// <param name="ids"></param>
        /// <returns></returns>
        public SendError QueryUserParams<T>(string paramType, List<T> listValues, List<string> ids) where T : class
        {
            // A null target list returns success without querying anything.
            if (listValues == null)
            {
               return null;
            }
            List<JsUserParam> userParams = null;
            SendError err = QueryUserParams(paramType, out userParams);
            if(userParams == null)
            {
                listValues = null;
                return err;
            }

            foreach (JsUserParam item in userParams)
            {
                // Rows with null values or values that deserialize to null are skipped; ids
                // receives an entry only for each added value, so both lists stay aligned by
                // index.
                if(item.paramValue != null)
                {
                    T t = SerializableObject.DeserializeObject<T>(item.paramValue);
                    if(t != null)
                    {
                        listValues.Add(t);
                        if(ids != null)
                        {
                            ids.Add(item.ObjInstanceId); 
                        }
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// 设置公共参数
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public JsUserParam SetPublicParam(JsUserParam param)
        {
            // Goes through the inherited server update instead of the local database used by
            // SetUserParam.
            return UpdateResourceInfoToSvr<JsUserParam>(param);
        }
        /// <summary>
        /// 设置用户参数
        /// </summary>
        /// <param name="param"></param>
        /// <param name="userId">指定设置的用户，如果-1则是本用户</param>
        /// <returns></returns>
        public JsUserParam SetUserParam(JsUserParam param, string userId = "-1")
        {
            // "-1" stands for the logged-in user, whose UserId is put on the parameter before
            // saving.
            param.userId = userId == "-1" ? UserId : userId;
            return saveUserParamToDB(param);
        }

        /// <summary>
        /// Inserts or updates the row, then reads it back by id, so the return value reflects what
        /// the database holds; null means the read-back found no row.
        /// </summary>
        public JsUserParam saveUserParamToDB(JsUserParam param)
        {
            long count = 0;
            int paramId = param != null ? param.paramId : 0;
            if (param != null)
            {
                string sql = string.Empty;
                
                string userId = param.userId;
                string pType = param.paramType;
                string pName = param.paramName;
                string pValue = param.paramValue;

                SqlManager.Instance.SQLdefineCache.TryGetValue("SaveUserParams",out sql);
                if(!string.IsNullOrEmpty(sql))
                {
                    //== 当传入的id为有效值时为修改，否则是新增
                    if(paramId<=0)
                    {
                        string maxid = "";
                        SqlManager.Instance.SQLdefineCache.TryGetValue("getMaxUserParamId",out maxid);
                        maxid = string.IsNullOrEmpty(maxid) ? "select 1 ret" : maxid;
                        List<JsUserParam> ps = SqliteOper.Instance.GetLstFromDB<JsUserParam>(maxid);
                        if (ps.Count > 0)
                        {
                            paramId = ps[0].paramId + 1;
                        }
                    }
                    // Template placeholders are {0} id, {1} name, {2} type, {3} value and {4} user
                    // id; every text value has its quotes doubled.
                    sql = string.Format(sql, paramId, EscapeSql(pName),EscapeSql(pType),EscapeSql(pValue),EscapeSql(userId));
                    count = SqliteOper.Instance.Fun().RunCmd(sql);
                }
            }
            JsUserParam  resultParam =null ;
            // A null param reaches here with id 0, so the method still queries and returns
            // whatever row has that id.
            this.QueryUserParamsByParamId(paramId.ToString(), out resultParam);
            return resultParam;
        }

        #endregion

 
        #region private
        /// <summary>
        /// 综合报警调度服务器，访问公共方法时需要传ID
        /// </summary>
        /// <returns></returns>
        private Boolean HasAlarmDispatchServer()
        {
            // True only when the websocket URL contains "v3"; false before any websocket login
            // sets the URL.
            return WebsocketUrl == null ? false : (WebsocketUrl.Contains("v3"));
        }

        /// <summary>
        /// Doubles single quotes so a value can sit inside a quoted SQL literal: a'b becomes a''b.
        /// Null passes through as null.
        /// </summary>
        private static string EscapeSql(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
        #endregion


        #region 监听通道消息 (websocket 通道)

        void OnWebSocketErr(object sender, ErrorString err)
        {
        }

        /// <summary>
        /// Hands the message to the inherited AddProtocol under "/broadcast/info" and reports true
        /// regardless of the outcome.
        /// </summary>
        public bool BroadCast(string msg)
        {
            AddProtocol<string, string>("/broadcast/info", msg);
            return true;
        }
        /// <summary>
        /// Attached to the socket client at login; it shows the server connection as lost in the
        /// system message display.
        /// </summary>
        void Client_Disconnected(object sender, EventArgs e)
        {
            SystemMsg.ShowServerConnect(false);
        }

        #endregion
    }
}
