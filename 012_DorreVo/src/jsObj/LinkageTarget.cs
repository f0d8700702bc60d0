/*
 * Models for linkage conditions and their targets. JsTargetBase says which monitored objects a
 * condition covers (all, one by id, all by catalog or all by template), reports through
 * IDataErrorInfo the field its type requires, notifies changes to type and id, and renders a
 * localized description by looking up object or template names. JsAlarmCondition pairs an area
 * target with an object target. JsSampleAlarmLinkage holds a named linkage with its state, target
 * and rule text, and Clone copies it while carrying over the rule instance.
 */
using FenroRen.ObjM.Manager;
using FenroRen.ObjM.VM;
using FenroRen.Template.Manager;
using FenroRen.Template.Model;
using TelsaFen.Common;
using DorreVo.Model;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;

namespace DorreVo.jsObj
{
    /// <summary>
    /// 联动对象基类
    /// </summary>
    public class JsTargetBase : IDataErrorInfo, INotifyPropertyChanged
    {
        /// <summary>
        /// Combines only the id and templateId messages; the catalog check is not included. With no
        /// id message the result is the templateId message, which may itself be null.
        /// </summary>
        public string Error
        { 
            get
            {
                string errorInfo = this["id"];
                if (string.IsNullOrWhiteSpace(errorInfo))
                {
                    errorInfo = this["templateId"];
                }
                else
                { 
                    errorInfo += this["templateId"];
                }
                return errorInfo;
            }
        }

        [JsonIgnore]
        public string this[string columnName]
        {
            get
            {
                // Lower-casing makes the column lookup case-insensitive.
                switch (columnName.ToLower())
                {
                    case "id":
                        // Each field is reported only when the target type needs it. Example: with
                        // type TO_ID, id 0 gives the message and id 5 gives null; an empty
                        // templateId is ignored unless the type is TO_ALL_BY_TEMPLATE.
                        if (this.type == OBJ_TARGET_TYPE.TO_ID)
                        {
                            if (this.id == 0)
                            {
                                return IsFitLanguageService.GetString("LNG_CustomKey372");
                            }
                        }
                        break;
                    case "templateid":
                        if (this.type == OBJ_TARGET_TYPE.TO_ALL_BY_TEMPLATE)
                        {
                            if (string.IsNullOrWhiteSpace(this.templateId))
                            {
                                return IsFitLanguageService.GetString("LNG_CustomKey373");
                            }
                        }
                        break;
                    case "catalog":
                        if (this.type == OBJ_TARGET_TYPE.TO_ALL_BY_CATALOG)
                        {
                            if (string.IsNullOrWhiteSpace(this.catalog))//规范编号非法
                            {
                                return IsFitLanguageService.GetString("LNG_CustomKey374");
                            }
                        }
                        break;
                    default:
                        break;
                }
                return null;
            }
        }

        /// <summary>
        /// 目标类型
        /// 区域 单独的组合
        /// </summary>
        private OBJ_TARGET_TYPE _type;
        public OBJ_TARGET_TYPE type
        {
            get
            {
                return this._type;
            }
            set
            {
                // Setting the same type again raises no notification, unlike the id setter, which
                // raises on every assignment.
                if (value == this._type)
                {
                    return;
                }

                this._type = value;
                if (this.PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("type"));
                }
            }
        }

        /// <summary>
        /// 模板编号
        /// </summary>
        public string templateId { get; set; }

        private int _id;
        /// <summary>
        /// 被对象编号
        /// </summary>
        public int id {
            get
            {
                return this._id;
            }
            set
            {
                this._id = value;
                if (this.PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("id"));
                }
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 规范编号
        /// </summary>
        public string catalog { get; set; }

        public override string ToString()
        {
            switch (this.type)
            {
                case OBJ_TARGET_TYPE.TO_ALL:
                    {
                        //全部
                        return IsFitLanguageService.GetString("LNG_SelectAll");
                    }
                case OBJ_TARGET_TYPE.TO_ID:
                    {
                        // The object is looked up by the id's string form; when it is not found,
                        // the raw number is shown after a different localized prefix.
                        ObjMonitoredVM objInfo = ObjCfgManager.Instance.FindWorthObj(this.id.ToString());
                        if (objInfo != null)
                        {
                            return IsFitLanguageService.GetString("LNG_CustomKey375") + objInfo.Name;
                        }
                        return IsFitLanguageService.GetString("LNG_CustomKey376") + this.id;
                    }
                case OBJ_TARGET_TYPE.TO_ALL_BY_CATALOG:
                    {
                        return IsFitLanguageService.GetString("LNG_CustomKey377") + this.catalog;
                    }
                case OBJ_TARGET_TYPE.TO_ALL_BY_TEMPLATE:
                    {
                        // Both the found and the not-found case use the same prefix, falling back
                        // to the raw templateId.
                        ObjTemplate objInfo = TemplatesManager.Instance.FindById(this.templateId);
                        if (objInfo != null)
                        {
                            return IsFitLanguageService.GetString("LNG_CustomKey378") + objInfo.Name;
                        }
                        return IsFitLanguageService.GetString("LNG_CustomKey378") + this.templateId;
                    }
                default:
                    // Any other type value renders as an empty string.
                    return "";
            }
        }
    }

    /// <summary>
    /// 范围model
    /// </summary>
    public class JsRange
    {
        /// <summary>
        /// 最大值
        /// </summary>
        public double max { get; set; }

        /// <summary>
        /// 最小值
        /// </summary>
        public double min { get; set; }
    }

    /// <summary>
    /// 联动条件配置选项
    /// </summary>
    public class JsConditionOpt
    {
        #region 属性
        /// <summary>
        /// 条件改变（倍)
        /// </summary>
        public DELAY_TYPE type { get; set; }

        /// <summary>
        /// 持续时长
        /// </summary>
        public int second { get; set; }

        #endregion
    }

    /// <summary>
    /// 联动条件
    /// </summary>
    public class JsAlarmCondition
    {
        /// <summary>
        ///  区域目标
        /// </summary>
        public JsTargetBase areaTarget { get; set; }

        /// <summary>
        ///  目标对象
        /// </summary>
        public JsTargetBase objTarget { get; set; }

        private string GetIdName(string id)
        {
            ObjMonitoredVM m =  ObjCfgManager.Instance.FindWorthObj(id);
            if (m != null)
            {
                return m.Model.Name;
            }
            return "";
        }


        /// <summary>
        /// Each non-null target adds the LNG_CustomKey378 text before its own text; a template
        /// target's text starts with that same key, so it can appear twice in a row.
        /// </summary>
        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            if (this.areaTarget != null)
            {
                builder.Append(IsFitLanguageService.GetString("LNG_CustomKey378")); 
                builder.Append(this.areaTarget.ToString());
            }
            if (this.objTarget != null)
            {
                builder.Append(IsFitLanguageService.GetString("LNG_CustomKey378"));
                builder.Append(this.objTarget.ToString());
            }
            return builder.ToString();
        }

        /// <summary>
        /// Both targets start out non-null, so ToString normally renders both parts unless a later
        /// assignment replaces them with null.
        /// </summary>
        public JsAlarmCondition()
        {
            this.areaTarget = new JsTargetBase();
            this.objTarget = new JsTargetBase();
        }
    }

    /// <summary>
    /// 多条件描述
    /// </summary>
    public class JsComponentCondition
    {
        /// <summary>
        /// 联动条件
        /// </summary>
        public List<JsAlarmCondition> conditions { get; set; }

        /// <summary>
        /// 联动条件表达式
        /// </summary>
        public string expression { get; set; }
    }

    /// <summary>
    /// 联动配置
    /// </summary>
    public class JsSampleAlarmLinkage
    {
        /// <summary>
        /// 联动名称
        /// </summary>
        public string name { get; set; }

        /// <summary>
        /// 联动编号
        /// </summary>
        public string id { get; set; }

        /// <summary>
        /// 联动状态
        ///  打开  关闭
        /// </summary>
        public LINKAGE_STATE state { get; set; }

        /// <summary>
        /// 目标
        /// </summary>
        public JsAlarmCondition target { get; set; }

        /// <summary>
        /// 自动执行
        ///  告警出现喝去执行  触发联动执行
        /// </summary>
        public int autoRun { get; set; }

        /// <summary>
        /// 规则Rule
        /// </summary>
        public string rule { get; set; }

        /// <summary>
        /// 规则对象
        /// </summary>
        [JsonIgnore]
        public JsAlarmRule ruleInstance { get; set; }

        /// <summary>
        /// A new linkage gets a fixed default name and an empty condition, so target is non-null
        /// until something replaces it.
        /// </summary>
        public JsSampleAlarmLinkage()
        {
            this.name = "new Linkage";
            this.target = new JsAlarmCondition();
            
        }

        [JsonIgnore]
        public string TargetToolTip
        {
            // Falls back to an empty string when there is no target.
            get
            {
                if (this.target != null)
                {
                    return this.target.ToString();
                }
                return "";
            }
        }

        public JsSampleAlarmLinkage Clone()
        {
            JsSampleAlarmLinkage body=SerializableObject.Clone<JsSampleAlarmLinkage>(this);
            // ruleInstance is assigned by reference after the copy, so the clone and the original
            // share one rule object.
            body.ruleInstance = this.ruleInstance;
            return body;
        }
    }
}
