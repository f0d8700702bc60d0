/*
 * Flat row of alarm data for a grid: area, device, alarm type, time and level, held in plain
 * properties that raise no change notification, with the alarm type's display name worked out on
 * each read.
 */
using GARNOVIA.Common;
using FenroRen;
using FenroRen.Alarm.Model;
using FenroRen.Cache;
using FenroRen.ObjM.Manager;
using FenroRen.ObjM.Model;
using System.Linq;

namespace LanmeRix.ObjM.Model
{
    /// <summary>
    /// 绑定到界面上的数据
    /// </summary>
    public class LocalDeviceAlarmBinding
    {
        string areaName;
        string deviceId;
        string deviceName;
        string alarmTypeId;
        string _AlarmName="";
        string alarmTime;
        int alarmLevel;
        /// <summary>
        /// 所属区域名称
        /// </summary>
        public string AreaName
        {
            get { return areaName; }
            set { areaName = value; }
        }
        /// <summary>
        /// 对象ID
        /// </summary>
        public string DeviceId
        {
            get { return deviceId; }
            set { deviceId = value; }
        }
        /// <summary>
        /// 对象名称
        /// </summary>
        public string DeviceName
        {
            get { return deviceName; }
            set { deviceName = value; }
        }
        /// <summary>
        /// 报警类型ID
        /// </summary>
        public string AlarmTypeId
        {
            get { return alarmTypeId; }
            set { alarmTypeId = value; }
        }
        /// <summary>
        /// 报警类型名称
        /// </summary>
        public string AlarmName
        {
            // Looks up the first entry in DataSourceCache.AlarmTypes whose Id equals AlarmTypeId
            // and returns its Name; when no entry matches, the id itself is shown, so id "7" with
            // no cache entry displays "7". The result depends only on AlarmTypeId and the cache.
            get
            {
                DataItem dataItem = DataSourceCache.AlarmTypes.Where(it => it.Id == this.AlarmTypeId).FirstOrDefault();
                if (dataItem != null)
                {
                    return dataItem.Name;
                }
                return AlarmTypeId;
            }
            set
            {
                _AlarmName = value;
            }
        }
        /// <summary>
        /// 报警时间
        /// </summary>
        public string AlarmTime
        {
            // The time is kept as a string exactly as set, with no parsing or format check.
            get { return alarmTime; }
            set { alarmTime = value; }
        }


        public int AlarmLevel
        {
            get { return alarmLevel; }
            set { alarmLevel = value; }
        }
        


    }
}
