using FenroRen.ObjM.VM;
using FenroRen.Template.Model;
using System;

namespace DorreVo.Model
{
    /// <summary>
    /// Description:报警过来后进入进入联动判断，判断此表条件
    /// </summary>
    public class AlarmBeginCondition : LinkageCondition
    {
        public AlarmBeginCondition() : base("AlarmBeginCondition")
        { 
        }

        /// <summary>
        /// Fires only for ALARM metes whose value is exactly "BEGIN". A null mete or any other mete
        /// type gives false.
        /// </summary>
        public override bool CheckImp(MeteVM mete)
        {
            if (mete != null && mete.Model.MeteTemplate.MeteType==METETYPE.ALARM)
            {
                return "BEGIN".Equals(mete.Model.Value);
            }
            return false;
        }

        public override void SetConditon(object obj)
        {
            //do nothing
        }
    }
}
