using System.Windows;

namespace DynamicDraw.ComponentsInterface
{
    /// <summary>
    /// 控件库中的一个控件模板
    /// </summary>
    public class CtrlTemplate
    {
        /// <summary>
        /// 模板对应的控件
        /// </summary>
        public CtrlItem Ctrl { get; set; }

        /// <summary>
        /// 拖入设计器时的大小
        /// </summary>
        public Size DefaultSize
        {
            get { return this.Ctrl == null ? new Size() : this.Ctrl.GetDefaultSize(); }
        }

        /// <summary>
        /// 在控件库列表中被选中
        /// </summary>
        public bool Selected { get; set; }
    }
}
