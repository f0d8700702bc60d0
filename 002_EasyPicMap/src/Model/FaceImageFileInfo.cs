/*
 * Represents one face picture row for WPF binding. It holds ids, the file path, the loaded image,
 * time and similarity text, and the source device. Only IsCheck and ImgSource raise
 * PropertyChanged, so a change to any other property does not refresh bound controls. DeviceName
 * prefers the live cache entry over any stored name.
 */
using GARNOVIA.Common;
using FenroRen.ObjM.Manager;
using FenroRen.ObjM.Model;
using FenroRen.ObjM.VM;
using System.ComponentModel;
using System.Linq;
using System.Windows.Media.Imaging;

namespace EasyPicMap.Model
{
    public class FaceImageFileInfo : INotifyPropertyChanged
    {
        public string PicId { get; set; }
        public string PicName { get; set; }

        private string _DeviceName;
        public string DeviceName
        {
            get
            {
                // Every read looks up the cache entry whose key equals ObjVm.Model.Id. The cached
                // device name therefore overrides what the setter stored. The stored name is
                // returned only when that lookup gives a null Value.
                ObjMonitoredVM device = ObjCfgManager.Instance.ObjWorthCache.Where(item => item.Key == ObjVm.Model.Id).FirstOrDefault().Value;
                if (device!=null)
                {
                    return device.Name;
                }
                return _DeviceName;
            }
            set
            {
                _DeviceName = value;
            }
        }
        public ObjMonitoredVM ObjVm { get; set; }
        private bool _isCheck;
        public bool IsCheck { get { return _isCheck; } set { _isCheck = value; Notify("IsCheck"); } }
        public string ImagePath { get; set; }

        private BitmapImage imgSource;
        public BitmapImage ImgSource { get { return imgSource; } set { imgSource = value; Notify("ImgSource"); } }
        public string ImageTime { get; set; }
        public long SortTime { get; set; }
        public string Similarity { get; set; }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises the event with the given property name. With no subscribers it does nothing.
        /// </summary>
        public void Notify(string propName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propName));
        }
    }
}
