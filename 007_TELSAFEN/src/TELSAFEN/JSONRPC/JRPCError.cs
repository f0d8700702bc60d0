/*
 * Holds JSON-RPC error data. SendError wraps either a JRPCErorrObj or an Exception and exposes one
 * code and message for both. JRPCErorrObj is the code, message and data triple, and JRPCError
 * pairs an error object with an id.
 */
using System;
using Newtonsoft.Json.Linq;

namespace TELSAFEN.JSONRPC
{
    public class SendError
    {
        public SendError()
        {
        }

        /// <summary>
        /// Creates the error object with code -1 if none exists yet; otherwise only the message
        /// changes.
        /// </summary>
        public void SetErrorInfo(string msg)
        {
            if (_err == null)
            {
                _err = new JRPCErorrObj(-1, msg, null);
            }
            else
            {
                _err.message = msg;
            }
        }
        public void SetErrCode(int code)
        {
            if (_err == null)
            {
                _err = new JRPCErorrObj(-1, "", null);
            }
            _err.code = code;
        }
        /// <summary>
        /// With an error object this returns its code as text, e.g. "-1", not the message.
        /// </summary>
        public override string ToString()
        {
            if(_err != null)
            {
                return _err.code.ToString();
            }
            else if(_exception != null)
            {
                return _exception.Message;
            }
            return null;
        }
        public SendError(JRPCErorrObj err)
        {
            _err = err;
        }
        public SendError(Exception exception)
        {
            _exception = exception;
        }
        
        /// <summary>
        /// The JSON-RPC code comes first. Next comes the native code of a Win32Exception, from the
        /// exception itself or one level down in its inner exception. Failing both it is -1.
        /// </summary>
        public int ErrCode
        {
            get
            {
                if(_err != null)
                {
                    return _err.code;
                }
                else
                {
                    if (_exception != null)
                    {
                        var win32Exception = _exception as System.ComponentModel.Win32Exception;
                        if (win32Exception == null)
                        {
                            win32Exception = _exception.InnerException as System.ComponentModel.Win32Exception;
                        }
                        if(win32Exception != null)
                        return win32Exception.NativeErrorCode;
                    }

                    return -1;
                }
            }
        }
        public string ErrMessage
        {
            get
            {
                if (_err != null)
                {
                    return _err.message;
                }
                else if(_exception != null)
                {
                    return _exception.Message;
                }
                // Fallback when neither an error object nor an exception is set.
                return "UnKown";
            }
        }

        public Exception GetException()
        {
            return _exception;
        }
        private JRPCErorrObj _err;
        private Exception _exception;
    }


    public class JRPCErorrObj
    {
        public JRPCErorrObj(int code,string message,string data)
        {
            this.code = code;
            this.message = message;
            this.data = data;
        }
        public int code;
        public string message;
        public string data;
    }
    public class JRPCError 
    {
        public JRPCError() 
        {
        }
        public const string jsonrpc = "2.0";
        public string id { get; set; }
        /// <summary>
        /// Starts as code 0 with empty message and data.
        /// </summary>
        public JRPCErorrObj error = new JRPCErorrObj(0, "", "");
    }
}
