/*
 * Holds one image's path, name, id and timestamp plus a check state for WPF binding; only IsCheck
 * raises PropertyChanged, so later changes to the other properties do not reach bound controls.
 */
using System;
using System.Windows;
using System.ComponentModel;

namespace IsFitVideo.Windows
{
    public class ImageInfo : INotifyPropertyChanged
    {
        bool _isCheck = false;
        public string activePricturePath { get; set; }
        public string Name { get; set; }
        public int id { get; set; }
        public bool IsCheck
        {
            get
            {
                return _isCheck;
            }
            set
            {
                _isCheck = value;              
                // Raised on every set, even when the value is unchanged; the string must match the
                // property name for bindings to refresh.
                Notify("IsCheck");
            }
        }
        public DateTime dateTime { get; set; }
        #region 实现通知的公共方法
        public event PropertyChangedEventHandler PropertyChanged;
        public virtual void Notify(string propName)
        {
            // Null means no listener has subscribed yet, so the call is skipped.
            if (this.PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
        }
        #endregion 实现通知的公共方法
    }
}
