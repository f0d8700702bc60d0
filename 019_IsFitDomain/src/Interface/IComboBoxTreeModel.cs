using System.ComponentModel;

namespace IsFitDomain.Interface
{
    /// <summary>
    /// IComboBoxTree数据模型接口
    /// </summary>
    public interface IComboBoxTreeModel : INotifyPropertyChanged
    {
        /// <summary>
        /// 是否展开
        /// </summary>
        bool IsExpanded { get; set; }

        /// <summary>
        /// 是否选中
        /// </summary>
        bool IsSelected { get; set; }
    }
}
