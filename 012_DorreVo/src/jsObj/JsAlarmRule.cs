/*
 * Models a linkage rule: the object it watches, the alarm condition, a time condition and the
 * actions it triggers, plus the text used to show each part. The description properties read the
 * display name from the EnumDisplayNameAttribute on the current enum member and append the extra
 * value only that member needs. Clone copies the whole rule through SerializableObject and then
 * rebuilds each action's child parameter values from the source rule's parameter list, matching by
 * name.
 */
namespace DorreVo.jsObj
{
    using FenroRen.ObjM.JsObj;
    using TelsaFen.Common;
    using Common = TelsaFen.Common;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;
    using System.Text;

    /// <summary>
    /// 联动规则的时间条件
    /// </summary>
    public class JsTimeCondition
    {
        /// <summary>
        /// 时间条件类型
        /// </summary>
        public DELAY_TYPE type { get; set; }

        /// <summary>
        /// 持续时间，直接执行时忽略此参数
        /// </summary>
        public int seconds { get; set; }

        /// <summary>
        /// 返回描述信息
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // The output starts with a localized prefix and always ends with ")", whether or not
            // the enum member has a display name.
            StringBuilder sb = new StringBuilder();
            sb.Append(Common.IsFitLanguageService.GetString("LNG_CustomKey381"));
            // Looks up the enum field by its name, so type must be a named member of DELAY_TYPE;
            // otherwise GetField returns null and the lookup throws.
            object[] desc = type.GetType().GetField(type.ToString()).GetCustomAttributes(typeof(EnumDisplayNameAttribute), false);
            

            if (desc.Length > 0)
            {
                string description = ((EnumDisplayNameAttribute)desc[0]).DisplayName;
                sb.Append(description);
                switch (type)
                {
                    // Only CONTINUE carries a duration; for example CONTINUE with seconds 30
                    // yields prefix + display name + "30" + ")".
                    case DELAY_TYPE.CONTINUE:
                        sb.Append(seconds);
                        break;
                }
            }
            sb.Append(")");
            return sb.ToString();
        }
    }

    /// <summary>
    /// 规则模型
    /// </summary>
    public class JsAlarmRule
    {
        public JsAlarmRule()
        {
            // Every part starts non-null so the description properties can be read on a new rule
            // right away.
            alarmTarget = new JsAlarmMeteTarget();      //告警对象
            alarmTimeCondition = new JsTimeCondition(); //时间条件
            actions = new List<JsAction>(); //操作
            name = Common.IsFitLanguageService.GetString("LNG_New");
            // Id "0" paired with a localized default name is the starting state of a rule that has
            // just been created.
            id = "0";
        }

        /// <summary>
        /// 规则的对象
        /// </summary>
        public JsAlarmMeteTarget alarmTarget { get; set; }

        /// <summary>
        /// 获取告警对象描述信息
        /// </summary>
        public string sAlarmTarget
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                // Follows the same lookup rule as the time condition: alarmTarget must be non-null
                // and its type a named enum member.
                object[] desc = alarmTarget.type.GetType().GetField(alarmTarget.type.ToString()).GetCustomAttributes(typeof(EnumDisplayNameAttribute), false);

                if (desc.Length > 0)
                {
                    string description = ((EnumDisplayNameAttribute)desc[0]).DisplayName;
                    sb.Append(description);
                    switch (alarmTarget.type)
                    {
                        // Only TO_ID appends the target id after the display name; other target
                        // types show the name alone.
                        case METE_TARGET_TYPE.TO_ID:
                            sb.Append(alarmTarget.id);
                            break;
                    }
                }
                return sb.ToString();
            }
        }

        /// <summary>
        /// 规则的条件
        /// </summary>
        public ALARM_CONDITION meteCondition { get; set; }

        /// <summary>
        /// 指标条件描述
        /// </summary>
        public string sMeteCondition
        {
            get
            {
                string condition = "";
                // Values other than BEGIN, CONFIRMED and CLOSED fall through and produce an empty
                // string.
                switch (meteCondition)
                {
                    case ALARM_CONDITION.BEGIN:
                        condition = Common.IsFitLanguageService.GetString("LNG_CustomKey382");
                        break;
                    case ALARM_CONDITION.CONFIRMED:
                        condition = Common.IsFitLanguageService.GetString("LNG_AlarmConfirmation");
                        break;
                    case ALARM_CONDITION.CLOSED:
                        condition = Common.IsFitLanguageService.GetString("LNG_AlarmClose");
                        break;
                }

                return condition;
            }
        }

        /// <summary>
        /// 时间条件
        /// </summary>
        public JsTimeCondition alarmTimeCondition { get; set; }

        /// <summary>
        /// 描述时间条件
        /// </summary>
        public string sAlarmTimeCondition
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                // Builds the same text as JsTimeCondition.ToString, but without its prefix and
                // closing parenthesis.
                object[] desc = alarmTimeCondition.type.GetType().GetField(alarmTimeCondition.type.ToString()).GetCustomAttributes(typeof(EnumDisplayNameAttribute), false);

                if (desc.Length > 0)
                {
                    string description = ((EnumDisplayNameAttribute)desc[0]).DisplayName;
                    sb.Append(description);
                    switch (alarmTimeCondition.type)
                    {
                        case DELAY_TYPE.CONTINUE:
                            sb.Append(alarmTimeCondition.seconds);
                            break;
                    }
                }

                return sb.ToString();
            }
        }

        /// <summary>
        /// 对指标触发的操作
        /// </summary>
        public List<JsAction> actions { get; set; }

        /// <summary>
        /// 操作描述信息
        /// </summary>
        public string sActions
        {
            get
            {
                StringBuilder sb = new StringBuilder();
                // Becomes true after the first action, so "\n" goes between actions and never
                // before the first one.
                bool isAddSplitFlag = false;

                // Throws if actions has been set to null.
                foreach(JsAction action in actions)
                {
                    if (isAddSplitFlag)
                    {
                        sb.Append("\n");
                   
                    }
                    sb.Append(action.name);
                    sb.Append(action.discribe);
                    // Each parameter is written as "(name--value)" plus CRLF, so action A with x=1
                    // followed by action B gives A + description + label + "(x--1)\r\n" + "\n" + B
                    // + description.
                    if (action.paramList != null)
                    {
                        sb.Append(Common.IsFitLanguageService.GetString("LNG_CustomKey383"));
                        foreach (KeyValue param in action.paramList)
                        {
                            sb.Append("(");
                            sb.Append(param.name);
                            sb.Append("--");
                            sb.Append(param.value);
                            sb.Append(")\r\n");
                        }
                        
                    }

                    isAddSplitFlag = true;
                }
                return sb.ToString();
            }
        }
        private string id1;

        public LINKAGE_POS pos { get; set; }

        /// <summary>
        /// id
        /// </summary>
        public string id
        {
            get
            {
                return id1;
            }
            set
            {
                id1 = value;
            }
        }

        private string name1;
        /// <summary>
        /// 名称
        /// </summary>
        public string name
        {
            get
            {
                return name1;
            }
            set
            {
                name1 = value;
            }
        }

        /// <summary>
        /// 复制一份独立的实例
        /// </summary>
        /// <returns></returns>
        public JsAlarmRule Clone()
        {
            // The serializer makes the copy; the loop below then rebuilds state in each copied
            // action.
            JsAlarmRule clone = SerializableObject.Clone<JsAlarmRule>(this);

            #region 对actions重新赋值
            
            // Index i is used for both clone.actions and this.actions, so it relies on the copy
            // having the same actions in the same order.
            for(int i=0; i<clone.actions.Count; ++i)
            {
                //重置actions里面的cfg
                clone.actions[i].UpdateParamsCfg();

                //重置actions里面的childs的value及childParams
                if (clone.actions[i].childParams != null)
                {
                    // Index j is also applied to this.actions[i].childParams, so the source must
                    // have at least as many child parameters as the copy.
                    for(int j=0; j<clone.actions[i].childParams.Count; ++j)
                    {
                        if (this.actions[i].childParams[j].value != null)
                        {
                            // The copy gets the source value's own Clone, so the two rules do not
                            // share that value object.
                            clone.actions[i].childParams[j].value = this.actions[i].childParams[j].value.Clone();
                        }

                        // After the value is copied, a paramList entry with the same name
                        // overrides it through SetValueByDisplayValue, so the display string in
                        // paramList wins over the copied value.
                        if (clone.actions[i].childParams[j].value != null && this.actions[i].paramList != null)
                        {
                            // Only the first entry with a matching name is used; if none matches,
                            // the copied value stays as it is.
                            KeyValue findKeyValue = (this.actions[i].paramList.Where(x => x.name == clone.actions[i].childParams[j].name)).FirstOrDefault();
                            if (findKeyValue != null)
                            {
                                clone.actions[i].childParams[j].value.SetValueByDisplayValue(findKeyValue.value);
                            }
                        }
                    }
                }                
            }
            #endregion
            return clone;
        }

        /// <summary>
        /// 获取该对象的字符串表示
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            // The name comes first on its own CRLF-terminated line, followed by the target and
            // time condition texts when they are set.
            sb.Append(Common.IsFitLanguageService.GetString("LNG_NameM"));
            sb.Append(name);
            sb.Append("\r\n");

            if (alarmTarget != null)
            {
                sb.Append(alarmTarget.ToString());
            }
            
            if (alarmTimeCondition != null)
            {
                sb.Append(alarmTimeCondition.ToString());
            }

            // Reads the attribute from the meteCondition property itself rather than from its enum
            // value; if the property has no such attribute, the condition part is left out.
            PropertyInfo timeConditionType = this.GetType().GetProperty("meteCondition");
            object[] childDescs = timeConditionType.GetCustomAttributes(typeof(EnumDisplayNameAttribute), false);
            if(childDescs.Length > 0)
            {
                string conditionString = ((EnumDisplayNameAttribute)childDescs[0]).DisplayName;
                sb.Append(Common.IsFitLanguageService.GetString("LNG_CustomKey384"));
                sb.Append(conditionString);
            }
            // Unlike sActions, every action here gets its own localized label and no separator
            // between actions.
            foreach(JsAction action in this.actions)
            {
                sb.Append(Common.IsFitLanguageService.GetString("LNG_CustomKey385"));
                sb.Append(action.name);
                sb.Append(action.discribe);

                if (action.paramList != null)
                {
                    sb.Append(Common.IsFitLanguageService.GetString("LNG_CustomKey383"));
                    foreach (KeyValue param in action.paramList)
                    {
                        sb.Append("(");
                        sb.Append(param.name);
                        sb.Append("--");
                        sb.Append(param.value);
                        sb.Append(")\r\n");
                    }
                }

            }

            return sb.ToString();

        }

    }
}
