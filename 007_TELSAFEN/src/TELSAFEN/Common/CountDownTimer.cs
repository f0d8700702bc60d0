/*
 * Counts down from TimerSeconds in one-second steps and reports each remaining TimeSpan, with
 * CountDownObj, through the TimerTick delegate. Start discards any running timer, resets the
 * remaining time and takes the first step at once on the caller's thread. After that, a
 * System.Timers.Timer takes one step per second on pool threads. At zero the countdown stops, or
 * starts over from TimerSeconds when IsCycleTimer is set.
 */
using System;
using System.Timers;

namespace TelsaFen.Common
{
    /// <summary>
    /// 倒计时类
    /// </summary>
    public class CountDownTimer
    {
        #region public Action TimerTick
        /// <summary>
        /// Receives the remaining time and CountDownObj on each step; apart from the first, calls
        /// come from timer threads, so a handler that touches WPF controls has to marshal to the UI
        /// thread.
        /// </summary>
        public Action<TimeSpan, object> TimerTick;
        #endregion

        #region 私有变量
        /// <summary>
        /// 计时器
        /// </summary>
        private System.Timers.Timer timer;
        /// <summary>
        /// 是否是循环定时器
        /// </summary>
        private bool isCycleTimer;
        /// <summary>
        /// 计时器时长
        /// </summary>
        private int timerSeconds;
        /// <summary>
        /// 倒计时时长
        /// </summary>
        private TimeSpan timeSpan = new TimeSpan();
        /// <summary>
        /// 倒计时应用对象
        /// </summary>
        private object countDownObj;
        /// <summary>
        /// 锁对象
        /// </summary>
        private object objLocker = new object();
        #endregion

        #region 公共属性
        /// <summary>
        /// 是否是循环定时器
        /// </summary>
        public bool IsCycleTimer
        {
            get { return isCycleTimer; }
            set { isCycleTimer = value; }
        }
        /// <summary>
        /// 倒计时时长
        /// </summary>
        public int TimerSeconds
        {
            get { return timerSeconds; }
            set { timerSeconds = value; }
        }
        /// <summary>
        /// 倒计时应用对象
        /// </summary>
        public object CountDownObj
        {
            get { return countDownObj; }
            set { countDownObj = value; }
        }
        #endregion

        #region 构造函数

        public CountDownTimer(object countDownObj, int seconds, bool isCycleTimer)
        {
            this.CountDownObj = countDownObj;
            this.TimerSeconds = seconds;
            this.IsCycleTimer = isCycleTimer;
        } 
        #endregion

        #region 公共方法
        /// <summary>
        /// 开始计时器
        /// </summary>
        public void Start()
        {
            Stop();
            try
            {
                // Reset on every Start, so restarting gives the full TimerSeconds again instead of
                // resuming.
                this.timeSpan = new TimeSpan(0, 0, TimerSeconds);

                // Serializes creating the timer with disposing it in Stop, which a timer thread
                // can also reach when a countdown ends.
                lock (this.objLocker)
                {
                    timer = new Timer();
                    timer.Interval = 1000;
                    this.timer.Elapsed += (sender, e) =>
                    {
                        this.timer_Elapsed();
                    };
                    // The first tick arrives at once with one second already gone: with
                    // TimerSeconds 3 the ticks are 2, 1 and 0 at 0, 1 and 2 seconds.
                    this.timer_Elapsed();
                    this.timer.AutoReset = true;
                    this.timer.Enabled = true;
                    timer.Start();
                }
            }
            catch (Exception exp)
            {
                // A failure while starting is logged, not thrown to the caller.
                LogHelper.Exception(this, exp);
            }
        }

        /// <summary>
        /// 关闭计时器
        /// </summary>
        public void Stop()
        {
            // Does nothing when no timer exists, which lets Start call it first every time.
            lock (this.objLocker)
            {
                if (this.timer != null)
                {
                    timer.Stop();
                    timer.Dispose();
                    this.timer = null;
                }
            }
        }
        #endregion

        #region 周期性的事件方法
        /// <summary>
        /// 周期性的事件方法
        /// </summary>
        private void timer_Elapsed()
        {
            this.timeSpan = this.timeSpan.Subtract(new TimeSpan(0, 0, 1));

            if (this.TimerTick != null)
            {
                this.TimerTick(this.timeSpan, this.CountDownObj);
            }

            // The whole remaining time is compared, so hours and days are included.
            if (this.timeSpan == TimeSpan.Zero)
            {
                if (!this.IsCycleTimer)
                {
                    this.Stop();
                }
                else
                {
                    // A cycling countdown keeps its Timer and only refills the time, so with 3
                    // seconds the ticks run 2, 1, 0, 2, 1, 0 one second apart.
                    this.timeSpan = new TimeSpan(0, 0, TimerSeconds);
                }
            }
        }
        #endregion
    }
}
