/*
 * Singleton that holds the template being edited in Current and pushes templates toward the
 * server. A save serializes an ObjTemplate to JSON and computes an MD5 over the encoded bytes.
 * MergeToServer runs that save over every template cached in TemplatesManager.
 */
using FenroRen.ManagerBase;
using FenroRen.Template.Extend;
using FenroRen.Template.JsObj;
using FenroRen.Template.Model;
using FenroRen.Template.VM;
using IsFitDomain.Config;
using Newtonsoft.Json;
using System.Text;
using GARNOVIA.Common;
using ICSharpCode.Core;
namespace FenroRen.Template.Manager
{
    public class TemplateCfgManager : ManagerRemote
    {
        /// <summary>
        /// Created eagerly when the class is first used, so Instance never returns null.
        /// </summary>
        private static TemplateCfgManager _Instance = new TemplateCfgManager();
        private ObjTemplateVM _Current;

        public ObjTemplateVM Current
        {
            get { return _Current; }
            set
            {
                // Notify fires only when the new value differs from the stored one, so reassigning
                // the same view model raises no "Current" change.
                if (_Current != value)
                {
                    _Current = value;
                    Notify("Current");
                }
            }
        }

        public static TemplateCfgManager Instance
        {
            get
            {
                return _Instance;
            }
        }

        public bool UpdateToServer()
        {
            // With nothing selected there is nothing to save, so the call reports false.
            if (Current != null)
            {
                return SaveTemplateToSvr(Current.Model);
            }
            return false;
        }

        public void DeleteById(string id)
        {
        }

        #region 模型配置管理界面，删除与界面新增模型

        public void Delete()
        {
            if (Current != null)
            {
            }

        }

        private bool SaveTemplateToSvr(ObjTemplate template)
        {
            //声明JSON对象
            var json = JsonConvert.SerializeObject(template);
            byte[] buff = Encoding.Default.GetBytes(json);
            string md5 = MD5Common.GetMd5(buff);

            return true;
        }


        public bool MergeToServer()
        {
            // Items returns a fresh list copy, so the cache can change during the loop without
            // breaking enumeration; each save's result is not checked.
            foreach (var objTemplate in TemplatesManager.Instance.Items)
            {
                SaveTemplateToSvr(objTemplate);
            }

            return true;
        }

        #endregion

        public TemplateCfgManager()
        {
        }

        public string GetName(string templateId)
        {
            return string.Empty;
        }
    }
}
