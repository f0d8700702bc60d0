/*
 * Holds the result of querying one metric of one object, including its state, raw value, report
 * time and an optional error. The error is kept as a SendError that the errorInfo and errorCode
 * setters create on demand. Setting errorCode to 0 throws that error away. ReportTime, dValue and
 * TipText are views built from the stored strings and RefreshTime. JsDataQueryEx and
 * JsDataMeteCfgQueryEx add an option name and a typed option object, and JsMeteReportCondittion
 * carries the reporting and threshold settings used as one of those options.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TELSAFEN.JSONRPC;
using TelsaFen.Common;
using FenroRen.Alarm.JsObj;

namespace FenroRen.ObjM.JsObj
{
    /// <summary>
    /// Meta Data Value
    /// </summary>
    public class MeteValue
    {
        public string meteId;
        public int objId;
        public string value;
        public string reportTime;
    }

    public class JsDataQuery
    {
        /// <summary>
        /// A null value means no error; errorInfo and errorCode treat null as an empty message and
        /// code 0.
        /// </summary>
        private SendError _error;
        private OBJSTATE _objState;
        private int _objId;
        private string _meteId;
        private string _meteAlias;
        private string _param;
        private string _value;
        private string _reportTime;
        /// <summary>
        /// Set by whoever fills the object and kept separate from _reportTime, which stays as the
        /// raw string from the report.
        /// </summary>
        private DateTime _refreshTime;
        private List<KeyValue> _option;

        /// <summary>
        /// 数据错误信息
        /// </summary>
        public SendError error
        {
            get { return _error; }
            set { _error = value; }
        }

        /// <summary>
        /// 页面需要显示的错误信息
        /// </summary>
        public string errorInfo
        {
            get
            {
                // Returns an empty string rather than null, so display code can use it without
                // checking.
                return error == null ? "" : error.ErrMessage;
            }
            set
            {
                // Any assignment, even an empty string, creates a SendError if none exists, so
                // error is non-null afterwards.
                if (error == null)
                {
                    error = new SendError();
                }

                error.SetErrorInfo(value);
            }
        }

        public int errorCode
        {
            get
            {
                // 0 is the "no error" code, returned whenever no SendError exists.
                return error == null ? 0 : error.ErrCode;
            }
            set
            {
                // Setting 0 drops the whole SendError, including any message set through
                // errorInfo. Any other code reuses the existing object or creates one.
                if (value == 0)
                {
                    error = null;
                }
                else
                {
                    if (error == null)
                    {
                        error = new SendError();
                    }

                    error.SetErrCode(value);
                }
            }
        }

        /// <summary>
        /// 状态
        /// </summary>
        public OBJSTATE objState
        {
            get { return _objState; }
            set { _objState = value; }
        }

        /// <summary>
        /// 对象ID
        /// </summary>
        public int objId
        {
            get { return _objId; }
            set { _objId = value; }
        }

        /// <summary>
        /// 指标ID
        /// </summary>
        public string meteId
        {
            get { return _meteId; }
            set { _meteId = value; }
        }

        /// <summary>
        /// 指标别名
        /// </summary>
        public string meteAlias
        {
            get { return _meteAlias; }
            set { _meteAlias = value; }
        }

        /// <summary>
        /// 条件
        /// </summary>
        public string param
        {
            get { return _param; }
            set { _param = value; }
        }

        /// <summary>
        /// 数据值
        /// </summary>
        public string value
        {
            get { return _value; }
            set { _value = value; }
        }

        /// <summary>
        /// 上报时间
        /// </summary>
        public string reportTime
        {
            get { return _reportTime; }
            set { _reportTime = value; }
        }

        /// <summary>
        /// 记录时间(不是上报时间)
        /// </summary>
        public DateTime RefreshTime
        {
            get { return _refreshTime; }
            set { _refreshTime = value; }
        }

        /// <summary>
        /// Distinct from the lowercase option property in the derived classes; the two are separate
        /// members.
        /// </summary>
        public List<KeyValue> Option
        {
            get { return _option; }
            set { _option = value; }
        }

        /// <summary>
        /// To change date-time from wireless.
        /// </summary>
        public DateTime ReportTime
        {
            get
            {
                // A null string gives default(DateTime), which is 0001-01-01 00:00:00, instead of
                // throwing.
                if (reportTime == null) return new DateTime();
                // A dash means a formatted time such as "yyyy-MM-dd HH:mm:ss", which is parsed
                // with the current culture. Anything else must be exactly 14 digits in
                // yyyyMMddHHmmss form. Input that fits neither, including an empty string, throws
                // FormatException.
                if(reportTime.Contains("-")) return DateTime.Parse(reportTime);
                else return DateTime.ParseExact(reportTime,"yyyyMMddHHmmss",null);
            }
        }

        public double dValue
        {
            get
            {
                // If TryParse fails, d is set to 0, so a null, empty or non-numeric value reads as
                // 0. Parsing uses the current culture's decimal separator.
                double d = 0d;
                double.TryParse(value, out d);
                return d;
            }
        }

        /// <summary>
        /// Exposed through reDicInfo and holds the address, port and token of a redirect.
        /// </summary>
        private RedirectInfo _redirectInfo;

        public RedirectInfo reDicInfo
        {
            get { return _redirectInfo; }
            set { _redirectInfo = value; }
        }

        private List<MeteValue> _meteValues;

        public List<MeteValue> meteValues
        {
            get { return _meteValues; }
            set { _meteValues = value; }
        }

        /// <summary>
        /// An empty string marks the tip as not built yet.
        /// </summary>
        string tipText = string.Empty;

        public string TipText
        {
            get
            {
                // Built once on first read, from the localized "LNG_TimeAndValueM" format with
                // RefreshTime as argument 0 and dValue as argument 1, then cached. Later changes
                // to RefreshTime or value have no effect until TipText is set to null or empty.
                if (string.IsNullOrEmpty(tipText))
                {
                    tipText = string.Format(IsFitLanguageService.GetString("LNG_TimeAndValueM"), RefreshTime.ToString("yyyy-MM-dd HH:mm:ss"), dValue);
                }
                return tipText;
            }
            set
            {
                tipText = value;
            }
        }
    }

    /// <summary>
    /// Query result carrying an alarm metric configuration as its option.
    /// </summary>
    public class JsDataQueryEx : JsDataQuery
    {
        private string _optionName;
        private JsAlarmMeteConfig _option; 

        public string optionName
        {
            get { return _optionName; }
            set { _optionName = value; }
        }

        public JsAlarmMeteConfig option
        {
            get { return _option; }
            set { _option = value; }
        }
    }

    /// <summary>
    /// Query result carrying a report condition as its option, with the same shape as
    /// JsDataQueryEx.
    /// </summary>
    public class JsDataMeteCfgQueryEx : JsDataQuery
    {
        private string _optionName;
        private JsMeteReportCondittion _option;

        public string optionName
        {
            get { return _optionName; }
            set { _optionName = value; }
        }

        public JsMeteReportCondittion option
        {
            get { return _option; }
            set { _option = value; }
        }
    }


    /// <summary>
    /// Reporting condition for one metric. Absolute, relative and threshold values are floats,
    /// while the high and low thresholds stay strings and the ids are strings, unlike the int objId
    /// in JsDataQuery.
    /// </summary>
    public class JsMeteReportCondittion
    {
        private float _absoluteVal;
        private float _relativeVal;
        private string _objId;
        private string _meteId;
        private float _thresholdVal;
        private int _alarmLevel;
        private string _NMAlarmID;
        private string _highThreshold;
        private string _lowThreshold;

        public float absoluteVal
        {
            get { return _absoluteVal; }
            set { _absoluteVal = value; }
        }

        public float relativeVal
        {
            get { return _relativeVal; }
            set { _relativeVal = value; }
        }

        public string objId
        {
            get { return _objId; }
            set { _objId = value; }
        }

        public string meteId
        {
            get { return _meteId; }
            set { _meteId = value; }
        }

        public float thresholdVal
        {
            get { return _thresholdVal; }
            set { _thresholdVal = value; }
        }

        public int alarmLevel
        {
            get { return _alarmLevel; }
            set { _alarmLevel = value; }
        }

        public string NMAlarmID
        {
            get { return _NMAlarmID; }
            set { _NMAlarmID = value; }
        }

        public string highThreshold
        {
            get { return _highThreshold; }
            set { _highThreshold = value; }
        }

        public string lowThreshold
        {
            get { return _lowThreshold; }
            set { _lowThreshold = value; }
        }
    }
    
}
