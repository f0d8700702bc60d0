/*
 * Sends JSON requests to one or more servers through POST, GET, PUT and DELETE helpers. Each
 * helper runs synchronously through SendObj or asynchronously through AsySendObj, depending on
 * whether any callback is given. Clients are cached in a static dictionary keyed by lowercased
 * address, which all instances share. The default server client follows ParamManager.SERVER_ADDR
 * and takes the current user's credentials; other addresses take credentials from the server
 * resource list or from an already cached client. Synchronous failures are reported through NetErr
 * and the result type's default value, and the resource helpers build URIs under
 * ParamManager.RESOURCE, choosing a body shape by Version.
 */
using FenroRen.CFG;
using FenroRen.ObjM.JsObj;
using FenroRen.User.Mananager;
using TelsaFen.Common;
using GARNOVIA.Common;
using TELSAFEN.JSONCLIENT;
using TELSAFEN.JSONRPC;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;



namespace FenroRen.ManagerBase
{
    public class ManagerRemote: CanNotifyPropertyChanged
    {
        /// <summary>
        /// Per-instance cache of the server resource list, loaded on the first GetServerInfo call;
        /// if that load returns null it stays null and the next call tries again.
        /// </summary>
        List<JsServerInfo> Servers = null;


        /// <summary>
        /// 和服务器通信建立后的句柄
        /// </summary>
        private static  JSonRestClient _ConnectionToServer = null;
        /// <summary>
        /// Starts null and is only read here, through WebSocketToSvr.
        /// </summary>
        protected static  JSonClient _WebSocket = null;
        /// <summary>
        /// Error of this instance's most recent synchronous request; null means that request was
        /// taken as successful.
        /// </summary>
        TELSAFEN.JSONRPC.SendError _NETERR;

        /// <summary>
        /// 协议ID，递增的整数
        /// </summary>
        private static int _ProtocolId = 0;
        
        /// <summary>
        /// Static, so all instances share it; the resource helpers treat "0.1" as the older body
        /// and URI format and any other value as the newer one.
        /// </summary>
        private static string _Version = "0.2";

        //SERVER数据
        private static Dictionary<string,JSonRestClient> SvrConnectin = new Dictionary<string,JSonRestClient>();
        private static object lockObj = new object();
        public static string Version { get => _Version; set => _Version = value; }
        public TELSAFEN.JSONRPC.SendError NetErr
        {
            get => _NETERR;
            set
            {
                // Assigning the value it already holds raises no change notification.
                if(_NETERR!=value)
                {
                    _NETERR = value;
                    Notify("NetErr");
                }
            }
        }
        /// <summary>
        /// Returns the default server client, creating and registering it on first use and
        /// refreshing its credentials on every call.
        /// </summary>
        public JSonRestClient ConnectionToSvr()
        {
            if (_ConnectionToServer == null)
            {
                _ConnectionToServer = new TELSAFEN.JSONCLIENT.JSonRestClient(ParamManager.SERVER_ADDR);
                //添加
                lock (SvrConnectin)
                {
                    // The key is lowercased to match the lookups in AsySendObj and SendObj;
                    // Dictionary.Add throws if CreateClient already registered this address.
                    SvrConnectin.Add(_ConnectionToServer.GetAddr().ToLower(), _ConnectionToServer);
                }
            }
            else
            {
                // Case-sensitive comparison against the raw setting; the replacement client is not
                // added to SvrConnectin, so the dictionary keeps the first client under the old
                // address.
                if (!_ConnectionToServer.GetAddr().Equals(ParamManager.SERVER_ADDR))
                {
                    _ConnectionToServer = new TELSAFEN.JSONCLIENT.JSonRestClient(ParamManager.SERVER_ADDR);
                }
            }
            if (_ConnectionToServer != null)
            {
                // Credentials are copied from UserManager on every call, so a change of user takes
                // effect on the next request.
                _ConnectionToServer.UserName = UserManager.Instance.UserName;
                // The password is sent as the MD5 of its bytes in the system default encoding, not
                // as plain text.
                _ConnectionToServer.PassWord = MD5Common.GetMd5(System.Text.Encoding.Default.GetBytes(UserManager.Instance.Pswd));
            }
            return _ConnectionToServer;
        }

        protected JSonClient WebSocketToSvr()
        {
            return _WebSocket;
        }
         
        /// <summary>
        /// 新建协议ID，递增整数
        /// </summary>
        protected  string ProtocolId { get { int index = _ProtocolId; _ProtocolId++; return index.ToString(); } }
        /// <summary>
        /// server addr
        /// </summary>
        /// <returns></returns>
        public JsServerInfo GetServerInfo(string addr)
        {
            // The list comes from a synchronous GET to the default server, because GetResourceInfo
            // passes no address or callbacks.
            if (Servers == null)
            {
                Servers = this.GetResourceInfo<JsServerInfo>(ParamManager.SERVER_RESOURCE);
            }

            if (Servers != null)
            {
                addr = addr.Replace("http://", "").TrimEnd('/');
                lock (Servers)
                {
                    // First entry whose ip:port equals the address exactly, or null.
                    return Servers.Where((cc) => cc.ip + ":" + cc.port == addr).FirstOrDefault();
                }
            }
            else
                return null;
        }
        /// <summary>
        /// Callers hold the SvrConnectin lock and have checked that addr is not yet a key, since
        /// the Add at the end throws on a duplicate.
        /// </summary>
        private JSonRestClient CreateClient(string addr)
        {
            JSonRestClient cline = new JSonRestClient(addr);
            
            JsServerInfo serveInfo = GetServerInfo(addr);

            if (serveInfo != null)
            {
                cline.UserName = serveInfo.userName;
                cline.PassWord = serveInfo.pswd;
                cline.ServerId = serveInfo.serverId;
            }
            else
            {
                // No matching server entry, so the first cached client with a password lends its
                // credentials; which one is first depends on dictionary enumeration order.
                foreach (var item in SvrConnectin.Values)
                {
                    if (item.PassWord != null)
                    {
                        cline.PassWord = item.PassWord;
                        cline.UserName = item.UserName;
                        break;
                    }
                }
            }
            // SendObj appends "/" before calling here but AsySendObj does not, so "host:1" and
            // "host:1/" can end up as two separate cached clients.
            SvrConnectin.Add(addr.ToLower(), cline);
            return cline;
        }
        /// <summary>
        /// Never touches NetErr; outcomes arrive only through the callbacks, by way of
        /// Handler.HandleProtocol.
        /// </summary>
        protected void AsySendObj<TSEND,TRESULT>(string AdditionUri, string proType, TSEND objSend, Action<TRESULT> surccedCallback, Action<TELSAFEN.JSONRPC.SendError> errorCallBack, string addr = null)
        {
            // Both fields are assigned before the method group is taken, which satisfies struct
            // definite assignment; the delegate holds a boxed copy of the struct.
            Handler<TRESULT> handler;
            handler.errorCallBack = errorCallBack;
            handler.surccedCallback = surccedCallback;
            lock (SvrConnectin)
            {
                if (addr == null)
                {
                    // Each read of ProtocolId returns the current counter and advances it, giving
                    // request ids 0, 1, 2 and so on.
                    this.ConnectionToSvr().AsyRequest<TSEND>(this.ProtocolId, objSend, proType, AdditionUri, handler.HandleProtocol);
                }
                else
                {
                    // addr is used exactly as given, with no trailing-slash normalisation.
                    if(SvrConnectin.ContainsKey(addr.ToLower()))
                    {
                        SvrConnectin[addr.ToLower()].AsyRequest<TSEND>(this.ProtocolId, objSend, proType, AdditionUri, handler.HandleProtocol);
                    }
                    else
                    {
                        JSonRestClient connet= this.CreateClient(addr);
                        connet.AsyRequest<TSEND>(this.ProtocolId, objSend, proType, AdditionUri, handler.HandleProtocol);
                    }
                }
            }
        }
        /// <summary>
        /// Blocks until a reply and returns the deserialized result, or the default with NetErr
        /// describing the failure; methodName reaches only the default-server request.
        /// </summary>
        protected TRESULT SendObj<TSEND,TRESULT>(string AdditionUri, string proType, TSEND objSend, string addr = null, string methodName = "", byte NeedJsonResult = 1)
        {
            // Cleared first so that callers checking NetErr == null see only this call's outcome.
            NetErr = null;
            
            JsonResult results = null;

            if (addr == null)
            {
                results =  this.ConnectionToSvr().RequestWait<TSEND>(this.ProtocolId, objSend, proType, AdditionUri, methodName);
            }
            else
            {
                // Adding the slash makes "host:1" and "host:1/" share one cache key on this path.
                if (!addr.EndsWith("/"))
                {
                    addr += "/";
                }

                JSonRestClient peer = null;
                lock (SvrConnectin)
                {
                    if(SvrConnectin.ContainsKey(addr.ToLower()))
                    {
                        peer = SvrConnectin[addr.ToLower()];
                    }
                    else
                    {
                        peer = CreateClient(addr);
                    }
                }
                if (peer != null)
                {
                    results = peer.RequestWait<TSEND>(this.ProtocolId, objSend, proType, AdditionUri);
                }
            }
            // A missing reply becomes an error whose message is "return null".
            if(results==null)
            {
                NetErr=new SendError(new Exception("return null"));
                return default(TRESULT);
            }
            else if (results.IsSucc())
            {
                // An empty JSON object "{}" yields the default value while NetErr stays null, so
                // callers count it as success.
                if (results.Response is JObject && results.Response.First == null)
                {
                    return default(TRESULT);
                }

                try
                {
                    // Any value other than 1 skips deserialization and copies results.Err into
                    // NetErr even though the request succeeded.
                    if(NeedJsonResult==1)
                    {
                        return results.Response.ToObject<TRESULT>(new ObjectJsonSerializer());
                    }
                    else
                    {
                        //测试返回值为empty的情况
                        this.NetErr = results.Err;
                        return default(TRESULT);
                    }
                }
                catch(Exception e)
                {
                    // A deserialization failure is logged only; NetErr stays null, so the caller
                    // sees success with a default value.
                    LogHelper.Exception(this,e);
                    return default(TRESULT);
                }
            }
            else
            {
                this.NetErr = results.Err;
                return default(TRESULT);
            }
        }

        /// <summary>
        /// Uses a fresh client that is never cached, with credentials passed as given and not
        /// hashed here; NetErr is not cleared first, so an earlier error remains after a successful
        /// call.
        /// </summary>
        public TRESULT SendDigestProtocol<TSEND, TRESULT>(string additionUri, TSEND objSend, string methodType, string userName, string password,  string addr = null)
        {
            JSonRestClient c = new JSonRestClient(addr);
            c.UserName = userName;
            c.PassWord = password;
            JsonResult results = c.RequestWait<TSEND>(this.ProtocolId, objSend, methodType, additionUri);
            if (results == null)
            {
                NetErr = new SendError(new Exception("return null"));
                return default(TRESULT);
            }
            else if (results.IsSucc())
            {
                if (results.Response is JObject && results.Response.First == null)
                {
                    return default(TRESULT);
                }

                try
                {
                    // Uses the default serializer, not the ObjectJsonSerializer that SendObj uses.
                    return results.Response.ToObject<TRESULT>();
                }
                catch (Exception e)
                {
                    LogHelper.Exception(this, e);
                    return default(TRESULT);
                }
            }
            else
            {
                this.NetErr = results.Err;
                return default(TRESULT);
            }
        }


        public TRESULT AddProtocol<TSEND,TRESULT>(string AdditionUri, TSEND objSend, string addr = null, Action<TRESULT> successCallback = null, Action<TELSAFEN.JSONRPC.SendError> errorCallback = null, string methodName = "")
        {
            const string INFO_TYPE = "POST";
            // Giving either callback alone is enough to switch to the asynchronous path, which
            // returns the default value at once.
            if(successCallback==null && errorCallback==null)
            {
                return SendObj<TSEND, TRESULT>(AdditionUri, INFO_TYPE, objSend, addr, methodName);
            }
            else
            {
                AsySendObj<TSEND, TRESULT>(AdditionUri, INFO_TYPE, objSend, successCallback, errorCallback, addr);
                return default(TRESULT);
            }
        }

        public TRESULT GetProtocol<TSEND, TRESULT>(string AdditionUri, TSEND objSend = default(TSEND), string addr = null, Action<TRESULT> successCallback = null, Action<TELSAFEN.JSONRPC.SendError> errorCallback = null)
        {
            const string INFO_TYPE = "GET";

            if (successCallback == null && errorCallback == null)
            {
                // Same dispatch as AddProtocol, but methodName is not forwarded.
                return SendObj<TSEND, TRESULT>(AdditionUri, INFO_TYPE, objSend, addr);
            }
            else
            {
                AsySendObj<TSEND, TRESULT>(AdditionUri, INFO_TYPE, objSend, successCallback, errorCallback, addr);
                return default(TRESULT);
            }
        }

        public TRESULT EditProtocol<TSEND, TRESULT>(string AdditionUri, TSEND objSend, string addr = null, Action<TRESULT> successCallback = null, Action<TELSAFEN.JSONRPC.SendError> errorCallback = null)
        {
            const string INFO_TYPE = "PUT";

            if (successCallback == null && errorCallback == null)
            {
                return SendObj<TSEND, TRESULT>(AdditionUri, INFO_TYPE, objSend, addr);
            }
            else
            {
                AsySendObj<TSEND, TRESULT>(AdditionUri, INFO_TYPE, objSend, successCallback, errorCallback, addr);
                return default(TRESULT);
            }
        }

        public TRESULT DeleteProtocol<TRESULT>(string AdditionUri, string addr = null, Action<TRESULT> successCallback = null, Action<TELSAFEN.JSONRPC.SendError> errorCallback = null)
        {
            const string INFO_TYPE = "DELETE";
            if (successCallback == null && errorCallback == null)
            {
                // DELETE carries no body, so the send type is object and null is passed.
                return SendObj<object, TRESULT>(AdditionUri, INFO_TYPE, null, addr);
            }
            else
            {
                AsySendObj<object, TRESULT>(AdditionUri, INFO_TYPE, null, successCallback, errorCallback, addr);
                return default(TRESULT);
            }
        }

        /// <summary>
        /// 异步
        /// </summary>
        public void AsyAddProtocol<TSEND, TRESULT>(string AdditionUri, TSEND objSend, string addr = null, Action<TRESULT> successCallback = null, Action<TELSAFEN.JSONRPC.SendError> errorCallback = null)
        {
            const string INFO_TYPE = "POST";
            // Always asynchronous, even when both callbacks are null, in which case the reply is
            // discarded.
            AsySendObj<TSEND, TRESULT>(AdditionUri, INFO_TYPE, objSend, successCallback, errorCallback, addr);
        }

        /// <summary>
        /// The callbacks are required parameters but may still be null; Handler skips a null
        /// callback.
        /// </summary>
        public void AsyGetProtocol<TSEND, TRESULT>(string AdditionUri, TSEND objSend, Action<TRESULT> successCallback, Action<TELSAFEN.JSONRPC.SendError> errorCallback, string addr = null)
        {
            const string INFO_TYPE = "GET";
            AsySendObj<TSEND, TRESULT>(AdditionUri, INFO_TYPE, objSend, successCallback, errorCallback, addr);
        }

        public void AsyEditProtocol<TSEND, TRESULT>(string AdditionUri, TSEND objSend, Action<TRESULT> successCallback, Action<TELSAFEN.JSONRPC.SendError> errorCallback, string addr = null)
        {
            const string INFO_TYPE = "PUT";
            AsySendObj<TSEND, TRESULT>(AdditionUri, INFO_TYPE, objSend, successCallback, errorCallback, addr);
        }

        public void AsyDeleteProtocol<TRESULT>(string AdditionUri, Action<TRESULT> successCallback, Action<TELSAFEN.JSONRPC.SendError> errorCallback, string addr = null)
        {
            const string INFO_TYPE = "DELETE";
            AsySendObj<object, TRESULT>(AdditionUri, INFO_TYPE, null, successCallback, errorCallback, addr);
        }

        /// <summary>
        /// 从服务器获取列表
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="uri">URL不含/resourece/</param>
        /// <returns></returns>
        public List<T> GetResourceInfo<T>(string uri)
        {
            // The full path is ParamManager.RESOURCE followed by uri; null means the request
            // failed or the reply was an empty object.
            List<T> results = this.GetProtocol<Object, List<T>>(ParamManager.RESOURCE+ uri, null);
            if(results!=null)
            {
                LogHelper.WriteLog(this, "resources size:" + results.Count);
            }
            return results;
        }
        public T GetResource<T>(string uri)
        {
            // Same request as GetResourceInfo, but deserialized into a single T.
            return this.GetProtocol<Object, T>(ParamManager.RESOURCE + uri, null);
        }


        public bool DeleteResourceInfo(IJsResouce oldInfo)
        {
            if (oldInfo != null)
            {
                
                
                // The path is RESOURCE + ResouceURI + "/" + ObjInstanceId; formats other than
                // "0.1" also append a UserName query with the current user.
                if (Version == "0.1")
                {
                    this.DeleteProtocol<Object>(string.Format("{0}{1}/{2}", ParamManager.RESOURCE, oldInfo.ResouceURI, oldInfo.ObjInstanceId));
                }
                else
                {
                    this.DeleteProtocol<Object>(string.Format("{0}{1}/{2}?UserName={3}", ParamManager.RESOURCE, oldInfo.ResouceURI, oldInfo.ObjInstanceId, UserManager.Instance.UserName));
                }

                // The delete is synchronous because no callbacks are passed, so NetErr already
                // holds its outcome here.
                return this.NetErr == null;
            }
            else
                return false;
        }

        public bool SaveResourceInfo(IJsResouce oldInfo)
        {
            if (oldInfo != null)
            {
                // The body is always a one-element list, even for a single resource.
                List<IJsResouce> objs = new List<IJsResouce>();
                objs.Add(oldInfo);

                if (Version != "0.1")
                {
                    // Newer formats wrap the list in JsResourceEdit to send the user name
                    // alongside it.
                    this.AddProtocol<JsResourceEdit, object>(string.Format("{0}{1}", ParamManager.RESOURCE, oldInfo.ResouceURI), new JsResourceEdit() {obj=objs,userName=UserManager.Instance.UserName });
                }
                else
                {
                    this.AddProtocol<List<IJsResouce>, object>(string.Format("{0}{1}", ParamManager.RESOURCE, oldInfo.ResouceURI), objs);
                }
            
                if (this.NetErr == null)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// res must not be null, since its members are read to build the URI; userNameSet, when
        /// given, replaces the current user's name in the body.
        /// </summary>
        public T UpdateResourceInfoToSvr<T>(IJsResouce res,string userNameSet=null) where T : IJsResouce
        {
            if(Version!="0.1")
            {
                return this.AddProtocol<JsResourceEdit, T>(ParamManager.RESOURCE + res.ResouceURI + "/" + res.ObjInstanceId, new JsResourceEdit() { obj = res, userName = userNameSet == null ? UserManager.Instance.UserName : userNameSet});
            }
            else
                return this.AddProtocol<IJsResouce, T>(ParamManager.RESOURCE + res.ResouceURI + "/" + res.ObjInstanceId, res);
        }
        //for gateway
        public bool RefreshResourceInfo( IJsResouce oldInfo)
        {
            if (oldInfo != null)
            {
                // No separator is inserted between ResouceURI and ObjInstanceId, so any slash
                // there must come from ResouceURI.
                JToken result = this.GetProtocol<Object, JToken>(ParamManager.RESOURCE + oldInfo.ResouceURI + oldInfo.ObjInstanceId + "/", null);
                // The reply is deserialized into the runtime type of oldInfo and copied into it
                // through Set.
                if (result != null)
                {
                    //获取资源的详细信息
                    oldInfo.Set(result.ToObject(oldInfo.GetType()) as IJsResouce);
                    return true;
                }
            }
            // Also reached with a null oldInfo; the null-conditional operators keep the log call
            // from throwing.
            LogHelper.WriteLog(this, "get nothing :" + oldInfo?.ResouceURI + oldInfo?.ObjInstanceId);
            return false;
        }
        public bool RefreshResourceInfoDetail(IJsResouce oldInfo)
        {
            // Reads from RESOURCE + ResouceURI + "detail/" + ObjInstanceId + "/"; unlike
            // RefreshResourceInfo it logs nothing on failure.
            if (oldInfo != null)
            {
                //设备详情
                JToken result = this.GetProtocol<Object, JToken>(ParamManager.RESOURCE + oldInfo.ResouceURI + "detail/" + oldInfo.ObjInstanceId + "/", null);
                if (result != null)
                {
                    //获取资源的详细信息
                    oldInfo.Set(result.ToObject(oldInfo.GetType()) as IJsResouce);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Holds the caller's callbacks and turns a JsonResult into exactly one callback, or none.
        /// </summary>
        private struct Handler<TRESULT>
        {
            public Action<TELSAFEN.JSONRPC.SendError> errorCallBack;
            public Action<TRESULT> surccedCallback;
            public void HandleProtocol(JsonResult jsResult)
            {
                // A null reply invokes neither callback.
                if (jsResult != null)
                {
                    if (jsResult.IsSucc())
                    {
                        TRESULT resInfo = default(TRESULT);
                        try
                        {
                             // Deserialized with the default serializer, not with
                             // ObjectJsonSerializer.
                             resInfo = jsResult.Response.ToObject<TRESULT>();
                        }
                        catch (Exception e)
                        {
                            TELSAFEN.JSONRPC.SendError err = new SendError(e);
                            // When deserialization fails and there is no error callback, control
                            // falls through and the success callback receives the default value.
                            if (errorCallBack != null)
                            {
                                LogHelper.Exception(e);
                                this.errorCallBack(err);
                                return;
                            }
                        }   
                        if (surccedCallback != null)
                            this.surccedCallback(resInfo);
                    }
                    else
                    {
                        if (errorCallBack != null)
                        {
                            this.errorCallBack(jsResult.Err);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Request body for the newer formats; Json.NET writes its public properties as "obj" and
        /// "userName", while the private fields behind them are not serialized.
        /// </summary>
        public class JsResourceEdit
        {
            object fy;
            string fz;

            public object obj { get => fy; set => fy = value; }
            public string userName { get => fz; set => fz = value; }
        }

    }
}
