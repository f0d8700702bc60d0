/*
 * Builds chart statistics for the alarms under one object of the monitored hierarchy.
 * GetAlarmStatisInfo first gathers every alarm in AlarmManager's AlarmView whose object is the
 * given object or one of its descendants. It then passes that list to one grouping method chosen
 * by the statistic kind. Each grouping method counts alarms per key in a dictionary and returns
 * one chart item per key. The combined result is sorted by count, highest first, and cut to the
 * requested size. Area grouping also reads the queried object's template to decide which ancestor
 * level the alarms are grouped by.
 */
using FenroRen.Alarm.JsObj;
using FenroRen.Alarm.VM;
using FenroRen.ObjM.Manager;
using FenroRen.ObjM.Model;
using FenroRen.ObjM.VM;
using FenroRen.Template.Extend;
using GARNOVIA.Common;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FenroRen.Alarm.Manager
{
    public class AlarmStatisManager
    {
        #region 历史告警视图 – 统计
        /// <summary>
        /// statisType is matched with exact case against Level, Area, DevType, Type, Node, Powercut
        /// and Runstate. Any other value leaves the list empty, and a topTake of zero or less also
        /// returns an empty list.
        /// </summary>
        public static List<JsStatisticsChartData> GetAlarmStatisInfo(string objId, string statisType, int topTake)
        {
            List<AlarmVM> lstAlarms = GetObjChildAlarms(objId);
            List<JsStatisticsChartData> lst = new List<JsStatisticsChartData>();
            switch (statisType)
            {
                case "Level":
                    lst = GetAlarmLevelStatis(lstAlarms);
                    break;
                case "Area":
                    lst = GetAlarmAreaStatis(lstAlarms, objId);
                    break;
                case "DevType":
                    lst = GetAlarmDevTypeStatis(lstAlarms);
                    break;
                case "Type":
                    lst = GetAlarmMeteTypeStatis(lstAlarms);
                    break;
                case "Node":
                    lst = GetAlarmStaionStatis(lstAlarms);
                    break;
                case "Powercut":
                    lst = GetAlarmPowercutStatis(lstAlarms);
                    break;
                case "Runstate":
                    lst = GetAlarmRunstateStatis(lstAlarms);
                    break;
            }
            // Example: counts of 5, 3 and 8 with topTake 2 return the items with 8 and 5. Items
            // with equal counts keep their grouping order because OrderByDescending is a stable
            // sort.
            return lst.OrderByDescending(item => item.value).Take(topTake).ToList();
        }

        /// <summary>
        /// 告警运行状态统计
        /// </summary>
        /// <param name="lstAlarms"></param>
        /// <returns></returns>
        private static List<JsStatisticsChartData> GetAlarmRunstateStatis(List<AlarmVM> lstAlarms)
        {
            Dictionary<string, JsStatisticsChartData> dict = new Dictionary<string, JsStatisticsChartData>();
            return dict.Values.ToList();
        }

        /// <summary>
        /// 告警停送电统计
        /// </summary>
        private static List<JsStatisticsChartData> GetAlarmPowercutStatis(List<AlarmVM> lstAlarms)
        {
            Dictionary<string, JsStatisticsChartData> dict = new Dictionary<string, JsStatisticsChartData>();

            return dict.Values.ToList();
        }

        /// <summary>
        /// 告警站点统计
        /// </summary>
        /// <param name="lstAlarms"></param>
        /// <returns></returns>
        private static List<JsStatisticsChartData> GetAlarmStaionStatis(List<AlarmVM> lstAlarms)
        {
            // The dictionary is keyed by station id, and alarms with a station id of zero or less
            // are left out. Each station's chart name comes from the first alarm seen for it.
            Dictionary<int, JsStatisticsChartData> dict = new Dictionary<int, JsStatisticsChartData>();
            foreach (AlarmVM item in lstAlarms)
            {
                if (item.Model.stationId > 0)
                {
                    if (!dict.ContainsKey(item.Model.stationId))
                    {
                        dict[item.Model.stationId] = new JsStatisticsChartData()
                        {
                            key = item.Model.stationId.ToString(),
                            name = item.Model.stationName
                        };
                    }
                    dict[item.Model.stationId].value += 1;
                }
            }
            return dict.Values.ToList();
        }

        /// <summary>
        /// 告警测点类型统计
        /// </summary>
        /// <param name="lstAlarms"></param>
        /// <returns></returns>
        private static List<JsStatisticsChartData> GetAlarmMeteTypeStatis(List<AlarmVM> lstAlarms)
        {
            // Alarms are grouped by the Id of their MeteVM model, but both key and name are set to
            // its Name. Two entries with different Ids but the same Name therefore appear as two
            // items with the same label.
            Dictionary<string, JsStatisticsChartData> dict = new Dictionary<string, JsStatisticsChartData>();
            VMObjBase<MeteInstance> mete = null;
            foreach (AlarmVM item in lstAlarms)
            {
                mete = item.MeteVM;
                // An alarm built with the two-argument AlarmVM constructor has no MeteVM and is
                // not counted here.
                if (mete == null)
                {
                    continue;
                }
                if (!dict.ContainsKey(mete.Model.Id))
                {
                    dict[mete.Model.Id] = new JsStatisticsChartData()
                    {
                        key = mete.Model.Name,
                        name = mete.Model.Name
                    };
                }
                dict[mete.Model.Id].value += 1;
            }
            return dict.Values.ToList();
        }

        /// <summary>
        /// 告警设备类型统计
        /// </summary>
        /// <param name="lstAlarms"></param>
        /// <returns></returns>
        private static List<JsStatisticsChartData> GetAlarmDevTypeStatis(List<AlarmVM> lstAlarms)
        {
            Dictionary<string, JsStatisticsChartData> dict = new Dictionary<string, JsStatisticsChartData>();
            foreach (AlarmVM item in lstAlarms)
            {
                // Alarms with a null or empty devType are skipped. The devType text serves as both
                // key and label.
                if (string.IsNullOrEmpty(item.Model.devType))
                {
                    continue;
                }
                if (!dict.ContainsKey(item.Model.devType))
                {
                    dict[item.Model.devType] = new JsStatisticsChartData()
                    {
                        key = item.Model.devType,
                        name = item.Model.devType
                    };
                }
                dict[item.Model.devType].value += 1;
            }
            return dict.Values.ToList();
        }

        /// <summary>
        /// 告警区域统计
        /// </summary>
        /// <param name="lstAlarms"></param>
        /// <returns></returns>
        private static List<JsStatisticsChartData> GetAlarmAreaStatis(List<AlarmVM> lstAlarms, string objId)
        {
            Dictionary<string, JsStatisticsChartData> dict = new Dictionary<string, JsStatisticsChartData>();
            // The queried object is looked up again to read its template. If it is not found, the
            // result is empty.
            ObjMonitoredVM objVM = ObjCfgManager.Instance.FindWorthObj(objId);
            if (objVM == null)
            {
                return dict.Values.ToList();
            }
            string areaId = string.Empty;

            Tuple<string, string, string, string> ids;
            ObjMonitoredVM area;
            foreach (AlarmVM item in lstAlarms)
            {
                // Example: take an alarm on an object under station S, in district D, in city C,
                // with no province ancestor. GetAreaID returns ("0", "C", "D", "S"), so a
                // city-level query counts it under D.
                ids = GetAreaID(item);

                // Grouping is one level below the queried object: a province groups by city
                // (Item2), a city by district (Item3), and a district by station (Item4). For any
                // other template, areaId keeps its initial empty value and every alarm is skipped.
                if (ObjTemplateEx.IsProvince(objVM.Model.Template))
                {
                    areaId = ids.Item2;
                }
                else if (ObjTemplateEx.IsCity(objVM.Model.Template))
                {
                    areaId = ids.Item3;
                }
                else if (ObjTemplateEx.IsDistrict(objVM.Model.Template))
                {
                    areaId = ids.Item4;
                }
                // "0" is the GetAreaID default, meaning the alarm has no ancestor of that level.
                if (areaId == "0" || string.IsNullOrEmpty(areaId))
                {
                    continue;
                }
                if (!dict.ContainsKey(areaId))
                {
                    // The area object is looked up once per key, when that key is first seen, and
                    // its Name becomes the label.
                    area = ObjCfgManager.Instance.FindWorthObj(areaId);
                    dict[areaId] = new JsStatisticsChartData()
                    {
                        key = areaId,
                        name = area.Name
                    };
                }
                dict[areaId].value += 1;
            }
            return dict.Values.ToList();
        }

        /// <summary>
        /// 告警等级统计
        /// </summary>
        /// <param name="lstAlarms"></param>
        /// <returns></returns>
        private static List<JsStatisticsChartData> GetAlarmLevelStatis(List<AlarmVM> lstAlarms)
        {
            Dictionary<string, JsStatisticsChartData> dict = new Dictionary<string, JsStatisticsChartData>();
            string key = string.Empty;
            foreach (AlarmVM item in lstAlarms)
            {
                // Levels of zero or less are not counted. The level number as text is the key, and
                // no name is set on these items.
                if (item.Model.AlarmLevel <= 0)
                {
                    continue;
                }
                key = item.Model.AlarmLevel.ToString();
                if (!dict.ContainsKey(key))
                {
                    dict[key] = new JsStatisticsChartData()
                    {
                        key = key
                    };
                }
                dict[key].value += 1;
            }
            return dict.Values.ToList();
        }
        #endregion

        /// <summary>
        /// 获取某一层级下的告警
        /// </summary>
        /// <param name="objId">层级对象</param>
        /// <returns></returns>
        private static List<AlarmVM> GetObjChildAlarms(string objId)
        {
            List<AlarmVM> list = new List<AlarmVM>();
            // Any exception raised while scanning is swallowed, and the alarms collected up to
            // that point are still returned.
            try
            {
                AlarmVM alarmVM = null;
                // The scan runs from the last entry of AlarmView to the first, so the returned
                // list is in reverse view order.
                for (int i = AlarmManager.Instance.AlarmView.Count - 1; i >= 0; i--)
                {
                    alarmVM = AlarmManager.Instance.AlarmView[i];
                    if (IsObjChildAlarm(alarmVM, objId))
                    {
                        list.Add(alarmVM);
                    }
                }
            }
            catch
            { }
            return list;
        }

        #region private: 辅助函数
        /// <summary>
        /// 判断告警是否属于某一层级对象（自身或其下级）
        /// </summary>
        /// <param name="alarmVM"></param>
        /// <param name="objId"></param>
        /// <returns></returns>
        private static bool IsObjChildAlarm(AlarmVM alarmVM, string objId)
        {
            //子对象一直往上面查找是否有父对象
            for (ObjMonitored Vm = alarmVM.ObjVM.Model; Vm != null; Vm = Vm.Parent)
            {
                // The walk starts at the alarm's own object, so an alarm raised directly on objId
                // matches too. It then follows Parent until it passes the root.
                if (Vm.Id == objId)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 通过层级关系获取区域ID
        /// 从下往上去判断
        /// 1.站点对象
        /// 2.区
        /// 3.市
        /// 4.省
        /// </summary>
        /// <param name="alarmVM">告警对象</param>
        /// <returns></returns>
        private static Tuple<string, string, string, string> GetAreaID(AlarmVM alarmVM)
        {
            // Each id stays "0" when no ancestor of that level is found.
            string provinceID = "0";
            string cityID = "0";
            string districtID = "0";
            string nodeID = "0";
            // The walk goes from the alarm's object up to the root. A higher match of the same
            // level overwrites a lower one, and an object matching none of the four templates is
            // passed over.
            for (ObjMonitored cfgVm = alarmVM.ObjVM.Model; cfgVm != null; cfgVm = cfgVm.Parent)
            {
                if (ObjTemplateEx.IsStation(cfgVm.Template))
                {
                    nodeID = cfgVm.Id;
                }
                else if (ObjTemplateEx.IsDistrict(cfgVm.Template))
                {
                    districtID = cfgVm.Id;
                }
                else if (ObjTemplateEx.IsCity(cfgVm.Template))
                {
                    cityID = cfgVm.Id;
                }
                else if (ObjTemplateEx.IsProvince(cfgVm.Template))
                {
                    provinceID = cfgVm.Id;
                }
            }

            // The order is province, city, district, station; GetAlarmAreaStatis reads Item2 to
            // Item4 from it.
            return new Tuple<string, string, string, string>(provinceID, cityID, districtID, nodeID);
        }
        #endregion
    }
}
