/*
 * Results window for a face search. It takes the filter device list from the FaceFilterInfo it is
 * given. When the track button is clicked, it collects the face images selected in its search
 * control and opens CreateTrackWindow modally over the main window with those devices and images.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using EasyPicMap.Model;
using EasyPicMap.UI.Ctrl;
using FenroRen.ObjM.VM;
using SolteVan.Ctrl;
using System.Collections.Generic;
using System.ComponentModel;
using System;
using System.Windows.Controls.Primitives;

namespace EasyPicMap.Windows
{
    /// <summary>
    /// SearchFaceWindow.xaml 的交互逻辑
    /// </summary>
    public partial class SearchFaceWindow : IsFitWindow,INotifyPropertyChanged
    {
        #region notify

        public event PropertyChangedEventHandler PropertyChanged;

        public virtual void Notify(string propName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propName));
            }
        }

        #endregion

        public SearchFaceWindow(FaceFilterInfo FilterInfo)
        {
            InitializeComponent();
            this.FilterListDevice = FilterInfo.DeviceList;
            this.FilterListImage = FilterListImage;
        }

        public ObservableCollection<ObjMonitoredVM> FilterListDevice { get; set; }

        public List<FaceImageFileInfo> FilterListImage { get; set; }

        private void BtnSearchTrack_Click(object sender, RoutedEventArgs e)
        {
           
            // The image list is taken again from the control's current selection on every click,
            // so the track uses whatever is selected at that moment.
            this.FilterListImage = this.ctrlSearchFaceCtrl.SelectedFaceImageList;
            var track = new CreateTrackWindow(this.FilterListDevice, this.FilterListImage);
            var TrackWin = Application.Current.MainWindow;
            // The track window is owned by the main window rather than by this one, and ShowDialog
            // blocks until it closes.
            track.Owner = TrackWin;
            track.ShowDialog();
        }

        /// <summary>
        /// Overridden with an empty body, so closing this window runs no cleanup of its own.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
        }
    }
}
