/*
 * Holds one checked item's name, scene, level, remark and a collection of StandardResult entries
 * for data binding. Only assigning result raises PropertyChanged; the other properties are
 * auto-properties and notify nothing.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;


namespace EasyBusiness
{
    public class StandItemList : INotifyPropertyChanged
    {
        /// <summary>
        /// 判别名称
        /// </summary>
        public string name { get; set; }
        /// <summary>
        /// 场景id
        /// </summary>
        public int sceneid { get; set; }
        /// <summary>
        /// 场景名称
        /// </summary>
        public string scenename { get; set; }
        /// <summary>
        /// 检查结果描述
        /// </summary>
        private ObservableCollection<StandardResult> m_result;
        public ObservableCollection<StandardResult> result
        {
            get
            {
                // The collection is created on first read, so the getter never returns null, even
                // after null was assigned.
                if (m_result == null)
                {
                    m_result = new ObservableCollection<StandardResult>();
                }
                return m_result;
            }
            set
            {
                if (m_result != value)
                {
                    m_result = value;
                }
                // Raised even when the same instance is reassigned, so bound views refresh either
                // way.
                OnPropertyChanged("result");
            }
        }
        /// <summary>
        ///级别0 安全 1正常 2超过指标值 3违章
        /// </summary>
        public int level { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string remark { get; set; }
        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string propertyName)
        {
            // With no subscribers, nothing is raised.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }

}
