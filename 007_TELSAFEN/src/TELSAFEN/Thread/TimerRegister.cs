/*
 * Runs registered callbacks off one shared 20 ms System.Timers.Timer that the static constructor
 * starts. Each registration is stored under a key built from the source object's type name and
 * hash code, so registering the same source again replaces its earlier entry, and forcing or
 * removal go through the same key. On every tick Timer_Elapsed walks all entries: interval entries
 * fire once IntervalTime has passed since LastExcuteTime, countdown entries fire once a second
 * while their remaining time drops by 1000. IsExecuting keeps an entry from firing again until its
 * callback returns or throws.
 */
using TelsaFen.Common;
using System;
using System.Collections.Concurrent;
using System.Threading;

namespace TelsaFen.Thread

{
    public static class TimerRegister
    {
        static readonly object objLock = new object();

        private static System.Timers.Timer timer;

        /// <summary>
        /// 20 ms
        /// </summary>
        private static double mainTimerInterval = 20f;

        /// <summary>
        /// ConcurrentDictionary lets Timer_Elapsed enumerate while other threads add or remove
        /// entries without the enumeration throwing.
        /// </summary>
        private static ConcurrentDictionary<string, TimerObject> dicTimers = new ConcurrentDictionary<string, TimerObject>();

        /// <summary>
        /// 静态构造器
        /// </summary>
        static TimerRegister()
        {
            // Created in the type initializer, so ticking begins at the first use of TimerRegister
            // and is never stopped here; Elapsed is raised on pool threads, so a slow tick can
            // overlap the next one.
            timer = new System.Timers.Timer();
            timer.Interval = mainTimerInterval;
            timer.Elapsed += Timer_Elapsed;
            timer.AutoReset = true;
            timer.Start();
        }

        /// <summary>
        /// 间隔往复型
        /// </summary>
        /// <param name="intervalTime">ms</param>
        public static void RegisterTimer(object objSource, Action<TimerObject> callBack, double intervalTime)
        {
            // With isBackgroundExec false the callback runs inline on the timer's Elapsed thread.
            RegisterTimer(objSource, callBack, intervalTime, false);
        }

        /// <summary>
        /// 间隔往复型
        /// </summary>
        /// <param name="intervalTime">ms</param>
        /// <param name="isBackgroundExec"></param>
        public static void RegisterTimer(object objSource, Action<TimerObject> callBack, double intervalTime, bool isBackgroundExec)
        {
            // Zero or negative intervals are rejected before anything is stored; a null objSource
            // fails on GetType below with a NullReferenceException.
            if (intervalTime <= 0)
            {
                throw (new Exception("The interval cannot less than or equal to zero."));
            }

            string key = objSource.GetType().Name + objSource.GetHashCode();

            TimerObject tmrObject = new TimerObject(objSource);
            tmrObject.IntervalTime = intervalTime;
            tmrObject.IsBackgroundExec = isBackgroundExec;
            tmrObject.TickCallback = callBack;
            tmrObject.TimerName = key;

            // The indexer overwrites any entry with the same key; the fresh TimerObject's
            // LastExcuteTime lies a day back, so it fires on the next tick.
            dicTimers[key] = tmrObject;
        }

        /// <summary>
        /// 定时关闭
        /// </summary>
        /// <param name="countDownTimer">ms</param>
        public static void RegisterCountDownTimer(object objSource, Action<TimerObject> callBack, double countDownTimer)
        {
            // With isLoop false the entry removes itself once its countdown runs below zero.
            RegisterCountDownTimer(objSource, callBack, countDownTimer, false);
        }

        /// <summary>
        /// 定时关闭
        /// </summary>
        /// <param name="countDownTime">ms</param>
        public static void RegisterCountDownTimer(object objSource, Action<TimerObject> callBack, double countDownTime, bool isLoop)
        {
            if (countDownTime <= 0)
            {
                throw (new Exception("The interval cannot less than or equal to zero."));
            }
            string key = objSource.GetType().Name + objSource.GetHashCode();

            TimerObject tmrObject = new TimerObject(objSource);
            // Countdown entries always fire once per 1000 ms; countDownTime only decides how many
            // firings occur.
            tmrObject.IntervalTime = 1000;
            tmrObject.IsLoop = isLoop;
            tmrObject.CountDownRemainTime = countDownTime;
            // This untouched copy restores CountDownRemainTime when a looping countdown restarts.
            tmrObject.CountDownRemainTimeTemp = countDownTime;
            tmrObject.IsCountDownTimer = true;
            tmrObject.TickCallback = callBack;
            tmrObject.TimerName = key;

            dicTimers[key] = tmrObject;
        }

        /// <summary>
        /// 设置计时器触发
        /// </summary>
        public static void SetTimerForce(object objSource)
        {
            // Does nothing if the source is not registered; otherwise backdating LastExcuteTime
            // makes the entry due on the next tick, and clearing IsExecuting lets it fire even if
            // an earlier callback has not returned.
            string key = objSource.GetType().Name + objSource.GetHashCode();
            if (dicTimers.ContainsKey(key))
            {
                TimerObject tmrObject = dicTimers[key];
                tmrObject.LastExcuteTime = DateTime.Now.AddDays(-1);
                tmrObject.IsExecuting = false;
            }
        }

        /// <summary>
        /// Returns true only when this call removed the entry; a null or unregistered source gives
        /// false.
        /// </summary>
        public static bool RemoveTimer(object objSource)
        {
            if (objSource != null)
            {
                string key = objSource.GetType().Name + objSource.GetHashCode();

                if (dicTimers.ContainsKey(key))
                {
                    TimerObject tmrObject = null;
                    if (dicTimers.TryRemove(key, out tmrObject))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 主计时器
        /// </summary>
        private static void Timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            //倒计时触发处理
            if (dicTimers.Count > 0)
            {
                // Entries removed during this walk, including countdowns that remove themselves,
                // do not break the enumeration.
                foreach (var item in dicTimers)
                {
                    if (item.Value != null)
                    {
                        if (item.Value.IsCountDownTimer) //倒计时
                        {
                            ExecCountDownTick(item.Value);
                        }
                        else
                        {
                            ExecTimerTick(item.Value);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 执行回调处理(倒计时)
        /// </summary>
        private static void ExecCountDownTick(TimerObject timerObject)
        {
            // Skips the entry while its previous callback is still marked running.
            if (timerObject.IsExecuting == false)
            {
                if (DateTime.Now >= timerObject.LastExcuteTime.AddMilliseconds(timerObject.IntervalTime))
                {
                    // Stamped before the callback, so the next one-second step is measured from
                    // the start of this run, not its end.
                    timerObject.LastExcuteTime = DateTime.Now;
                    ExecDownTimer(timerObject);

                    // The callback saw the value before this decrement. For 3000 ms without
                    // looping, callbacks see 3000, 2000, 1000 and 0; the last decrement reaches
                    // -1000, below zero, so the entry is removed after four calls. 2500 gives
                    // three calls: 2500, 1500, 500.
                    timerObject.CountDownRemainTime -= 1000;
                    if (timerObject.CountDownRemainTime < 0)
                    {
                        if (timerObject.IsLoop)
                        {
                            // Looping countdowns restart from the registered time instead of being
                            // removed.
                            timerObject.CountDownRemainTime = timerObject.CountDownRemainTimeTemp;
                        }
                        else
                        {
                            TimerRegister.RemoveTimer(timerObject.ObjSource);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 执行回调处理(倒计时回调处理)
        /// </summary>
        private static void ExecDownTimer(TimerObject timerObject)
        {
            // With no callback the countdown still decrements and ends; only the invocation is
            // skipped.
            if (timerObject.TickCallback != null)
            {
                try
                {
                    // IsExecuting is cleared after the callback whether it returns or throws,
                    // so this countdown keeps ticking.
                    timerObject.IsExecuting = true;
                    timerObject.TickCallback.Invoke(timerObject);
                    timerObject.IsExecuting = false;
                }
                catch (Exception ex)
                {
                    // The exception goes to LogHelper.Exception with the timer object and is not
                    // rethrown, so the walk continues to the remaining entries.
                    LogHelper.Exception(timerObject, ex);
                    timerObject.IsExecuting = false;
                }
            }
        }

        /// <summary>
        /// 执行回调处理(间隔性回调处理)
        /// </summary>
        private static void ExecTimerTick(TimerObject timerObject)
        {
            if (timerObject.IsExecuting == false)
            {
                if (DateTime.Now >= timerObject.LastExcuteTime.AddMilliseconds(timerObject.IntervalTime))
                {
                    timerObject.LastExcuteTime = DateTime.Now;
                    ExecTimer(timerObject);
                }
            }
        }

        /// <summary>
        /// 执行回调处理(间隔性回调处理)
        /// </summary>
        private static void ExecTimer(TimerObject timerObject)
        {
            // Without a callback nothing runs, though the caller has already advanced
            // LastExcuteTime.
            if (timerObject.TickCallback != null)
            {
                // Set before queueing so later ticks skip this entry until the pool work item
                // finishes; the timer thread itself does not wait.
                timerObject.IsExecuting = true;
                if (timerObject.IsBackgroundExec)
                {
                    // The lambda uses the captured timerObject; the state argument passed to
                    // QueueUserWorkItem is not read.
                    ThreadPool.QueueUserWorkItem((obj) =>
                    {
                        try
                        {
                            timerObject.TickCallback.Invoke(timerObject);
                            // As in the countdown, IsExecuting is cleared whether the callback
                            // returns or throws.
                            timerObject.IsExecuting = false;
                        }
                        catch (Exception ex)
                        {
                            LogHelper.Exception(timerObject, ex);
                            timerObject.IsExecuting = false;
                        }
                    }, timerObject);
                }
                else
                {
                    try
                    {
                        // Runs on the Elapsed thread, so entries later in the same walk wait until
                        // this callback returns.
                        timerObject.TickCallback.Invoke(timerObject);
                        timerObject.IsExecuting = false;
                    }
                    catch (Exception ex)
                    {
                        LogHelper.Exception(timerObject, ex);
                        timerObject.IsExecuting = false;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Per-registration state that TimerRegister reads and updates on each tick and passes to the
    /// callback; LastExcuteTime, IsExecuting and CountDownRemainTimeTemp are internal, so only this
    /// assembly sets them.
    /// </summary>
    public class TimerObject
    {
        public TimerObject(object objSource)
        {
            this.ObjSource = objSource;
            // Starting a day in the past makes the first due check pass, so a new timer fires on
            // the first tick rather than after one interval.
            this.LastExcuteTime = DateTime.Now.AddDays(-1);
        }

        /// <summary>
        /// 源对象
        /// </summary>
        public object ObjSource { get; set; }

        /// <summary>
        /// 是否正在执行
        /// </summary>
        internal bool IsExecuting { get; set; }

        /// <summary>
        /// 回调处理
        /// </summary>
        public Action<TimerObject> TickCallback { get; set; }

        /// <summary>
        /// 计时器名称
        /// </summary>
        public string TimerName { get; set; }

        /// <summary>
        /// 间隔时间 ms
        /// </summary>
        public double IntervalTime { get; set; }

        /// <summary>
        /// 最后触发时间
        /// </summary>
        internal DateTime LastExcuteTime { get; set; }

        /// <summary>
        /// 倒计时剩余时间
        /// </summary>
        public double CountDownRemainTime { get; set; }

        /// <summary>
        /// 倒计时临时剩余时间
        /// </summary>
        internal double CountDownRemainTimeTemp { get; set; }

        /// <summary>
        /// true表示在线程中执行
        /// false表示和计数器同时执行
        /// </summary>
        public bool IsBackgroundExec { get; set; }

        /// <summary>
        /// 是否是倒计时触发
        /// </summary>
        public bool IsCountDownTimer { get; set; }

        /// <summary>
        /// 是否循环执行
        /// </summary>
        public bool IsLoop { get; set; }
    }
}
