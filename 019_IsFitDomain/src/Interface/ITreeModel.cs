using System;
using System.ComponentModel;

namespace IsFitDomain.Interface

{
    /// <summary>
    /// 数据链接树业务数据接口
    /// </summary>
    public interface ITreeModel : INotifyPropertyChanged
    {
        /// <summary>
        /// 节点唯一ID
        /// </summary>
        String NodeID { get; set; }

        /// <summary>
        /// 父节点ID
        /// </summary>
        String NodeParentID { get; set; }

        /// <summary>
        /// 是否显示
        /// </summary>
        bool IsVisible { get; set; }
    }
}
