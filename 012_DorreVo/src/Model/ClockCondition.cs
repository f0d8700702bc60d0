/*
 * Matches whenever the local clock's hour and minute equal those of the DateTime given to
 * SetConditon; the mete is ignored.
 */
using System;
using FenroRen.ObjM.VM;

namespace DorreVo.Model
{
    public class ClockCondition : LinkageCondition
    {
        private DateTime _DateTime;
        public ClockCondition()
            : base("ClockCondition")
        {

        }
        public override void SetConditon(object obj)
        {
            // Input that is not a DateTime keeps the previous time. Before any set, that is the
            // default 00:00.
            if (obj is DateTime)
            {
                _DateTime = (DateTime)obj;
            }
        }
        public override bool CheckImp(MeteVM mete)
        {
            DateTime now = DateTime.Now;
            // Every check within the matching minute gives true. For example, an 08:30 setting
            // fires on each call from 08:30:00 to 08:30:59.
            if (now.Hour == _DateTime.Hour && now.Minute == _DateTime.Minute)
            {
                return true;
            }
            return false;
        }
    }
}
