/*
 * Wraps an ObjMonitoredVM as a node of the station tree that AlarmObjCfgManager.ObjStationViews
 * builds. Name reads through to the wrapped view-model, IsChecked raises a change notification,
 * and Children together with the public Parent field link nodes in both directions.
 */
using GARNOVIA.Common;
using LanmeRix.ObjM.VM;
using FenroRen.ObjM.Model;
using FenroRen.ObjM.VM;
using System.Collections.Generic;

namespace LanmeRix.ObjM.Model
{
    /// <summary>
    /// 对象监测树
    /// </summary>
    public class ObjMonitoredStationTree : CanNotifyPropertyChanged
    {
        public ObjMonitoredStationTree(ObjMonitoredVM _objVM)
        {
            objVM = _objVM;
        }
        public ObjMonitoredVM objVM { get; set; }

        /// <summary>
        /// Read on each access and not cached, though no notification is raised when the underlying
        /// name changes.
        /// </summary>
        public string Name
        {
            get
            {
                return objVM.Name;
            }
        }
        bool _IsChecked = false;
        public bool IsChecked
        {
            get
            {
                return _IsChecked;
            }
            set
            {
                _IsChecked = value;
                this.Notify("IsChecked");
            }
        }

        /// <summary>
        /// Set by the builder after the node is added to a parent's Children; it stays null for
        /// root stations.
        /// </summary>
        public ObjMonitoredStationTree Parent;
        List<ObjMonitoredStationTree> _Children;
        /// <summary>
        /// Created on first read, so callers can add children without a null check.
        /// </summary>
        public List<ObjMonitoredStationTree> Children
        {
            get
            {
                if (_Children == null)
                {
                    _Children = new List<ObjMonitoredStationTree>();
                }
                return _Children;
            }
            set
            {
                _Children = value;
            }
        }

    }
}
