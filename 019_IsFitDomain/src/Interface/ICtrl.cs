using System.Windows.Media;

namespace IsFitDomain.Interface
{
    /// <summary>
    /// Every member is get-only, although the comments say "get or set".
    /// </summary>
    public interface ICtrl
    {
        /// <summary>
        /// 获取或设置控件名称
        /// </summary>
        string CtrlName { get; }          
        /// <summary>
        /// 获取或设置该控件归属模块名称
        /// </summary>
        string BusinessName { get; }
        /// <summary>
        /// 获取templateid
        /// </summary>
        string TemplateId { get; }
        /// <summary>
        /// 获取或设置该控件的类别
        /// </summary>
        string Catalog { get; }
        /// <summary>
        /// 获取或设置控件预览图片
        /// </summary>
        ImageSource Image { get; }
        /// <summary>
        /// 获取或设置是否在控件库中可拖出
        /// </summary>
        bool CanDrag { get; }       
    }
}
