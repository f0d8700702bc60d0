using System.Windows;
using System.Xml.Linq;

namespace IsFitDomain.Interface
{
    /// <summary>
    /// IsFit UI接口
    /// </summary>
    public interface IUICtrl
    {
        /// <summary>
        /// 元素克隆
        /// </summary>
        FrameworkElement ElementClone { get; }

        /// <summary>
        /// 控件原始大小
        /// </summary>
        System.Windows.Size DefaultSize { get; set; }

        /// <summary>
        /// 获取元素绑定属性
        /// </summary>
        /// <param name="opt">绑定属性</param>
        /// <param name="optXML">属性描述</param>
        /// <returns>返回绑定属性</returns>
        BindingOpt GetBindingOpt(BindingOpt opt, XElement optXML);

        /// <summary>
        /// 获取元素绑定属性
        /// </summary>
        /// <returns>返回绑定属性</returns>
        BindingOpt GetBindingOpt();

        /// <summary>
        /// 设置映射关系
        /// </summary>
        /// <param name="element">UI元素</param>
        /// <param name="opt">绑定属性</param>
        /// <param name="optXML">属性描述</param>
        void SetBinding(FrameworkElement element, ref BindingOpt opt, XElement optXML);
    }
}
