/*
 * Holds the inputs to a face search. These are the chosen image as raw bytes, the candidate
 * devices, a query time range, the current device and an NVR device together with its channel
 * numbers.
 */
using FenroRen.ObjM.VM;
using System;
using System.Collections.ObjectModel;

namespace EasyPicMap.Model
{
    public class FaceFilterInfo
    {
        public string Fid { get; set; }
        public byte[] SelectedImageBin { get; set; }

        public ObservableCollection<ObjMonitoredVM> DeviceList { get; set; }

        public DateTime qryStartTime { get; set; }

        public DateTime qryEndTime { get; set; }

        public ObjMonitoredVM CurDevice { get; set; }
        public ObjMonitoredVM NVRDevice { get; set; }

        /// <summary>
        /// Starts as 64 zeroed entries. The setter swaps in whatever array it is given, so the
        /// length can change and null is accepted.
        /// </summary>
        private uint[] _NVRChannels = new uint[64];
        public uint[] NVRChannels
        {
            get
            {
                return _NVRChannels;
            }
            set
            {
                _NVRChannels = value;
            }
        }
    }
}
