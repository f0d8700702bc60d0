/*
 * Tree node for stations, holding a name, an id, a parent link, a child list and an attached
 * ObjMonitoredVM. Only IsChecked raises PropertyChanged, and only when its value really changes,
 * so bindings to IsExpanded, IsSelected or the other properties are not told about later
 * assignments.
 */
using FenroRen.ObjM.VM;
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace CyroRio.Model
{
    public class StationTreeModel : INotifyPropertyChanged
    {

        public string Name
        {
            get;
            set;
        }
        public String Id
        {
            get;
            set;
        }
        public StationTreeModel Parent
        {
            get;
            set;
        }
        /// <summary>
        /// Children starts out null, so a list must be assigned before children are added.
        /// </summary>
        public List<StationTreeModel> Children
        {
            get;
            set;
        }

        private Boolean isChecked;
        public Boolean IsChecked
        {
            get
            {
                return isChecked;
            }
            set
            {
                // The equality check means assigning the same value raises no notification.
                if (this.isChecked != value)
                {
                    this.isChecked = value;
                    this.Notify("IsChecked");
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void Notify(string propName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
        }

        public ObjMonitoredVM obj { get; set; }
        public bool IsExpanded
        {
            get;
            set;
        }

        public bool IsSelected
        {
            get;
            set;
        }
    }
}
