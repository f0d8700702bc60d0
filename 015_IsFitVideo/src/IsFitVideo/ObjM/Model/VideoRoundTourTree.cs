/*
 * Represents one node in a tree of video round tours, built for data binding. Each node wraps a
 * JsVideoRoundTour and holds a parent link and two lazily created collections: one of child nodes
 * and one of plain JsVideoRoundTour items. The class does not keep Parent and Children in step, so
 * code that builds the tree sets both.
 */
using FenroRen.ObjM.Extend;
using IsFitVideo.ObjM.JsObj;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace IsFitVideo.ObjM.Model
{
    public class VideoRoundTourTree : INotifyPropertyChanged
    {
        ObservableCollection<VideoRoundTourTree> _children = null;
        ObservableCollection<JsVideoRoundTour> _peVideoRoundTours = null;

        public JsVideoRoundTour objPE { get; set; }

        public VideoRoundTourTree Parent { get; set; }

        public string Name
        {
            // Reads straight through to objPE, so objPE must be assigned before Name is bound or
            // read.
            get
            {
                return objPE.Name;
            }
        }

        public NODE_TYPE nodeType { get; set; }

        public ObservableCollection<VideoRoundTourTree> Children
        {
            get
            {
                // The collection is created on first read, so bindings never see null. A null
                // assigned through the setter becomes a new empty collection on the next read.
                if (_children == null)
                {
                    _children = new ObservableCollection<VideoRoundTourTree>();
                }

                return _children;
            }

            set
            {
                if (_children != value)
                {
                    _children = value;
                }
            }
        }


        public ObservableCollection<JsVideoRoundTour> Childrens
        {
            get
            {
                // Follows the same lazy-creation rule as Children.
                if (_peVideoRoundTours == null)
                {
                    _peVideoRoundTours = new ObservableCollection<JsVideoRoundTour>();
                }

                return _peVideoRoundTours;
            }

            set
            {
                if (_peVideoRoundTours != value)
                {
                    _peVideoRoundTours = value;
                }
            }
        }

        #region PropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        public void OnPropertyChanged(Object obj, string propertyName)
        {
            // Raises the event with obj as the sender instead of this node.
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(obj, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion //PropertyChanged
    }
}
