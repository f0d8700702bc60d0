/*
 * Wraps an ObjTemplate in the shared VMObjBase view-model base, adding nothing of its own.
 */
using FenroRen.Template.Model;
using GARNOVIA.Common;

namespace FenroRen.Template.VM
{
    /// <summary>
    /// 模板配置界面当前编辑的模板
    /// </summary>
    public class ObjTemplateVM : VMObjBase<ObjTemplate>
    {
        public ObjTemplateVM(ObjTemplate template)
            : base(template)
        {
        }
    }
}
