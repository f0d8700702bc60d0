/*
 * Plain data model for an alarm master-slave rule: a rule carries its own identity, the master
 * rule it refers to, its generation condition, state, a run flag and a list of slave entries, each
 * with a name, id and note. Every property reads and writes its private backing field directly,
 * with no checks, so null or empty strings are kept exactly as set. Clone hands copying to
 * SerializableObject.
 */
using TelsaFen.Common;
using System.Collections.Generic;

namespace FenroRen.Alarm.JsObj
{
    /// <summary>
    /// 主从策略模型
    /// </summary>
    public class JsAlarmMasterSlaveRule
    {
        private ALARM_MASTERSLAVE_CONDITION condition1;
        private string templateId1;
        private string AreaId1;
        private string DevId1;
        private string Name1;
        private string Id1;
        /// <summary>
        /// The master is referenced only by these two strings; nothing in this class checks that
        /// they name an existing rule or agree with each other.
        /// </summary>
        private string MasterName1;
        private string MasterId1;
        private ALARM_MASTERSLAVE_STATE state1;
        /// <summary>
        /// Kept as an int rather than a bool; this class gives no meaning to any particular value.
        /// </summary>
        private int autoRun1;
        /// <summary>
        /// Not initialised here, so listSlaves is null until a caller assigns a list and must be
        /// checked before iterating.
        /// </summary>
        private List<JsSlave> listSlaves1;

        /// <summary>
        /// 策略生成条件
        /// </summary>
        public ALARM_MASTERSLAVE_CONDITION condition
        {
            get { return condition1; }
            set { condition1 = value; }
        }

        /// <summary>
        /// 模板Id，该规则是根据哪个模板生成的，即源模板Id
        /// </summary>
        public string templateId
        {
            get { return templateId1; }
            set { templateId1 = value; }
        }

        /// <summary>
        /// 用在生成规则中：生成该规则的设备所在区域Id
        /// </summary>
        public string AreaId
        {
            get { return AreaId1; }
            set { AreaId1 = value; }
        }

        /// <summary>
        /// 用在生成规则中：生成该规则的设备Id
        /// </summary>
        public string DevId
        {
            get { return DevId1; }
            set { DevId1 = value; }
        }

        /// <summary>
        /// 规则名
        /// </summary>
        public string Name
        {
            get { return Name1; }
            set { Name1 = value; }
        }

        /// <summary>
        /// 规则Id
        /// </summary>
        public string Id
        {
            get { return Id1; }
            set { Id1 = value; }
        }

        /// <summary>
        /// 主规则名
        /// </summary>
        public string MasterName
        {
            get { return MasterName1; }
            set { MasterName1 = value; }
        }

        /// <summary>
        /// 主规则Id
        /// </summary>
        public string MasterId
        {
            get { return MasterId1; }
            set { MasterId1 = value; }
        }

        /// <summary>
        /// 规则状态
        /// </summary>
        public ALARM_MASTERSLAVE_STATE state
        {
            get { return state1; }
            set { state1 = value; }
        }

        /// <summary>
        /// 自动运行规则
        /// </summary>
        public int autoRun
        {
            get { return autoRun1; }
            set { autoRun1 = value; }
        }

        /// <summary>
        /// 从策略集合
        /// </summary>
        public List<JsSlave> listSlaves
        {
            get { return listSlaves1; }
            set { listSlaves1 = value; }
        }

        /// <summary>
        /// Calls the generic SerializableObject.Clone with this class as the type argument, so
        /// callers get a JsAlarmMasterSlaveRule back without a cast.
        /// </summary>
        public JsAlarmMasterSlaveRule Clone()
        {
            return SerializableObject.Clone<JsAlarmMasterSlaveRule>(this);
        }
    }

    /// <summary>
    /// 从策略模型
    /// </summary>
    public class JsSlave
    {
        /// <summary>
        /// A slave entry holds no link back to its master rule; it is tied to one only by being in
        /// that rule's listSlaves.
        /// </summary>
        private string Name1;
        private string Id1;
        private string Detail1;

        /// <summary>
        /// 从策略规则名
        /// </summary>
        public string Name
        {
            get { return Name1; }
            set { Name1 = value; }
        }

        /// <summary>
        /// 从策略规则Id
        /// </summary>
        public string Id
        {
            get { return Id1; }
            set { Id1 = value; }
        }

        /// <summary>
        /// 备注
        /// </summary>
        public string Detail
        {
            get { return Detail1; }
            set { Detail1 = value; }
        }
    }
}
