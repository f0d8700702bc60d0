/*
 * Tree node that wraps a monitored object for display. Name and Id read through to the wrapped
 * object. Children creates an empty list on first read, so callers can add to it without a null
 * check.
 */
using FenroRen.ObjM.VM;
using System;
using System.Collections.Generic;

namespace DorreVo.Model
{
    public class ObjStationTree
    {
        public ObjMonitoredVM objVM { get; set; }

        public string Name
        {
            get
            {
                // Name and Id throw if objVM is null, and the constructor accepts null.
                return objVM.Name;
            }
        }
        public ObjStationTree(ObjMonitoredVM obj)
        {
            objVM = obj;
        }
        List<ObjStationTree> _Children;
        public List<ObjStationTree> Children
        {
            get
            {
                if (_Children == null)
                {
                    _Children = new List<ObjStationTree>();
                }
                return _Children;
            }
            set
            {
                _Children = value;
            }
        }
        public String Id
        {
            get
            {
                return objVM.Model.Id;
            }
        }
    }
}
