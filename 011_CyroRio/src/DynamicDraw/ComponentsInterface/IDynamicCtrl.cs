using System.Windows;

namespace DynamicDraw.ComponentsInterface
{
    /// <summary>
    /// 控件库中可拖入设计器的控件
    /// </summary>
    public interface IDynamicCtrl
    {
        /// <summary>
        /// 模板Id
        /// </summary>
        string Id { get; }

        /// <summary>
        /// 是否可拖出
        /// </summary>
        bool CanDrag { get; }

        /// <summary>
        /// 新建一个控件
        /// </summary>
        FrameworkElement CloneCtrl();
    }
}
