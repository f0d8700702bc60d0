using System.Windows.Controls;

namespace PelvaTro.Interface
{
    /// <summary>
    /// 首页可配置的控件：选择窗口按 Title 区分，放入格网时克隆一份
    /// </summary>
    public interface IHomeCtrl
    {
        /// <summary>
        /// 控件标题
        /// </summary>
        string Title { get; }

        /// <summary>
        /// 是否响应数据点双击
        /// </summary>
        bool IsEnabledMouseDoubleClick { get; set; }

        /// <summary>
        /// 新建一个同样的控件
        /// </summary>
        Control Clone();
    }
}
