/*
 * Carries an alarm with an integer sequence number through plain get/set properties that store and
 * return values unchanged.
 */
using FenroRen.Alarm.JsObj;

namespace FenroRen.Alarm.JsObj
{
    class JsAlarmToClient
    {
        private JsAlarm _jsAlarm;
        private int _seq;

        public JsAlarm alarm
        {
            get { return _jsAlarm; }
            set { _jsAlarm = value; }
        }

        public int seq
        {
            get { return _seq; }
            set { _seq = value; }
        }
    }
}
