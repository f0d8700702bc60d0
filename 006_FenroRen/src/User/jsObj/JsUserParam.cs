/*
 * One stored user parameter, exposed as a resource identified by its numeric paramId.
 * ObjInstanceId converts between that integer and the string id that resources use. Set copies all
 * five fields from another JsUserParam and ignores any other resource type.
 */
using FenroRen.CFG;
using FenroRen.ObjM.JsObj;

namespace FenroRen.User.jsObj
{
    /// <summary>
    /// 用户参数：某用户某类型的一条 JSON 值（过滤规则、视图、列设置等）
    /// </summary>
    public class JsUserParam : IJsResouce
    {
        public JsUserParam()
        {
        }

        /// <summary>
        /// id 为空或不是整数时按新参数（paramId 0）处理
        /// </summary>
        public JsUserParam(string userId, string paramType, string paramName, string id, string paramValue)
        {
            this.userId = userId;
            this.paramType = paramType;
            this.paramName = paramName;
            this.ObjInstanceId = id;
            this.paramValue = paramValue;
        }

        public int paramId { get; set; }

        public string userId { get; set; }

        public string paramType { get; set; }

        public string paramName { get; set; }

        public string paramValue { get; set; }

        public string ObjInstanceId
        {
            // A parameter that has not been saved yet reports "0".
            get { return paramId.ToString(); }
            set
            {
                int id;
                // TryParse leaves id at 0 on null, empty or non-integer text. For example, "abc"
                // gives paramId 0 and "42" gives 42.
                int.TryParse(value, out id);
                paramId = id;
            }
        }

        public string ResouceURI
        {
            get { return ParamManager.USERPARAM_RESOURCE; }
        }

        public void Set(IJsResouce other)
        {
            // A null or differently typed resource leaves this instance unchanged.
            JsUserParam param = other as JsUserParam;
            if (param != null)
            {
                this.paramId = param.paramId;
                this.userId = param.userId;
                this.paramType = param.paramType;
                this.paramName = param.paramName;
                this.paramValue = param.paramValue;
            }
        }
    }
}
