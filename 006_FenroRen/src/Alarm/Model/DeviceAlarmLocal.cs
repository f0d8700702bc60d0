/*
 * Data holder for one device alarm. Every property reads and writes its own backing field with no
 * checks, and no field is derived from another.
 */
using FenroRen.ObjM.Model;
using FenroRen.ObjM.VM;

namespace FenroRen.Alarm.Model
{
    /// <summary>
    /// 设备告警类
    /// </summary>
    public class DeviceAlarmLocal
    {
        /// <summary>
        /// 句柄：区分当前实例里不同告警（但存在历史记录）
        /// </summary>
        private int _DEVHANDLE;

        /// <summary>
        /// According to the field comment, the handle tells alarms within the current instance
        /// apart. Nothing here enforces that it is unique.
        /// </summary>
        public int DEVHANDLE { get { return _DEVHANDLE; } set { _DEVHANDLE = value; } }

        /// <summary>
        /// 告警id【区别在于有些东西是没有ID的】
        /// </summary>
        private string _AlarmId;

        /// <summary>
        /// May stay unset because, as the field comment notes, not every alarm has an id.
        /// </summary>
        public string AlarmId { get { return _AlarmId; } set { _AlarmId = value; } }

        private string _DeviceId;

        public string DeviceId { get { return _DeviceId; } set { _DeviceId = value; } }

        private int _Channel;

        public int Channel { get { return _Channel; } set { _Channel = value; } }

        /// <summary>
        /// [告警关联对象]
        /// </summary>
        private ObjMonitoredVM _ObjVm;

        /// <summary>
        /// [告警关联对象]
        /// </summary>
        public ObjMonitoredVM ObjVm { get { return _ObjVm; } set { _ObjVm = value; } }

        private string _DeviceName;

        public string DeviceName { get { return _DeviceName; } set { _DeviceName = value; } }

        private string _AlarmDesc;

        public string AlarmDesc { get { return _AlarmDesc; } set { _AlarmDesc = value; } }

        private string _alarmTime;

        /// <summary>
        /// The time is kept as text rather than a DateTime, so no format is enforced here.
        /// </summary>
        public string AlarmTime { get { return _alarmTime; } set { _alarmTime = value; } }
    }
}
