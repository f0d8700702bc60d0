/*
 * Classifies designer control templates as base, extended or industry kinds through one read-only
 * property.
 */
namespace CyroRio.ComponentsInterface
{
    public enum CtrlTemplateType
    {
        BaseTemplate,
        ExtendTemplate,
        IndustryTemplate
    }
    /// <summary>
    /// 设计器控件类型接口
    /// </summary>
    public interface ICtrlTemplate
    {
        CtrlTemplateType CtrlTemplateType { get; }
    }
}
