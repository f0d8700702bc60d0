/*
 * Holds the runtime state of one measured point on a monitored object: its template reference, the
 * current value as a string, the report time, options, value range, video token and alarm info.
 * Identity and name come straight from the template, and control metes are sorted into two control
 * kinds. Gateway and station lookups climb the Obj.Parent chain, so they need Obj, which only the
 * three-argument constructor sets.
 */
using FenroRen.Alarm.JsObj;
using FenroRen.Template.Extend;
using FenroRen.Template.Model;
using TelsaFen.Common;
using GARNOVIA.Common;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;

namespace FenroRen.ObjM.Model
{
    public class MeteInstance : IHasIdName
    {
        /// <summary>
        /// Only CtrlType returns these two codes; a control mete whose data is bit or integer maps
        /// to DO (4), and any other data type maps to AO (5).
        /// </summary>
        private const int DO = 4;//控件model中的doModel
        private const int AO = 5;//控件model中的AOModel
        private MeteRef _MeteTemplate;
        public MeteRef MeteTemplate
        {
            get
            {
                return _MeteTemplate;
            }
        }
        private string _vlaue;
        public ObjMonitored Obj { get; protected set; }
        public ObjProperty PropertyTemplate { get; set; }

        /// <summary>
        /// Returns -1 when there is no template or the mete is not CTRL. For example, CTRL with
        /// INT_TYPE gives 4, and CTRL with any non-bit, non-integer type gives 5.
        /// </summary>
        public int CtrlType
        {
            get
            {
                if (_MeteTemplate != null)
                {
                    if (_MeteTemplate.MeteType != METETYPE.CTRL)
                        return -1;
                    else
                    {
                        if (_MeteTemplate.DataType == DATATYPE.BIT_TYPE || _MeteTemplate.DataType == DATATYPE.INT_TYPE)
                            return DO;
                        else
                            return AO;
                    }
                }
                return -1;

            }
        }
        public string Value { get { return _vlaue; } set { _vlaue = value; } }
        public List<FenroRen.ObjM.JsObj.KeyValue> Option { get; set; }
        
        public string VideoToken { get; set; }

        /// <summary>
        /// Starts at Obj's parent, so Obj itself is never tested, and returns the Id of the nearest
        /// ancestor whose template is a gateway, or "" if none is found. A null Obj throws
        /// NullReferenceException here.
        /// </summary>
        public string GatewayId
        {
            get
            {
                for(var item = Obj.Parent;item!=null;item=item.Parent)
                {
                    if(item.Template.IsGateWay )
                    {
                        return item.Id;
                    }
                }
                return "";
            }
        }

        public Range ValueRange { get; set; }
        /// <summary>
        /// Leaves Obj and PropertyTemplate null, so GatewayId and StationName cannot be read on an
        /// instance built this way.
        /// </summary>
        public MeteInstance(MeteRef mete)
        {
            _MeteTemplate = mete;
        }
        public MeteInstance(MeteRef mete, ObjProperty property, ObjMonitored obj)
        {
            _MeteTemplate = mete;
            PropertyTemplate = property;
            Obj = obj;

            // Alarm metes start with Value "END"; every other mete starts with a null Value until
            // it is assigned.
            if(mete.MeteType == METETYPE.ALARM)
                Value = "END";
            
        }
        /// <summary>
        /// The setter discards what it is given, so Name always follows the template; Id below
        /// works the same way.
        /// </summary>
        public string Name { get { return _MeteTemplate.Name; } set { } }

        public String reportTime { get; set; }

        /// <summary>
        /// Text containing '-' is parsed as "yyyy-MM-dd HH:mm:ss", and anything else as
        /// "yyyyMMddHHmmss". Null gives DateTime.MinValue, and text matching neither format makes
        /// ParseExact throw FormatException.
        /// </summary>
        public DateTime ReportTime {
            get {
                if(reportTime == null)
                    return default(DateTime);
                if(reportTime.Contains("-"))
                {
                    return DateTime.ParseExact(reportTime, "yyyy-MM-dd HH:mm:ss", null);
                }
                else
                {
                    return DateTime.ParseExact(reportTime, "yyyyMMddHHmmss", null);
                }
            } }
        public DateTime RefreshTime { get; set; }

        /// <summary>
        /// Kept out of JSON output; it returns the name of the nearest ancestor station above Obj,
        /// or an empty string.
        /// </summary>
        [JsonIgnore]
        public string StationName {
            get
            {
                for(var item = Obj.Parent;item!=null;item = item.Parent)
                {
                    if(item.Template.IsStation())
                    {
                        return item.Name;
                    }
                   
                }
                return string.Empty;
            }
        }
        public string Id
        {
            get => _MeteTemplate.Id;
            set
            {
            }
        }
        public JsAlarm AlarmInfo { get; set; }
    }
}
