/*
 * Runs Handler periodically on one background thread. A single wait-then-invoke loop guarantees
 * that calls never overlap. An AutoResetEvent lets Callback trigger a run early and lets Stop wake
 * the loop so it can exit. Exceptions from the handler are logged and the loop keeps going.
 */
using System;
using System.Threading;

namespace TelsaFen.Common
{
    /// <summary>
    /// 在一个独立线程上按周期调用 Handler，前一次调用结束前不会开始下一次
    /// </summary>
    public class SingleThrdTimer
    {
        private readonly int period;
        /// <summary>
        /// Auto-reset: several Set calls made before the next wait collapse into one wake-up.
        /// </summary>
        private readonly AutoResetEvent trigger = new AutoResetEvent(false);
        private volatile bool running;

        public EventHandler Handler;

        /// <param name="period">周期，毫秒</param>
        public SingleThrdTimer(int period)
        {
            this.period = period;
        }

        public void Start()
        {
            // A second Start while running does not create a second thread.
            if (running)
            {
                return;
            }
            running = true;
            System.Threading.Thread thread = new System.Threading.Thread(Run);
            // A background thread does not keep the process alive.
            thread.IsBackground = true;
            thread.Start();
        }

        public void Stop()
        {
            running = false;
            trigger.Set();
        }

        /// <summary>
        /// 不等周期到达，立即调用一次
        /// </summary>
        public void Callback()
        {
            trigger.Set();
        }

        private void Run()
        {
            while (running)
            {
                // Returns on timeout or on Set; in both cases the handler runs next, unless the
                // loop was stopped.
                trigger.WaitOne(period);
                // Stop sets running to false before signaling, so the wake-up it causes exits
                // without one more handler call.
                if (!running)
                {
                    break;
                }
                try
                {
                    Handler?.Invoke(this, EventArgs.Empty);
                }
                catch (Exception e)
                {
                    // Logging instead of rethrowing keeps the timer thread alive after a failing
                    // tick.
                    LogHelper.Exception(this, e);
                }
            }
        }
    }
}
