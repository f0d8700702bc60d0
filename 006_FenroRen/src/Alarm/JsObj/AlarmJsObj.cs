/*
 * JSON data objects exchanged with the alarm side: inquiry parameters and result pages,
 * statistics, history queries, online notices, metering and device alarm settings, and filter
 * rules. JsAlarmMeteConfig keeps its object and mete ids in a nested key and implements
 * IJsResouce, so a cached entry can be updated in place through Set. JsAlarmFilterRule builds its
 * display text on each read from lookups in ObjCfgManager and from localized templates. Lowercase
 * property names appear to be the wire field names; the computed rule text is kept out of
 * serialization.
 */
using System.Collections.Generic;
using FenroRen.ObjM.JsObj;
using FenroRen.ObjM.Manager;
using FenroRen.CFG;
using FenroRen.Alarm.VM;
using TelsaFen.Common;
using Newtonsoft.Json;

namespace FenroRen.Alarm.JsObj
{
    public class JsAlarmState
    {
        public int seq { get; set; }
        public string handleTimeStr { get; set; }
        public string userName { get; set; }
        public string currentState { get; set; }
        public string reason { get; set; }
    }
    public class JsAlarmInquiryPar
    {
        /// <summary>
        /// If the caller omits maxCount, it defaults to 10000.
        /// </summary>
        public JsAlarmInquiryPar(int _sessionId, int _curSeq, int _maxCount = 10000)
        {
            sessionId = _sessionId;
            curSeq = _curSeq;
            maxCount = _maxCount;
        }

        public int sessionId { get; set; }
        public int curSeq { get; set; }
        public int maxCount { get; set; }
    }
    public class JsAlarmInfo
    {
        /// <summary>
        /// Carries the same curSeq and sessionId pair that JsAlarmInquiryPar sends, alongside the
        /// returned alarms.
        /// </summary>
        public int curSeq { get; set; }
        public int sessionId { get; set; }
        public List<JsAlarm> alarms { get; set; }
    }
    //以下为告警设置相关的JSON对象
    //告警统计
    public class AlarmStatistics
    {
        public AlarmStatistics()
        {
            // All four counters start at zero, so a statistics object that is never filled
            // serializes as zeros.
            alarmConfirmCount = 0;
            alarmCount = 0;
            alarmNotClearCount = 0; 
            alarmTotal = 0; 
        }

        public int alarmCount { get; set; }
        public int alarmConfirmCount { get; set; }
        public int alarmNotClearCount { get; set; }
        public int alarmTotal { get; set; }
    }
    public class JsonHisAlarmQuery
    {
        public string endtime;
        public string starttime;
        public string devid;
        public string meteid;
    }

    internal class JsOnlineNotify
    {
        public int objId = 0;
        /// <summary>
        /// Stays null unless a time is assigned.
        /// </summary>
        public string offLineTime = null;
        public int alarmLevel = 0;
        public int onlineFlag = 0;  //1：上线，0：下线
    }

    //告警指标配置属性
    public class JsAlarmMeteCfgId
    {
        public int objId { get; set; }
        public int meteId { get; set; }
    }

    /// <summary>
    /// The object and mete ids live only in the nested id key; the objId and meteId properties read
    /// and write through it.
    /// </summary>
    public class JsAlarmMeteConfig:IJsResouce
    {
        public JsAlarmMeteCfgId id { get; set; }
        public int objId
        {
            get
            {
                // With no id key, the getter returns 0 and the setter discards the value, so a
                // config without a key cannot take ids.
                if (id != null)
                {
                    return id.objId;
                }
                return 0;
            }
            set
            {
                if (id != null)
                {
                    id.objId = value;
                }
            }
        }
        public bool isSyn { get; set; }
        public int gatewayId { get; set; }
        public int meteId
        {
            get
            {
                if (id != null)
                {
                    return id.meteId;
                }
                // The default here is -1 rather than the 0 used by objId, so a missing key reads
                // as object 0 with mete -1.
                return -1;
            }
            set
            {
                if (id != null)
                {
                    id.meteId = value;
                }
            }
        }
        public int alarmLevel { get; set; }
        public int alarmDelay { get; set; }
        public string lowThreshold { get; set; }
        public string highThreshold { get; set; }
        public string NMAlarmID { get; set; }
        public string threshold { get; set; }

        public string ObjInstanceId
        {
            get
            {
                if (id != null)
                {
                    // Builds "objId:meteId"; for example object 12 and mete 3 give "12:3". It is
                    // null without a key, and the setter ignores any value.
                    return id.objId.ToString() + ":" + id.meteId;
                }
                return null;
            }
            set
            {
            }
        }

        public string ResouceURI
        {
            get
            {
                // Every instance reports the same cache constant as its resource URI.
                return ParamManager.ALARMMETECFGCACHE;
            }
        }

        /// <summary>
        /// Copies every setting field except id and isSyn. meteId and objId pass through the
        /// setters, so they land in this instance's key, and are dropped when this instance has
        /// none.
        /// </summary>
        public void Set(IJsResouce other)
        {
            //先类型转换，没达到转换条件的不更新
            JsAlarmMeteConfig otherObj = other as JsAlarmMeteConfig;
            if (otherObj != null)
            {
                this.lowThreshold = otherObj.lowThreshold;
                // When the source has no key, this copies -1 for meteId and 0 for objId.
                this.meteId = otherObj.meteId;
                this.gatewayId = otherObj.gatewayId;
                this.objId = otherObj.objId;
                this.alarmDelay = otherObj.alarmDelay;
                this.alarmLevel = otherObj.alarmLevel;
                this.highThreshold = otherObj.highThreshold;
                this.NMAlarmID = otherObj.NMAlarmID;
                this.threshold = otherObj.threshold;
            }
        }
    }
    //告警设备状态配置模型
    public class JsAlarmDeviceConfig
    {
        public int objId { get; set; }
        public int hfPeriod { get; set; }
        public int hfCount { get; set; }
        /// <summary>
        /// Here constSts is a bool, while ConstSts and ConstSetParam carry it as an int.
        /// </summary>
        public bool constSts { get; set; }
    }

    public class JsAlarmMeteConfigGet
    {
        /// <summary>
        /// The ids are strings here, while JsAlarmMeteConfig keeps them as ints.
        /// </summary>
        public string objId { get; set; }
        public int gatewayId { get; set; }
        public string meteId { get; set; }
    }
    public class JsObjId
    {
        public JsObjId(string objid)
        {
            objId = objid;
        }
        public string objId { get; set; }
    }
    public class ConstSts
    {
        public ConstSts(int _constSts)
        {
            constSts = _constSts;
        }
        public int constSts { get; set; }
    }
    public class ConstSetParam
    {
        public int objId { get; set; }
        public int constSts { get; set; }
        public int alarmOption { get; set; }
    }

    #region 告警屏蔽条目
    /// <summary>
    /// 告警过滤规则
    /// </summary>
    public class JsAlarmFilterRule
    {
        /// <summary>
        /// 告警过滤规则条件
        /// 区域、设备、单元、告警级别
        /// </summary>
        public ALARM_FILTER_CONDITION filterCondition { get; set; }

        /// <summary>
        /// 告警过滤名称
        /// </summary>
        public string name{get;set;}

        /// <summary>
        /// 规则编号
        /// </summary>
        public string id { get; set; }

        /// <summary>
        /// 告警级别
        /// </summary>
        public string level { get; set; }

        /// <summary>
        /// 设备编号
        /// </summary>
        public string objId { get; set; }

        /// <summary>
        /// 单元编号
        /// </summary>
        public string meteId { get; set; }
        /// <summary>
        /// Display-only text rebuilt on every read, so it tracks current object and mete names;
        /// JsonIgnore keeps it out of the JSON.
        /// </summary>
        [JsonIgnore]
        public string rule
        {
            get
            {
                if (this.filterCondition == ALARM_FILTER_CONDITION.AREA)
                {
                    // Area and device rules use the same lookup with different templates; if the
                    // object is not found, the text is empty.
                    var area = ObjCfgManager.Instance.FindWorthObj(objId);
                    if (area != null)
                        return string.Format(IsFitLanguageService.GetString("LNG_CustomKey36"), area.Model.Name, objId, System.Environment.NewLine);
                    return "";
                }
                else if (this.filterCondition == ALARM_FILTER_CONDITION.DEVICE)
                {
                    var dev = ObjCfgManager.Instance.FindWorthObj(objId);
                    if (dev != null)
                        return string.Format(IsFitLanguageService.GetString("LNG_CustomKey37"), dev.Model.Name, objId, System.Environment.NewLine);
                    return "";
                }
                else if (this.filterCondition == ALARM_FILTER_CONDITION.METE)
                {
                    var dev = ObjCfgManager.Instance.FindWorthObj(objId);
                    if (dev != null)
                    {
                        // For a unit rule, the mete is looked up on the found device. If it
                        // exists, the text names the device and the mete with their ids; if not, a
                        // device-only template is used.
                        var meti = dev.FindLogicMete(meteId);
                        if (meti != null)
                        {
                            return string.Format(IsFitLanguageService.GetString("LNG_CustomKey38"), new object[] { dev.Model.Name, objId, meti.Model.Name, meti.Model.Id, System.Environment.NewLine });
                        }
                        else
                        {
                            return string.Format(IsFitLanguageService.GetString("LNG_CustomKey39"), dev.Model.Name, objId, System.Environment.NewLine);
                        }
                    }

                    return "";
                }
                else if (this.filterCondition == ALARM_FILTER_CONDITION.LEVEL)
                {
                    // The level template is given only the newline, and the raw level string is
                    // appended after it.
                    return string.Format(IsFitLanguageService.GetString("LNG_CustomKey40"), System.Environment.NewLine) + level;
                }
                // Any other condition yields empty text.
                return "";
            }//规则展示
        }

        /// <summary>
        /// 设备过滤区域
        /// </summary>
        public ALARM_FILTER_POS pos { get; set; }

        public ALARM_FILTER_STATE state { get; set; }

        /// <summary>
        /// 是否自动启动过滤，0为不自动过滤，1为自动过滤
        /// </summary>
        public int autoRun { get; set; }

        public JsAlarmFilterRule Clone()
        {
            // Copying is left to SerializableObject.Clone; rule needs no copy because it is
            // recomputed on each read.
            return TelsaFen.Common.SerializableObject.Clone<JsAlarmFilterRule>(this);
        }
    }
    #endregion



}
