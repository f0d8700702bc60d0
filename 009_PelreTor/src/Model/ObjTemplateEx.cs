using FenroRen.Template.Model;

namespace PelreTor.Model
{
    /// <summary>
    /// 模板库中的设备模板（拖放、搜索的对象）
    /// </summary>
    public class ObjTemplateEx : ObjTemplate
    {
    }
}
