/*
 * Linkage condition that holds when an alarm-type point's alarm is currently in the state given at
 * construction; SetConditon ignores its argument, so the state can only be set through the
 * constructor.
 */
using FenroRen.ObjM.VM;
using FenroRen.Template.Model;

namespace DorreVo.Model
{
    /// <summary>
    /// 告警进入某状态（已确认 confirmed）时满足
    /// </summary>
    public class AlarmStateCondition : LinkageCondition
    {
        private readonly string _State;

        public AlarmStateCondition(string state)
            : base("AlarmStateCondition")
        {
            _State = state;
        }

        public override bool CheckImp(MeteVM mete)
        {
            // Points that are not alarms, or have no alarm info or state yet, never satisfy the
            // condition.
            if (mete != null && mete.Model.MeteTemplate.MeteType == METETYPE.ALARM && mete.Model.AlarmInfo != null && mete.Model.AlarmInfo.State != null)
            {
                // Exact match of the stored state against currentState; the condition name is
                // always AlarmStateCondition.
                return _State.Equals(mete.Model.AlarmInfo.State.currentState);
            }
            return false;
        }

        public override void SetConditon(object obj)
        {
            // do nothing
        }
    }
}
