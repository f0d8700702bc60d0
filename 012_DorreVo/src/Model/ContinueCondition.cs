/*
 * Fires when a wrapped condition has stayed true for longer than a set number of seconds.
 * SetConditon takes a ContinueConditionParam with the condition and seconds and restarts the start
 * tick. A first true check starts timing and remembers the mete. Later checks, including null-mete
 * timer polls, re-test that mete and return true once the elapsed time exceeds Seconds, then stop
 * timing. A null Conditon counts as always true, and a false result while timing stops the timer.
 */
using FenroRen.ObjM.VM;
using System;

namespace DorreVo.Model
{
    /// <summary>
    /// Description:持续多长时间
    /// </summary>
    public class ContinueConditionParam
    {
        /// <summary>
        /// 条件
        /// </summary>
        public LinkageCondition Condition
        {
            get;
            set;
        }
        /// <summary>
        /// 持续时间
        /// </summary>
        public int Second
        {
            get;
            set;
        }
    }
    /// <summary>
    /// 持续一定条件触发
    /// </summary>
    public class ContinueCondition : LinkageCondition
    {
        private LinkageCondition _Conditon;
        private long _Seconds;
        public LinkageCondition Conditon
        {
            get { return _Conditon; }
            set { _Conditon = value; }
        }
        public long Seconds
        {
            get { return _Seconds; }
            set { _Seconds = value; }
        }
        private long _BeginTick = 0;
        private bool _BeginTimer = false;
        public void Begin()
        {
            _BeginTick = DateTime.Now.Ticks;
        }
        private MeteVM _MeteChecked = null;
        /// <summary>
        /// 正在计时的测点（未计时为 null），随时间再查时交给联动
        /// </summary>
        public MeteVM TimedMete
        {
            get { return _BeginTimer ? _MeteChecked : null; }
        }
        public ContinueCondition()
            : base("DelayCondition")
        {
        }
        public override bool CheckImp(MeteVM mete)
        {

            if (_BeginTimer == false)
            {

                if (mete != null)
                {
                    _MeteChecked = mete;
                }
                // A null mete falls back to the last mete checked, so a timer poll without a new
                // alarm still tests that mete.
                if (mete == null)
                {
                    mete = _MeteChecked;
                }
                if ((Conditon != null && Conditon.CheckImp(mete))
                    || Conditon == null)
                {
                    _BeginTimer = true;
                }
                // Set on every check while not timing, so elapsed time counts from the check that
                // started the timer.
                _BeginTick = DateTime.Now.Ticks;
                // With Seconds of 0 or less, a true check fires at once and leaves the timer off.
                // Otherwise the check returns false and timing continues on later calls.
                if (Seconds > 0 || !_BeginTimer)
                {
                    return false;
                }
                else
                {
                    _BeginTimer = false;
                    return true;
                }
            }
            else
            {
                if (mete == null)
                {
                    mete = _MeteChecked;
                }
                if ((Conditon != null && Conditon.CheckImp(mete))
                    || Conditon == null)
                {
                    var now_ = DateTime.Now.Ticks;
                    var sp = new TimeSpan(now_ - _BeginTick);
                    // Example: with Seconds 5 and timing begun at 10:00:00, a true check at
                    // 10:00:05.5 gives 5.5 > 5 and fires, while one at exactly 10:00:05 does not.
                    if (sp.TotalSeconds > Seconds)
                    {
                        _BeginTimer = false;
                        return true;
                    }
                    return false;
                }
                else
                {
                    // Once the condition turns false, timing must start over from a new true
                    // check.
                    _BeginTimer = false;
                    return false;
                }
            }
        }

        public override void SetConditon(object obj)
        {
            if (obj is ContinueConditionParam)
            {
                var cfg = obj as ContinueConditionParam;
                this.Conditon = cfg.Condition;
                this.Seconds = cfg.Second;
            }
            // Begin runs even when obj is not a ContinueConditionParam, so any call restarts the
            // start tick.
            this.Begin();
        }
    }
}
