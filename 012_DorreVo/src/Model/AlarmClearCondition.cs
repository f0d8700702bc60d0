/*
 * Reports an alarm as cleared only once its serial number has been seen before. The first ALARM
 * mete for a serial is recorded and gives false. A later ALARM mete with value "END" for that
 * serial gives true and forgets the serial.
 */
using FenroRen.ObjM.VM;
using FenroRen.Template.Model;
using System;
using System.Collections.Generic;

namespace DorreVo.Model
{
    public class AlarmClearCondition : LinkageCondition
    {
        private int _AlarmSeq = -1;
        private readonly HashSet<int> _AlarmSeqs = new HashSet<int>();
        public AlarmClearCondition()
            : base("AlarmClearCondition")
        {
        }

        public override bool CheckImp(MeteVM mete)
        {
            if (mete != null && mete.Model.MeteTemplate.MeteType == METETYPE.ALARM)
            {
                // Add returns false for a known serial, so even an "END" that arrives on first
                // sight of its serial gives false.
                if (_AlarmSeqs.Add(mete.Model.AlarmInfo.SerialNo))
                {
                    _AlarmSeq = mete.Model.AlarmInfo.SerialNo;
                    return false;
                }
                // A seen serial with any value other than "END" stays recorded and gives false.
                if ("END".Equals(mete.Model.Value))
                {
                    _AlarmSeqs.Remove(mete.Model.AlarmInfo.SerialNo);
                    return true;
                }
                return false;
            }
            return false;
        }

        public override void SetConditon(object obj)
        {
            // do nothing
        }
    }
}
