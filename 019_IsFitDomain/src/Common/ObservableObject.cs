/*
 * Base class for view models; derived classes call RaisePropertyChanged with a property name,
 * nothing is raised automatically, and with no subscribers the call does nothing.
 */
using System.ComponentModel;

namespace IsFitDomain.Common
{
    /// <summary>
    /// 视图模型的基类：按属性名发出 PropertyChanged
    /// </summary>
    public class ObservableObject : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public void RaisePropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
