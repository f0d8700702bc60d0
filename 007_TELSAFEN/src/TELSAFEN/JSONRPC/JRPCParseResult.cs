/*
 * Holds the parts of a parsed JSON-RPC message: result, error, id, method, params, plus status and
 * info. RPCType classifies the message from those fields. JRPCParaseException carries an error
 * object and the id of a message that failed to parse.
 */
using System;
using Newtonsoft.Json.Linq;

namespace TELSAFEN.JSONRPC
{
    public class JRPCParseResult
    { 
        
        public enum RPC_TYPE
        {
            UNKNOWN,
            NOTIFY,
            REQUEST,
            RESPONSE,
            NOTHING
        };
        
        public JRPCErorrObj error;
        public JToken result;
        /// <summary>
        /// Defaults to "" rather than null, so RPCType returns REQUEST unless a parser sets id to
        /// null.
        /// </summary>
        public string id="";
        public JObject jObj;
        public JRPCParseResult(JObject jObj)
        {
            this.jObj = jObj;
        }
        /// <summary>
        /// Returns default(T) when there is no result, e.g. 0 for int and null for a class.
        /// </summary>
        public T ToObj<T>()
        {
            if (result != null)
            {
                return result.ToObject<T>();
            }
            else
                return default(T);
        }
        protected bool IsRequest
        {
            get
            {
                return method!=null && id!=null;
            }
            private set
            {
            }
        }
        public bool ContainsError { get 
        {
            return error != null;
        } private set { } }
        /// <summary>
        /// Order matters: a missing jObj gives UNKNOWN; a result or error gives RESPONSE even with
        /// a method present; a non-null id gives REQUEST; anything else is NOTIFY.
        /// </summary>
        public RPC_TYPE RPCType { 
            get 
            {
                if (this.jObj == null) return RPC_TYPE.UNKNOWN;
                if (this.result != null || this.error != null) return RPC_TYPE.RESPONSE;
                if (this.id!= null) {
                    return RPC_TYPE.REQUEST;
                }
                else

                    return RPC_TYPE.NOTIFY;
            } 
            private set { } }

        public int GetErrCode()
        {
            if (error != null) return error.code;
            // 0 means no error object is present.
            return 0;
        }

        public JToken @params { get; set; }
        public string method { get; set; }

        public string status;
        public string info;
    }

    public class JRPCParaseException : System.Exception
    {
        
        public JRPCErorrObj ErrorObj { get; private set; }   

        public string id { get; private set; }

        public JRPCParaseException(int nErrCode, string strMsg,string strData,string strid) : base(strMsg)
        {
            this.ErrorObj = new JRPCErorrObj(nErrCode,strMsg,strData);
            // A null id leaves the property null, so the reply cannot be tied to a request.
            if (strid != null)
            {
                this.id = strid;
            }
        }
    }
}
