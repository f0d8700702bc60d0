/*
 * Tree node for alarm types that holds an alarmTypes value, a check flag and child nodes; none of
 * its setters raise PropertyChanged, so callers must call OnPropertyChanged themselves, and
 * Children stays null until assigned.
 */
using FenroRen.Cache;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace LanmeRix.ObjM.Model
{
    public class AlarmTypeTree : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propertyName)
        {
            if (null != this.PropertyChanged)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        /// <summary>
        /// This overload lets the caller choose the sender reported with the event instead of this
        /// node.
        /// </summary>
        public void OnPropertyChanged(object obj, string propertyName)
        {
            if (null != this.PropertyChanged)
            {
                this.PropertyChanged(obj, new PropertyChangedEventArgs(propertyName));
            }
        }

        private alarmTypes _mete;

        public alarmTypes mete
        {
            get { return _mete; }
            set { _mete = value; }
        }

		private bool isChecked;

		public bool IsChecked
		{
			get { return isChecked; }
			set { isChecked = value; }
		}

        private ObservableCollection<AlarmTypeTree> children;

        public ObservableCollection<AlarmTypeTree> Children
        {
            get { return children; }
            set { children = value; }
        }
    }
}
