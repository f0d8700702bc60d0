/*
 * One row of the monitored-object dialog; it pairs an ObjMonitored with an IsChecked flag that the
 * list binds to.
 */
using System.ComponentModel;
using FenroRen.ObjM.Model;

namespace JalneLix.Model
{
    /// <summary>
    /// 关联监控对象窗口的一行：监控对象及是否关联
    /// </summary>
    public class ObjRelateMonitored : INotifyPropertyChanged
    {
        private bool isChecked;

        public ObjRelateMonitored(ObjMonitored objMonitored)
        {
            this.ObjMonitored = objMonitored;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public ObjMonitored ObjMonitored { get; private set; }

        public bool IsChecked
        {
            get { return this.isChecked; }
            set
            {
                // Raises PropertyChanged on every assignment, including one that repeats the
                // current value.
                this.isChecked = value;
                if (this.PropertyChanged != null)
                {
                    this.PropertyChanged(this, new PropertyChangedEventArgs("IsChecked"));
                }
            }
        }
    }
}
