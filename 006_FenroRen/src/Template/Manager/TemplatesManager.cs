/*
 * Keeps two in-memory caches filled from the templates table in SQLite, both keyed by templateId.
 * JsTemplateCache holds the raw rows, and Md5Templates holds each row's JSON body deserialized
 * into an ObjTemplate. GetTemplates fills them, and FindById triggers that load whenever
 * Md5Templates is empty.
 */
using FenroRen.ManagerBase;
using FenroRen.Template.JsObj;
using FenroRen.Template.Model;
using System.Collections.Generic;
using System.Linq;

namespace FenroRen.Template.Manager
{

    /// <summary>
    /// 模型管理器 静态属性方便多线程访问
    /// </summary>
    public class TemplatesManager
    {
        private static TemplatesManager _Instnace = null;

        #region 属性
        public List<ObjTemplate> Items
        {
            // Each access builds a new list, so callers get a snapshot that later cache changes do
            // not affect.
            get { return Md5Templates.Values.ToList(); }
        }

        public List<JsTemplate> JsTemplateItems
        {
            get { return JsTemplateCache.Values.ToList(); }
        }
        private Dictionary<string, ObjTemplate> _md5Templates;

        /// <summary>
        /// key templateId value template
        /// </summary>
        public Dictionary<string, ObjTemplate> Md5Templates
        {
            get { return _md5Templates; }
            set { _md5Templates = value; }
        }
        private Dictionary<string, JsTemplate> _jsTemplateCache;

        /// <summary>
        /// key templateId value js template
        /// </summary>
        public Dictionary<string, JsTemplate> JsTemplateCache
        {
            get { return _jsTemplateCache; }
            set { _jsTemplateCache = value; }
        }
        #endregion
        public void GetTemplates()
        {



            string sql = "select templateId,body,md5,name from templates";

            var jsTemplates = SqliteOper.Instance.GetLstFromDB<JsTemplate>(sql);

            // When the query yields null, both caches stay exactly as they were.
            if (jsTemplates != null)
            {
                // Only the row cache is cleared. Md5Templates entries are overwritten per id, so a
                // template missing from the new rows stays in Md5Templates.
                JsTemplateCache.Clear();
                foreach (JsTemplate js in jsTemplates)
                {

                    if (js != null)
                    {
                        // Add throws if two rows share a templateId.
                        JsTemplateCache.Add(js.templateId, js);

                        if (js.body != null)
                        {
                            var template = Newtonsoft.Json.JsonConvert.DeserializeObject<ObjTemplate>(js.body);
                            // The row's templateId replaces any Id the JSON body carried, keeping
                            // the Md5Templates keys and ObjTemplate.Id in step.
                            template.Id = js.templateId;
                            Md5Templates[js.templateId] = template;
                        }
                    }
                }
            }



        }

        public TemplatesManager()
        {
            Md5Templates = new Dictionary<string, ObjTemplate>();
            JsTemplateCache = new Dictionary<string, JsTemplate>();
        }

        #region 公共方法

        public static TemplatesManager Instance
        {
            get
            {
                // Created lazily on first access with both dictionaries empty; nothing is loaded
                // until GetTemplates runs.
                if (_Instnace == null)
                {
                    _Instnace = new TemplatesManager();
                }
                return _Instnace;
            }
        }


        public ObjTemplate FindById(string templateId)
        {
            // The load repeats on every call while the table yields no templates, because the
            // dictionary stays empty.
            if (Md5Templates.Count == 0)
            {
                GetTemplates();
            }

            // Matches on ObjTemplate.Id rather than the dictionary key, and returns null when no
            // template has that id.
            return Md5Templates.Values.FirstOrDefault(item => item.Id.Equals(templateId));
        }
        #endregion

    }
}
