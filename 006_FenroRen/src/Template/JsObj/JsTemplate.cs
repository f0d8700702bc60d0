/*
 * Holds one template row as loaded from storage and exposes it through IJsResouce. The row carries
 * an id, name, JSON body, MD5, class name and catalog name. Its IJsResouce identity maps onto
 * templateId, and its resource URI comes from ParamManager.TEMPLATE_RESOURCE.
 */
using FenroRen.ObjM.JsObj;
using FenroRen.CFG;

namespace FenroRen.Template.JsObj
{
    public class JsTemplate : IJsResouce
    {

        private string _templateId;
        public string templateId
        {
            get { return _templateId; }
            set { _templateId = value; }
        }

        string _name;
        public string name
        {
            get { return _name; }
            set { _name = value; }
        }

        string _body;
        public string body
        {
            get { return _body; }
            set { _body = value; }
        }

        private string _md5;
        public string md5
        {
            get { return _md5; }
            set { _md5 = value; }
        }

        string _className;
        /// <summary>
        /// 模板类型
        /// 1.fsu-组织的模型 2.Template-区域的模型
        /// </summary>
        public string className
        {
            get { return _className; }
            set { _className = value; }
        }

        /// <summary>
        /// Alias for templateId: reading or writing either one touches the same backing field.
        /// </summary>
        public string ObjInstanceId
        {
            get
            {
                return this.templateId;
            }
            set
            {
                this.templateId = value;
            }
        }

        public string ResouceURI
        {
            get
            {
                return ParamManager.TEMPLATE_RESOURCE;
            }
        }

        /// <summary>
        /// 目录名称
        /// </summary>
        public string catalogName { get; set; }
        /// <summary>
        /// Copies md5, name, templateId, body and className from another JsTemplate. If otherA is
        /// null or a different IJsResouce type, nothing changes. catalogName is not copied.
        /// </summary>
        public void Set(IJsResouce otherA)
        {
            JsTemplate other = otherA as JsTemplate;
            if (other != null)
            {
                this.md5 = other.md5;
                this.name = other.name;
                this.templateId = other.templateId;
                this.body = other.body;
                this.className = other.className;
            }
        }
    }
}
