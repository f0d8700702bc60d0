/*
 * Holds one alarm record as a plain data object that Newtonsoft.Json can serialize. Nearly all
 * members are simple auto-properties. The station and city names are not stored: each read looks
 * them up by id, converted to a string, in the ObjCfgManager singleton. They are marked
 * JsonIgnore, so serializing does not run those lookups or write those names.
 */
using FenroRen.ObjM.Manager;
using FenroRen.ObjM.VM;
using Newtonsoft.Json;

namespace FenroRen.Alarm.JsObj
{
    public class JsAlarm
    {
        private JsAlarmState _state;

        public bool IsVisible { get; set; }

        public int SerialNo { get; set; }

        public int nextSyncSeq { get; set; }

        public int seq { get; set; }

        public AlarmStatistics statistics { get; set; }

        public int GatewayId { get; set; }

        public string AlarmId { get; set; }

        public int Id { get; set; }

        public string DeviceId { get; set; }

        public int AlarmLevel { get; set; }

        public string AlarmDesc { get; set; }

        public string AlarmFlag { get; set; }

        public string AlarmTime { get; set; }

        public string ClearTime { get; set; }

        /// <summary>
        /// Backed by the private _state field with no extra logic, so it behaves like an
        /// auto-property.
        /// </summary>
        public JsAlarmState State
        {
            get
            {
                return this._state;
            }
            set
            {
                this._state = value;
            }
        }

        public string TemplateId { get; set; }

        public string DeviceName { get; set; }

        public string MeteName { get; set; }

        public int AreaId { get; set; }

        public string AreaName { get; set; }

        public int ServerId { get; set; }

        public int provinceId { get; set; }

        public int cityId { get; set; }

        public int districtId { get; set; }

        public int stationType { get; set; }

        public string devType { get; set; }

        public int stationId { get; set; }

        /// <summary>
        /// Computed on every access, so each read costs a manager lookup.
        /// </summary>
        [JsonIgnore]
        public string stationName
        {
            get
            {
                // The lookup runs for any stationId, including 0 or negative values. If nothing
                // matches, the getter returns an empty string.
                ObjMonitoredVM oVm = ObjCfgManager.Instance.FindWorthObj(stationId.ToString());
                if (null != oVm)
                {
                    return oVm.Name;
                }
                return "";
            }
        }

        [JsonIgnore]
        public string cityName
        {
            get
            {
                // A cityId of 0 or less skips the lookup. For example, cityId 0 returns "" without
                // querying the manager.
                if (cityId > 0)
                {
                    ObjMonitoredVM oVm = ObjCfgManager.Instance.FindWorthObj(cityId.ToString());
                    if (null != oVm)
                    {
                        return oVm.Name;
                    }
                }
                return "";
            }
        }

        public string uuid { get; set; }
    }
}
