/*
 * Loads alarm statistics and exposes each category as a chart-ready list property. Each public
 * Get* method calls GetStaticChartData with a category key, except the hourly history, which uses
 * GetAlarmHistoryData. GetStaticChartData queries AlarmStatisManager, pads non-Level results to
 * topCount entries, converts them through ConvertToChartData and sorts them by value, descending.
 * The history path fetches over GetProtocol, fills hour gaps with zero entries and relabels points
 * by day and hour. Every query uses the object id from GetCurrentObjID.
 */
using FenroRen.Alarm.JsObj;
using FenroRen.Alarm.Manager;
using TelsaFen.Common;
using IsFitDomain.Model;
using GARNOVIA.Common;
using TELSAFEN.JSONRPC;
using System;
using System.Collections.Generic;
using System.Linq;

namespace IsFitPEMain.Model
{
    public class PEStatisChartManager : FenroRen.ManagerBase.ManagerRemote
    {
        /// <summary>
        /// Row count requested from the statistics service, and for every type except Level the
        /// length that results are padded up to with blank entries.
        /// </summary>
        private const int topCount = 10;

        public bool IsLoadDataCompleted { get; set; }

        /// <summary>
        /// Each list property below follows one pattern: the setter swaps the whole list and calls
        /// Notify with the property name, so bound charts refresh only when a new list is assigned,
        /// not when the existing list is changed in place.
        /// </summary>
        private List<ChartDataModel> _AlarmLevelStatisData = new List<ChartDataModel>();

        public List<ChartDataModel> AlarmLevelStatisData
        {
            get { return _AlarmLevelStatisData; }
            set
            {
                _AlarmLevelStatisData = value;
                Notify("AlarmLevelStatisData");
            }
        }

        private List<ChartDataModel> _AreaAlarmChartData = new List<ChartDataModel>();

        public List<ChartDataModel> AreaAlarmChartData
        {
            get { return _AreaAlarmChartData; }
            set
            {
                _AreaAlarmChartData = value;
                Notify("AreaAlarmChartData");
            }
        }

        private List<ChartDataModel> _DeviceTypeAlarmChartData = new List<ChartDataModel>();

        public List<ChartDataModel> DeviceTypeAlarmChartData
        {
            get { return _DeviceTypeAlarmChartData; }
            set
            {
                _DeviceTypeAlarmChartData = value;
                Notify("DeviceTypeAlarmChartData");
            }
        }

        private List<ChartDataModel> _HistoryAlarmChartData = new List<ChartDataModel>();

        public List<ChartDataModel> HistoryAlarmChartData
        {
            get { return _HistoryAlarmChartData; }
            set
            {
                _HistoryAlarmChartData = value;
                Notify("HistoryAlarmChartData");
            }
        }

        private List<ChartDataModel> _MeteAlarmChartData = new List<ChartDataModel>();

        public List<ChartDataModel> MeteAlarmChartData
        {
            get { return _MeteAlarmChartData; }
            set
            {
                _MeteAlarmChartData = value;
                Notify("MeteAlarmChartData");
            }
        }

        private List<ChartDataModel> _StationAlarmChartData = new List<ChartDataModel>();

        public List<ChartDataModel> StationAlarmChartData
        {
            get { return _StationAlarmChartData; }
            set
            {
                _StationAlarmChartData = value;
                Notify("StationAlarmChartData");
            }
        }

        private List<ChartDataModel> _StationRunChartData = new List<ChartDataModel>();

        public List<ChartDataModel> StationRunChartData
        {
            get { return _StationRunChartData; }
            set
            {
                _StationRunChartData = value;
                Notify("StationRunChartData");
            }
        }

        private List<ChartDataModel> _StationCountData = new List<ChartDataModel>();

        public List<ChartDataModel> StationCountData
        {
            get { return _StationCountData; }
            set
            {
                _StationCountData = value;
                Notify("StationCountData");
            }
        }

        private List<ChartDataModel> _StationPowerCutData = new List<ChartDataModel>();

        public List<ChartDataModel> StationPowerCutData
        {
            get { return _StationPowerCutData; }
            set
            {
                _StationPowerCutData = value;
                Notify("StationPowerCutData");
            }
        }

        /// <summary>
        /// 统计各级的告警
        /// </summary>
        public void GetAlarmLevelStatisData()
        {
            // Level results are not padded by GetStaticChartData, so the four levels are completed
            // here instead.
            var lstData = GetStaticChartData("Level");
            var lstExistData = new List<ChartDataModel>(lstData);
            // Keys not matched by a returned label stay in this list. For example, if levels "1"
            // and "3" come back, "2" and "4" remain and are appended below with YValue 0.
            var lstAllKey = new List<string> { "1", "2", "3", "4" };
            foreach (var item in lstExistData)
            {
                if (lstAllKey.Contains(item.AxisXLabel))
                    lstAllKey.Remove(item.AxisXLabel);
            }
            foreach (var key in lstAllKey)
            {
                lstData.Add(new ChartDataModel { AxisXLabel = key, YValue = 0 });
            }
            // The added entries leave XValue unset, and the default string comparer sorts null
            // first, so padded levels come before the returned ones.
            AlarmLevelStatisData = lstData.OrderBy(item => item.XValue).ToList();
        }

        /// <summary>
        /// 统计辖区告警
        /// </summary>
        public void GetAreaAlarmChartData()
        {
            AreaAlarmChartData = GetStaticChartData("Area");
        }

        /// <summary>
        /// 设备类型告警数量统计
        /// </summary>
        public void GetDeviceTypeAlarmChartData()
        {
            DeviceTypeAlarmChartData = GetStaticChartData("DevType");
        }

        /// <summary>
        /// 统计过去72小时的告警统计数量
        /// </summary>
        public void GetHistoryAlarmChartData()
        {
            HistoryAlarmChartData = GetAlarmHistoryData();
        }

        /// <summary>
        /// 系统中告警类型统计
        /// </summary>
        public void GetMeteAlarmChartData()
        {
            MeteAlarmChartData = GetStaticChartData("Type");
        }

        /// <summary>
        /// 统计站点告警，题头统计
        /// </summary>
        public void GetStationAlarmChartData()
        {
            StationAlarmChartData = GetStaticChartData("Node");
        }

        /// <summary>
        /// 机房状态统计
        /// </summary>
        public void GetStationRunChartData()
        {
            StationRunChartData = GetStaticChartData("Runstate");
        }

        // Alarm
        public void GetStationPowerCutData()
        {
            var lstData = GetStaticChartData("Powercut");
            if (lstData != null)
                StationPowerCutData = lstData;
        }

        private List<ChartDataModel> GetStaticChartData(string type)
        {
            var currentObjID = GetCurrentObjID();
            // The request asks for at most topCount rows of the given category for the current
            // object.
            var lstJsChartData = AlarmStatisManager.GetAlarmStatisInfo(currentObjID, type, topCount);

            // For non-Level types the chart always gets at least topCount slots. For example, 7
            // returned rows gain 3 blank-key zero entries; if more than 10 come back, needAdd is
            // negative and nothing is added.
            if (type != "Level")
            {
                // A null response becomes an empty list here and so turns into 10 blank entries.
                // For Level, a null goes to ConvertToChartData, which returns an empty list.
                if (lstJsChartData == null)
                    lstJsChartData = new List<JsStatisticsChartData>();
                int needAdd = topCount - lstJsChartData.Count;
                for (int i = 0; i < needAdd; i++)
                {
                    var jsItem = new JsStatisticsChartData { key = " ", value = 0 };
                    lstJsChartData.Add(jsItem);
                }
            }
            var lstData = ConvertToChartData(lstJsChartData);
            // OrderByDescending is stable, so the zero-value padding, appended last, stays after
            // any returned zero rows.
            return lstData.OrderByDescending(item => item.YValue).ToList();
        }

        private List<ChartDataModel> GetAlarmHistoryData()
        {
            var currentObjID = GetCurrentObjID();
            var lstJsChartData = GetProtocol<string, List<JsStatisticsChartData>>("/alarmStatistics/history/" + currentObjID);
            // A null result without a network error counts as no data. With NetErr set, the list
            // stays null, the block below is skipped and an empty chart list is returned.
            if (NetErr == null && lstJsChartData == null)
                lstJsChartData = new List<JsStatisticsChartData>();

            List<JsStatisticsChartData> lstOPData = new List<JsStatisticsChartData>();
            DateTime preDt;

            if (lstJsChartData != null)
            {
                string currHourKey = DateTime.Now.ToString("yyyy-MM-dd HH:00:00");
                // Keys must be non-null, because Equals is called on each key.
                var currHourData = lstJsChartData.Find(item => item.key.Equals(currHourKey));
                // Ensures the series reaches the current hour even when it has no alarms; the
                // entry is appended at the end of the list.
                if (currHourData == null)
                    lstJsChartData.Add(new JsStatisticsChartData { key = currHourKey, value = 0 });

                // The gap-filling cursor starts exactly 72 hours before now, not rounded to the
                // hour.
                var valStart = DateTime.Now.AddHours(-72);
                bool isDt = false;
                foreach (var item in lstJsChartData)
                {
                    isDt = false;
                    // Entries whose key is not a date are dropped and do not move the cursor.
                    if (DateTime.TryParse(item.key, out preDt))
                    {
                        isDt = true;
                        if (isDt)
                            lstOPData.Add(item);
                    }
                    if (isDt)
                    {
                        // Counts the hours from the previous point, rounded up, and inserts that
                        // count minus one zero entries. For example, cursor 10:00 and item 13:00
                        // give 3, which adds 11:00 and 12:00. A first item at 12:00 with the
                        // cursor at 09:25 gives ceil(2.58) = 3, adding 10:00 and 11:00, because
                        // the format drops the minutes.
                        double needAdd = Math.Ceiling((preDt - valStart).TotalHours);
                        // 补充
                        if (needAdd >= 2)
                        {
                            for (int add = 1; add <= needAdd - 1; add++)
                            {
                                var jsItem = new JsStatisticsChartData { value = 0, key = valStart.AddHours(add).ToString("yyyy-MM-dd HH:00:00") };
                                lstOPData.Add(jsItem);
                            }
                        }
                        // Gap entries are added after the item that closes the gap, so lstOPData
                        // is not in time order until the sort below.
                        valStart = preDt;
                    }
                }
            }
            var lstData = ConvertToChartData(lstOPData);
            foreach (var item in lstData)
            {
                // The label here is the name if one was set, otherwise the key. Date labels get a
                // sortable XValue such as "2024031509" and a localized day-and-hour label.
                if (DateTime.TryParse(item.AxisXLabel, out preDt))
                {
                    item.XValue = preDt.ToString("yyyyMMddHH");
                    item.AxisXLabel = string.Format(IsFitLanguageService.GetString("LNG_CustomKey1942"), preDt.Day, preDt.Hour);
                }
            }
            // Sorting on the yyyyMMddHH strings puts the points back in chronological order.
            lstData = lstData.OrderBy(item => item.XValue).ToList();

            return lstData;
        }

        /// <summary>
        /// Maps each key to XValue, value to YValue, and uses the name as the axis label when one
        /// is present, otherwise the key. A null input yields an empty list.
        /// </summary>
        private List<ChartDataModel> ConvertToChartData(List<JsStatisticsChartData> lstJsChartData)
        {
            var lstData = new List<ChartDataModel>();
            if (lstJsChartData != null)
            {
                ChartDataModel model;
                foreach (var item in lstJsChartData)
                {
                    model = new ChartDataModel
                    {
                        XValue = item.key,
                        AxisXLabel = string.IsNullOrEmpty(item.name) ? item.key : item.name,
                        YValue = item.value
                    };
                    lstData.Add(model);
                }
            }

            return lstData;
        }

        /// <summary>
        /// Always returns an empty string, so every query above runs with an empty object id; for
        /// example, the history path ends in "/alarmStatistics/history/".
        /// </summary>
        private string GetCurrentObjID()
        {
            string currentObjID = string.Empty;
            
            return currentObjID;
        }
    }
}
