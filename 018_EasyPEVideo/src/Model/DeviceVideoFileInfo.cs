/*
 * Holds one monitored object together with the recorded video files found for it. The file
 * collection is created on first read and starts empty.
 */
using System.Collections;
using System.Collections.Generic;
using FenroRen.ObjM.Manager;
using FenroRen.ObjM.VM;
using SolteVan.Windows;

namespace EasyPEVideo.Model
{
    public class DeviceVideoFileInfo
    {
        public ObjMonitoredVM VM { get; set; }

        private ICollection<VideoFileInfo> m_VideoFiles;
        public ICollection<VideoFileInfo> VideoFiles
        {
            get
            {
                // The list is created on first access, so callers can add files without a null
                // check.
                if(m_VideoFiles == null)
                {
                    m_VideoFiles = new List<VideoFileInfo>();
                }
                return m_VideoFiles;
            }
        }

 
    }
}
