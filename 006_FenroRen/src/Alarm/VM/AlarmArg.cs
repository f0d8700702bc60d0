/*
 * Event arguments carrying one alarm view model and the action applied to it; the single-argument
 * constructor defaults that action to Add, the two-argument one takes it explicitly.
 */
using System;

namespace FenroRen.Alarm.VM
{
    public class AlarmArg : EventArgs
    {
        public AlarmArg(AlarmVM alarm)
        {
            this.Alarm = alarm;
            Action = AlarmAction.Add;
        }
        public AlarmArg(AlarmVM alarm, AlarmAction action)
        {
            this.Alarm = alarm;
            Action = action;
        }

        public AlarmVM Alarm
        {
            get;
            set;
        }

        public AlarmAction Action
        {
            set;
            get;
        }
    }
}
