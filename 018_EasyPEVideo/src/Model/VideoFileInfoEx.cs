/*
 * Extends a video file entry with the monitored object it belongs to, the raw record it came from,
 * a check flag and a free tag.
 */
using System;
using FenroRen;
using FenroRen.ObjM.VM;
using SolteVan.Windows;

namespace EasyPEVideo.Model
{
    public class VideoFileInfoEx:VideoFileInfo
    {
        public Object Tag { get; set; }
        public ObjMonitoredVM VM { get; set; }
        public bool IsCheck { set; get; }
        public DEVICE_RECORD chContext { get; set; }
    }
}
