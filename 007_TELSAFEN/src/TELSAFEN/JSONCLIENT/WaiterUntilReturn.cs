/*
 * Blocks a caller until a JSON-RPC reply or a local error arrives, and keeps the outcome in
 * Result. Start creates an auto-reset event and waits on it. ResponseReturned or ErrorReturned
 * fill Result and then signal that event. On the WPF UI thread, Start pumps the dispatcher between
 * non-blocking checks until JSonClient.RequestTimeOut seconds pass. On other threads it waits up
 * to 5000 ms.
 */
using TELSAFEN.JSONRPC;
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace TELSAFEN.JSONCLIENT
{
    public class WaiterUntilReturn : IProtocolWaiter
    {
        /// <summary>
        /// Null except while Start is waiting. The callbacks copy it to a local first because Start
        /// may close and null it at the same time.
        /// </summary>
        protected System.Threading.AutoResetEvent eventResponsed = null;

        public JsonResult Result = new JsonResult();
        
        public void TimeOut()
        {
            Debug.WriteLine("time out!!!!");
        }

        public void ResponseReturned(JRPCErorrObj error, Newtonsoft.Json.Linq.JToken result)
        {
            // Result is written before the signal, so the woken waiter sees it.
            this.Result.ErrorFromServer = error;
            this.Result.Response = result;
            Debug.WriteLine("ResponseReturned!!!!");
            System.Threading.AutoResetEvent ev = eventResponsed;
            if (ev == null)
            {
                TelsaFen.Common.LogHelper.Error(this, "eventResponsed is closed");
                return;
            }
            TelsaFen.Common.LogHelper.Info(this, "ResponseReturned lock is:" + ev.GetHashCode());
            try
            {
                // A Set on a handle that Start has just closed throws, and the catch only logs it.
                bool res = ev.Set();
                TelsaFen.Common.LogHelper.Info(this, "ResponseReturned set result:" + res);
            }
            catch (Exception ex)
            {
                TelsaFen.Common.LogHelper.Exception(ex);
            }
        }

        public void ErrorReturned(Exception error)
        {
            this.Result.ExceptionFromLocalSystem = error;
            System.Threading.AutoResetEvent ev = eventResponsed;
            TelsaFen.Common.LogHelper.Info(this, "ErrorReturned lock is:" + (ev == null ? 0 : ev.GetHashCode()));
            try
            {
                if (ev == null)
                {
                    TelsaFen.Common.LogHelper.Error(this, "eventResponsed is closed");
                    return;
                }
                bool res = ev.Set();
                TelsaFen.Common.LogHelper.Info(this, "ResponseReturned set result:" + res);
            }
            catch (Exception ex)
            {
                TelsaFen.Common.LogHelper.Exception(this, ex);
            }
        }

        public void Start()
        {
            eventResponsed = new System.Threading.AutoResetEvent(false);
            TelsaFen.Common.LogHelper.Info(this, "begin waiting lock is:" + eventResponsed.GetHashCode());
            // Without a WPF application, Start returns at once without waiting, and the event
            // stays open.
            if (Application.Current == null)
            {
                return;
            }
            
            bool gotres;
            if (Application.Current.Dispatcher.CheckAccess())
            {
                DateTime start = DateTime.Now;
                while (true)
                {
                    //service can update here,it is a ui thread
                    Application.Current.Dispatcher.Invoke(DispatcherPriority.Background, (System.Threading.ThreadStart)(() =>
                    {
                     }
                    ));
                    gotres = eventResponsed.WaitOne(0);
                    if (gotres)
                    {
                        break;
                    }
                    TimeSpan ts = new TimeSpan(DateTime.Now.Ticks - start.Ticks);
                    // If RequestTimeOut is 30, the loop ends once more than 30 seconds have passed
                    // without a signal.
                    if (ts.TotalSeconds > JSonClient.RequestTimeOut)
                    {
                        TelsaFen.Common.LogHelper.Info(this, "info leave waiting timeout:" + ts.TotalSeconds);
                        break;
                    }
                }
            }
            else
            {
                gotres = eventResponsed.WaitOne(5000);
                TelsaFen.Common.LogHelper.Info(this, "leave waiting res:" + gotres);
            }
            // After this, late callbacks find null and only log an error.
            eventResponsed.Close();
            eventResponsed = null;
        }
    }
}
