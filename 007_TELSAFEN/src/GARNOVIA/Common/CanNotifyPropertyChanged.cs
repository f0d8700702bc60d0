/*
 * Base class that raises PropertyChanged with the given property name when Notify is called, and
 * does nothing when no handler is attached.
 */
using System.ComponentModel;

namespace GARNOVIA.Common
{
    public class CanNotifyPropertyChanged : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void Notify(string propName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(
                    this,
                    new PropertyChangedEventArgs(propName));
            }
        }
    }

}
