/*
 * Data shapes exchanged as JSON through Newtonsoft with the inspection service: routes, scenes,
 * inspection contents with their standards and results, plan summaries and per-scene inspection
 * records. Several collection properties create an empty ObservableCollection on first read, so
 * code that reads them never gets null. Properties marked JsonIgnore are neither written nor
 * filled by the serializer, so any value they hold comes from client code.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace EasyBusiness
{
    public class Route
    {
        /// <summary>
        /// Backing field for ChildRoutes, null until the getter creates it or the setter assigns
        /// it.
        /// </summary>
        private ObservableCollection<Route> m_ChildRoutes;
        public int routeid { get; set; }
        public string routename { get; set; }
        /// <summary>
        /// Ignored by JSON, so child routes are attached in the client. The getter lazily creates
        /// an empty collection, and assigning null makes the next read create a fresh one.
        /// </summary>
        [JsonIgnore]
        public ObservableCollection<Route> ChildRoutes
        {
            get
            {
                if (m_ChildRoutes == null)
                {
                    m_ChildRoutes = new ObservableCollection<Route>();
                }
                return m_ChildRoutes;
            }
            set
            {
                if (m_ChildRoutes != value)
                {
                    m_ChildRoutes = value;
                }
            }
        }
    }

    /// <summary>
    /// Holds only the scenes list, matching a JSON object with a scenes member.
    /// </summary>
    public class sceness
    {
        public List<InspectionScene> scenes { get; set; }
    }

    /// <summary>
    /// 巡检场景
    /// </summary>
    public class InspectionScene
    {
        public int sceneid { get; set; }
        public int parentid { get; set; }
        public int contentid { get; set; }

        /// <summary>
        /// Unlike the lazy collections in this file, this one stays null until it is assigned.
        /// </summary>
        public ObservableCollection<Preset> cameras { get; set; }
    }

    /// <summary>
    /// 巡检内容
    /// </summary>
    public class InspectionContent
    {
        private Results m_results;
        private Standards m_standards;
        public int id { get; set; }
        public string name { get; set; }
        /// <summary>
        /// These two strings are what is serialized. The structured standards and results below are
        /// JsonIgnore, so only these strings reach the JSON.
        /// </summary>
        public string standard { get; set; }
        public string result { get; set; }

        /// <summary>
        /// Created on first read, like ChildRoutes. The setter only swaps the reference and raises
        /// no change notification.
        /// </summary>
        [JsonIgnore]
        public Results results
        {
            get {
                if (m_results == null)
                {
                    m_results = new Results();
                }
                return m_results;
            }
            set
            {
                if (m_results != value)
                {
                    m_results = value;
                }
            }
        }
        [JsonIgnore]
        public Standards standards
        {
            get
            {
                if (m_standards == null)
                {
                    m_standards = new Standards();
                }
                return m_standards;
            }
            set
            {
                if (m_standards != value)
                {
                    m_standards = value;
                }
            }
        }
    }


    /// <summary>
    /// 巡检标准
    /// </summary>
    public class Standards
    {
        /// <summary>
        /// Not JsonIgnore, so the serializer reads it through the lazy getter and writes an empty
        /// array rather than null.
        /// </summary>
        private ObservableCollection<InspectionStandard> m_standard;
        public ObservableCollection<InspectionStandard> standard
        {
            get
            {
                if (m_standard == null)
                {
                    m_standard = new ObservableCollection<InspectionStandard>();
                }
                return m_standard;
            }
            set
            {
                if (m_standard != value)
                {
                    m_standard = value;
                }
            }
        }
    }

    /// <summary>
    /// 巡检结果
    /// </summary>
    public class Results
    {
        /// <summary>
        /// Same lazy pattern as Standards, so result is also serialized as an empty array when
        /// nothing was added.
        /// </summary>
        private ObservableCollection<StandardResult> m_result;
        public ObservableCollection<StandardResult> result
        {
            get
            {
                if (m_result == null)
                {
                    m_result = new ObservableCollection<StandardResult>();
                }
                return m_result;
            }
            set
            {
                if (m_result != value)
                {
                    m_result = value;
                }
            }
        }
    }

    public class InspectionStandard
    {
        public string name { get; set; }
        public string value { get; set; }
    }

    public class StandardResult:ICloneable
    {
        public string name { get; set; }
        [JsonIgnore]
        public bool IsChecked { get; set; }

        /// <summary>
        /// Copies both fields, including IsChecked. IsChecked is JsonIgnore, so it survives copies
        /// like this one but not a JSON round trip.
        /// </summary>
        public object Clone()
        {
            return new StandardResult() { name = name, IsChecked = IsChecked };
        }
    }

    /// <summary>
    /// 巡检计划列表
    /// </summary>
    public class PlanResult
    {
        public int areaid { get; set; }
        public int ctype { get; set; }
        public int routeid { get; set; }
        public string routename { get; set; }
        public string begintime { get; set; }
        public string endtime { get; set; }
        public int hascheck { get; set; }
        public int percentauto { get; set; }
        public int percentcheck { get; set; }
    }

    /// <summary>
    /// 巡检结果
    /// </summary>
    public class InspectionPlanResult :IComparable
    {
        /// <summary>
        /// Plain backing field. Unlike RouteTree's property of the same name, IsBackPatrolState
        /// here raises no change notification.
        /// </summary>
        private RoutePatrolState m_IsBackPatrolState;
        /// <summary>
         ///报警原因
         /// </summary>
        public string analyzeresult { get; set; }
        /// <summary>
        ///区域ID
        /// </summary>

        public string areaid { get; set; }
        /// <summary>
        ///开始时间
        /// </summary> 
        public string begintime { get; set; }
        /// <summary>
        ///巡检内容
        /// </summary>
        public int contentid { get; set; }

        /// <summary>
        /// contentname, contentstand, inscene, scenename and IsBackPatrolState are JsonIgnore. They
        /// are filled by client code and are never posted back through RouteCmd.PostPlanResult.
        /// </summary>
        [JsonIgnore]
        public string contentname { get; set; }
        [JsonIgnore]
        public string contentstand { get; set; }
        /// <summary>
        ///巡检类型:1,例行巡检，2，智能分析巡检，3，红外巡检，4，临时巡检 默认为0
        /// </summary>
        public int ctype { get; set; }
        /// <summary>
        ///结束时间
        /// </summary>
        public string endtime { get; set; }
        /// <summary>
        ///异常程度
        /// </summary>
        public int errorlevel { get; set; }
        /// <summary>
        ///巡检内容状态(是否已巡检)
        /// </summary>
        public int hascheck { get; set; }
        /// <summary>
        ///巡检结果
        /// </summary>
        public string inspectresult { get; set; }
        /// <summary>
        ///巡检场景
        /// </summary>
        public string inspectscene { get; set; }
        [JsonIgnore]
        public InspectionScene inscene { get; set; }
        /// <summary>
        ///巡检计划时间
        /// </summary>
        public string plantime { get; set; }
        /// <summary>
        ///备注
        /// </summary>
        public string remark { get; set; }
        /// <summary>
        ///线路编号
        /// </summary>
        public int routeid { get; set; }
        /// <summary>
        ///线路名称
        /// </summary>
        public string routename { get; set; }
        /// <summary>
        ///场景编号
        /// </summary>
        public int sceneid { get; set; }
        /// <summary>
        ///场景名称
        /// </summary>
        [JsonIgnore]
        public string scenename { get; set; }
        /// <summary>
        ///后台巡检状态
        /// </summary>
        [JsonIgnore]
        public RoutePatrolState IsBackPatrolState
        {
            get
            {
                return m_IsBackPatrolState;
            }
            set
            {
                m_IsBackPatrolState = value;
            }
        }

        /// <summary>
        /// Orders records by sceneid alone. For example, sceneid 3 against 7 gives a negative
        /// value, so 3 sorts first; other fields such as begintime do not break ties.
        /// </summary>
        public int CompareTo(object obj)
        {
            InspectionPlanResult other = obj as InspectionPlanResult;
            return this.sceneid.CompareTo(other.sceneid);
        }
    }
}
